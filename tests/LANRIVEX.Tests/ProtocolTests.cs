using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using LANRIVEX.Controller;
using LANRIVEX.Protocol;
using LANRIVEX.Tables;
using LANRIVEX.Task;
using LANRIVEX.Units;
using Xunit;

[Collection("Engine")]
public class ProtocolTests
{
    /// <summary>
    /// A battle server (a listener here) pushes a turn end with the damage log of the game's own
    /// Damage.DamageInfo through the boss task's ServerPear; the task's own handler reads it into the
    /// DamageInfo and the turn state the phases read. The client's decided command goes the other way.
    /// </summary>
    [Fact]
    public void TurnEndWithDamageLogReachesTheBossTask()
    {
        Damage.DamageInfo log = new Damage.DamageInfo(new Damage.RelapseResistance(0));
        // The 2 and 4097 passed here come back below as the command's caster and skill id.
        log.PushCondition(1, 2, 4097, 1, 0, 1, 1);
        // The 100, 12345 and 678 are read back as the target id, the damage and the boss damage.
        log.AddDamage(100, 12345, 1, 678, 0, new List<uint[]> { new uint[] { 3, 7 } });
        log.PopCondition();

        ProtocolPushTurnEnd turnEnd = new ProtocolPushTurnEnd();
        turnEnd.damageInfo = log.ToH();
        // Key 2 is the same key read from m_selectedSkills; the item id 65792 and skill level 3
        // are checked there.
        turnEnd.SelectedCommands[2] = new ProtocolSkill { masterSkillId = 4097, masterItemId = 65792, itemLevel = 5, evolutionStage = 1, skillLevel = 3 };
        turnEnd.isFaintOccurred = true;
        turnEnd.faintScene = 4;
        // The lane and the CENTER target below are checked through the controller registered for
        // that lane.
        turnEnd.BossDirection = eLANETYPE.LEFT;
        turnEnd.LastTargets[eLANETYPE.CENTER] = 101;

        // A boss stage (257, "001_0_01") playing its turn, its tier table loaded as BossTask loads it.
        new TaskScheduler(false);
        GameFixture.LoadTables("SkillTable");
        BossTask boss = new BossTask(257, false, null);
        G.g_stageTask = boss;
        boss.m_stageState = eSTAGESTATE.PLAYING;
        ParamHolder<byte> tiers = new ParamHolder<byte>();
        tiers.LoadFromCSV("Data/", "Stages/001_0_01/tt001_0_01", 0);
        boss.m_CurrentTurnInfo.m_CurrentTierTable = new Tier(tiers, 0);
        PlayerController centre = new PlayerController();
        // Without a controller in the CENTER lane, the target 101 from the push would reach
        // nothing the test can read.
        boss.m_players[eLANETYPE.CENTER] = centre;
        // The task's own socket, its pushes handed to the task's handler as OnAddEvent wires them.
        ServerPear pear = (ServerPear)typeof(BossTask).GetField("m_pear", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(boss);
        // This binds the task's non-public DelivaryProtocol to the pear by name, so received
        // frames reach the task's own handler.
        pear.OnRecvProtocol = (Action<ushort, byte[]>)Delegate.CreateDelegate(typeof(Action<ushort, byte[]>), boss, "DelivaryProtocol");

        // Port 0 makes the system pick a free port, which is read back from LocalEndpoint when
        // connecting.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        try
        {
            Assert.True(pear.Conenct("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port, 2000));
            using (TcpClient server = listener.AcceptTcpClient())
            {
                NetworkStream stream = server.GetStream();

                pear.Send(new ProtocolSendDecidedCommand { turn = 7, localNpcId = 2, position = 1 });
                ushort sentId;
                byte[] sent;
                // ReadFrame yields one frame's PID and payload, which is then unpacked as the
                // decided command.
                Assert.True(ServerPear.ReadFrame(stream, out sentId, out sent));
                ProtocolSendDecidedCommand decided = new ProtocolSendDecidedCommand();
                decided.Unpack(new BinaryUnpacker(sent));
                Assert.Equal(PID.SendDecidedCommand, sentId);
                Assert.Equal(7, decided.turn);
                Assert.Equal(2, decided.localNpcId);
                Assert.Equal(1, decided.position);

                ServerPear.WriteFrame(stream, turnEnd.PID, turnEnd.GetBytes());
                // The loop polls at most 500 times, 10 ms apart (about five seconds), calling tick
                // so the pear handles the frame on this thread.
                for (int i = 0; i < 500 && !boss.m_CurrentTurnInfo.m_IsPushTurnEndReceive; i++)
                {
                    pear.tick();
                    Thread.Sleep(10);
                }
            }
        }
        finally
        {
            // Cleanup runs even if an assert fails, so other tests in the Engine collection don't
            // see this scheduler, stage task or skill table.
            pear.Disconnect();
            listener.Stop();
            G.g_stageTask = null;
            G.taskScheduler = null;
            G.skillParamHolder = null;
        }

        Assert.True(boss.m_CurrentTurnInfo.m_IsPushTurnEndReceive);
        // Single() fails unless the log decodes into exactly one command.
        Command command = boss.m_DamageInfo.m_commands.Values.SelectMany(commands => commands).Single();
        CommandSkillInfo target = command.m_skill[0].m_skillinfos.Single();
        CommandSkillDamageInfo damage = target.m_skilldamageinfos.Single();
        Assert.Equal(2, command.m_casterid);
        Assert.Equal(4097, command.m_skillid);
        Assert.Equal(100, target.m_targetid);
        Assert.Equal(12345u, damage.m_damage);
        Assert.Equal(678u, damage.m_bossdamage);
        Assert.Equal(65792u, boss.m_DamageInfo.m_selectedSkills[2].m_itemid);
        Assert.Equal(3, boss.m_DamageInfo.m_selectedSkills[2].m_skilllv);
        Assert.True(boss.m_CurrentTurnInfo.m_IsFaintOccurred);
        Assert.False(boss.m_CurrentTurnInfo.m_IsFaintChanceAfterUserAttack);
        Assert.Equal(4, boss.m_CurrentTurnInfo.m_FaintScene);
        Assert.Equal(eLANETYPE.LEFT, boss.m_CurrentTurnInfo.m_CurrentBossLane);
        Assert.Equal(101, centre.m_target);
    }
}
