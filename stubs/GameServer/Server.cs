// Stand-in for the game's servers: the HTTP API (POST /api/v1/<endpoint>, MessagePack bodies built from the
// game's own request and response classes with its MsgPackSerializer), the asset-bundle host (GET under
// /bundles/), the chat WebSocket (on the same port) and the battle socket (on the next), on 127.0.0.1 only. It
// keeps one player's state in memory; each reply is computed from the request and that state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Belterio.Serialization;
using LANRIVEX.Api;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace GameServer
{
    /// <summary>
    /// One API request: the endpoint, the body and the query (addPostData), and the login headers.
    /// </summary>
    public class ApiRequest
    {
        public string Endpoint;
        public byte[] Body;
        public IQueryCollection Query;
        public IHeaderDictionary Headers;

        /// <summary>The body as the game's request class (null when there is no body).</summary>
        public T Read<T>() where T : class
        {
            return Body.Length == 0 ? null : new MsgPackSerializer().Deserialize<T>(Body);
        }
    }

    public partial class Server
    {
        public const int DefaultPort = 8088;

        /// <summary>The asset-bundle root given to the game (it prepends https://); WWW sends it here.</summary>
        public const string AssetBundleHost = "cdn.lanrivex.example/bundles";

        /// <summary>The root of the web pages named to the game (news, help, terms...): nothing serves them.</summary>
        public const string WebHost = "www.lanrivex.example";

        readonly Dictionary<string, Func<ApiRequest, ApiResponseBase>> m_endpoints = new Dictionary<string, Func<ApiRequest, ApiResponseBase>>();
        readonly object m_lock = new object();
        WebApplication m_app;

        /// <summary>The port of the HTTP API and the chat WebSocket.</summary>
        public int Port { get; private set; }

        /// <summary>The player and the rest of the state.</summary>
        public PlayerState State { get; private set; }

        public static int Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : DefaultPort;
            Server server = Start(port);
            Console.WriteLine("GameServer on http://127.0.0.1:" + server.Port);
            server.m_app.WaitForShutdown();
            return 0;
        }

        /// <summary>Starts listening on 127.0.0.1:port (0: a free port) and returns at once.</summary>
        public static Server Start(int port)
        {
            Server server = new Server();
            server.State = new PlayerState(Path.Combine(AppContext.BaseDirectory, "constants.csv"));
            server.Register();

            WebApplicationBuilder builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.ConfigureKestrel(options => options.Listen(IPAddress.Loopback, port));
            WebApplication app = builder.Build();
            app.UseWebSockets();
            app.MapPost("/api/v1/{**endpoint}", server.HandleApi);
            // Before G.WebApiUrl is known the game sends the endpoint alone: the same API.
            app.MapPost("/{**endpoint}", server.HandleApi);
            app.MapGet("/bundles/{**path}", () => Results.Ok());
            app.Map("/", server.HandleChat);
            app.Start();
            server.m_app = app;
            server.Port = new Uri(app.Services.GetRequiredService<Microsoft.AspNetCore.Hosting.Server.IServer>()
                .Features.Get<IServerAddressesFeature>().Addresses.First()).Port;
            // The battle socket: on the next port (any free one when the API's is).
            server.StartBattleSocket(port == 0 ? 0 : port + 1);
            return server;
        }

        public void Stop()
        {
            CloseChat();
            StopBattleSocket();
            m_app.StopAsync().Wait();
            // Disposed, the app lets go of its configuration's file watcher (a process starting many servers ran out of them).
            m_app.DisposeAsync().AsTask().Wait();
        }

        void Add(string endpoint, Func<ApiRequest, ApiResponseBase> handler)
        {
            m_endpoints[endpoint] = handler;
        }

        async Task HandleApi(HttpContext context)
        {
            string endpoint = (string)context.Request.RouteValues["endpoint"];
            MemoryStream body = new MemoryStream();
            await context.Request.Body.CopyToAsync(body);
            ApiRequest request = new ApiRequest { Endpoint = endpoint, Body = body.ToArray(), Query = context.Request.Query, Headers = context.Request.Headers };

            Func<ApiRequest, ApiResponseBase> handler;
            if (!m_endpoints.TryGetValue(endpoint, out handler))
            {
                Console.Error.WriteLine("GameServer: no endpoint " + endpoint);
                context.Response.StatusCode = 404;
                return;
            }
            ApiResponseBase response;
            lock (m_lock)
            {
                // The player's total power as its equipment now gives it, for whatever the answer shows of it.
                if (State.Player != null)
                    State.Player.TotalPower = TotalPowerOf(State.Player);
                bool authenticated = Authenticated(request);
                if (authenticated)
                    State.LogIn();
                response = authenticated ? handler(request) : Error(State.ErrorCode("authenticate_failed"));
            }
            byte[] bytes = new MsgPackSerializer().Serialize(response);
            context.Response.ContentType = "application/x-msgpack";
            await context.Response.Body.WriteAsync(bytes);
        }

        /// <summary>
        /// The endpoints before the login (and the account transfer) need no login; the others need the
        /// player's login code and X-OSG-HASH = SHA-256 of the password and the hash key of the last login.
        /// </summary>
        bool Authenticated(ApiRequest request)
        {
            switch (request.Endpoint)
            {
                case "destination/info":
                case "login":
                case "constant/list":
                case "unix_time":
                case "user/register_device":
                    return true;
            }
            Player player = State.Player;
            return player != null && request.Headers["X-OSG-LOGIN-CODE"] == player.LoginCode
                && request.Headers["X-OSG-HASH"] == WebRequestManager.SHA256(player.Password + player.Hashkey);
        }

        static ApiResponseBase Error(int code)
        {
            return new ApiResponseBase { ErrorCode = code };
        }
    }
}
