using System;
using System.Diagnostics;
using GameServer;
using LANRIVEX.Api;
using LANRIVEX.Tables;
using UnityEngine;
using Xunit;

/// <summary>The server stand-in, started in this process on a free port, through the game's own client code.</summary>
[Collection("Engine")]
public class ServerTests
{
    /// <summary>Runs frames as GameMainObject does (WebRequestManager.LateUpdate) until done or 10 s.</summary>
    static void Pump(Func<bool> done)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (!done() && watch.ElapsedMilliseconds < 10000)
        {
            EngineLoop.Step();
            WebRequestManager.LateUpdate();
            System.Threading.Thread.Sleep(1);
        }
    }

    static void WithServer(Action<Server> test)
    {
        string saved = Environment.GetEnvironmentVariable("LANRIVEX_SERVER");
        Server server = Server.Start(0);
        try
        {
            Environment.SetEnvironmentVariable("LANRIVEX_SERVER", "http://127.0.0.1:" + server.Port);
            EngineLoop.Reset();
            WebRequestManager.Setup(new GameObject("WebRequester"));
            WebRequestManager.ClearHeaders();
            test(server);
        }
        finally
        {
            Environment.SetEnvironmentVariable("LANRIVEX_SERVER", saved);
            EngineLoop.Reset();
            server.Stop();
        }
    }

    static ApiBase Call(ApiBase api)
    {
        bool done = false;
        api.Initialize(ApiErrorConfig.eSCREENID.UNSUPPORTED, data => done = true, (data, action) => done = true);
        WebRequestManager.WebRequest(api);
        Pump(() => done);
        Assert.True(done);
        return api;
    }

    [Fact]
    public void UserName_IsKeptForTheLoggedInPlayerAndRefusedWithoutItsHash()
    {
        WithServer(server =>
        {
            Player player = server.State.Register();
            WebRequestManager.SetHeaderKeyValue("X-OSG-LOGIN-CODE", player.LoginCode);
            WebRequestManager.SetHeaderKeyValue("X-OSG-HASH", WebRequestManager.SHA256(player.Password + "stale"));
            ApiBase refused = Call(new ApiUserName(new UserNameRequest { Name = "Mallory" }));
            Assert.Equal(server.State.ErrorCode("authenticate_failed"), refused.m_errorCode);
            Assert.Equal(string.Empty, player.Name);

            WebRequestManager.SetHeaderKeyValue("X-OSG-HASH", WebRequestManager.SHA256(player.Password + player.Hashkey));
            ApiBase renamed = Call(new ApiUserName(new UserNameRequest { Name = "Aria" }));
            Assert.Equal(0, renamed.m_errorCode);
            Assert.Equal("Aria", player.Name);
        });
    }
}
