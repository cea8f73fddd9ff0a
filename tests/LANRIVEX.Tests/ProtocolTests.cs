using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using LANRIVEX.Protocol;
using LANRIVEX.Units;
using Xunit;

[Collection("Engine")]
public class ProtocolTests
{
    /// <summary>
    /// A battle server (a listener here) pushes a turn end with the damage log of the game's own
    /// Damage.DamageInfo through ServerPear; what tick() hands to OnRecvProtocol reads back the same.
    /// The client's decided command goes the other way.
    /// </summary>
    [Fact]
    public void TurnEndWithDamageLogCrossesServerPear()
    {
        Damage.DamageInfo log = new Damage.DamageInfo(new Damage.RelapseResistance(0));
        log.PushCondition(1, 2, 501, 1, 0, 1, 1);
        log.AddDamage(100, 12345, 1, 678, 0, new List<uint[]> { new uint[] { 3, 7 } });
        log.PopCondition();

        ProtocolPushTurnEnd turnEnd = new ProtocolPushTurnEnd();
        turnEnd.damageInfo = log.ToH();
        turnEnd.SelectedCommands[2] = new ProtocolSkill { masterSkillId = 501, masterItemId = 70001, itemLevel = 5, evolutionStage = 1, skillLevel = 3 };
        turnEnd.isFaintOccurred = true;
        turnEnd.faintScene = 4;
        turnEnd.BossDirection = eLANETYPE.LEFT;
        turnEnd.LastTargets[eLANETYPE.CENTER] = 100;

        // ServerPear tells the stage task of the connection through the scheduler, as in the game.
        new LANRIVEX.Task.TaskScheduler(false);
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        ServerPear pear = new ServerPear();
        ushort receivedId = 0;
        byte[] received = null;
        pear.OnRecvProtocol = (id, data) => { receivedId = id; received = data; };
        try
        {
            Assert.True(pear.Conenct("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port, 2000));
            using (TcpClient server = listener.AcceptTcpClient())
            {
                NetworkStream stream = server.GetStream();

                pear.Send(new ProtocolSendDecidedCommand { turn = 7, localNpcId = 2, position = 1 });
                ushort sentId;
                byte[] sent;
                Assert.True(ServerPear.ReadFrame(stream, out sentId, out sent));
                ProtocolSendDecidedCommand decided = new ProtocolSendDecidedCommand();
                decided.Unpack(new BinaryUnpacker(sent));
                Assert.Equal(PID.SendDecidedCommand, sentId);
                Assert.Equal(7, decided.turn);
                Assert.Equal(2, decided.localNpcId);
                Assert.Equal(1, decided.position);

                ServerPear.WriteFrame(stream, turnEnd.PID, turnEnd.GetBytes());
                for (int i = 0; i < 500 && received == null; i++)
                {
                    pear.tick();
                    Thread.Sleep(10);
                }
            }
        }
        finally
        {
            pear.Disconnect();
            listener.Stop();
            G.taskScheduler = null;
        }

        Assert.Equal((ushort)ProTag.eID.PushTurnEnd, receivedId);
        ProtocolPushTurnEnd read = new ProtocolPushTurnEnd(received);
        IDictionary command = (IDictionary)((IList)read.damageInfo["commands"])[0];
        IDictionary target = (IDictionary)((IList)((IDictionary)command["main"])["targets"])[0];
        IDictionary damage = (IDictionary)((IList)target["damages"])[0];
        Assert.Equal(2L, command["caster"]);
        Assert.Equal(501L, command["skill"]);
        Assert.Equal(100L, target["target"]);
        Assert.Equal(12345L, damage["damage"]);
        Assert.Equal(678L, damage["body"]);
        Assert.Equal(new List<object> { 3L, 7L }, ((IList)damage["options"])[0]);
        Assert.Equal(70001u, read.SelectedCommands[2].masterItemId);
        Assert.Equal(3, read.SelectedCommands[2].skillLevel);
        Assert.True(read.isFaintOccurred);
        Assert.False(read.isFaintChanceAfterUserAttack);
        Assert.Equal(4, read.faintScene);
        Assert.Equal(eLANETYPE.LEFT, read.BossDirection);
        Assert.Equal((byte)100, read.LastTargets[eLANETYPE.CENTER]);
    }
}
