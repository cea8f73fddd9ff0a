using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Assets.Scripts.Managers.AssetBundleFeature;
using GameServer;
using LANRIVEX.Task;
using LANRIVEX.Units;
using UnityEngine;
using Xunit;

/// <summary>
/// The new player's way after the title: the tutorial battle (TutorialBossTask and the tutorial phase
/// list, computed here with the game's own damage rules) and the naming (CharacterCreateTask).
/// </summary>
[Collection("Engine")]
public class PhaseTests
{
    /// <summary>
    /// Host's scene (GameMainObject started, the title up) with a new player logged in to the server
    /// stand-in, the constants and the web and bundle roots that destination/info gives.
    /// </summary>
    static void WithNewPlayer(Action<Server, Player> test)
    {
        GameFixture.WithServer(server =>
        {
            try
            {
                new Host.Program(TextWriter.Null, 0).Start();
                EngineLoop.Step();
                Player player = GameFixture.Login(server);
                G.frontWebRoot = "https://127.0.0.1:" + server.Port;
                G.assetBundleRoot = "https://" + Server.AssetBundleHost;
                GameFixture.LoadConstants();
                test(server, player);
            }
            finally
            {
                AssetBundlePathManager.IsTutorial = false;
                G.frontWebRoot = string.Empty;
                G.g_stageTask = null;
                G.taskScheduler = null;
            }
        });
    }

    /// <summary>Runs frames until done or 20 s; the player taps on through the talk and the tutorial's
    /// tap-anywhere guide, as a player reads them (unless told to leave them be).</summary>
    static void PlayUntil(Func<bool> done, bool tapOn = true)
    {
        Stopwatch watch = Stopwatch.StartNew();
        for (int frame = 0; !done() && watch.ElapsedMilliseconds < 20000; frame++)
        {
            EngineLoop.Step();
            System.Threading.Thread.Sleep(1);
            if (tapOn && frame % 10 == 0)
            {
                TapIfShown("pre_Pnl_talk/button0");
                TapIfShown("pre_Pnl_Tutorial_tapAll/button0");
            }
        }
        Assert.True(done());
    }

    static void TapIfShown(string path)
    {
        Transform t = GameObject.Find(UIManager.UI_ROOT_NAME).transform.Find(path);
        if (t != null && t.gameObject.activeInHierarchy)
            GameFixture.Tap(path);
    }

    /// <summary>What the turn's commands do to the target, as the offline battle computed them.</summary>
    static uint DamageTo(DamageInfo info, byte target)
    {
        uint damage = 0;
        foreach (List<Command> commands in info.m_commands.Values)
        {
            foreach (Command command in commands)
            {
                foreach (CommandSkillInfo skill in command.m_skill[0].m_skillinfos)
                {
                    if (skill.m_targetid == target)
                        skill.m_skilldamageinfos.ForEach(d => damage += d.m_damage);
                }
            }
        }
        return damage;
    }

    /// <summary>The tutorial stage as the title starts it for a new player, played to its first command input.</summary>
    static TutorialBossTask StartTutorialBattle()
    {
        AssetBundlePathManager.IsTutorial = true;
        TutorialBossTask stage = new TutorialBossTask(Constants.TUTORIAL_MASTER_STAGE_ID, false, new StageChangeArgs(Constants.TUTORIAL_MASTER_STAGE_ID, 1));
        G.g_stageTask = stage;
        LoadTaskManager.Load(new LoadTask.LoadSetting(G.taskScheduler.GetTask(TaskType.TitleTask), stage, Constants.TUTORIAL_MASTER_STAGE_ID, true, LANRIVEX.Tables.Tips.eSTAGESTATE.TUTORIAL));
        PlayUntil(() => stage.m_battle != null && stage.m_battle.IsNowPhase(typeof(LANRIVEX.TutorialPhase.Tutorial_3_03_1)));
        return stage;
    }

    /// <summary>
    /// The tutorial stage as the title starts it for a new player; its first turn from the command input:
    /// the knight's skill is reserved and decided, the turn is computed on this device, the knight's
    /// swing lands on its animation's hit event and takes the boss's HP down by the computed damage, the
    /// boss claws back, and the turn counter moves on.
    /// </summary>
    [Fact]
    public void TutorialBattle_FirstTurnFromCommandInputToTurnEnd()
    {
        WithNewPlayer((server, player) =>
        {
            TutorialBossTask stage = StartTutorialBattle();
            Assert.Equal(1, stage.m_CurrentTurnInfo.m_CurrentTurn);
            UnitModel boss = stage.m_units[stage.m_mainTarget];
            uint bossHp = boss.Param.Hp;
            Dictionary<byte, uint> partyHp = new Dictionary<byte, uint>();
            foreach (PlayerModel character in stage.m_players[stage.m_myLane].characters.Values)
                partyHp[character.LocalNpcID] = character.Param.Hp;

            GameFixture.Tap("Pre_Pnl_CommandInput/list0/button0");
            GameFixture.Tap("Pre_Pnl_CommandInput/button0");
            Assert.Equal(eSKILLBUTTONSTATE.DECIDED, stage.m_CurrentTurnInfo.m_SkillButtonState);

            PlayUntil(() => stage.m_battle.IsNowPhase(typeof(LANRIVEX.Phase.RaidAttack)));
            uint damage = DamageTo(stage.m_DamageInfo, stage.m_mainTarget);
            Assert.True(damage > 0);
            Assert.Equal(bossHp, boss.Param.Hp);

            PlayUntil(() => stage.m_CurrentTurnInfo.m_CurrentTurn == 2);
            Assert.Equal(bossHp - damage, boss.Param.Hp);
            Assert.Contains(stage.m_players[stage.m_myLane].characters.Values, character => character.Param.Hp < partyHp[character.LocalNpcID]);
        });
    }

