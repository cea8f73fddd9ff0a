/*
 * Conenct and Reconnect both call Disconnect and then Open. Open connects within m_timeout, queues
 * JOIN and starts one background receive thread for that TcpClient. The thread queues each frame
 * it reads. When reading ends it queues GAMEEND_FORCE, but only if its client is still the current
 * one. tick(), called on the game thread, sends keepalives and drains the queue in arrival order.
 * m_client, m_stream and m_received are shared between the threads under m_lock, so a Disconnect
 * drops anything still queued and makes the old thread stop silently.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using LANRIVEX.Protocol;
using LANRIVEX.Units;

/// <summary>
/// バトルサーバーとの TCP 接続。
/// 電文は [長さ (PackU32)][ID (PackPID)][本体] で、長さは ID と本体のバイト数。
/// 受信は別スレッドで溜め、tick() でフレームの中から OnRecvProtocol に渡す。
/// 接続できた・切れたは GameMessageID2.JOIN / GAMEEND_FORCE としてステージタスクへ知らせる
/// </summary>
public partial class ServerPear
{
    /// <summary>
    /// 何も送らずにこの秒数が過ぎたらキープアライブ (PID.SendCheck) を送る
    /// </summary>
    private const double KEEP_ALIVE_SECONDS = 10.0;

    /// <summary>
    /// 受信した電文 (ID と本体)。tick() の中で呼ばれる
    /// </summary>
    public Action<ushort, byte[]> OnRecvProtocol;

    /// <summary>
    /// A queued item: either a connection event id for OnNetworkEvent, or a protocol id and its
    /// body for OnRecvProtocol.
    /// </summary>
    private class Received
    {
        public bool isNetworkEvent;
        public ushort id;
        public byte[] data;
    }

    private string m_ipaddress;
    private int m_port;
    private int m_timeout;

    private TcpClient m_client;
    private NetworkStream m_stream;
    private DateTime m_lastSendTime;
    /// <summary>
    /// Guards m_client, m_stream and m_received while the receive thread works next to tick,
    /// Disconnect and Open.
    /// </summary>
    private readonly object m_lock = new object();
    private readonly Queue<Received> m_received = new Queue<Received>();

    /// <summary>
    /// Conenct から Disconnect までの間 (切れたことを tick() で知らせるまでを含む)
    /// </summary>
    public bool IsConnected
    {
        get { return m_client != null; }
    }

    /// <summary>
    /// 送信できる (ソケットがつながっている)
    /// </summary>
    public bool IsSend
    {
        get { return m_client != null && m_client.Connected; }
    }

    /// <summary>
    /// timeout ミリ秒まで待って接続する。つながれば次の tick() で JOIN を知らせる
    /// </summary>
    public bool Conenct(string ipaddress, int port, int timeout)
    {
        // Disconnect runs first so the previous receive thread sees that m_client changed and
        // stops without queuing GAMEEND_FORCE, and old queued items are dropped.
        Disconnect();
        m_ipaddress = ipaddress;
        m_port = port;
        m_timeout = timeout;
        return Open();
    }

    /// <summary>
    /// 前回と同じサーバーにつなぎ直す
    /// </summary>
    public bool Reconnect()
    {
        Disconnect();
        return Open();
    }

    public void Disconnect()
    {
        TcpClient client;
        lock (m_lock)
        {
            // The fields are cleared under the lock before closing, so a receive thread woken by
            // the close finds m_client is no longer its client and queues nothing.
            client = m_client;
            m_client = null;
            m_stream = null;
            m_received.Clear();
        }
        if (client != null)
        {
            // Closing the client makes the receive thread's blocking read fail or return 0, which
            // ends that thread.
            client.Close();
        }
    }

    public void Send(ProtocolBase protocol)
    {
        Send(protocol.PID, protocol.GetBytes());
    }

    /// <summary>
    /// 受信した電文と接続の知らせを、届いた順に渡す。キープアライブもここで送る
    /// </summary>
    public void tick()
    {
        // For example, after 12 seconds with no successful send, an empty SendCheck goes out and
        // Send resets m_lastSendTime.
        if (IsSend && (DateTime.Now - m_lastSendTime).TotalSeconds >= KEEP_ALIVE_SECONDS)
        {
            Send(PID.SendCheck, new byte[0]);
        }

        while (true)
        {
            Received received;
            // Only the dequeue is locked; handlers run outside the lock, so they can call Send or
            // Disconnect. Disconnect empties the queue, and the loop then stops at Count 0.
            lock (m_lock)
            {
                if (m_received.Count == 0)
                {
                    break;
                }
                received = m_received.Dequeue();
            }

            if (received.isNetworkEvent)
            {
                OnNetworkEvent(received.id);
            }
            else if (OnRecvProtocol != null)
            {
                // Protocol frames are dropped when no handler is set.
                OnRecvProtocol(received.id, received.data);
            }
        }
    }

    /// <summary>
    /// 接続できた・切れたをステージタスクへ知らせる (ServerPear.NetworkEvent.cs)
    /// </summary>
    partial void OnNetworkEvent(ushort id);

    private bool Open()
    {
        TcpClient client = new TcpClient();
        try
        {
            IAsyncResult result = client.BeginConnect(m_ipaddress, m_port, null, null);
            // WaitOne caps the wait at m_timeout milliseconds; on timeout nothing is queued and
            // IsConnected stays false.
            if (result.AsyncWaitHandle.WaitOne(m_timeout) == false)
            {
                client.Close();
                return false;
            }
            // EndConnect throws when the connection failed; the catch below closes the client and
            // returns false.
            client.EndConnect(result);
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogWarning("ServerPear connect " + m_ipaddress + ":" + m_port + " " + e.Message);
            client.Close();
            return false;
        }
        // Turns off Nagle buffering so small frames are sent at once.
        client.NoDelay = true;

        lock (m_lock)
        {
            m_client = client;
            m_stream = client.GetStream();
            m_lastSendTime = DateTime.Now;
            // JOIN is queued in the same lock that publishes m_client, before the receive thread
            // starts, so it comes before every protocol frame.
            Enqueue(true, (ushort)GameMessageID2.JOIN, null);
        }

        Thread thread = new Thread(ReceiveThread);
        thread.IsBackground = true;
        // The thread gets its own client so it can later check whether it is still the current
        // connection.
        thread.Start(client);
        return true;
    }

    private void Send(ushort pid, byte[] data)
    {
        NetworkStream stream = m_stream;
        if (stream == null)
        {
            UnityEngine.Debug.LogWarning("ServerPear not connected, dropped " + pid);
            return;
        }
        try
        {
            WriteFrame(stream, pid, data);
            // The timer is reset only after a successful write, so failed sends do not put off the
            // keepalive.
            m_lastSendTime = DateTime.Now;
        }
        catch (Exception e)
        {
            // 切れたことは受信スレッドが知らせる
            UnityEngine.Debug.LogWarning("ServerPear send " + pid + " " + e.Message);
        }
    }

    private void ReceiveThread(object state)
    {
        TcpClient client = (TcpClient)state;
        try
        {
            NetworkStream stream = client.GetStream();
            ushort pid;
            byte[] data;
            // The loop ends when the peer closes the connection; a read error after Disconnect
            // closes the client ends it through the catch.
            while (ReadFrame(stream, out pid, out data))
            {
                // サーバーからのキープアライブ
                if (pid == PID.ServerSendCheck)
                {
                    continue;
                }
                lock (m_lock)
                {
                    // A thread whose client was replaced or disconnected stops here without
                    // queuing anything.
                    if (m_client != client)
                    {
                        return;
                    }
                    Enqueue(false, pid, data);
                }
            }
        }
        catch (Exception)
        {
        }

        // Disconnect したものでなければ、切れたことを知らせる
        lock (m_lock)
        {
            // After this event, m_client stays set, so IsConnected remains true until Disconnect,
            // while IsSend follows the socket state.
            if (m_client == client)
            {
                Enqueue(true, (ushort)GameMessageID2.GAMEEND_FORCE, null);
            }
        }
    }

    private void Enqueue(bool isNetworkEvent, ushort id, byte[] data)
    {
        Received received = new Received();
        received.isNetworkEvent = isNetworkEvent;
        received.id = id;
        received.data = data;
        m_received.Enqueue(received);
    }

    /// <summary>
    /// 電文を1つ書く (サーバー側も同じ形で書く)
    /// </summary>
    public static void WriteFrame(Stream stream, ushort pid, byte[] data)
    {
        BinaryPacker id = new BinaryPacker();
        id.PackPID(pid);
        byte[] idBytes = id.GetBuffer();

        BinaryPacker head = new BinaryPacker();
        // The length counts the ID and body bytes but not the length field itself; data must not
        // be null, and a keepalive passes an empty array.
        head.PackU32((uint)(idBytes.Length + data.Length));
        byte[] headBytes = head.GetBuffer();

        byte[] frame = new byte[headBytes.Length + idBytes.Length + data.Length];
        Buffer.BlockCopy(headBytes, 0, frame, 0, headBytes.Length);
        Buffer.BlockCopy(idBytes, 0, frame, headBytes.Length, idBytes.Length);
        Buffer.BlockCopy(data, 0, frame, headBytes.Length + idBytes.Length, data.Length);
        stream.Write(frame, 0, frame.Length);
    }

    /// <summary>
    /// 電文を1つ読む。相手が閉じていれば false
    /// </summary>
    public static bool ReadFrame(Stream stream, out ushort pid, out byte[] data)
    {
        pid = 0;
        data = null;
        // The length field is read as 4 bytes, so ReadFrame expects PackU32 to write exactly that
        // many.
        byte[] head = ReadBytes(stream, 4);
        if (head == null)
        {
            return false;
        }
        byte[] body = ReadBytes(stream, (int)new BinaryUnpacker(head).GetU32());
        if (body == null)
        {
            return false;
        }
        BinaryUnpacker unpack = new BinaryUnpacker(body);
        pid = unpack.GetPID();
        // Everything after the ID is the body, which may be empty.
        data = unpack.GetBuffer(body.Length - unpack.Index);
        return true;
    }

    private static byte[] ReadBytes(Stream stream, int length)
    {
        byte[] buffer = new byte[length];
        int read = 0;
        while (read < length)
        {
            // Read may return fewer bytes than asked, so this loops; a 12-byte body might arrive
            // as 5 and then 7. A return of 0 means the peer closed.
            int count = stream.Read(buffer, read, length - read);
            if (count <= 0)
            {
                return null;
            }
            read += count;
        }
        return buffer;
    }
}
