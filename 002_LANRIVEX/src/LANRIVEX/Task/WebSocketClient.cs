/*
 * Wraps a WebSocket chat connection: Connect opens the socket and wires its callbacks, and Send
 * passes text on only when the socket is open and more than one second has passed since the last
 * send. When the socket closes or errors without Disconnect being called, Retry is started.
 * OnLateUpdate must be called every frame so that Retry can reconnect, at most five times and ten
 * seconds apart. Connection changes are reported through socketEvent, and joining the channel is
 * left to the onJoinChannel delegate once the socket opens.
 */
using System;
using BestHTTP.WebSocket;

namespace LANRIVEX.Task
{
    /// <summary>
    /// 送信回数制限
    /// </summary>
    internal class Retry
    {
        /// <summary>
        /// These are counts and seconds: up to five attempts, each at least 10 seconds after Start
        /// or the previous attempt.
        /// </summary>
        private const byte RETRY_MAX = 5;
        private const byte RETRY_INTERVAL = 10;

        private bool retry;
        private int retryCount;
        private float startTime;

        public Retry()
        {
        }

        public void Start()
        {
            this.retry = true;
            this.retryCount = 0;
            this.startTime = UnityEngine.Time.time;
        }

        public void Stop()
        {
            this.retry = false;
        }

        /// <summary>
        /// If the interval has passed, this uses one attempt and restarts the timer. After the
        /// fifth attempt it keeps returning false, while Enabled stays true until Stop is called.
        /// </summary>
        public bool Next()
        {
            if (UnityEngine.Time.time - this.startTime < RETRY_INTERVAL)
            {
                return false;
            }

            if (this.retryCount >= RETRY_MAX)
            {
                return false;
            }

            this.retryCount++;
            this.startTime = UnityEngine.Time.time;

            return true;
        }

        public bool Enabled
        {
            get { return this.retry; }
        }
    }

    public class WebSocketClient
    {
        private const int PING_FREQUENCY = 30000;

        public const string SCHEME = "wss";

        /// <summary>
        /// メッセージ送信間隔
        /// </summary>
        private const uint SendMessageSpanTime = 1;

        /// <summary>
        /// lastSendTime starts at construction, so a Send within one second of creating the client
        /// is refused.
        /// </summary>
        private Retry retry = new Retry();
        private DateTime lastSendTime = DateTime.Now;

        private string chatUri;
        private uint channelId;
        private WebSocket webSocket;
        private OnJoinChannelDelegate onJoinChannel;
        private OnWebSocketMessageDelegate onWebSocketMessage;

        public enum eSocketEvent : byte
        {
            CONNECT,
            RECONNECT,
            DISCONNECT,
        }

        public Action<eSocketEvent> socketEvent;

        public WebSocketClient(OnJoinChannelDelegate onJoinChannel, OnWebSocketMessageDelegate onWebSocketMessage)
        {
            this.onJoinChannel = onJoinChannel;
            this.onWebSocketMessage = onWebSocketMessage;
        }

        public uint ChannelId { get { return this.channelId; } }

        public void OnLateUpdate()
        {
            // While retry is enabled this returns early every frame, so the open-socket check
            // below runs only when no retry is pending.
            if (this.retry.Enabled)
            {
                if (this.retry.Next())
                {
                    // The stored URI and channel id are passed by value, so the reset of channelId
                    // inside Disconnect does not lose them.
                    this.Connect(this.chatUri, this.channelId);
                    TriLogger.Log("Chat Connect Retry Time: " + UnityEngine.Time.time);
                }
                return;
            }

            if (this.webSocket == null || this.webSocket.IsOpen == false)
            {
                return;
            }
        }

        private bool IsConnected()
        {
            return this.webSocket == null ? false : this.webSocket.IsOpen;
        }

