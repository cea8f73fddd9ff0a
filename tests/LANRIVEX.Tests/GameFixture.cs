using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using GameServer;
using LANRIVEX;
using LANRIVEX.Api;
using LANRIVEX.Tables;
using LANRIVEX.Task;
using Message = LANRIVEX.Task.Message;
using UnityEngine;
using Xunit;

/// <summary>
/// A logged-in game without its title: the server stand-in in this process on a free port, the scheduler
/// driven each frame as GameMainObject drives it, the constants, the master tables and the player's info
/// read from the server. Tests using it go in the Engine collection and Dispose it.
/// </summary>
public class GameFixture : IDisposable
{
    public Server Server { get; private set; }
    public Player Player { get; private set; }
    readonly string m_savedServer;

    /// <summary>The exceptions logged while the fixture lives (the frame goes on after them, as in Unity).</summary>
    public readonly List<string> Exceptions = new List<string>();

    /// <summary>Drives the scheduler and the web layer as GameMainObject's Update and LateUpdate do.</summary>
    class SchedulerDriver : MonoBehaviour
    {
        void Update() { G.taskScheduler.Update(); }
        void LateUpdate() { G.taskScheduler.LateUpdate(); WebRequestManager.LateUpdate(); }
    }

    /// <summary>GameMainObject's table loaders that add tasks talking to the chat or the store: not needed here.</summary>
    static readonly string[] s_skippedLoaders = { "AddChatTask", "AddStoreTask" };

    public GameFixture()
    {
        m_savedServer = Environment.GetEnvironmentVariable("LANRIVEX_SERVER");
        Application.logMessageReceived += OnLog;
        Server = Server.Start(0);
        Environment.SetEnvironmentVariable("LANRIVEX_SERVER", "http://127.0.0.1:" + Server.Port);
        EngineLoop.Reset();
        new GameObject(UIManager.UI_ROOT_NAME);
        // The scene's art parameters (named colours), as Host puts them in the scene.
        GameObject artParams = (GameObject)Resources.Load("Scene/ArtParams");
        UnityEngine.Object.Instantiate(artParams).name = artParams.name;
        new TaskScheduler(false);
        G.taskScheduler.ReleaseTask(G.taskScheduler.GetTask(TaskType.StartupTask));
        new GameObject("Driver").AddComponent<SchedulerDriver>();
        // What GameMainObject.Start adds besides: the UI root as G's UI camera, the camera group with the
        // audio manager; and where destination/info puts the asset bundles.
        G.g_uiCamera = GameObject.Find(UIManager.UI_ROOT_NAME);
        UnityEngine.Object.Instantiate(Resources.Load("System/Cameras/cameraGroup"));
        G.assetBundleRoot = "https://" + Server.AssetBundleHost;
        WebRequestManager.Setup(new GameObject("WebRequester"));
        WebRequestManager.ClearHeaders();

        Player = Server.State.Register();
        WebRequestManager.SetHeaderKeyValue("X-OSG-LOGIN-CODE", Player.LoginCode);
        WebRequestManager.SetHeaderKeyValue("X-OSG-HASH", WebRequestManager.SHA256(Player.Password + Player.Hashkey));
        LoadConstants();
        LoadAllTables();

        G.UserInfo = new UserInfo();
        // What the title's login leaves besides the headers: the friend code and the password hash (the chat
        // joins with it); the social models start empty, as in a new game.
        G.UserInfo.FriendCode = Player.FriendCode;
        C.passwordHash = WebRequestManager.SHA256(Player.Password + Player.Hashkey);
        G.FriendModel = new LANRIVEX.Model.FriendshipModel(false);
        G.BlockListModel = new BlockListModel(false);
        G.GuildModel = new LANRIVEX.Model.GuildModel();
        G.NotBelongGuild = new LANRIVEX.Model.NotBelongGuild();
        G.ItemInventory = new ItemInventory();
        G.JewelInventory = new JewelInventory();
        G.StackedItemInventory = new StackedItemInventory();
        bool done = false;
        new RequestAreaInfo(ApiErrorConfig.eSCREENID.UNSUPPORTED, () => done = true);
        Pump(() => done);
        G.CreateCachedObjectManager();
        new ApiGetCharacterInfoForEquipmentList().Request(characters => done = false);
        Pump(() => !done);
        G.ItemInventory.UpdateInventory((items, type) => { });
        G.JewelInventory.UpdateInventory((jewels, type) => { });
        Pump(() => !G.ItemInventory.IsUpdate && !G.JewelInventory.IsUpdate);
    }

    /// <summary>Runs GameMainObject's table loaders, as LoadCommon does once the common bundles are in.</summary>
    static void LoadAllTables()
    {
        GameObject holder = new GameObject("Loaders");
        holder.SetActive(false);
        GameMainObject main = holder.AddComponent<GameMainObject>();
        List<Action> loaders = (List<Action>)typeof(GameMainObject).GetField("LoadCommonActions", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(main);
        foreach (Action loader in loaders)
        {
            if (Array.IndexOf(s_skippedLoaders, loader.Method.Name) < 0)
                loader();
        }
        UnityEngine.Object.Destroy(holder);
    }

    /// <summary>
    /// What GameMainObject's start and LoadCommon do with the asset bundles: the startup bundle list from the
    /// manifest, then the bundles named (of LoadCommon's common bundles).
    /// </summary>
    public static void LoadBundles(params string[] bundles)
    {
        G.dataloadManager.Instanceate();
        bool done = false;
        G.dataloadManager.StartCoroutine(LoadBundles(bundles, () => done = true));
        Pump(() => done);
    }

    static System.Collections.IEnumerator LoadBundles(string[] bundles, Action onDone)
    {
        yield return G.dataloadManager.StartCoroutine(G.dataloadManager.LoadStartupBundleList(() => { }));
        foreach (string bundle in bundles)
            yield return G.dataloadManager.StartCoroutine(G.GetAssetBundleManager().LoadAssetBundle(bundle));
        onDone();
    }

    /// <summary>Runs frames (with a short sleep for the server) until done or 10 s; the web layer's
    /// completions are taken each frame, as GameMainObject's LateUpdate takes them.</summary>
    public static void Pump(Func<bool> done)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (!done() && watch.ElapsedMilliseconds < 10000)
        {
            EngineLoop.Step();
            WebRequestManager.LateUpdate();
            System.Threading.Thread.Sleep(1);
        }
        Assert.True(done());
    }

