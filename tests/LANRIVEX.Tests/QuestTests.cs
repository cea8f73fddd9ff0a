using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using GameServer;
using LANRIVEX.Controller;
using LANRIVEX.Tables;
using LANRIVEX.Task;
using LANRIVEX.Units;
using Message = LANRIVEX.Task.Message;
using Xunit;

/// <summary>Starting a quest: the checks before the start (QuestStartCheckController) and the start itself.</summary>
[Collection("Engine")]
public class QuestTests
{
    const ushort WOLF_DEN = 257;
    const ushort EMBER_DRAGON = 513;

    /// <summary>The dialog stand-in, with the stone dialog of the stamina refill too.</summary>
    class QuestDialogs : GameFixture.Dialogs
    {
        public override object HandleMessage(Message message)
        {
            if (message.ID == CommonUITask.MessageID_OpenModalStoneDialog)
                Shown.Add((CommonModalWindowData)message.param);
            else if (message.ID == CommonUITask.MessageID_CloseModalStoneDialog && message.param != null)
                ((Action)message.param)();
            return base.HandleMessage(message);
        }
    }

    /// <summary>The player's stage list and area info read again, as the lobby reads them (the campaign table as the title makes it).</summary>
    static void ReadStagesAndInfo()
    {
        G.CampaignModel.InitializeCampaignTable();
        bool done = false;
        new RequestNormMissionList(ApiErrorConfig.eSCREENID.UNSUPPORTED, () => done = true);
        GameFixture.Pump(() => done);
        done = false;
        new RequestStageList(ApiErrorConfig.eSCREENID.UNSUPPORTED, () => done = true);
        GameFixture.Pump(() => done);
        done = false;
        new RequestAreaInfo(ApiErrorConfig.eSCREENID.UNSUPPORTED, () => done = true);
        GameFixture.Pump(() => done);
    }

    static QuestDialogs AddDialogs()
    {
        QuestDialogs dialogs = new QuestDialogs();
        G.taskScheduler.AddTask(dialogs);
        return dialogs;
    }

    static string Text(uint id)
    {
        return LANRIVEX.Tables.String.ConvertString(id);
    }

    /// <summary>
    /// Free play of the Wolf Den: the checks pass (the power below the recommended one is confirmed), the start
    /// spends the stage's stamina on the server and the lesser fights of the stage are loaded with the room the
    /// server opened.
    /// </summary>
    [Fact]
    public void FreePlay_ChecksThenStartsTheLesserFightsOfTheStage()
    {
        using (GameFixture game = new GameFixture())
        {
            QuestDialogs dialogs = AddDialogs();
            ReadStagesAndInfo();
            int stamina = game.Server.State.Stamina();
            StageData stage = StageData.Get(WOLF_DEN);

            bool errored = false;
            QuestStartCheckController check = new QuestStartCheckController();
            check.OnComplete = () => new RequestFreeMatchingStageStart(ApiErrorConfig.eSCREENID.FREEMATCHING_STAGESELECT, null, api => errored = true, stage);
            check.StartForOwner(ApiErrorConfig.eSCREENID.FREEMATCHING_STAGESELECT, stage);
            Assert.Equal(LANRIVEX.Tables.String.Format(398323, "0", stage.recommend_totalpower.ToString("#,0")), dialogs.Shown[0].text);
            dialogs.Tap(CommonModalWindowData.eBUTTONCAPTION.ok);
            GameFixture.Pump(() => G.g_stageTask != null || errored);

            ZakoTask zako = Assert.IsType<ZakoTask>(G.g_stageTask);
            Assert.Equal(WOLF_DEN, zako.m_stageid);
            RoomState room = game.Server.State.PlayerRoom;
            Assert.Equal((int)WOLF_DEN, room.MasterStageId);
            Assert.False(room.Boss);
            Assert.Equal((uint)room.Id, zako.m_args.m_roomid);
            Assert.Equal(stamina - stage.stamina, game.Server.State.Stamina());
            Assert.Equal(game.Server.State.Stamina(), G.UserInfo.stamina);
            G.g_stageTask = null;
        }
    }

