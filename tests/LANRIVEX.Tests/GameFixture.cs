using System;
using System.Diagnostics;
using System.Reflection;
using GameServer;
using LANRIVEX.Api;
using LANRIVEX.Tables;
using UnityEngine;
using Xunit;

/// <summary>
/// The set-up the tests share: the server stand-in started in this process with the game's web layer
/// pointed at it, frames run as GameMainObject runs them, and GameMainObject's own table loads.
/// </summary>
public static class GameFixture
{
    /// <summary>Runs frames as GameMainObject does (WebRequestManager.LateUpdate) until done or 10 s.</summary>
    public static void Pump(Func<bool> done)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (!done() && watch.ElapsedMilliseconds < 10000)
        {
            EngineLoop.Step();
            WebRequestManager.LateUpdate();
            System.Threading.Thread.Sleep(1);
        }
    }

    /// <summary>The server stand-in on a free port, the web layer set up against it.</summary>
    public static void WithServer(Action<Server> test)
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

    /// <summary>A new player, whose login code and hash the web layer sends from now on.</summary>
    public static Player Login(Server server)
    {
        Player player = server.State.Register();
        WebRequestManager.SetHeaderKeyValue("X-OSG-LOGIN-CODE", player.LoginCode);
        WebRequestManager.SetHeaderKeyValue("X-OSG-HASH", WebRequestManager.SHA256(player.Password + player.Hashkey));
        return player;
    }

    /// <summary>Sends the request and runs frames until it has completed or failed.</summary>
    public static ApiBase Call(ApiBase api)
    {
        bool done = false;
        api.Initialize(ApiErrorConfig.eSCREENID.UNSUPPORTED, data => done = true, (data, action) => done = true);
        WebRequestManager.WebRequest(api);
        Pump(() => done);
        Assert.True(done);
        return api;
    }

    /// <summary>The server's constants taken as the title takes them (TitleTask: Constants.Set).</summary>
    public static void LoadConstants()
    {
        ApiConstantList api = (ApiConstantList)Call(new ApiConstantList());
        Constants.Set(api.ApiResponse.Value.Integers);
        Constants.Set(api.ApiResponse.Value.Strings);
    }

    /// <summary>Runs GameMainObject's own load actions of these tables (StringTable, ItemTable, ...).</summary>
    public static void LoadTables(params string[] actions)
    {
        Type loadAction = typeof(GameMainObject).GetNestedType("LoadAction", BindingFlags.NonPublic);
        foreach (string action in actions)
            loadAction.GetMethod(action).Invoke(null, null);
    }
}
