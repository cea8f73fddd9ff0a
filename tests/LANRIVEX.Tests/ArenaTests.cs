using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using GameServer;
using LANRIVEX.Api;
using LANRIVEX.Controller;
using LANRIVEX.Tables;
using LANRIVEX.Task;
using Message = LANRIVEX.Task.Message;
using UnityEngine;
using Xunit;

/// <summary>The arena (PvP): its top, the entry, the matching and the battle against the server stand-in.</summary>
[Collection("Engine")]
public class ArenaTests
{
    const string Top = "pre_Pnl_Arena_Top/";

    static GameObject Find(string path)
    {
        Transform t = GameObject.Find(UIManager.UI_ROOT_NAME).transform.Find(path);
        return t != null && t.gameObject.activeInHierarchy ? t.gameObject : null;
    }

    static string Text(string path)
    {
        return Find(path).GetComponent<UILabel>().text;
    }

    /// <summary>Stands in for the lobby's task: what it is sent when the matched group goes to the battle.</summary>
    class Lobby : TaskBase
    {
        public QueueInfo Started;

        public Lobby() : base(TaskType.QuestTask) { }

        public override object HandleMessage(Message message)
        {
            if (message.ID == QuestTask.MessageID_ArenaStart)
                Started = (QueueInfo)message.param;
            return null;
        }
    }

