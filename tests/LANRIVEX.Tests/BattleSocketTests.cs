using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using GameServer;
using LANRIVEX.Api;
using LANRIVEX.Protocol;
using LANRIVEX.Units;
using Xunit;

/// <summary>The boss fight on the server stand-in's battle socket, through the game's ServerPear and protocol messages.</summary>
[Collection("Engine")]
public class BattleSocketTests
{
    const int WOLF_DEN = 257;
    const uint BRONZE_SWORD = 65792;
    const int LEATHER_HELM = 201392384;
    const int LEATHER_MAIL = 218169600;

    /// <summary>ServerPear's messages as tick() hands them on, waited for one by one.</summary>
    class Client : IDisposable
    {
        public readonly ServerPear Pear = new ServerPear();
        readonly Queue<KeyValuePair<ushort, byte[]>> m_received = new Queue<KeyValuePair<ushort, byte[]>>();

        public Client(BattleStartBoss boss)
        {
            Pear.OnRecvProtocol = (id, data) => m_received.Enqueue(new KeyValuePair<ushort, byte[]>(id, data));
            Assert.True(Pear.Conenct(boss.IpAddress, boss.Port, 2000));
        }

        /// <summary>The next message of this id (others on the way are passed over).</summary>
        public byte[] Next(ushort pid)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < 10000)
            {
                Pear.tick();
                while (m_received.Count > 0)
                {
                    KeyValuePair<ushort, byte[]> message = m_received.Dequeue();
                    if (message.Key == pid)
                        return message.Value;
                }
                Thread.Sleep(5);
            }
            throw new TimeoutException("no message " + pid);
        }

        public void Dispose()
        {
            Pear.Disconnect();
        }
    }

    /// <summary>The HP a turn's log takes from a unit: the damage of the hits on it, and on the boss the body damage of the hits on its parts.</summary>
    static long DamageTo(IDictionary log, byte target)
    {
        long total = 0;
        foreach (IDictionary command in (IList)log["commands"])
        {
            foreach (string section in new string[] { "main", "sub" })
            {
                foreach (IDictionary hit in (IList)((IDictionary)command[section])["targets"])
                {
                    foreach (IDictionary damage in (IList)hit["damages"])
                    {
                        if (Convert.ToByte(hit["target"]) == target)
                            total += Convert.ToInt64(damage["damage"]);
                        else if (target == 100 && Convert.ToByte(hit["target"]) > 100)
                            total += Convert.ToInt64(damage["body"]);
                    }
                }
            }
        }
        return total;
    }

    /// <summary>
    /// Free play of the Wolf Den to its boss fight, then one turn: the knight (the player's, with the bronze sword)
    /// strikes the boss with the sword's skill, the NPC allies of the other lanes act, the boss claws one lane. The
    /// server computes the turn with the Damage rules; the HP of the next turn are what its log took.
    /// </summary>
    [Fact]
    public void BossTurn_IsComputedByTheServerAndTheNextTurnCarriesItsResult()
    {
        using (GameFixture game = new GameFixture())
        {
            Server server = game.Server;
            Player player = game.Player;
            CharacterState knightState = player.Characters[server.State.Int("job.knight")];
            knightState.Equipment[(server.State.Int("region.weapon"), 1)] = player.Items.Values.First(i => i.MasterId == (int)BRONZE_SWORD).Id;
            knightState.Equipment[(server.State.Int("region.head"), 1)] = player.Items.Values.First(i => i.MasterId == LEATHER_HELM).Id;
            knightState.Equipment[(server.State.Int("region.body"), 1)] = player.Items.Values.First(i => i.MasterId == LEATHER_MAIL).Id;

            GameFixture.Call(new ApiBattleStart(new BattleStartRequest { MasterStageId = WOLF_DEN }));
            GameFixture.Call(new ApiBattleFinishZako());
            BattleStartBoss boss = ((ApiBattleInfo)GameFixture.Call(new ApiBattleInfo())).ApiResponse.Value.BattleStartBoss;
            Assert.Equal((int)eLANETYPE.CENTER, boss.Lane);

            using (Client client = new Client(boss))
            {
                client.Pear.Send(new ProtocolRequestJoinRoom { friendCode = player.FriendCode, roomId = (uint)boss.RoomId });
                ProtocolResponseJoinRoom join = new ProtocolResponseJoinRoom(client.Next(PID.ResponseJoinRoom));
                Assert.Equal(0, join.Result);
                Assert.Equal(3, join.users.Count);
                Assert.False(join.users[eLANETYPE.CENTER].isNpc);
                Assert.True(join.users[eLANETYPE.LEFT].isNpc);
                ProtocolCharacter knight = join.users[eLANETYPE.CENTER].characters.Find(c => c.classCode == server.State.Int("job.knight"));
                Assert.Equal(new List<uint> { BRONZE_SWORD }, knight.equipment.weaponMasterItemIds);
                ProtocolSkill dealt = join.users[eLANETYPE.CENTER].commandInfo.skills[knight.localNpcId][Damage.eSKILL_POSITION.LEFT];
                Assert.Equal(4097, dealt.masterSkillId);
                uint bossMaxHp = join.enemyInfo.parts.Find(p => p.localNpcId == 100).maxHp;

                client.Pear.Send(new ProtocolSendFirstReady());
                client.Next(PID.PushFirstTurnStart);
                client.Pear.Send(new ProtocolSendDecidedTarget { turn = 1, localNpcId = 100 });
                client.Next(PID.PushCommandSelectingStart);
                client.Pear.Send(new ProtocolSendDecidedCommand { turn = 1, localNpcId = knight.localNpcId, position = (byte)Damage.eSKILL_POSITION.LEFT });
                ProtocolPushCommandDecided decided = new ProtocolPushCommandDecided(client.Next(PID.PushCommandDecided));
                Assert.Equal(knight.localNpcId, decided.localNpcId);
                ProtocolPushTurnEnd turnEnd = new ProtocolPushTurnEnd(client.Next(PID.PushTurnEnd));

                IList commands = (IList)turnEnd.damageInfo["commands"];
                IDictionary strike = commands.Cast<IDictionary>().First(c => Convert.ToByte(c["caster"]) == knight.localNpcId);
                Assert.Equal(4097L, strike["skill"]);
                Assert.Equal(100L, ((IDictionary)((IList)((IDictionary)strike["main"])["targets"])[0])["target"]);
                IDictionary claw = commands.Cast<IDictionary>().Single(c => Convert.ToByte(c["caster"]) == 100);
                Assert.Equal(40961L, claw["skill"]);
                Assert.Equal(4097, turnEnd.SelectedCommands[knight.localNpcId].masterSkillId);

                client.Pear.Send(new ProtocolSendFinishTurnEnd { turn = 1 });
                ProtocolPushNextTurn next = new ProtocolPushNextTurn(client.Next(PID.PushNextTurn));
                Assert.Equal(2, next.nextTurn);
                Assert.True(DamageTo(turnEnd.damageInfo, 100) > 0);
                Assert.Equal(bossMaxHp - DamageTo(turnEnd.damageInfo, 100), next.enemyInfo.parts.Find(p => p.localNpcId == 100).hp);
                foreach (KeyValuePair<eLANETYPE, List<ProtoCharacterForTurnEnd>> lane in next.characterInfo.characters)
                {
                    foreach (ProtoCharacterForTurnEnd character in lane.Value)
                    {
                        uint before = join.users[lane.Key].characters.Find(c => c.localNpcId == character.localNpcId).hp;
                        Assert.Equal(Math.Max(0, before - DamageTo(turnEnd.damageInfo, character.localNpcId)), character.hp);
                    }
                }
                // Flame Slash costs 2 of the first 3; a turn gives 3 more.
                Assert.Equal(4, next.nextSkillCost);

                client.Pear.Send(new ProtocolSendReady { turn = 1 });
                ProtocolPushTurnStart turnStart = new ProtocolPushTurnStart(client.Next(PID.PushTurnStart));
                Assert.False(turnStart.centerNpc);
                Assert.True(turnStart.rightNpc);
            }
        }
    }
}
