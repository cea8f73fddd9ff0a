using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Assets.Scripts.Managers.AssetBundleFeature;
using GameServer;
using LANRIVEX.Task;
using UnityEngine;
using Xunit;

/// <summary>
/// The start as a player runs it: Host's own scene and frame loop, driven by the commands a player types, against
/// the server stand-in in this process on a free port, with the game's files in a directory of the test's own.
/// </summary>
[Collection("Engine")]
public class StartTests : IDisposable
{
    readonly Server m_server;
    readonly string m_data;
    readonly string m_savedServer;
    readonly string m_savedData;
    readonly StringWriter m_output = new StringWriter();
    Host.Program m_host;

    public StartTests()
    {
        m_savedServer = Environment.GetEnvironmentVariable("LANRIVEX_SERVER");
        m_savedData = Environment.GetEnvironmentVariable("LANRIVEX_DATA");
        m_server = Server.Start(0);
        m_data = Path.Combine(Path.GetTempPath(), "lanrivex-start-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("LANRIVEX_SERVER", "http://127.0.0.1:" + m_server.Port);
        Environment.SetEnvironmentVariable("LANRIVEX_DATA", m_data);
    }

    /// <summary>A start of the program: Host's scene, anew.</summary>
    void Start()
    {
        EngineLoop.Reset();
        // A start is a new process: no request headers, no chat task and no sync waiting for its answer are left from
        // an earlier one.
        WebRequestManager.ClearHeaders();
        ChatTask.g_theInstance = null;
        foreach (Type sync in new[] { typeof(RequestSyncServerTime), typeof(RequestSyncStaminaCurrent) })
            sync.GetField("updateRequest", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        m_host = new Host.Program(m_output, 1);
        m_host.Start();
    }

    /// <summary>A first start: the title and the terms tapped, then the new player's tutorial battle.</summary>
    void StartAsNewPlayer()
    {
        Start();
        WaitFor("Pnl_Title/button0");
        Type("tap Pnl_Title/button0");
        WaitFor("pre_Pnl_Agreement_Modal/list0/button0");
        Type("tap pre_Pnl_Agreement_Modal/list0/button0");
        WaitForTutorial();
    }

    void Type(string command)
    {
        Assert.True(m_host.Execute(command));
    }

    /// <summary>Lets frames pass (wait) until the object at the path below the UI root is shown, at most 30 s.</summary>
    void WaitFor(string path)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (!Shown(path))
        {
            Assert.True(watch.ElapsedMilliseconds < 30000, "not shown: " + path);
            Type("wait 5");
        }
    }

    /// <summary>Lets frames pass until the new player is handed to the tutorial battle, at most 30 s.</summary>
    void WaitForTutorial()
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (!(G.taskScheduler.GetTask(TaskType.StageTask) is TutorialBossTask))
        {
            Assert.True(watch.ElapsedMilliseconds < 30000, "no tutorial battle");
            Type("wait 5");
        }
    }

    static bool Shown(string path)
    {
        GameObject root = GameObject.Find(UIManager.UI_ROOT_NAME);
        Transform t = root == null ? null : root.transform.Find(path);
        return t != null && t.gameObject.activeInHierarchy;
    }

    string Screen()
    {
        m_output.GetStringBuilder().Clear();
        Type("screen");
        return m_output.ToString();
    }

    /// <summary>A start that takes the server's player onto the device by the title's data transfer, the tutorial marked done.</summary>
    void StartWithDataTransfer()
    {
        Start();
        WaitFor("Pnl_Title/button3");
        Type("tap Pnl_Title/button3");
        WaitFor("pre_Pnl_CommonUI/common_text modal/list0/button0");
        Type("tap pre_Pnl_CommonUI/common_text modal/list0/button0");
    }

    /// <summary>The server forgets the account (a stand-in restarted), and the title is tapped: the stored code is unknown
    /// (user_not_found), and the dialog offers the data transfer or a new game.</summary>
    void StartWithTheAccountLost()
    {
        m_server.State.Player = null;
        Start();
        WaitFor("Pnl_Title/button0");
        Type("tap Pnl_Title/button0");
        WaitFor("pre_Pnl_CommonUI/common_text modal/list1/button1");
        Assert.Contains(LANRIVEX.Tables.String.ConvertString(393319), Screen());
    }

    /// <summary>A new game on a device that took a data transfer plays the tutorial again: its steps are cleared with the
    /// account.</summary>
    [Fact]
    public void StoredCodeTheServerDoesNotKnow_OffersNewPlay_WhichRegistersAnew()
    {
        StartAsNewPlayer();
        StartWithDataTransfer();
        Assert.True(G.TutorialFlagControl.IsVisited(G.eTUTORIALFLAG.FINISHED));
        string lost = m_server.State.Player.LoginCode;

        StartWithTheAccountLost();
        Type("tap pre_Pnl_CommonUI/common_text modal/list1/button1");
        WaitForTutorial();
        Assert.NotEqual(lost, m_server.State.Player.LoginCode);
        Assert.Equal(m_server.State.Player.LoginCode, LANRIVEX.C.loginCode);
        Assert.False(G.TutorialFlagControl.IsVisited(G.eTUTORIALFLAG.QUEST_TO_CHARACTER));
    }