    /// <summary>Runs frames until done (or 60 s), stopping at the first exception.</summary>
    static void Until(GameFixture game, Func<bool> done)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (!done() && watch.ElapsedMilliseconds < 60000 && game.Exceptions.Count == 0)
            GameFixture.Wait(50);
        Assert.True(game.Exceptions.Count == 0, string.Join("\n", game.Exceptions));
        Assert.True(done());
    }

    /// <summary>
    /// The lobby's state when its footer opens the arena (area info, norm missions, the player's models loaded),
    /// then the arena top as the footer's message opens it.
    /// </summary>
    static ArenaSelectController OpenTop(GameFixture game)
    {
        bool done = false;
        new RequestAreaInfo(ApiErrorConfig.eSCREENID.UNSUPPORTED, () => done = true);
        GameFixture.Pump(() => done);
        Assert.True(G.RestrictionFeature.IsUnlockArenaFeature);
        // What the lobby has read before its footer opens the arena: the norm missions.
        done = false;
        new RequestNormMissionList(ApiErrorConfig.eSCREENID.UNSUPPORTED, () => done = true);
        GameFixture.Pump(() => done);
        GameFixture.Pump(() => G.cachedObjectManager.MyCharacters.All(m => m.State != LANRIVEX.Units.eUNITSTATE.PREPARE && m.State != LANRIVEX.Units.eUNITSTATE.REPLACE_PARTS));

        ArenaSelectController arena = new ArenaSelectController();
        arena.Initialize(new UIManager());
        arena.ArenaListUpdateAndOpenArenaTop(null);
        GameFixture.Wait(2000);
        Assert.True(game.Exceptions.Count == 0, string.Join("\n", game.Exceptions));
        GameFixture.Pump(() => Find(Top + "button2") != null);
        GameFixture.Frames(30);
        return arena;
    }

    [Fact]
    public void Entry_IsMatchedAndFoughtOnTheBattleSocket_ThenTheRateChangesAndTheNormIsCleared()
    {
        using (GameFixture game = new GameFixture())
        {
            OpenTop(game);
            Assert.Equal(PlayerState.ARENA_START_RATE.ToString(), Text(Top + "list0/text1"));

            // The entry, the free matching: queued, matched with a team of the others, locked in.
            Lobby lobby = new Lobby();
            G.taskScheduler.AddTask(lobby);
            GameFixture.Tap(Top + "button2");
            GameFixture.Pump(() => Find("pre_Pnl_Arena_MatchingTop/button0") != null);
            GameFixture.Frames(10);
            GameFixture.Tap("pre_Pnl_Arena_MatchingTop/button0");
            GameFixture.Pump(() => Find("pre_Pnl_Arena_MatchingWaiting/list2") != null);
            Stopwatch watch = Stopwatch.StartNew();
            while (lobby.Started == null && watch.ElapsedMilliseconds < 20000)
                GameFixture.Wait(100);
            Assert.True(game.Exceptions.Count == 0, string.Join("\n", game.Exceptions));
            Assert.True(lobby.Started.LockedIn);

            // The other team's obelisk is left with 1 HP, so that the first hit decides the battle.
            game.Server.State.ArenaQueue.Battle.SetOpponentObeliskHp(1);

            // The battle, as the lobby starts it with the queue it was sent; it stands its camera on GameMainObject's group
            // and places its gauges with Host's UI camera.
            GameFixture.LoadBundles("cameras.unity3d");
            GameObject camera = new GameObject("UICamera");
            camera.transform.parent = GameObject.Find(UIManager.UI_ROOT_NAME).transform;
            camera.AddComponent<Camera>();
            GameObject main = new GameObject("GameMain");
            main.SetActive(false);
            main.AddComponent<GameMainObject>().MainCameraGroup = GameObject.Find("cameraGroup(Clone)");
            typeof(GameMainObject).GetField("Instance", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, main.GetComponent<GameMainObject>());
            ArenaTask stage = new ArenaTask((ushort)lobby.Started.MasterArenaId, false, new StageChangeArgs(lobby.Started, false));
            G.g_stageTask = stage;
            LoadTaskManager.Load(new LoadTask.LoadSetting(lobby, stage, (ushort)lobby.Started.MasterArenaId, Tips.eSTAGESTATE.PUSH_START));
            Until(game, () => stage.m_battle != null && stage.m_battle.IsNowPhase(typeof(LANRIVEX.Phase.ArenaCommandSelect)));

            // The first turn: the target stays the other team's obelisk; a skill is chosen and decided.
            byte obelisk = stage.GetEnemyObelisk();
            GameFixture.Tap("Pre_Pnl_CommandInput/list0/button0");
            GameFixture.Tap("Pre_Pnl_CommandInput/button0");
            Until(game, () => Find("Pre_Pnl_arenaResult_Rate/text2") != null);
            Assert.Equal(0u, stage.m_units[obelisk].Param.Hp);
            Assert.Equal(0u, game.Server.State.ArenaQueue.Battle.ObeliskHp(false));

            // The result: a win, the rate up by the server's change, and a play of the day used.
            int after = game.Server.State.ArenaRate(game.Player);
            Assert.True(after > PlayerState.ARENA_START_RATE);
            Assert.Equal(LANRIVEX.Task.eSTAGERESULT.WIN, stage.m_stageResult);
            Assert.Equal(1, game.Server.State.ArenaRecords[1].Win);
            // The arena's norm (missiondata's clear_arena_stage_id) cleared, its reward given.
            Dictionary<string, string> norm = game.Server.State.Rows("missiondata").Find(r => PlayerState.Number(r, "clear_arena_stage_id") == lobby.Started.MasterArenaId);
            Assert.Contains(PlayerState.Number(norm, "id"), game.Player.MissionsReceived);
            Assert.Equal(PlayerState.Number(norm, "reward_amount"), game.Server.State.Count(PlayerState.Number(norm, "reward_item_id")));
            Until(game, () => Text("Pre_Pnl_arenaResult_Rate/text2") == after.ToString("#,0"));
            G.g_stageTask = null;
        }
    }

    /// <summary>The top's ranking button: the rows near the player are the server's ranking, name and rate, the player's own row marked.</summary>
    [Fact]
    public void Ranking_ShowsTheServersRankersNearThePlayer()
    {
        using (GameFixture game = new GameFixture())
        {
            OpenTop(game);
            GameFixture.Tap(Top + "button0");
            const string Grid = "pre_Pnl_Arena_Ranking/scrollview/scrollview_grid";
            GameFixture.Pump(() => Find(Grid) != null && Find(Grid).transform.childCount > 0);
            GameFixture.Frames(5);
            Assert.Empty(game.Exceptions);

            List<UserState> ranking = game.Server.State.ArenaRanking();
            Transform grid = Find(Grid).transform;
            Assert.Equal(ranking.Count, grid.childCount);
            for (int i = 0; i < ranking.Count; i++)
            {
                Transform row = grid.GetChild(i).Find("button");
                Assert.Equal(ranking[i].Name ?? "", row.Find("text0").GetComponent<UILabel>().text ?? "");
                Assert.Equal(game.Server.State.ArenaRate(ranking[i]).ToString("#,0"), row.Find("text2").GetComponent<UILabel>().text);
                Assert.Equal((i + 1).ToString(), row.Find("list0/text0").GetComponent<UILabel>().text);
                Assert.Equal(ranking[i] == game.Server.State.Player, row.Find("node1").gameObject.activeSelf);
            }
        }
    }

    /// <summary>
    /// Arena points held within the item's caution amount of their maximum: a normal entry first asks (going back stays
    /// on the top), a mock entry goes straight on to the matching; with a few points held the normal entry does not ask.
    /// </summary>
    [Fact]
    public void Entry_WarnsOfArenaPointsHeld_TheMockEntryDoesNot()
    {
        using (GameFixture game = new GameFixture())
        {
            GameFixture.Dialogs dialogs = game.AddDialogs();
            int pvp = game.Server.State.Int("stacked_item.master_id.store_point.pvp");
            Action<int> hold = count =>
            {
                game.Server.State.Player.Stacked[pvp] = count;
                bool read = false;
                G.StackedItemInventory.IsUpdate = true;
                G.StackedItemInventory.UpdateInventory((items, type) => read = true);
                GameFixture.Pump(() => read);
            };
            hold(game.Server.State.Int("stacked_item.maximum.store_point") - 10);
            ArenaSelectController arena = OpenTop(game);

            GameFixture.Tap(Top + "button2");
            CommonBackOkWindowData warning = Assert.IsType<CommonBackOkWindowData>(Assert.Single(dialogs.Shown));
            Assert.Equal("Your arena points are near their maximum and points past it are lost. Enter the arena anyway?", warning.text);
            dialogs.Tap(CommonModalWindowData.eBUTTONCAPTION.back);
            GameFixture.Frames(10);
            Assert.Null(Find("pre_Pnl_Arena_MatchingTop"));
            Assert.NotNull(Find(Top + "button2"));

            GameFixture.Tap(Top + "button3");
            GameFixture.Pump(() => Find("pre_Pnl_Arena_MatchingTop/button0") != null);
            Assert.Single(dialogs.Shown);

            // The norm's 50 points: back on the top, the entry goes on without asking.
            hold(50);
            arena.PushBack();
            GameFixture.Pump(() => Find(Top + "button2") != null && Find("pre_Pnl_Arena_MatchingTop") == null);
            GameFixture.Frames(30);
            GameFixture.Tap(Top + "button2");
            GameFixture.Pump(() => Find("pre_Pnl_Arena_MatchingTop/button0") != null);
            Assert.Single(dialogs.Shown);
            Assert.Empty(game.Exceptions);
        }
    }

    /// <summary>Opens the entry from the top and taps one of its buttons.</summary>
    static void Entry(string button)
    {
        GameFixture.Tap(Top + "button2");
        GameFixture.Pump(() => Find("pre_Pnl_Arena_MatchingTop/" + button) != null);
        GameFixture.Frames(10);
        GameFixture.Tap("pre_Pnl_Arena_MatchingTop/" + button);
    }

    /// <summary>
    /// The entry's party room: opened with the player its only member, started after the confirm for fewer than three
    /// members; the waiting screen has it matched with the others and locked in.
    /// </summary>
    [Fact]
    public void PartyRoom_OpenedAndStartedAfterTheConfirm_IsMatchedAndLockedIn()
    {
        using (GameFixture game = new GameFixture())
        {
            GameFixture.Dialogs dialogs = game.AddDialogs();
            OpenTop(game);
            Lobby lobby = new Lobby();
            G.taskScheduler.AddTask(lobby);
            Entry("button2");
            GameFixture.Pump(() => Find("pre_Pnl_Arena_MatchingDetail/button1") != null);
            GameFixture.Frames(10);
            Assert.Equal(game.Server.State.ArenaQueue.Code, Text("pre_Pnl_Arena_MatchingDetail/text0"));

            GameFixture.Tap("pre_Pnl_Arena_MatchingDetail/button1");
            Assert.Equal(G.stringsParamHolder.Param<string>(86540u), Assert.IsType<CommonBackOkWindowData>(dialogs.Shown.Last()).text);
            dialogs.Tap(CommonModalWindowData.eBUTTONCAPTION.ok);
            Until(game, () => lobby.Started != null);
            Assert.True(lobby.Started.LockedIn);
            Assert.Equal(game.Player.FriendCode, lobby.Started.OwnerFriendCode);
            Assert.Equal(3, lobby.Started.Others.Count);
        }
    }

    /// <summary>
    /// The entry's code: a wrong one is refused with its text and the code dialog stays; the code of the room one of the
    /// others holds finds it, the player joins it and marks ready, and its owner starts it: matched and locked in.
    /// </summary>
    [Fact]
    public void PartyRoom_JoinedByItsCode_IsStartedOnceReady()
    {
        using (GameFixture game = new GameFixture())
        {
            GameFixture.Dialogs dialogs = game.AddDialogs();
            OpenTop(game);
            ArenaQueueState room = Assert.Single(game.Server.State.ArenaRooms);
            Lobby lobby = new Lobby();
            G.taskScheduler.AddTask(lobby);
            Entry("button3");
            GameFixture.Pump(() => Find("pre_Pnl_RoomcodeDialog/button0") != null);

            GameFixture.Type("pre_Pnl_RoomcodeDialog/input0", room.Code == "99999" ? "99998" : "99999");
            GameFixture.Tap("pre_Pnl_RoomcodeDialog/button0");
            GameFixture.Pump(() => dialogs.Shown.Count > 0);
            Assert.Equal(LANRIVEX.Tables.String.ConvertString(86549u), dialogs.Shown.Last().text);
            dialogs.Tap(CommonModalWindowData.eBUTTONCAPTION.close);
            GameFixture.Frames(10);
            Assert.NotNull(Find("pre_Pnl_RoomcodeDialog/button0"));

            GameFixture.Type("pre_Pnl_RoomcodeDialog/input0", room.Code);
            GameFixture.Tap("pre_Pnl_RoomcodeDialog/button0");
            GameFixture.Pump(() => Text("pre_Pnl_Arena_MatchingFound/list0/list0/text0") == room.Owner.Name);
            GameFixture.Tap("pre_Pnl_Arena_MatchingFound/button0");
            GameFixture.Pump(() => Find("pre_Pnl_Arena_MatchingDetail/button1") != null);
            GameFixture.Frames(10);
            GameFixture.Tap("pre_Pnl_Arena_MatchingDetail/button1");
            Until(game, () => lobby.Started != null);
            Assert.True(lobby.Started.LockedIn);
            Assert.Equal(room.Owner.FriendCode, lobby.Started.OwnerFriendCode);
            Assert.Contains(lobby.Started.Members, m => m.FriendCode == game.Player.FriendCode);
        }
    }

    /// <summary>
    /// The rate screen of a loss that takes the rate below its rank's lowest: it counts down step by step from the rate
    /// before to the rate after (never up, as a rank-up would), and ends on it.
    /// </summary>
    [Fact]
    public void RateScreen_OfALossBelowTheRank_CountsDownToTheNewRate()
    {
        using (GameFixture game = new GameFixture())
        {
            PlayerState state = game.Server.State;
            ArenaResultData result = new ArenaResultData(new ArenaResultResponseData { ArenaRateBefore = 1000, ArenaRateAfter = 988, ArenaRankBefore = state.ArenaRankOf(1000), ArenaRankAfter = state.ArenaRankOf(988) }, null, null);
            result.Info.Set(false);
            GameObject panel = UnityEngine.Object.Instantiate(Resources.Load("UI/Battle/Component/Pre_Pnl_arenaResult_Rate") as GameObject);
            ArenaBattleResultRateComponent rate = panel.AddComponent<ArenaBattleResultRateComponent>();
            rate.Open(new UIArenaBattleResultData(result));
            List<int> shown = new List<int>();
            for (int i = 0; i < 300 && !rate.IsDone; i++)
            {
                GameFixture.Frames(1);
                shown.Add(int.Parse(panel.transform.Find("text2").GetComponent<UILabel>().text, System.Globalization.NumberStyles.AllowThousands));
            }
            Assert.True(rate.IsDone);
            Assert.Equal(988, shown.Last());
            Assert.All(shown, value => Assert.InRange(value, 988, 1000));
            Assert.Contains(shown, value => value > 988 && value < 1000);
            for (int i = 1; i < shown.Count; i++)
                Assert.True(shown[i] <= shown[i - 1]);
        }
    }

    /// <summary>A result missed (a battle that ended with nobody connected), shown at the next start: its win, and no rate.</summary>
    [Fact]
    public void UnreadResult_ShowsTheWin_ThenEndsWithoutARate()
    {
        using (GameFixture game = new GameFixture())
        {
            ArenaResultInfo info = new ArenaResultInfo();
            info.Set(true);
            ArenaBattleResultController result = new ArenaBattleResultController(new UIArenaBattleResultData(new ArenaResultData(new UnreadArenaResult { Win = true }, info)));
            Until(game, () => Find("Pre_Pnl_arenaResult_WinLose/text2") != null);
            Assert.Equal(LANRIVEX.Tables.String.ConvertString(331694), Text("Pre_Pnl_arenaResult_WinLose/text2"));
            Until(game, () => result.IsDone);
            Assert.Null(Find("Pre_Pnl_arenaResult_Rate"));
        }
    }

    /// <summary>
    /// Before any battle the top shows the player's place in the rate ranking, and the total-power ranking counts the
    /// player's power from what its characters wear.
    /// </summary>
    [Fact]
    public void Top_ShowsThePlayersRanking_AndThePowerRankingItsPower()
    {
        using (GameFixture game = new GameFixture())
        {
            OpenTop(game);
            Assert.Equal((game.Server.State.ArenaRanking().IndexOf(game.Player) + 1).ToString(), Text(Top + "list0/text0"));
            Assert.Equal(game.Server.State.ArenaRankOf(PlayerState.ARENA_START_RATE), G.UserInfo.ArenaRank);
            ApiRankingUserTotalPower power = (ApiRankingUserTotalPower)GameFixture.Call(new ApiRankingUserTotalPower(new RankingUserTotalPowerRequest { TopLimit = 10 }));
            Assert.True(power.ApiResponse.Value.Own.TotalPower > 0);
        }
    }

    /// <summary>The record shows the battles played in the arena now open: its wins and battles, and its win rate.</summary>
    [Fact]
    public void Record_CountsTheBattlesPlayed()
    {
        using (GameFixture game = new GameFixture())
        {
            game.Server.State.ArenaRecords[1] = new ArenaRecordState { Win = 1, Total = 2 };
            OpenTop(game);
            GameFixture.Tap(Top + "list0/button0");
            GameFixture.Pump(() => Find("pre_Pnl_Arena_Record/scrollview/list0/text3") != null);
            GameFixture.Frames(5);
            Assert.Equal(LANRIVEX.Tables.String.Format(331690u, 1, 2), Text("pre_Pnl_Arena_Record/scrollview/list0/text3"));
            Assert.Equal(LANRIVEX.Tables.String.Format(331701u, 50), Text("pre_Pnl_Arena_Record/scrollview/list0/text2"));
        }
    }
}
