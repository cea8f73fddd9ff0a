// Stand-in for BestHTTP's WebSocket client, on System.Net.WebSockets.ClientWebSocket. Callbacks run on the
// frame loop (EngineLoop.RunOnMainThread), as BestHTTP runs them on Unity's main thread. It connects only
// to this machine: a URI of 127.0.0.1/localhost is used as it is; any other host is sent to the host:port of
// the LANRIVEX_SERVER setting, and fails with OnError when that is unset or not on this machine. The local
// stand-in speaks plain WebSocket, so wss becomes ws. A connection opened while another closes opens once that
// close is reported, as the shorter closing handshake ends first on a network.
using System;
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace BestHTTP
{
    public class HTTPResponse
    {
        public HTTPResponse(int statusCode, string message)
        {
            StatusCode = statusCode;
            Message = message;
        }

        public int StatusCode { get; private set; }
        public string Message { get; private set; }
    }

    public class HTTPRequest
    {
        public HTTPRequest(Uri uri)
        {
            Uri = uri;
        }

        public Uri Uri { get; set; }
        /// <summary>The HTTP answer to the opening handshake, when the server refused it; else null.</summary>
        public HTTPResponse Response { get; internal set; }
    }
}

namespace BestHTTP.WebSocket
{
    public delegate void OnWebSocketOpenDelegate(WebSocket webSocket);
    public delegate void OnWebSocketMessageDelegate(WebSocket webSocket, string message);
    public delegate void OnWebSocketBinaryDelegate(WebSocket webSocket, byte[] data);
    public delegate void OnWebSocketClosedDelegate(WebSocket webSocket, UInt16 code, string message);
    public delegate void OnWebSocketErrorDelegate(WebSocket webSocket, Exception ex);

    public class WebSocket
    {
        public const string ServerSetting = "LANRIVEX_SERVER";

        public OnWebSocketOpenDelegate OnOpen;
        public OnWebSocketMessageDelegate OnMessage;
        public OnWebSocketBinaryDelegate OnBinary;
        public OnWebSocketClosedDelegate OnClosed;
        public OnWebSocketErrorDelegate OnError;

        readonly HTTPRequest m_request;
        ClientWebSocket m_socket;
        CancellationTokenSource m_cancel;
        Task m_sending = Task.CompletedTask;
        readonly object m_sendLock = new object();
        bool m_closeReported;
        readonly TaskCompletionSource<bool> m_closed = new TaskCompletionSource<bool>();

        /// <summary>Ends once the closes asked for so far are reported (or a second after each was asked).</summary>
        static Task s_closing = Task.CompletedTask;
        static readonly object s_closingLock = new object();

        public WebSocket(Uri uri)
        {
            m_request = new HTTPRequest(uri);
            PingFrequency = 1000;
        }

        public HTTPRequest InternalRequest
        {
            get { return m_request; }
        }

        public bool IsOpen
        {
            get { return m_socket != null && m_socket.State == WebSocketState.Open; }
        }

        public bool StartPingThread { get; set; }

        /// <summary>Milliseconds between pings while StartPingThread is set.</summary>
        public int PingFrequency { get; set; }

        /// <summary>Where the connection goes: the URI itself on this machine, else LANRIVEX_SERVER's
        /// host and port (null when there is no such local target).</summary>
        public static Uri LocalTarget(Uri uri)
        {
            UriBuilder target = new UriBuilder(uri);
            if (!IsLocal(uri.Host))
            {
                string setting = Environment.GetEnvironmentVariable(ServerSetting);
                Uri server;
                if (string.IsNullOrEmpty(setting) || !Uri.TryCreate(setting, UriKind.Absolute, out server) || !IsLocal(server.Host))
                    return null;
                target.Host = server.Host;
                target.Port = server.Port;
            }
            else if (uri.IsDefaultPort)
            {
                target.Port = -1;
            }
            target.Scheme = "ws";
            return target.Uri;
        }

        static bool IsLocal(string host)
        {
            IPAddress address;
            if (string.Equals(host, "localhost", StringComparison.OrdinalIgnoreCase))
                return true;
            return IPAddress.TryParse(host.Trim('[', ']'), out address) && IPAddress.IsLoopback(address);
        }

