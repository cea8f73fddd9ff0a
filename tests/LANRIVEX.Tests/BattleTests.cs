using System;
using System.Collections.Generic;
using System.Reflection;
using LANRIVEX.Controller;
using LANRIVEX.Tables;
using LANRIVEX.Task;
using LANRIVEX.Units;
using UnityEngine;
using Xunit;

// G and the engine scene are shared: not in parallel with the other engine tests.
[Collection("Engine")]
public class BattleTests : IDisposable
{
    /// <summary>The other tests start without the tables and the stage task these leave in G.</summary>
    public void Dispose()
    {
        G.g_stageTask = null;
        G.skillParamHolder = null;
        G.configParamHolder = null;
        EngineLoop.Reset();
    }

    const int Seed = 20240601;

    const ushort FlameSlash = 4097;
    const ushort Claw = 40961;

    /// <summary>The tutorial stage's tables (presets and npcs), the skill and config tables, a stage
    /// task holding the given units, and an offline battle with them; the turn's random is seeded.</summary>
    static OfflineBattleController NewBattle(out TutorialBossTask stage, byte[] playerIds, byte[] enemyIds)
    {
        EngineLoop.Reset();
        GameFixture.LoadTables("SkillTable", "ConfigTable");

        stage = new TutorialBossTask(0, false, null);
        G.g_stageTask = stage;
        stage.m_myLane = eLANETYPE.CENTER;
        stage.m_CurrentTurnInfo.m_Random = new MersenneTwister(Seed);

        Dictionary<eLANETYPE, List<TutorialPreset>> presets = TutorialPreset.LoadFromCsv("Stages/000_0_01/tp000_0_01");
        Dictionary<byte, Npc> npcs = Npc.LoadFromCsv("Stages/000_0_01/nt000_0_01");
        PlayerController player = new PlayerController();
        player.userinfo.lane = eLANETYPE.CENTER;
        player.userinfo.isMine = true;
        stage.m_players[eLANETYPE.CENTER] = player;

        OfflineBattleController battle = new OfflineBattleController();
        foreach (byte id in playerIds)
        {
            TutorialPreset preset = presets[eLANETYPE.FIRE].Find(p => p.localNpcID == 1);
            preset.localNpcID = id;
            PlayerModel model = new PlayerModel(eLANETYPE.CENTER, preset);
            player.characters.Add(id, model);
            stage.m_units[id] = model;
            battle.AddPlayer(model);
        }
        foreach (byte id in enemyIds)
        {
            MonsterModel model = new MonsterModel(eLANETYPE.CENTER, id, npcs.ContainsKey(id) ? npcs[id] : npcs[101]);
            stage.m_units[id] = model;
            stage.m_enemyGroupList.Add(model);
            battle.AddEnemy(model);
        }
        player.m_target = enemyIds[0];
        return battle;
    }

    /// <summary>The units as the offline battle's damage rules keep them.</summary>
    static Damage.UnitParameterManager Units(OfflineBattleController battle)
    {
        FieldInfo field = typeof(OfflineBattleController).GetField("m_unitParameterManager", BindingFlags.NonPublic | BindingFlags.Instance);
        return (Damage.UnitParameterManager)field.GetValue(battle);
    }

    static uint Hp(OfflineBattleController battle, byte id)
    {
        return Units(battle).Get(id).Hp;
    }

    static List<CommandSkillDamageInfo> DamagesTo(LANRIVEX.Task.DamageInfo info, byte target)
    {
        List<CommandSkillDamageInfo> damages = new List<CommandSkillDamageInfo>();
        foreach (List<Command> commands in info.m_commands.Values)
        {
            foreach (Command command in commands)
            {
                foreach (CommandSkillInfo skill in command.m_skill[0].m_skillinfos)
                {
                    if (skill.m_targetid == target)
                    {
                        damages.AddRange(skill.m_skilldamageinfos);
                    }
                }
            }
        }
        return damages;
    }

