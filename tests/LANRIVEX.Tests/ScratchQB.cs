using System;
using System.Collections;
using System.Linq;
using GameServer;
using LANRIVEX.Api;
using LANRIVEX.Protocol;
using Xunit;
[Collection("Engine")]
public class ScratchQB
{
    [Fact]
    public void Numbers()
    {
        string log = "";
        GameFixture.WithServer(server =>
        {
            Player player = GameFixture.Login(server);
            foreach (var pair in new[] { ("job.knight", new[]{65792,201392384,218169600}), ("job.healer", new[]{67174656,234946816,251724032}), ("job.hunter", new[]{134283520,268501248,285278464}) })
            {
                CharacterState c = player.Characters[server.State.Int(pair.Item1)];
                int r = 1;
                foreach (int m in pair.Item2) c.Equipment[(r++, 1)] = player.Items.Values.First(i => i.MasterId == m).Id;
            }
            GameFixture.Call(new ApiBattleStart(new BattleStartRequest { MasterStageId = 257 }));
            GameFixture.Call(new ApiBattleFinishZako());
            BattleStartBoss boss = ((ApiBattleInfo)GameFixture.Call(new ApiBattleInfo())).ApiResponse.Value.BattleStartBoss;
            var pear = new ServerPear();
            new LANRIVEX.Task.TaskScheduler(false);
            var q = new System.Collections.Generic.Queue<(ushort, byte[])>();
            pear.OnRecvProtocol = (id, d) => q.Enqueue((id, d));
            pear.Conenct("127.0.0.1", boss.Port, 2000);
            Func<ushort, byte[]> next = pid => { for (int k = 0; k < 2000; k++) { pear.tick(); while (q.Count > 0) { var m = q.Dequeue(); if (m.Item1 == pid) return m.Item2; if (m.Item1 == PID.PushBattleEnd) throw new Exception("END " + new ProtocolPushBattleEnd(m.Item2).win + log); } System.Threading.Thread.Sleep(5); } throw new Exception("timeout " + pid + log); };
            pear.Send(new ProtocolRequestJoinRoom { friendCode = player.FriendCode, roomId = (uint)boss.RoomId });
            var join = new ProtocolResponseJoinRoom(next(PID.ResponseJoinRoom));
            foreach (var u in join.users) foreach (var c in u.Value.characters) log += $"{u.Key} {c.localNpcId} hp {c.hp}\n";
            pear.Send(new ProtocolSendFirstReady());
            next(PID.PushFirstTurnStart);
            for (ushort t = 1; t <= 20; t++)
            {
                pear.Send(new ProtocolSendDecidedTarget { turn = t, localNpcId = 100 });
                pear.Send(new ProtocolSendDecidedCommand { turn = t, localNpcId = 1, position = 1 });
                var te = new ProtocolPushTurnEnd(next(PID.PushTurnEnd));
                foreach (IDictionary c in (IList)te.damageInfo["commands"]) {
                    foreach (IDictionary tg in (IList)((IDictionary)c["main"])["targets"]) foreach (IDictionary d in (IList)tg["damages"]) log += $"t{t} caster {c["caster"]} -> {tg["target"]} dmg {d["damage"]} eff {d["effect"]}\n";
                }
                pear.Send(new ProtocolSendFinishTurnEnd { turn = t });
                var nt = new ProtocolPushNextTurn(next(PID.PushNextTurn));
                log += $"boss hp {nt.enemyInfo.parts[0].hp} cost {nt.nextSkillCost}\n";
                pear.Send(new ProtocolSendReady { turn = t });
                next(PID.PushTurnStart);
            }
            throw new Exception(log);
        });
    }
}