        public void Open()
        {
            if (m_socket != null)
                return;
            Uri target = LocalTarget(m_request.Uri);
            if (target == null)
            {
                Report(() =>
                {
                    if (OnError != null)
                        OnError(this, new Exception("WebSocket: " + m_request.Uri.Host + " is not on this machine and " + ServerSetting + " names no local server"));
                });
                return;
            }
            ClientWebSocket socket = new ClientWebSocket();
            socket.Options.CollectHttpResponseDetails = true;
            // Keep-alive here comes from ClientWebSocket, which by default sends unsolicited pong
            // frames at this interval, unlike BestHTTP's ping thread, which sends ping frames;
            // TimeSpan.Zero turns keep-alive off, so nothing is sent when StartPingThread is
            // unset.
            socket.Options.KeepAliveInterval = StartPingThread ? TimeSpan.FromMilliseconds(Math.Max(PingFrequency, 1)) : TimeSpan.Zero;
            m_socket = socket;
            m_cancel = new CancellationTokenSource();
            CancellationToken token = m_cancel.Token;
            Task closing;
            lock (s_closingLock)
                closing = s_closing;
            Task.Run(async () =>
            {
                try
                {
                    await closing;
                    await socket.ConnectAsync(target, token);
                }
                catch (Exception e)
                {
                    if (token.IsCancellationRequested)
                    {
                        ReportClosed((UInt16)WebSocketCloseStatus.NormalClosure, "");
                        return;
                    }
                    // On success this stub leaves InternalRequest.Response null, unlike BestHTTP,
                    // which keeps the server's answer to the upgrade handshake there.
                    if (socket.HttpStatusCode != 0)
                        m_request.Response = new HTTPResponse((int)socket.HttpStatusCode, socket.HttpStatusCode.ToString());
                    Report(() =>
                    {
                        if (OnError != null)
                            OnError(this, e);
                    });
                    return;
                }
                Report(() =>
                {
                    if (OnOpen != null)
                        OnOpen(this);
                });
                await Receive(socket, token);
            });
        }

        async Task Receive(ClientWebSocket socket, CancellationToken token)
        {
            byte[] buffer = new byte[8192];
            System.IO.MemoryStream message = new System.IO.MemoryStream();
            try
            {
                while (socket.State == WebSocketState.Open)
                {
                    WebSocketReceiveResult result = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), token);
                    if (result.MessageType == WebSocketMessageType.Close)
                    {
                        if (socket.State == WebSocketState.CloseReceived)
                            await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None);
                        ReportClosed((UInt16)(result.CloseStatus ?? WebSocketCloseStatus.NormalClosure), result.CloseStatusDescription ?? "");
                        return;
                    }
                    message.Write(buffer, 0, result.Count);
                    if (!result.EndOfMessage)
                        continue;
                    byte[] data = message.ToArray();
                    message.SetLength(0);
                    if (result.MessageType == WebSocketMessageType.Text)
                    {
                        string text = Encoding.UTF8.GetString(data);
                        Report(() =>
                        {
                            if (OnMessage != null)
                                OnMessage(this, text);
                        });
                    }
                    else
                    {
                        Report(() =>
                        {
                            if (OnBinary != null)
                                OnBinary(this, data);
                        });
                    }
                }
                if (socket.State == WebSocketState.Closed)
                    ReportClosed((UInt16)(socket.CloseStatus ?? WebSocketCloseStatus.NormalClosure), socket.CloseStatusDescription ?? "");
            }
            catch (Exception e)
            {
                if (token.IsCancellationRequested || m_closeReported)
                {
                    ReportClosed((UInt16)WebSocketCloseStatus.NormalClosure, "");
                    return;
                }
                Report(() =>
                {
                    if (OnError != null)
                        OnError(this, e);
                });
            }
        }

        void ReportClosed(UInt16 code, string text)
        {
            lock (m_sendLock)
            {
                if (m_closeReported)
                    return;
                m_closeReported = true;
            }
            Report(() =>
            {
                if (OnClosed != null)
                    OnClosed(this, code, text);
            });
            m_closed.TrySetResult(true);
        }

        void Report(Action callback)
        {
            EngineLoop.RunOnMainThread(callback);
        }

        public void Send(string message)
        {
            Send(Encoding.UTF8.GetBytes(message), WebSocketMessageType.Text);
        }

        public void Send(byte[] buffer)
        {
            Send(buffer, WebSocketMessageType.Binary);
        }

        void Send(byte[] data, WebSocketMessageType type)
        {
            ClientWebSocket socket = m_socket;
            if (socket == null || socket.State != WebSocketState.Open)
                return;
            CancellationToken token = m_cancel.Token;
            lock (m_sendLock)
            {
                // One send at a time, in the order they were asked for.
                m_sending = m_sending.ContinueWith(_ => socket.SendAsync(new ArraySegment<byte>(data), type, true, token)).Unwrap();
            }
        }

        /// <summary>Closes the connection normally; OnClosed follows.</summary>
        public void Close()
        {
            Close((UInt16)WebSocketCloseStatus.NormalClosure, "Bye!");
        }

        public void Close(UInt16 code, string message)
        {
            ClientWebSocket socket = m_socket;
            if (socket == null)
                return;
            Task sending;
            lock (m_sendLock)
                sending = m_sending;
            CancellationTokenSource cancel = m_cancel;
            lock (s_closingLock)
                s_closing = Task.WhenAll(s_closing, Task.WhenAny(m_closed.Task, Task.Delay(1000)));
            Task.Run(async () =>
            {
                try
                {
                    await sending;
                }
                catch (Exception)
                {
                }
                try
                {
                    if (socket.State == WebSocketState.Open)
                        await socket.CloseOutputAsync((WebSocketCloseStatus)code, message, CancellationToken.None);
                }
                catch (Exception)
                {
                }
                if (socket.State != WebSocketState.Open && socket.State != WebSocketState.CloseSent)
                    cancel.Cancel();
            });
        }
    }
}