    /// <summary>The server stand-in on a free port and the web layer set up against it, without the game's
    /// tasks (for tests of the web layer and the server alone).</summary>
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

    /// <summary>Runs frames for the given real time (the chat counts its second between sends on the clock).</summary>
    public static void Wait(int milliseconds)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (watch.ElapsedMilliseconds < milliseconds)
        {
            EngineLoop.Step();
            System.Threading.Thread.Sleep(1);
        }
    }

    /// <summary>Runs n frames.</summary>
    public static void Frames(int n)
    {
        for (int i = 0; i < n; i++)
            EngineLoop.Step();
    }

    /// <summary>Sends one request and waits for its answer.</summary>
    public static ApiBase Call(ApiBase api)
    {
        bool done = false;
        api.Initialize(ApiErrorConfig.eSCREENID.UNSUPPORTED, data => done = true, (data, action) => done = true);
        WebRequestManager.WebRequest(api);
        Pump(() => done);
        return api;
    }

    /// <summary>
    /// Stands in for the common UI task's modal (and system) dialogs: keeps what each dialog shows, and closing one
    /// runs the caller's callback at once, as the dialog does after its close animation.
    /// </summary>
    public class Dialogs : TaskBase
    {
        public readonly List<CommonModalWindowData> Shown = new List<CommonModalWindowData>();

        public Dialogs() : base(TaskType.CommonUI) { }

        public override object HandleMessage(Message message)
        {
            if (message.ID == CommonUITask.MessageID_ShowModalDialog || message.ID == CommonUITask.MessageID_ShowSystemDialog)
                Shown.Add((CommonModalWindowData)message.param);
            else if ((message.ID == CommonUITask.MessageID_CloseModalDialog || message.ID == CommonUITask.MessageID_CloseSystemDialog) && message.param != null)
                ((Action)message.param)();
            return null;
        }

        /// <summary>Taps the button with the caption on the last dialog shown.</summary>
        public void Tap(CommonModalWindowData.eBUTTONCAPTION caption)
        {
            Shown[Shown.Count - 1].ButtonSettings.Find(button => button.caption == caption).action();
        }
    }

    /// <summary>Adds the dialog stand-in to the scheduler.</summary>
    public Dialogs AddDialogs()
    {
        Dialogs dialogs = new Dialogs();
        G.taskScheduler.AddTask(dialogs);
        return dialogs;
    }

    /// <summary>Host's tap (press, release, click) on the object at the path below the UI root.</summary>
    public static void Tap(string path)
    {
        Host("tap " + path);
    }

    /// <summary>What Host's tap sends, to an object found otherwise than by its path.</summary>
    public static void Tap(GameObject target)
    {
        target.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
        target.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
        target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>Host's type: fills the UIInput at the path and submits it.</summary>
    public static void Type(string path, string text)
    {
        Host("type " + path + " " + text);
    }

    /// <summary>Host's hold: a long press on the object at the path.</summary>
    public static void Hold(string path)
    {
        Host("hold " + path);
    }

    /// <summary>The event camera of Host's scene (orthographic, a unit a pixel), through which a finger's point is taken.</summary>
    public static void AddEventCamera()
    {
        GameObject camera = new GameObject("UICamera");
        Camera cam = camera.AddComponent<Camera>();
        cam.orthographic = true;
        cam.orthographicSize = Screen.height / 2f;
        camera.AddComponent<UICamera>();
    }

    /// <summary>Host's slide: the finger on the slider at the path, VALUE of the way across it.</summary>
    public static void Slide(string path, string value)
    {
        Host("slide " + path + " " + value);
    }

    static void Host(string command)
    {
        System.IO.StringWriter output = new System.IO.StringWriter();
        new Host.Program(output, 0).Execute(command);
        Assert.True(output.ToString().Length == 0, output.ToString());
    }

    void OnLog(string condition, string stackTrace, LogType type)
    {
        if (type == LogType.Exception)
            Exceptions.Add(condition + "\n" + stackTrace);
    }

    public void Dispose()
    {
        // The requests still out are answered before the server stops (the web layer's queue outlives
        // the scene): a last one, queued after them, is waited for.
        bool answered = false;
        ApiUnixTime last = new ApiUnixTime();
        last.Initialize(ApiErrorConfig.eSCREENID.UNSUPPORTED, data => answered = true, (data, action) => answered = true);
        WebRequestManager.WebRequest(last);
        Stopwatch watch = Stopwatch.StartNew();
        while (!answered && watch.ElapsedMilliseconds < 10000)
        {
            EngineLoop.Step();
            System.Threading.Thread.Sleep(1);
        }
        Application.logMessageReceived -= OnLog;
        Environment.SetEnvironmentVariable("LANRIVEX_SERVER", m_savedServer);
        EngineLoop.Reset();
        G.taskScheduler = null;
        ChatTask.g_theInstance = null;
        // The inventories it read are this player's: the next test reads its own.
        G.ItemInventory = new ItemInventory();
        G.JewelInventory = new JewelInventory();
        G.StackedItemInventory = new StackedItemInventory();
        Server.Stop();
    }
}
