// Stand-in for the game's battle server: a TCP socket on 127.0.0.1 that speaks the game's own protocol (frames of
// ServerPear.WriteFrame/ReadFrame, messages of LANRIVEX.Protocol). A member of a room whose boss fight has begun
// joins it here; the fight is the room's BattleRoom (Server.BattleRoom.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using LANRIVEX.Protocol;

namespace GameServer
{
    /// <summary>One client on the battle socket.</summary>
    public class BattleConnection
    {
        readonly TcpClient m_client;
        readonly Stream m_stream;
        readonly object m_writeLock = new object();

        /// <summary>The fight and the lane this client plays (null until it has joined).</summary>
        public BattleRoom Room;
        public LANRIVEX.Units.eLANETYPE Lane;

        public BattleConnection(TcpClient client)
        {
            m_client = client;
            m_stream = client.GetStream();
        }

        public Stream Stream
        {
            get { return m_stream; }
        }

        /// <summary>Sends a message; a client gone is left to its reading thread to notice.</summary>
        public void Send(ProtocolBase protocol)
        {
            try
            {
                lock (m_writeLock)
                {
                    ServerPear.WriteFrame(m_stream, protocol.PID, protocol.GetBytes());
                }
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        public void Close()
        {
            m_client.Close();
        }
    }

    public partial class Server
    {
        TcpListener m_battleListener;

        /// <summary>The port of the battle socket.</summary>
        public int BattlePort { get; private set; }

        /// <summary>The object every request and every battle message runs under.</summary>
        public object Lock
        {
            get { return m_lock; }
        }

        /// <summary>Listens on 127.0.0.1:port (0: a free port); the tables the fights read are loaded first.</summary>
        void StartBattleSocket(int port)
        {
            BattleRoom.LoadTables(State);
            m_battleListener = new TcpListener(IPAddress.Loopback, port);
            m_battleListener.Start();
            BattlePort = ((IPEndPoint)m_battleListener.LocalEndpoint).Port;
            Thread thread = new Thread(AcceptBattleClients);
            thread.IsBackground = true;
            thread.Start();
        }

        void StopBattleSocket()
        {
            m_battleListener.Stop();
            lock (m_lock)
            {
                foreach (RoomState room in State.Rooms.Values)
                {
                    if (room.Battle != null)
                        room.Battle.Close();
                }
            }
        }

        void AcceptBattleClients()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = m_battleListener.AcceptTcpClient();
                }
                catch (SocketException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                client.NoDelay = true;
                Thread thread = new Thread(() => ReadBattleClient(new BattleConnection(client)));
                thread.IsBackground = true;
                thread.Start();
            }
        }

        /// <summary>Reads the client's messages, each handled under the server's lock, until it goes.</summary>
        void ReadBattleClient(BattleConnection connection)
        {
            try
            {
                ushort pid;
                byte[] data;
                while (ServerPear.ReadFrame(connection.Stream, out pid, out data))
                {
                    lock (m_lock)
                    {
                        HandleBattleMessage(connection, pid, data);
                    }
                }
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            lock (m_lock)
            {
                if (connection.Room != null)
                    connection.Room.Leave(connection);
                LeaveArena(connection);
            }
            connection.Close();
        }

        void HandleBattleMessage(BattleConnection connection, ushort pid, byte[] data)
        {
            if (ArenaMessage(connection, pid, data))
                return;
            switch (pid)
            {
                case PID.SendCheck:
                    return;
                case PID.RequestJoinRoom:
                    ProtocolRequestJoinRoom join = new ProtocolRequestJoinRoom();
                    join.Unpack(new LANRIVEX.Units.BinaryUnpacker(data));
                    JoinBattle(connection, join.friendCode, join.roomId, join.lesserBattleCount, join.inheritance, false);
                    return;
                case PID.RequestRejoinRoom:
                    ProtocolRequestRejoinRoom rejoin = new ProtocolRequestRejoinRoom();
                    rejoin.Unpack(new LANRIVEX.Units.BinaryUnpacker(data));
                    JoinBattle(connection, rejoin.friendCode, rejoin.roomId, rejoin.lesserBattleCount, null, true);
                    return;
            }
            if (connection.Room != null)
                connection.Room.Receive(connection, pid, data);
        }

        /// <summary>
        /// A member comes into the boss fight of the room (made at the first join). Refused (result 1) when the
        /// room is gone or not at its boss fight, or the friend code is not one of its members.
        /// </summary>
        void JoinBattle(BattleConnection connection, string friendCode, uint roomId, byte lesserBattleCount, ProtocolInheritance inheritance, bool rejoin)
        {
            RoomState room;
            if (!State.Rooms.TryGetValue((int)roomId, out room) || room.Finished || !room.Boss || room.Member(friendCode) == null)
            {
                ProtocolResponseJoinRoom refused = rejoin ? new ProtocolResponseRejoinRoom() : new ProtocolResponseJoinRoom();
                refused.result = 1;
                connection.Send(refused);
                return;
            }
            if (room.Battle == null)
                room.Battle = new BattleRoom(this, room);
            room.Battle.Join(connection, friendCode, lesserBattleCount, inheritance, rejoin);
        }
    }
}
