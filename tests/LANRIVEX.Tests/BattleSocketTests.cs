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

        public Client(string ipAddress, int port)
        {
            Pear.OnRecvProtocol = (id, data) => m_received.Enqueue(new KeyValuePair<ushort, byte[]>(id, data));
            Assert.True(Pear.Conenct(ipAddress, port, 2000));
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

        /// <summary>The next message of either id: which, and its body.</summary>
        public ushort Next(ushort pid, ushort other, out byte[] data)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < 10000)
            {
                Pear.tick();
                while (m_received.Count > 0)
                {
                    KeyValuePair<ushort, byte[]> message = m_received.Dequeue();
                    if (message.Key == pid || message.Key == other)
                    {
                        data = message.Value;
                        return message.Key;
                    }
                }
                Thread.Sleep(5);
            }
            throw new TimeoutException("no message " + pid + " or " + other);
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

    /// <summary>The knight in the bronze sword, helm and mail; free play of the Wolf Den to its boss fight.</summary>
    static BattleStartBoss StartBoss(Server server, Player player)
    {
        CharacterState knight = player.Characters[server.State.Int("job.knight")];
        knight.Equipment[(server.State.Int("region.weapon"), 1)] = player.Items.Values.First(i => i.MasterId == (int)BRONZE_SWORD).Id;
        knight.Equipment[(server.State.Int("region.head"), 1)] = player.Items.Values.First(i => i.MasterId == LEATHER_HELM).Id;
        knight.Equipment[(server.State.Int("region.body"), 1)] = player.Items.Values.First(i => i.MasterId == LEATHER_MAIL).Id;
        GameFixture.Call(new ApiBattleStart(new BattleStartRequest { MasterStageId = WOLF_DEN }));
        GameFixture.Call(new ApiBattleFinishZako());
        return ((ApiBattleInfo)GameFixture.Call(new ApiBattleInfo())).ApiResponse.Value.BattleStartBoss;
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
            BattleStartBoss boss = StartBoss(server, player);
            Assert.Equal((int)eLANETYPE.CENTER, boss.Lane);

            using (Client client = new Client(boss.IpAddress, boss.Port))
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

    /// <summary>
    /// Two characters' skills reserved and decided in one turn (the game sends a decided command for each): the
    /// turn ends when both are in, and both act in it.
    /// </summary>
    [Fact]
    public void TwoSkillsDecidedInOneTurn_BothAct()
    {
        using (GameFixture game = new GameFixture())
        {
            BattleStartBoss boss = StartBoss(game.Server, game.Player);
            using (Client client = new Client(boss.IpAddress, boss.Port))
            {
                client.Pear.Send(new ProtocolRequestJoinRoom { friendCode = game.Player.FriendCode, roomId = (uint)boss.RoomId });
                List<byte> casters = new ProtocolResponseJoinRoom(client.Next(PID.ResponseJoinRoom)).users[eLANETYPE.CENTER].commandInfo.skills.Keys.Take(2).ToList();
                Assert.Equal(2, casters.Count);
                client.Pear.Send(new ProtocolSendFirstReady());
                foreach (byte caster in casters)
                    client.Pear.Send(new ProtocolSendReservedCommand { turn = 1, localNpcId = caster, position = (byte)Damage.eSKILL_POSITION.LEFT });
                foreach (byte caster in casters)
                    client.Pear.Send(new ProtocolSendDecidedCommand { turn = 1, localNpcId = caster, position = (byte)Damage.eSKILL_POSITION.LEFT });
                ProtocolPushTurnEnd turnEnd = new ProtocolPushTurnEnd(client.Next(PID.PushTurnEnd));
                IEnumerable<byte> acted = ((IList)turnEnd.damageInfo["commands"]).Cast<IDictionary>().Select(c => Convert.ToByte(c["caster"]));
                Assert.All(casters, caster => Assert.Contains(caster, acted));
                Assert.All(casters, caster => Assert.True(turnEnd.SelectedCommands.ContainsKey(caster)));
            }
        }
    }

    /// <summary>
    /// Turn after turn the knight strikes until the boss falls: the battle ends with the win and its rewards (the
    /// boss's gold, the stage clear drop; no horn-break drop, though one was drawn, as the horn stands), the stage
    /// is cleared and its clear mission achieved, and the result stays unread until the lobby reads it.
    /// </summary>
    [Fact]
    public void BossDown_EndsTheBattleWithItsRewards_UnreadUntilTheLobbyReadsIt()
    {
        using (GameFixture game = new GameFixture())
        {
            Server server = game.Server;
            Player player = game.Player;
            BattleStartBoss boss = StartBoss(server, player);
            server.State.PlayerRoom.DropNum1 = 1;
            int gold = server.State.Gold;
            using (Client client = new Client(boss.IpAddress, boss.Port))
            {
                client.Pear.Send(new ProtocolRequestJoinRoom { friendCode = player.FriendCode, roomId = (uint)boss.RoomId });
                byte knight = new ProtocolResponseJoinRoom(client.Next(PID.ResponseJoinRoom)).users[eLANETYPE.CENTER].characters.Find(c => c.classCode == server.State.Int("job.knight")).localNpcId;
                client.Pear.Send(new ProtocolSendFirstReady());
                ProtocolPushBattleEnd end = null;
                for (ushort turn = 1; end == null; turn++)
                {
                    client.Pear.Send(new ProtocolSendDecidedCommand { turn = turn, localNpcId = knight, position = (byte)Damage.eSKILL_POSITION.LEFT });
                    client.Next(PID.PushTurnEnd);
                    client.Pear.Send(new ProtocolSendFinishTurnEnd { turn = turn });
                    ushort pid = client.Next(PID.PushNextTurn, PID.PushBattleEnd, out byte[] data);
                    if (pid == PID.PushBattleEnd)
                        end = new ProtocolPushBattleEnd(data);
                    else
                    {
                        // The knight down (its skills are dealt no more), another character strikes.
                        Dictionary<byte, Dictionary<Damage.eSKILL_POSITION, ProtocolSkill>> dealt = new ProtocolPushNextTurn(data).commandInfo.skills;
                        knight = dealt.ContainsKey(knight) ? knight : dealt.Keys.First();
                        client.Pear.Send(new ProtocolSendReady { turn = turn });
                    }
                }
                Assert.True(end.win);
                StackedItem goldReward = end.Response.Value.Reward.StackedItems.Find(s => s.MasterStackedItemId == server.State.Int("stacked_item.master_id.gold"));
                Assert.Equal(server.State.Column("stagedata", WOLF_DEN, "gold_boss"), goldReward.Count);
                Assert.True(server.State.Gold >= gold + goldReward.Count);
                // One of the stage clear drop (drop_stageclear1's rows), as an item or a stacked item.
                List<int> drops = server.State.Rows("drop_stageclear").FindAll(r => PlayerState.Number(r, "drop_id") == server.State.Column("stagedata", WOLF_DEN, "drop_stageclear1")).ConvertAll(r => PlayerState.Number(r, "item_id"));
                List<int> given = end.Response.Value.Reward.Items.ConvertAll(i => i.MasterItemId);
                given.AddRange(end.Response.Value.Reward.StackedItems.ConvertAll(i => i.MasterStackedItemId));
                Assert.Contains(given, id => drops.Contains(id));
                Assert.Empty(end.Response.Value.Reward.BreakingReward.Items.Concat<object>(end.Response.Value.Reward.BreakingReward.StackedItems));
                Assert.Equal(1, player.StageClears[WOLF_DEN]);
                Assert.Contains(1, end.Response.Notifications.ClearedMasterMissionIds);
            }
            UnreadStageResult unread = ((ApiBattleResultUnreadList)GameFixture.Call(new ApiBattleResultUnreadList())).ApiResponse.Value.ResponseCacheNullable.UnreadStageResult;
            Assert.Equal(WOLF_DEN, unread.MasterStageId);
            Assert.True(unread.Win);
            GameFixture.Call(new ApiBattleReadStageResult());
            Assert.Null(((ApiBattleResultUnreadList)GameFixture.Call(new ApiBattleResultUnreadList())).ApiResponse.Value.ResponseCacheNullable);
        }
    }

    /// <summary>
    /// The game quits after the boss fight's first turn has begun: the next login offers the fight again; the client
    /// rejoining is answered at the fight's turn and, on its first-ready, gets its first-turn start and plays the turn
    /// (what it sent before is not taken).
    /// </summary>
    [Fact]
    public void BossFightLeft_IsOfferedAtLogin_ARejoinGetsItsFirstTurnStart()
    {
        using (GameFixture game = new GameFixture())
        {
            BattleStartBoss boss = StartBoss(game.Server, game.Player);
            byte knight;
            using (Client client = new Client(boss.IpAddress, boss.Port))
            {
                client.Pear.Send(new ProtocolRequestJoinRoom { friendCode = game.Player.FriendCode, roomId = (uint)boss.RoomId });
                knight = new ProtocolResponseJoinRoom(client.Next(PID.ResponseJoinRoom)).users[eLANETYPE.CENTER].characters.Find(c => c.classCode == game.Server.State.Int("job.knight")).localNpcId;
                client.Pear.Send(new ProtocolSendFirstReady());
                client.Next(PID.PushFirstTurnStart);
            }
            Assert.Equal(boss.RoomId, ((ApiLogin)GameFixture.Call(new ApiLogin())).ApiResponse.Value.BattleInProgress.RoomId);
            using (Client client = new Client(boss.IpAddress, boss.Port))
            {
                client.Pear.Send(new ProtocolRequestRejoinRoom { friendCode = game.Player.FriendCode, roomId = (uint)boss.RoomId });
                Assert.Equal(1, new ProtocolResponseRejoinRoom(client.Next(PID.ResponseRejoinRoom)).turn);
                // A command tapped while the fight loads is not taken: the turn waits for the first-ready.
                client.Pear.Send(new ProtocolSendDecidedCommand { turn = 1, localNpcId = knight, position = (byte)Damage.eSKILL_POSITION.LEFT });
                client.Pear.Send(new ProtocolSendFirstReady());
                client.Next(PID.PushFirstTurnStart);
                client.Pear.Send(new ProtocolSendDecidedCommand { turn = 1, localNpcId = knight, position = (byte)Damage.eSKILL_POSITION.LEFT });
                Assert.Equal(4097, new ProtocolPushTurnEnd(client.Next(PID.PushTurnEnd)).SelectedCommands[knight].masterSkillId);
            }
        }
    }

    /// <summary>A free arena queue, matched and locked in.</summary>
    static QueueInfo LockedInArena(Server server)
    {
        GameFixture.Call(new ApiArenaQueue(new ArenaQueueRequest { MasterArenaId = PlayerState.Number(server.State.Rows("arenadata")[0], "id") }));
        GameFixture.Call(new ApiArenaMatch(new ArenaMatchRequest { MatchStage = new MatchStage() }));
        server.State.ArenaQueue.AutoLockInAt = 0;
        QueueInfo queue = ((ApiArenaMatchingState)GameFixture.Call(new ApiArenaMatchingState())).ApiResponse.Value.QueueInfo;
        Assert.True(queue.LockedIn);
        return queue;
    }

    /// <summary>
    /// A free arena queue, matched and locked in; the player's client decides its command before the first turn has
    /// started (the command input takes it while the turn's scene plays): the first turn is computed with it as soon
    /// as the target is decided.
    /// </summary>
    [Fact]
    public void ArenaCommandDecidedBeforeTheFirstTurn_IsUsedInIt()
    {
        using (GameFixture game = new GameFixture())
        {
            QueueInfo queue = LockedInArena(game.Server);
            using (Client client = new Client(queue.IpAddress, queue.Port))
            {
                client.Pear.Send(new ProtocolArenaRequestJoinRoom { friendCode = game.Player.FriendCode, groupId = (uint)queue.GroupId });
                ProtocolArenaResponseJoinRoom join = new ProtocolArenaResponseJoinRoom(client.Next(PID.ArenaResponseJoinRoom));
                // The last dealt skill the cost allows (the server would choose the first for a lane left undecided).
                KeyValuePair<byte, Damage.eSKILL_POSITION> chosen = join.commandInfo.skills.SelectMany(c => c.Value.Select(s => new KeyValuePair<byte, Damage.eSKILL_POSITION>(c.Key, s.Key)))
                    .Last(c => new LANRIVEX.Tables.Skill(join.commandInfo.skills[c.Key][c.Value].masterSkillId).skill_cost <= join.skillCost);
                client.Pear.Send(new ProtocolArenaSendDecidedCommand { turn = join.turn, localNpcId = chosen.Key, position = (byte)chosen.Value });
                client.Pear.Send(new ProtocolArenaSendFirstReady());
                Assert.Equal(3, new ProtocolArenaPushFirstTurnStart(client.Next(PID.ArenaPushFirstTurnStart)).teamB.characterInfo.characters.Count);
                client.Pear.Send(new ProtocolArenaSendDecidedTarget { turn = join.turn });
                ProtocolArenaPushCommandDecided decided = new ProtocolArenaPushCommandDecided(client.Next(PID.ArenaPushCommandDecided));
                Assert.Equal(chosen.Key, decided.localNpcId);
                Assert.Equal((byte)chosen.Value, decided.position);
            }
        }
    }

    /// <summary>
    /// An arena battle left after its first turn is offered again (the area info's, as the login's); a new client's
    /// rejoin gets the battle's turn and its first-ready that turn's start with both teams. Left again at the turn's
    /// end, with nobody connected it ends without waiting for a client: its result stays unread, the battle offered no more.
    /// </summary>
    [Fact]
    public void ArenaLeft_IsOfferedAndRejoinedAtItsTurn_ThenEndsWithNobodyConnected()
    {
        using (GameFixture game = new GameFixture())
        {
            QueueInfo queue = LockedInArena(game.Server);
            // The client's first-ready, then the turn played: the target, the first dealt skill the cost allows.
            Action<Client, ProtocolArenaResponseJoinRoom> play = (client, join) =>
            {
                client.Pear.Send(new ProtocolArenaSendFirstReady());
                Assert.Equal(3, new ProtocolArenaPushFirstTurnStart(client.Next(PID.ArenaPushFirstTurnStart)).teamB.characterInfo.characters.Count);
                client.Pear.Send(new ProtocolArenaSendDecidedTarget { turn = join.turn });
                KeyValuePair<byte, Damage.eSKILL_POSITION> chosen = join.commandInfo.skills.SelectMany(c => c.Value.Select(s => new KeyValuePair<byte, Damage.eSKILL_POSITION>(c.Key, s.Key)))
                    .First(c => new LANRIVEX.Tables.Skill(join.commandInfo.skills[c.Key][c.Value].masterSkillId).skill_cost <= join.skillCost);
                client.Pear.Send(new ProtocolArenaSendDecidedCommand { turn = join.turn, localNpcId = chosen.Key, position = (byte)chosen.Value });
                client.Next(PID.ArenaPushTurnEnd);
            };
            using (Client client = new Client(queue.IpAddress, queue.Port))
            {
                client.Pear.Send(new ProtocolArenaRequestJoinRoom { friendCode = game.Player.FriendCode, groupId = (uint)queue.GroupId });
                play(client, new ProtocolArenaResponseJoinRoom(client.Next(PID.ArenaResponseJoinRoom)));
                client.Pear.Send(new ProtocolArenaSendFinishTurnEnd { turn = 1 });
                client.Next(PID.ArenaPushNextTurn);
            }
            Assert.Equal(queue.GroupId, ((ApiAreaInfo)GameFixture.Call(new ApiAreaInfo())).ApiResponse.Value.ArenaInProgress.GroupId);
            game.Server.State.ArenaQueue.Battle.SetOpponentObeliskHp(1);
            using (Client client = new Client(queue.IpAddress, queue.Port))
            {
                client.Pear.Send(new ProtocolArenaRequestRejoinRoom { friendCode = game.Player.FriendCode, groupId = (uint)queue.GroupId });
                ProtocolArenaResponseRejoinRoom rejoin = new ProtocolArenaResponseRejoinRoom(client.Next(PID.ArenaResponseRejoinRoom));
                Assert.Equal(2, rejoin.turn);
                play(client, rejoin);
            }
            GameFixture.Pump(() => game.Server.State.ArenaQueue.Finished);
            Assert.True(((ApiBattleResultUnreadList)GameFixture.Call(new ApiBattleResultUnreadList())).ApiResponse.Value.ResponseCacheNullable.UnreadArenaResult.Win);
            Assert.Null(((ApiAreaInfo)GameFixture.Call(new ApiAreaInfo())).ApiResponse.Value.ArenaInProgress);
        }
    }

    /// <summary>
    /// In the arena too, two characters' skills reserved and decided in one turn (a decided command a skill): the
    /// turn ends when both are in, and both are its commands.
    /// </summary>
    [Fact]
    public void ArenaTwoSkillsDecidedInOneTurn_BothAct()
    {
        using (GameFixture game = new GameFixture())
        {
            QueueInfo queue = LockedInArena(game.Server);
            using (Client client = new Client(queue.IpAddress, queue.Port))
            {
                client.Pear.Send(new ProtocolArenaRequestJoinRoom { friendCode = game.Player.FriendCode, groupId = (uint)queue.GroupId });
                ProtocolArenaResponseJoinRoom join = new ProtocolArenaResponseJoinRoom(client.Next(PID.ArenaResponseJoinRoom));
                List<byte> casters = join.commandInfo.skills.Keys.Take(2).ToList();
                Assert.Equal(2, casters.Count);
                client.Pear.Send(new ProtocolArenaSendFirstReady());
                Assert.Equal(3, new ProtocolArenaPushFirstTurnStart(client.Next(PID.ArenaPushFirstTurnStart)).teamB.characterInfo.characters.Count);
                client.Pear.Send(new ProtocolArenaSendDecidedTarget { turn = join.turn });
                foreach (byte caster in casters)
                    client.Pear.Send(new ProtocolArenaSendReservedCommand { turn = join.turn, localNpcId = caster, position = (byte)Damage.eSKILL_POSITION.LEFT });
                foreach (byte caster in casters)
                    client.Pear.Send(new ProtocolArenaSendDecidedCommand { turn = join.turn, localNpcId = caster, position = (byte)Damage.eSKILL_POSITION.LEFT });
                ProtocolArenaPushCommandDecided decided = new ProtocolArenaPushCommandDecided(client.Next(PID.ArenaPushCommandDecided));
                Assert.All(casters, caster => Assert.Contains(decided.commands.characterSkills, command => command.localNpcId == caster));
            }
        }
    }
}