    /// <summary>
    /// The lesser fights won (no lesser enemy standing): the boss fight's join will carry their count (the Wolf
    /// Den has one), for which the server gives their gold and experience too.
    /// </summary>
    [Fact]
    public void LesserFightsWon_TheBossFightsJoinCarriesTheirCount()
    {
        using (GameFixture game = new GameFixture())
        {
            ZakoTask zako = new ZakoTask(WOLF_DEN, false, new StageChangeArgs(WOLF_DEN, 0));
            zako.m_stage = StageData.Get(WOLF_DEN);
            Assert.True((bool)typeof(ZakoTask).GetMethod("JudgeGameEnd", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(zako, null));
            Assert.Equal(1, zako.m_args.m_encountnum);
        }
    }

    /// <summary>
    /// The lesser fight at its turn limit (turn 8 of 8 played, a wolf pup and the party standing): the lesser fights
    /// are over all the same, finish_zako begins the room's boss fight, with no lesser fight counted.
    /// </summary>
    [Fact]
    public void LesserFightAtItsTurnLimit_GoesOnToTheBossFight()
    {
        using (GameFixture game = new GameFixture())
        {
            G.taskScheduler.AddTask(new StageApiTask());
            RoomState room = game.Server.State.NewRoom(WOLF_DEN, game.Player.FriendCode, 0, false);
            game.Player.RoomId = room.Id;
            ZakoTask zako = new ZakoTask(WOLF_DEN, false, new StageChangeArgs(WOLF_DEN, (uint)room.Id));
            zako.m_stage = StageData.Get(WOLF_DEN);
            zako.LimitTurn = 8;
            zako.m_CurrentTurnInfo.m_CurrentTurn = 9;
            PlayerController party = new PlayerController();
            party.characters.Add(1, new PlayerModel(eLANETYPE.CENTER, new CharacterRecord()));
            zako.m_players[zako.m_myLane = eLANETYPE.CENTER] = party;
            zako.m_enemyGroupList.Add(new MonsterModel(eLANETYPE.CENTER, 11, Npc.LoadFromCsv("Stages/001_0_01/nt001_0_01")[11]));
            Assert.True((bool)typeof(ZakoTask).GetMethod("JudgeGameEnd", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(zako, null));
            GameFixture.Pump(() => room.Boss);
            Assert.Equal(0, zako.m_args.m_encountnum);
        }
    }

    /// <summary>
    /// The lesser fights take the stage's first tier: each turn the standing wolf pups use its skill (the claw).
    /// </summary>
    [Fact]
    public void LesserFight_ThePupsUseTheSkillOfTheStagesFirstTier()
    {
        using (GameFixture game = new GameFixture())
        {
            ZakoTask zako = new ZakoTask(WOLF_DEN, false, new StageChangeArgs(WOLF_DEN, 0));
            zako.m_stage = StageData.Get(WOLF_DEN);
            zako.m_enemyGroupList.Add(new MonsterModel(eLANETYPE.CENTER, 11, Npc.LoadFromCsv("Stages/001_0_01/nt001_0_01")[11]));
            typeof(StageTaskBase).GetField("m_loadState", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(zako, eSTAGELOADSTATE.WAITING_UPDATE_ENEMYDATA);
            typeof(ZakoTask).GetMethod("LoadStageData", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(zako, null);
            G.g_stageTask = zako;
            new LANRIVEX.Phase.EnemyCommandInput().Awake();
            IList skills = (IList)typeof(OfflineBattleController).GetField("m_enemySkills", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(zako.m_offlineBattleController);
            object claw = Assert.Single(skills.Cast<object>());
            Assert.Equal((ushort)40961, claw.GetType().GetField("m_skillid").GetValue(claw));
            G.g_stageTask = null;
        }
    }

    /// <summary>
    /// The lesser fights over with the knight hurt (22 of 80 HP) and its barrier worn down: going on to the boss
    /// fight, the stage arguments carry the party's HP and barrier by local npc id, for the boss fight's join.
    /// </summary>
    [Fact]
    public void LesserFightsOver_TheBossFightsJoinCarriesThePartysHpAndBarrier()
    {
        using (GameFixture game = new GameFixture())
        {
            ZakoTask zako = new ZakoTask(WOLF_DEN, false, new StageChangeArgs(WOLF_DEN, 0));
            zako.m_stage = StageData.Get(WOLF_DEN);
            CharacterRecord record = new CharacterRecord();
            record.LocalNpcID = 1;
            record.Attributes.max_hp = 80;
            PlayerModel knight = new PlayerModel(eLANETYPE.CENTER, record);
            knight.Param.Hp = 22;
            knight.Param.HpBarrier.Update(3, 8);
            PlayerController party = new PlayerController();
            party.characters.Add(1, knight);
            zako.m_players[zako.m_myLane = eLANETYPE.CENTER] = party;
            zako.m_offlineBattleController = new OfflineBattleController();
            typeof(ZakoTask).GetMethod("HandleMessageEvent", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(zako, new object[] { new Message(StageApiTask.MessageID_CallApiBattleFinishZako + 100, null) });
            LANRIVEX.Protocol.ProtoCharacterForTurnEnd inherited = Assert.Single(zako.m_args.inheritanceInfo.characters);
            Assert.Equal(1, inherited.localNpcId);
            Assert.Equal(22u, inherited.hp);
            Assert.Equal(3u, inherited.hpBarrier.current);
        }
    }

    /// <summary>
    /// Free play of a boss-only stage (the Ember Dragon): the start spends the stage's stamina once and loads the
    /// boss fight of the room the server opened, begun as a boss fight, with no lesser fights before it.
    /// </summary>
    [Fact]
    public void FreePlay_BossOnlyStageStartsItsBossFight()
    {
        using (GameFixture game = new GameFixture())
        {
            AddDialogs();
            ReadStagesAndInfo();
            int stamina = game.Server.State.Stamina();
            StageData stage = StageData.Get(EMBER_DRAGON);

            bool errored = false;
            new RequestFreeMatchingStageStart(ApiErrorConfig.eSCREENID.FREEMATCHING_STAGESELECT, null, api => errored = true, stage);
            GameFixture.Pump(() => G.g_stageTask != null || errored);

            BossTask boss = Assert.IsType<BossTask>(G.g_stageTask);
            Assert.Equal(EMBER_DRAGON, boss.m_stageid);
            RoomState room = game.Server.State.PlayerRoom;
            Assert.True(room.Boss);
            Assert.Equal((uint)room.Id, boss.m_args.m_roomid);
            Assert.Equal(stamina - stage.stamina, game.Server.State.Stamina());
            G.g_stageTask = null;
        }
    }

    /// <summary>The lobby's norm list (asked with VISITNORMAL and CLEARNORMAL) holds the stage's norms, not yet met.</summary>
    [Fact]
    public void NormList_HoldsTheNormsOfTheStage()
    {
        using (GameFixture game = new GameFixture())
        {
            ReadStagesAndInfo();
            bool done = false;
            new RequestNormMissionList(ApiErrorConfig.eSCREENID.UNSUPPORTED, () => done = true);
            GameFixture.Pump(() => done);
            QuestListController.StageInfo stage = new QuestListController.StageInfo(StageData.Get(WOLF_DEN));
            Assert.NotEmpty(stage.NormMissions);
            Assert.All(stage.NormMissions, norm => Assert.False(norm.ActiveMission == null || norm.IsCleared));
        }
    }

    /// <summary>
    /// Stamina short: with the stones a refill costs (configdata 4098), the player is asked, the server refills
    /// for them and the start goes on; without, the stone short dialog offers the shop, and going back cancels.
    /// </summary>
    [Fact]
    public void StaminaShort_RefillsWithStonesOrOffersTheShop()
    {
        using (GameFixture game = new GameFixture())
        {
            QuestDialogs dialogs = AddDialogs();
            PlayerState state = game.Server.State;
            int freeStone = state.Int("stacked_item.master_id.free_stone");
            int cost = state.Column("configdata", 4098, "value");
            state.SetStamina(1);
            ReadStagesAndInfo();
            StageData stage = StageData.Get(WOLF_DEN);

            int completed = 0;
            int cancelled = 0;
            QuestStartCheckController check = new QuestStartCheckController();
            check.OnComplete = () => completed++;
            check.OnCancel = () => cancelled++;
            check.StartForOwner(ApiErrorConfig.eSCREENID.FREEMATCHING_STAGESELECT, stage);
            dialogs.Tap(CommonModalWindowData.eBUTTONCAPTION.ok);
            Assert.Equal(Text(332681), dialogs.Shown[1].text);
            int stones = state.Stones;
            dialogs.Tap(CommonModalWindowData.eBUTTONCAPTION.ok);
            GameFixture.Pump(() => dialogs.Shown.Count == 3);
            Assert.Equal(Text(332685), dialogs.Shown[2].text);
            Assert.Equal(stones - cost, state.Stones);
            Assert.Equal(1 + state.MaxStamina, G.UserInfo.stamina);
            dialogs.Tap(CommonModalWindowData.eBUTTONCAPTION.ok);
            Assert.Equal(1, completed);

            state.SetStamina(1);
            state.Add(freeStone, cost - 1 - state.Count(freeStone));
            ReadStagesAndInfo();
            check.StartForOwner(ApiErrorConfig.eSCREENID.FREEMATCHING_STAGESELECT, stage);
            dialogs.Tap(CommonModalWindowData.eBUTTONCAPTION.ok);
            Assert.Equal(Text(332686), dialogs.Shown[4].text);
            Assert.Contains(dialogs.Shown[4].ButtonSettings, button => button.caption == CommonModalWindowData.eBUTTONCAPTION.shop);
            dialogs.Tap(CommonModalWindowData.eBUTTONCAPTION.back);
            Assert.Equal(1, cancelled);
            Assert.Equal(cost - 1, state.Stones);
        }
    }

    /// <summary>
    /// The play style's room buttons open at player level 5, the roulette of the room search at level 2, as their
    /// covers read: below, the server leaves their features locked and a tap on them does nothing.
    /// </summary>
    [Fact]
    public void RoomsOpenAtLevelFive_TheRouletteAtLevelTwo()
    {
        using (GameFixture game = new GameFixture())
        {
            game.Player.StageClears[game.Server.State.Int("tutorial.master_stage_id")] = 1;
            foreach (int level in new int[] { 1, 2, 5 })
            {
                int found = 0;
                int roulette = 0;
                game.Player.Level = level;
                ReadStagesAndInfo();
                QuestPlayStyleController style = new QuestPlayStyleController();
                style.OnInitialize();
                style.OnFindRoom = () => found++;
                style.Open(null);
                QuestRoomSearchMenuController search = new QuestRoomSearchMenuController();
                search.OnInitialize();
                search.OnSearchRouletteMatching = () => roulette++;
                search.Open(null);
                GameFixture.Frames(10);
                GameFixture.Tap("pre_Pnl_Quest_Top/button1");
                GameFixture.Tap("pre_Pnl_RoomSearch/list0/button0");
                style.OnRelease();
                search.OnRelease();
                Assert.Equal(level >= 5 ? 1 : 0, found);
                Assert.Equal(level >= 2 ? 1 : 0, roulette);
            }
        }
    }

    /// <summary>
    /// A room another player opened for those who know its code, on a stage open to the player: the code typed in the
    /// room code dialog finds it, the player joins it, and once the player is ready the owner starts the boss fight; a
    /// join then is refused (118) with its text, back to the rooms.
    /// </summary>
    [Fact]
    public void RoomByCode_IsFoundJoinedAndStartedOnceReady()
    {
        using (GameFixture game = new GameFixture())
        {
            QuestDialogs dialogs = AddDialogs();
            ReadStagesAndInfo();
            G.UserInfo.FriendCode = game.Player.FriendCode;
            GameFixture.Call(new LANRIVEX.Api.ApiBattleRoomList(new LANRIVEX.Api.BattleRoomListRequest()));
            RoomState room = System.Linq.Enumerable.First(game.Server.State.Rooms.Values, r => !r.Published);
            Assert.True(G.UserInfo.ActiveStages.ContainsKey((ushort)room.MasterStageId));

            LANRIVEX.Api.Room selected = null;
            QuestRoomCodeInputController input = new QuestRoomCodeInputController();
            input.OnInitialize();
            input.OnRoomSelected = r => selected = r;
            input.FindStageInfo = id => new QuestListController.StageInfo(StageData.Get(id));
            input.Open();
            GameFixture.Frames(10);
            GameFixture.Type("pre_Pnl_RoomcodeDialog/input0", room.Code);
            GameFixture.Tap("pre_Pnl_RoomcodeDialog/button0");
            // The searched room's dialog is shown (faded in) with the room found.
            GameFixture.Pump(() => UnityEngine.GameObject.Find("UI Root(2D)/pre_Pnl_RoomSearchResultDialog").GetComponent<UIPanel>().alpha >= 1f);
            GameFixture.Tap("pre_Pnl_RoomSearchResultDialog/button0");
            Assert.Equal(room.Id, selected.Id);

            bool joined = false;
            QuestRoomJoinController join = new QuestRoomJoinController();
            join.OnJoinSuccessful = r => joined = true;
            join.Start(ApiErrorConfig.eSCREENID.PARTYFIND_BREAKIN_ROOMSELECT, selected);
            GameFixture.Pump(() => joined);
            Assert.NotNull(room.Member(game.Player.FriendCode));
            Assert.False(room.Boss);

            GameFixture.Call(new LANRIVEX.Api.ApiBattleReady(new LANRIVEX.Api.BattleReadyRequest { Ready = true }));
            LANRIVEX.Api.ApiBattleMatchingState state = (LANRIVEX.Api.ApiBattleMatchingState)GameFixture.Call(new LANRIVEX.Api.ApiBattleMatchingState());
            Assert.True(state.ApiResponse.Value.Boss);
            Assert.Equal(room.Code, state.ApiResponse.Value.RoomCode);

            bool back = false;
            join.OnError = () => back = true;
            join.Start(ApiErrorConfig.eSCREENID.PARTYFIND_BREAKIN_ROOMSELECT, selected);
            GameFixture.Pump(() => dialogs.Shown.Count == 1);
            Assert.Equal(Text(86555), dialogs.Shown[0].text);
            dialogs.Tap(CommonModalWindowData.eBUTTONCAPTION.close);
            GameFixture.Pump(() => back);
            Assert.False(WebRequestManager.IsEmergenceFatalApiError);
            input.OnRelease();
        }
    }

    /// <summary>The roulette matches only into the rooms of stages open to the player (the fight reads their status).</summary>
    [Fact]
    public void Roulette_MatchesOnlyRoomsOfTheStagesOpenToThePlayer()
    {
        using (GameFixture game = new GameFixture())
        {
            ReadStagesAndInfo();
            for (int i = 0; i < 20; i++)
            {
                GameFixture.Call(new LANRIVEX.Api.ApiBattleStartRoulette());
                Assert.True(G.UserInfo.ActiveStages.ContainsKey((ushort)game.Server.State.PlayerRoom.MasterStageId));
            }
        }
    }
}