        public void Connect(string chatUri, uint channelId)
        {
            // Disconnect runs first because it zeroes channelId and marks the close as intended,
            // which keeps the old socket's close from starting a retry.
            this.Disconnect();

            this.chatUri = chatUri;
            this.channelId = channelId;

            var uri = new Uri(this.chatUri);
            this.webSocket = new WebSocket(uri);
            this.webSocket.StartPingThread = true;
            this.webSocket.PingFrequency = PING_FREQUENCY; // 30秒

            this.webSocket.OnOpen = this.OnWebSocketOpen;
            this.webSocket.OnMessage = this.onWebSocketMessage;
            this.webSocket.OnBinary = this.OnBinaryMessageReceived;
            this.webSocket.OnClosed = this.OnWebSocketClosed;
            this.webSocket.OnError = this.OnWebSocketError;

            this.webSocket.Open();
        }

        /// <summary>
        /// wssの切断
        /// disconnect_channelで切断するとchatはできなくなる
        /// </summary>
        public void Disconnect()
        {
            TriLogger.Log("---Disconnect");
            // The flag stays true until OnWebSocketOpen clears it, so closes in between do not
            // trigger reconnection.
            this.IsDisconnect = true;
            if (this.webSocket != null)
            {
                this.webSocket.Close();
                this.webSocket = null;
            }

            this.channelId = 0;
        }

        public bool Send(string message)
        {
            if (this.IsConnected() == false)
            {
                return false;
            }

            if (this.CanSendMessage() == false)
            {
                return false;
            }

            this.lastSendTime = DateTime.Now;

            this.webSocket.Send(message);

            return true;
        }

        private bool CanSendMessage()
        {
            var now = DateTime.Now;
            var spanTime = now - this.lastSendTime;
            // The gap must be strictly more than one second: a send at 10.0 s followed by one at
            // 10.8 s gives 0.8, so the second returns false and the message is not queued.
            return spanTime.TotalSeconds > SendMessageSpanTime;
        }

        private void OnWebSocketOpen(WebSocket webSocket)
        {
            TriLogger.Log("websocket open: webSocket.OnMessage = " + (webSocket.OnMessage == null ? "NULL" : "OK"));

            if (this.socketEvent != null)
            {
                // Retry is still enabled only when this open came from a reconnect attempt, so
                // listeners can tell a first connect from a reconnect.
                if (retry.Enabled)
                {
                    this.socketEvent(eSocketEvent.RECONNECT);
                }
                else
                {
                    this.socketEvent(eSocketEvent.CONNECT);
                }
            }

            retry.Stop();
            // Stopping retry and clearing the flag here lets a later unexpected close start a new
            // round of reconnection.
            this.IsDisconnect = false;

            this.onJoinChannel(this);
        }

        private void OnBinaryMessageReceived(WebSocket webSocket, byte[] message)
        {
            TriLogger.Log("websocket binary received:");
        }

        private bool IsDisconnect;
        private void OnWebSocketClosed(WebSocket webSocket, UInt16 code, string message)
        {
            TriLogger.Log("websocket close");
            webSocket = null;

            if (this.socketEvent != null)
            {
                this.socketEvent(eSocketEvent.DISCONNECT);
            }

            // Only a close that Disconnect did not cause starts retry, and a round already running
            // is not restarted.
            if (this.IsDisconnect == false && this.retry.Enabled == false)
            {
                this.retry.Start();
            }
        }

        private void OnWebSocketError(WebSocket ws, Exception ex)
        {
            if (ws.InternalRequest.Response != null)
            {
                TriLogger.LogWarning("Status: " + ws.InternalRequest.Response.StatusCode + " " + ws.InternalRequest.Response.Message + " " + ws.InternalRequest.Uri);
            }

            if (ex != null)
            {
                TriLogger.LogWarning(ex.ToString() + "\n\r" + ex.Message + "\n\r" + ex.StackTrace);
            }

            // The field's socket is closed and retry begins if it is not already running, so the
            // first reconnect comes 10 seconds after the error.
            if (this.webSocket != null)
            {
                this.webSocket.Close();
            }

            if (this.retry.Enabled == false)
            {
                this.retry.Start();
            }
        }
    }
}