    /// <summary>One turn: the knight (atk 60) casts Flame Slash (power 120, accuracy 100) at the
    /// dragon (def 20, evasion 5, 1500 HP). The hit always lands (accuracy/evasion is clamped to 2),
    /// the damage is max(60 − 20/3, 1) × 1.2 spread by the turn's second random draw over
    /// [0.95, 1.05), and the dragon's HP falls by exactly that.</summary>
    [Fact]
    public void OneOfflineTurn_DamageAndHpFollowTheDamageRules()
    {
        TutorialBossTask stage;
        OfflineBattleController battle = NewBattle(out stage, new byte[] { 1 }, new byte[] { 100 });
        PlayerModel knight = stage.m_players[eLANETYPE.CENTER].characters[1];
        battle.InputPlayerSkill(1, 100, new PlayerSkill(FlameSlash, knight.EquipWeaponId[0]));

        LANRIVEX.Task.DamageInfo info = battle.ExecTurnEnd();

        MersenneTwister random = new MersenneTwister(Seed);
        random.NextDouble();
        double spread = 0.95 + (1.05 - 0.95) * random.NextDouble();
        bool critical = random.NextDouble() < 0.01;
        double damage = Math.Max(60 - 20 / 3.0, 1) * (120 / 100.0);
        uint expected = (uint)Math.Truncate(Math.Truncate(damage) * spread * (critical ? 2.25 : 1.0));
        List<CommandSkillDamageInfo> damages = DamagesTo(info, 100);
        Assert.Single(damages);
        Assert.Equal(expected, damages[0].m_damage);
        Assert.Equal(1500u - expected, Hp(battle, 100));
    }