    /// <summary>The data transfer with nothing to transfer (link_account_not_found) says so and stays on the title.</summary>
    [Fact]
    public void StoredCodeTheServerDoesNotKnow_DataTransferWithNothingToTransfer_FailsOnTheTitle()
    {
        StartAsNewPlayer();
        StartWithTheAccountLost();
        Type("tap pre_Pnl_CommonUI/common_text modal/list1/button0");
        WaitFor("pre_Pnl_CommonUI/system_modal/list0/button0");
        Assert.Contains(LANRIVEX.Tables.String.ConvertString(14), Screen());
        Type("tap pre_Pnl_CommonUI/system_modal/list0/button0");
        Type("wait 30");
        Assert.False(WebRequestManager.IsEmergenceFatalApiError);
        Assert.True(Shown("Pnl_Title/button0") && !Shown("pre_Pnl_genericLoading"));
    }

    /// <summary>Lets frames pass until <paramref name="done"/>, at most 120 s; meanwhile it taps as a player taps through
    /// talk and guides: the first of <paramref name="taps"/> that is shown (the one on top), each a path or paths
    /// tapped one after another ("a;b").</summary>
    void TapUntil(Func<bool> done, params string[] taps)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (!done())
        {
            Assert.True(watch.ElapsedMilliseconds < 120000, "stuck tapping " + string.Join(", ", taps) + Screen());
            string tap = Array.Find(taps, t => Shown(t.Split(';')[0]));
            if (tap != null)
                Array.ForEach(tap.Split(';'), path => Type("tap " + path));
            Type("wait 5");
        }
    }

    /// <summary>
    /// A new player's way, typed: the title, the terms, the tutorial battle fought turn by turn from the command input
    /// to its win (its experience a level up), the naming (a one-letter name refused), the town with the name in the
    /// header, the guides to the characters and back, and to the basic-training stage's first turn; a second start logs in
    /// with the stored code, offers that fight again (Back retires it) and goes into the town, whose board and event banner answer.
    /// </summary>
    [Fact]
    public void NewPlayer_TutorialBattleAndNamingToTheTown_ThenASecondStartStraightToTheTown()
    {
        const string Talk = "pre_Pnl_talk/button0", TapAll = "pre_Pnl_Tutorial_tapAll/button0", Name = "pre_Pnl_nameInput/button1";
        StartAsNewPlayer();
        TutorialBossTask battle = (TutorialBossTask)G.taskScheduler.GetTask(TaskType.StageTask);
        // The battle's talk is above the loading screen, which takes the taps below it until the boss comes in.
        TapUntil(() => Shown(Name), Talk, TapAll, "pre_Pnl_Loading/collision", "Pre_Pnl_CommandInput/list0/button0;Pre_Pnl_CommandInput/button0");
        Assert.True(battle.m_units[battle.m_mainTarget].IsDead());
        Assert.True(m_server.State.Player.TutorialBattleWon);
        Assert.Equal(2, m_server.State.Player.Level);

        Type("type " + Name + " A");
        TapUntil(() => Shown("pre_Pnl_CommonUI/common_text modal/list0/button0"), "pre_Pnl_nameInput/button0");
        Type("tap pre_Pnl_CommonUI/common_text modal/list0/button0");
        Type("type " + Name + " Aria");
        Type("tap pre_Pnl_nameInput/button0");
        TapUntil(() => Shown("pre_Pnl_LobbyScreen/tutorial0") && Screen().Contains("Lbl_name  \"Aria\""), Talk);
        Assert.Equal("Aria", m_server.State.Player.Name);
        // The guides: characters, then home; quest, free play, the training area, its stage, start.
        foreach (string clip in new[] { "1_01", "3_04", "5_01", "5_02", "5_03", "5_04", "5_05" })
        {
            string button = "pre_Pnl_Tutorial-ClipModel_4_0" + clip + "/button0";
            TapUntil(() => Shown(button), Talk, TapAll);
            TapUntil(() => !Shown(button), button);
        }
        TapUntil(() => G.g_stageTask != null && G.g_stageTask.m_stageid == Constants.BASIC_TRAINING_MASTER_STAGE_ID, Talk);
        TapUntil(() => Shown("Pre_Pnl_CommandInput/button0"));

        Start();
        WaitFor("Pnl_Title/button0");
        Type("tap Pnl_Title/button0");
        // The training's fight left behind is offered again; Back retires it.
        WaitFor("pre_Pnl_CommonUI/common_text modal/list1/button0");
        Type("tap pre_Pnl_CommonUI/common_text modal/list1/button0");
        TapUntil(() => Shown("pre_Pnl_LobbyScreen/list0/button0") && Screen().Contains("Lbl_name  \"Aria\""));
        Assert.Contains("stone  \"" + m_server.State.Count(m_server.State.Int("stacked_item.master_id.free_stone")) + "\"", Screen());

        // The town's walker: its model plays the walk of the route's x scale (1) until the route ends (20 s), then the
        // set's next walker comes.
        // (The set's first walker is drawn at random.)
        LobbyWalkNpcComponent walker = UnityEngine.Object.FindObjectOfType<LobbyWalkNpcComponent>();
        string first = walker.name;
        Assert.True(walker.transform.Find("model").GetComponent<Animation>().IsPlaying("walk"));
        TapUntil(() => UnityEngine.Object.FindObjectOfType<LobbyWalkNpcComponent>().name != first);
        // The board clears its mission; the event banner opens its page (the day's news page closed first).
        const string Page = "pre_Pnl_CommonUI/webviewNormal modal/button0";
        int board = PlayerState.Number(m_server.State.Rows("missiondata").Find(r => PlayerState.Number(r, "link_type") == (int)LANRIVEX.Tables.Mission.eLINK.LOBI), "id");
        TapUntil(() => m_server.State.Player.MissionProgress.ContainsKey(board) && !Shown(Page), Page, "pre_Pnl_LobbyScreen/button2");
        TapUntil(() => Shown(Page), "pre_Pnl_LobbyScreen/button4");

        // A third start takes the player over by the data transfer, the tutorial done: in the town, a touch on the
        // player's own model opens its profile, whose button1 shows the total-power ranking.
        Start();
        WaitFor("Pnl_Title/button3");
        Type("tap Pnl_Title/button3");
        WaitFor("pre_Pnl_CommonUI/common_text modal/list0/button0");
        Type("tap pre_Pnl_CommonUI/common_text modal/list0/button0");
        const string News = "pre_Pnl_CommonUI/webviewNormal modal/button0";
        TapUntil(() => Shown("pre_Pnl_LobbyScreen/button1") && !Shown(News) && !Shown("pre_Pnl_HomeLoading"), "Pnl_Title/button0", News);
        Stopwatch watch = Stopwatch.StartNew();
        while (!Shown("pre_Pnl_LobbyPlayerProfile/list0/button1"))
        {
            Assert.True(watch.ElapsedMilliseconds < 30000, "no profile" + Screen());
            // The player's own model, among those of the other users online.
            Transform town = GameObject.Find("WorldRoot/Characters").transform;
            for (int i = 0; i < town.childCount; i++)
            {
                if (town.GetChild(i).GetComponent<LobbyNpcComponent>().FriendCode == m_server.State.Player.FriendCode)
                    Type("tap WorldRoot/Characters/npc[" + i + "]");
            }
            // The profile opens on the server's answer: a second tap before it would close it.
            Stopwatch answer = Stopwatch.StartNew();
            while (!Shown("pre_Pnl_LobbyPlayerProfile/list0/button1") && answer.ElapsedMilliseconds < 5000)
                Type("wait 5");
        }
        Assert.Contains("text1  \"Aria\"", Screen());
        Type("tap pre_Pnl_LobbyPlayerProfile/list0/button1");
        WaitFor("pre_Pnl_TotalPower_Ranking/scrollview/scrollview_grid/rank_004/button");

        // The stamina spent elsewhere meanwhile, its next point due in a minute: the home button and back, and the
        // header shows the server's stamina and counts down to its next point.
        m_server.State.Player.Stamina = 7;
        m_server.State.Player.StaminaUpdatedAt = PlayerState.Now() - 120;
        Type("pause");
        Type("resume");
        TapUntil(() => Screen().Contains("text3  \"7/22\""));
        Type("wait 35");
        Assert.Matches("text4  \"(0:5.|1:00)\"", Screen());
    }

    public void Dispose()
    {
        EngineLoop.Reset();
        // What the start left in G and the bundle paths: the tutorial battle, the title's and the tutorial's paths.
        G.taskScheduler = null;
        G.g_stageTask = null;
        AssetBundlePathManager.IsTitle = false;
        AssetBundlePathManager.IsTutorial = false;
        m_server.Stop();
        Environment.SetEnvironmentVariable("LANRIVEX_SERVER", m_savedServer);
        Environment.SetEnvironmentVariable("LANRIVEX_DATA", m_savedData);
        if (Directory.Exists(m_data))
            Directory.Delete(m_data, true);
    }
}