    /// <summary>The status icons (icon1 to icon8) a gauge shows.</summary>
    static int StatusIcons(Transform gauge)
    {
        int shown = 0;
        for (int i = 1; i <= 8; i++)
            shown += gauge.Find("icon" + i).gameObject.activeSelf ? 1 : 0;
        return shown;
    }

    /// <summary>
    /// The tutorial battle's gauges: nine statuses on the boss and on a character, more than the eight icons, show
    /// the first eight; the boss's barrier halved at the turn's end shows halved over the boss and in the header,
    /// whose HP gauge stays the boss's HP.
    /// </summary>
    [Fact]
    public void TutorialBattle_GaugesShowEightOfNineStatuses_AndTheBarrierHalvedAtTheTurnEnd()
    {
        WithNewPlayer((server, player) =>
        {
            TutorialBossTask stage = StartTutorialBattle();
            UnitModel boss = stage.m_units[stage.m_mainTarget];
            Transform root = GameObject.Find(UIManager.UI_ROOT_NAME).transform;
            Transform over = root.Find("Pnl_NoneLayout/pre_Grp_bossGauge");
            Transform header = root.Find("pre_Pnl_BattleStatus/node0/pre_Grp_bossGauge");

            // Five buffs (attack to critical up) and four debuffs (attack to evasion down).
            PlayerModel knight = stage.m_players[stage.m_myLane].characters.Values.First();
            for (int i = 0; i < 9; i++)
            {
                LANRIVEX.Tables.eEFFECTTYPE effect = (LANRIVEX.Tables.eEFFECTTYPE)(i < 5 ? 101 + i : 116 + i);
                if (i < 5) { boss.AddBuff(effect, 3, false, false); knight.AddBuff(effect, 3, false, false); }
                else { boss.AddDeBuff(effect, 3, false, false); knight.AddDeBuff(effect, 3, false, false); }
            }
            Assert.Equal(8, StatusIcons(over));
            Assert.Equal(8, StatusIcons(header));
            Assert.Contains(root.GetComponentsInChildren<PlayerHpBuffComponent>(), gauge => StatusIcons(gauge.transform) == 8);

            boss.CheckBarrier(8, 8);
            boss.TurnEndBarrier();
            GameFixture.Wait(700);
            Assert.Equal(0.5f, over.Find("list0/icon0").GetComponent<UISprite>().fillAmount);
            Assert.Equal(0.5f, header.Find("list0/icon0").GetComponent<UISprite>().fillAmount);
            Assert.Equal(boss.Param.LeftHpRatio(), header.Find("node0").GetComponent<UISprite>().fillAmount);
        });
    }

    static string Label(string path)
    {
        return GameObject.Find(UIManager.UI_ROOT_NAME).transform.Find(path).GetComponent<UILabel>().text;
    }

    /// <summary>
    /// Naming after the tutorial battle: a one-letter name and a name with a restricted word are refused
    /// with a dialog and never sent; a good name goes through user/name and the server keeps it; the talk
    /// after it stays up while the download ends behind it, and the town loads once it has played to its end.
    /// </summary>
    [Fact]
    public void Naming_RefusesOneLetterAndRestrictedWordsAndTakesAGoodName_ThenItsTalkPlaysToItsEnd()
    {
        WithNewPlayer((server, player) =>
        {
            // What the tutorial battle leaves loaded, and its way to the naming.
            AssetBundlePathManager.IsTutorial = true;
            bool loaded = false;
            G.dataloadManager.StartCoroutine(Loaded(GameMainObject.GetInstance().LoadTutoralCommon(), () => loaded = true));
            PlayUntil(() => loaded);
            LoadTaskManager.Load(new LoadTask.LoadSetting(G.taskScheduler.GetTask(TaskType.TitleTask), new CharacterCreateTask(), Constants.TUTORIAL_MASTER_STAGE_ID, LANRIVEX.Tables.Tips.eSTAGESTATE.BOSS));
            const string Input = "pre_Pnl_nameInput/button1";
            const string Dialog = "pre_Pnl_CommonUI/common_text modal";
            PlayUntil(() => GameObject.Find(UIManager.UI_ROOT_NAME).transform.Find(Input) != null);
            GameFixture.Frames(30);

            foreach (string refused in new[] { "A", "xadminx" })
            {
                GameFixture.Type(Input, refused);
                GameFixture.Tap("pre_Pnl_nameInput/button0");
                GameFixture.Frames(15);
                Assert.Contains(LANRIVEX.Tables.String.ConvertString(65546), Label(Dialog + "/text1"));
                GameFixture.Tap(Dialog + "/list0/button0");
                GameFixture.Frames(15);
            }
            Assert.Equal(string.Empty, player.Name);

            GameFixture.Type(Input, "Aria");
            GameFixture.Tap("pre_Pnl_nameInput/button0");
            PlayUntil(() => player.Name == "Aria");

            PlayUntil(() => GameObject.Find(UIManager.UI_ROOT_NAME).transform.Find("pre_Pnl_bulkLoading/icon0").GetComponent<UISprite>().spriteName == "txt_assetHint3", false);
            GameFixture.Frames(30);
            Assert.NotEmpty(Label("pre_Pnl_talk/list0/text1"));
            PlayUntil(() => G.taskScheduler.GetTask(TaskType.QuestTask) != null);
        });
    }

    static System.Collections.IEnumerator Loaded(System.Collections.IEnumerator routine, Action done)
    {
        yield return G.dataloadManager.StartCoroutine(routine);
        done();
    }
}