    /// <summary>Fire Breath's impact shakes the battle camera: the camera group's MainCamera carries the
    /// shaker, which moves it about its place for the short time (0.2 s) and puts it back.</summary>
    [Fact]
    public void FireBreath_ShakesTheMainCamera()
    {
        TutorialBossTask stage;
        NewBattle(out stage, new byte[] { 1 }, new byte[] { 100 });
        stage.m_shakeData = new ShakeData[13];
        Transform camera = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("System/Cameras/cameraGroup"))).transform.Find("MainCameraPosition/MainCamera");
        Vector3 place = camera.localPosition;

        stage.CameraShake(new Skill(45057).shake_type_impact);
        EngineLoop.Step();
        Assert.NotEqual(place, camera.localPosition);
        EngineLoop.Run(0.3f);
        Assert.Equal(place, camera.localPosition);
    }

    /// <summary>The critical rate is clamped to [0.01, 0.99]. Flame Slash's critical ratio (5) makes
    /// the raw rate negative, and a critical of 9999 against the dragon's 5 makes it far above 1: still
    /// about one hit in a hundred is critical in the first case, and one in a hundred is not in the
    /// second.</summary>
    [Fact]
    public void CriticalRate_IsClampedBetweenOneAndNinetyNinePercent()
    {
        TutorialBossTask stage;
        OfflineBattleController battle = NewBattle(out stage, new byte[] { 1 }, new byte[] { 100 });
        PlayerModel knight = stage.m_players[eLANETYPE.CENTER].characters[1];
        const int Turns = 600;
        Dictionary<ushort, int> criticals = new Dictionary<ushort, int> { { 10, 0 }, { 9999, 0 } };
        foreach (ushort critical in new ushort[] { 10, 9999 })
        {
            knight.Param.Attributes.critical = critical;
            for (int i = 0; i < Turns; i++)
            {
                battle.ClearPlayer();
                battle.AddPlayer(knight);
                battle.ClearEnemy();
                battle.AddEnemy(stage.m_enemyGroupList[0]);
                battle.InputPlayerSkill(1, 100, new PlayerSkill(FlameSlash, knight.EquipWeaponId[0]));
                if (DamagesTo(battle.ExecTurnEnd(), 100)[0].m_effecttype == (eEFFECTTYPE)Damage.LogIndex.criticalHit)
                {
                    criticals[critical]++;
                }
            }
        }
        Assert.InRange(criticals[10], 1, Turns * 5 / 100);
        Assert.InRange(criticals[9999], Turns * 95 / 100, Turns - 1);
    }

    /// <summary>Fire (1) is weak against tree (3) and strong against water (2); light (4) and dark (5)
    /// are weak to each other; no element is never weak.</summary>
    [Fact]
    public void ElementWeakness_FollowsTheElementCycle()
    {
        Assert.True(Damage.Element.IsWeak(1, 3));
        Assert.True(Damage.Element.IsWeak(2, 1));
        Assert.True(Damage.Element.IsWeak(3, 2));
        Assert.True(Damage.Element.IsWeak(4, 5));
        Assert.True(Damage.Element.IsWeak(5, 4));
        Assert.False(Damage.Element.IsWeak(1, 2));
        Assert.False(Damage.Element.IsWeak(0, 3));
        Assert.True(Damage.Element.IsStrong(1, 2));
        Assert.False(Damage.Element.IsStrong(1, 3));
    }

    /// <summary>The knight (7, right lane) guards the healer (1, centre lane) as a guard skill of
    /// power 30 and damage ratio 100 leaves them: the enemy claw aimed at the centre lane is logged as a
    /// guard (7 for 1) of the boss's attack, the knight takes the hit cut to 70 %, the healer only the
    /// minimum of 1.</summary>
    [Fact]
    public void Guard_RedirectsTheHitToTheGuardian()
    {
        TutorialBossTask stage;
        OfflineBattleController battle = NewBattle(out stage, new byte[] { 1, 7 }, new byte[] { 100 });
        Damage.Skill guard = new Damage.Skill();
        guard.MasterSkill = new Damage.MasterSkill();
        guard.MasterSkill.EffectType1 = (byte)eEFFECTTYPE.GUARD;
        guard.MasterSkill.Power1 = 30;
        guard.MasterSkill.DamageRatio1 = 100;
        Units(battle).Player(7).EnableGuarding(new Damage.SkillParameter(guard, 0));
        Units(battle).Player(1).AddGuardian(7);
        battle.InputEnemySkill(100, Claw);

        LANRIVEX.Task.DamageInfo info = battle.ExecTurnEnd();

        List<GuardDamageInfo> guards = new List<GuardDamageInfo>();
        foreach (List<GuardSkillInfo> list in info.m_guardInfo.Values)
        {
            list.ForEach(g => guards.AddRange(g.m_main));
        }
        Assert.Single(info.m_bossCommands);
        Assert.Single(guards);
        Assert.Equal(7, guards[0].m_guardid);
        Assert.Equal(1, guards[0].m_supportid);
        uint toKnight = guards[0].m_guardDamage[0].m_damage;
        Assert.Equal(1u, guards[0].m_supportDamage[0].m_damage);
        Assert.True(toKnight > 1);
        Assert.Equal(500u - toKnight, Hp(battle, 7));
        Assert.Equal(499u, Hp(battle, 1));
    }

    /// <summary>When the shared target dies, the next skill of the turn goes to the living enemy with
    /// the lowest HP (ties by id): the horn (101) falls to the first slash, the second slash hits the
    /// wing (102, 300 HP) rather than the dragon (100, 1500 HP).</summary>
    [Fact]
    public void DeadTarget_IsReplacedByTheLivingEnemyWithTheLowestHp()
    {
        TutorialBossTask stage;
        OfflineBattleController battle = NewBattle(out stage, new byte[] { 1, 2 }, new byte[] { 101, 100, 102 });
        stage.m_enemyGroupList.Find(e => e.LocalNpcID == 101).Param.Hp = 1;
        stage.m_enemyGroupList.Find(e => e.LocalNpcID == 102).Param.Hp = 300;
        battle.ClearEnemy();
        stage.m_enemyGroupList.ForEach(e => battle.AddEnemy(e));
        PlayerModel knight = stage.m_players[eLANETYPE.CENTER].characters[1];
        battle.InputPlayerSkill(1, 101, new PlayerSkill(FlameSlash, knight.EquipWeaponId[0]));
        battle.InputPlayerSkill(2, 101, new PlayerSkill(FlameSlash, knight.EquipWeaponId[0]));

        LANRIVEX.Task.DamageInfo info = battle.ExecTurnEnd();

        Assert.True(Units(battle).Get(101).IsDead());
        Assert.Single(DamagesTo(info, 101));
        Assert.Single(DamagesTo(info, 102));
        Assert.Empty(DamagesTo(info, 100));
    }

    /// <summary>A healed unit leaves its tired idle (a looping motion) for the plain one: it is not left
    /// "acting" for ever, which held the boss fight's heal phase.</summary>
    [Fact]
    public void SetIdleMotion_LeavesTheLoopingIdleItReplaces()
    {
        EngineLoop.Reset();
        GameObject unit = new GameObject("unit");
        Animation animation = unit.AddComponent<Animation>();
        foreach (eUNITMOTION m in new[] { eUNITMOTION.TIRED, eUNITMOTION.WAIT })
            animation.AddClip(new AnimationClip(), DataPathManager.NpcMotionName(1, 1, m));
        MonsterMotion motion = new MonsterMotion(unit, 0x01010000);
        motion.SetIdleMotion(eUNITMOTION.TIRED);

        motion.SetIdleMotion(eUNITMOTION.WAIT);

        Assert.False(motion.IsPlaying());
        Assert.Equal(eUNITMOTION.WAIT, motion.GetNowMotion());
    }
}
