using System;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using GameServer;
using LANRIVEX;
using LANRIVEX.Api;
using LANRIVEX.Task;
using UnityEngine;

/// <summary>
/// The game as a job of the lobby finds it, without the title: the server stand-in in this process on
/// a free port with a registered player, logged in as the title leaves it (login headers, password
/// hash, friend code and name, the constants, the common dialogs), the tables the boot loads, the scene's UI root, audio
/// and art parameters (as Host makes them), and a scheduler driven each frame as GameMainObject drives it. Tests that use
/// it run in the Engine collection and dispose it.
/// </summary>
public sealed class GameFixture : IDisposable
{
    public readonly Server Server;
    public readonly Player Player;
    readonly string m_savedServer;

    /// <summary>Does GameMainObject's part of each frame: the scheduler, then the web layer.</summary>
    class SchedulerDriver : MonoBehaviour
    {
        void Update() { G.taskScheduler.Update(); }
        void LateUpdate() { G.taskScheduler.LateUpdate(); WebRequestManager.LateUpdate(); }
    }

    public GameFixture()
    {
        m_savedServer = Environment.GetEnvironmentVariable("LANRIVEX_SERVER");
        Server = Server.Start(0);
        Environment.SetEnvironmentVariable("LANRIVEX_SERVER", "http://127.0.0.1:" + Server.Port);
        EngineLoop.Reset();
        G.g_uiCamera = new GameObject(UIManager.UI_ROOT_NAME);
        UnityEngine.Object.Instantiate(Resources.Load("System/Cameras/cameraGroup") as GameObject);
        GameObject artParams = Resources.Load("Scene/ArtParams") as GameObject;
        UnityEngine.Object.Instantiate(artParams).name = artParams.name;
        WebRequestManager.Setup(new GameObject("WebRequester"));
        WebRequestManager.ClearHeaders();

        Player = Server.State.Register();
        Player.Name = "Tester";
        C.passwordHash = WebRequestManager.SHA256(Player.Password + Player.Hashkey);
        WebRequestManager.SetHeaderKeyValue("X-OSG-LOGIN-CODE", Player.LoginCode);
        WebRequestManager.SetHeaderKeyValue("X-OSG-HASH", C.passwordHash);
        G.UserInfo = new UserInfo();
        G.UserInfo.FriendCode = Player.FriendCode;
        G.UserInfo.username = Player.Name;
        G.FriendModel = new LANRIVEX.Model.FriendshipModel(false);
        G.BlockListModel = new BlockListModel(false);
        G.GuildModel = new LANRIVEX.Model.GuildModel();
        G.NotBelongGuild = new LANRIVEX.Model.NotBelongGuild();

        G.stringsParamHolder = new ParamHolder<uint>();
        G.stringsParamHolder.LoadFromCSV("strings_jp");
        ParamHolder<uint> ngWords = new ParamHolder<uint>();
        ngWords.LoadFromCSV("ngwordchatdata");
        G.chatDirtyWordManager = new DirtyWordManager();
        G.chatDirtyWordManager.Initialize(ngWords);

        new TaskScheduler(false);
        G.taskScheduler.ReleaseTask(G.taskScheduler.GetTask(TaskType.StartupTask));
        G.taskScheduler.AddTask(new CommonUITask(), 50);
        new GameObject("GameMainObject").AddComponent<SchedulerDriver>();

        ApiConstantList constants = (ApiConstantList)Call(new ApiConstantList());
        Constants.Set(constants.ApiResponse.Value.Integers);
        Constants.Set(constants.ApiResponse.Value.Strings);
    }

    /// <summary>Runs frames (real time passes too, as on the device) until done or 10 s have passed.</summary>
    public bool Pump(Func<bool> done, int timeoutMilliseconds = 10000)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (!done() && watch.ElapsedMilliseconds < timeoutMilliseconds)
        {
            EngineLoop.Step();
            System.Threading.Thread.Sleep(1);
        }
        return done();
    }

    /// <summary>Runs frames for the given real time.</summary>
    public void Wait(int milliseconds)
    {
        Pump(() => false, milliseconds);
    }

    /// <summary>Sends one API request through WebRequestManager and waits for its answer.</summary>
    public ApiBase Call(ApiBase api)
    {
        bool done = false;
        api.Initialize(LANRIVEX.Tables.ApiErrorConfig.eSCREENID.UNSUPPORTED, data => done = true, (data, action) => done = true);
        WebRequestManager.WebRequest(api);
        Pump(() => done);
        return api;
    }

    /// <summary>The active object at a path below the UI root, as Host's tap and type find it.</summary>
    public static GameObject Find(string path)
    {
        Transform found = G.g_uiCamera.transform.Find(path);
        return found != null && found.gameObject.activeInHierarchy ? found.gameObject : null;
    }

    /// <summary>The texts of the active labels below the UI root, as Host's screen shows them.</summary>
    public static string[] Texts()
    {
        return G.g_uiCamera.GetComponentsInChildren<UILabel>().Select(label => label.text).ToArray();
    }

    /// <summary>The texts the common dialogs show now, without NGUI's colour codes.</summary>
    public static string[] DialogTexts()
    {
        Transform dialogs = G.g_uiCamera.transform.Find("pre_Pnl_CommonUI");
        if (dialogs == null)
            return new string[0];
        return dialogs.GetComponentsInChildren<UILabel>().Select(label => Regex.Replace(label.text, @"\[([0-9A-Fa-f]{6}|-)\]", string.Empty)).ToArray();
    }

    /// <summary>What Host's type command does: fills the input and submits it.</summary>
    public static void Type(string path, string text)
    {
        UIInput input = G.g_uiCamera.transform.Find(path).GetComponent<UIInput>();
        input.value = text;
        input.Submit();
    }

    /// <summary>What Host's tap command does.</summary>
    public static void Tap(string path)
    {
        GameObject target = G.g_uiCamera.transform.Find(path).gameObject;
        target.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
        target.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
        target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("LANRIVEX_SERVER", m_savedServer);
        EngineLoop.Reset();
        G.taskScheduler = null;
        ChatTask.g_theInstance = null;
        G.g_uiCamera = null;
        G.UserInfo = new UserInfo();
        C.passwordHash = string.Empty;
        WebRequestManager.ClearHeaders();
        Server.Stop();
    }
}
