// Stand-in for the game's battle server: the boss fight of one room. Three lanes of three characters (the room's
// members in order, NPC allies where the room has no one) against the stage's boss and its parts. Each turn the
// players choose targets and skills, the lanes nobody plays choose for themselves, and the turn is computed with
// the game's own Damage rules, as OfflineBattleController computes a turn on the client.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using LANRIVEX.Api;
using LANRIVEX.Controller;
using LANRIVEX.Protocol;
using LANRIVEX.Tables;
using LANRIVEX.Units;

namespace GameServer
{
    public class BattleRoom
    {
        /// <summary>How long the server waits for the players of a phase (the client's own timers are shorter).</summary>
        const double TARGET_SECONDS = 15;
        const double COMMAND_SECONDS = 20;
        const double SYNC_SECONDS = 70;

        /// <summary>The skill cost a lane has on the first turn, and what it gains each turn.</summary>
        const byte FIRST_COST = 3;
        const byte COST_PER_TURN = 3;

        const byte BOSS = Damage.Consts.LOCAL_NPC_ID_BOSS;

        /// <summary>The boss stays in the first tier of its stage's tier table.</summary>
        const byte TIER = 0;

        /// <summary>configdata rows of the default HP barrier of characters and of enemies</summary>
        const uint DEFAULT_HP_BARRIER_PARAM_ID = 0x0000EBB9;
        const uint ENEMY_DEFAULT_HP_BARRIER_PARAM_ID = 0x0000EBBA;

        enum ePHASE
        {
            FIRST_READY,
            TARGET,
            COMMAND,
            TURN_END,
            READY,
            END,
        }

        /// <summary>A character of a lane (of the boss room or of the arena room): its look and the skills of its weapons.</summary>
        internal class Fighter
        {
            public ProtocolCharacter Character = new ProtocolCharacter();
            public Damage.AttributeInfo Attribute = new Damage.AttributeInfo();
            public List<ProtocolSkill> Pool = new List<ProtocolSkill>();
        }

        class Lane
        {
            public eLANETYPE Type;
            public UserState User;
            public BattleConnection Connection;
            public List<Fighter> Fighters = new List<Fighter>();
            public byte Target = BOSS;
            public bool TargetDecided;
            public byte Cost = FIRST_COST;
            public Dictionary<byte, Dictionary<Damage.eSKILL_POSITION, ProtocolSkill>> Dealt = new Dictionary<byte, Dictionary<Damage.eSKILL_POSITION, ProtocolSkill>>();
            public Dictionary<byte, Damage.eSKILL_POSITION> Reserved = new Dictionary<byte, Damage.eSKILL_POSITION>();
            public Dictionary<byte, Damage.eSKILL_POSITION> Decided = new Dictionary<byte, Damage.eSKILL_POSITION>();
            public bool FirstReady;
            public bool Finished;
            public bool Ready;

            /// <summary>Nobody plays the lane: the server chooses for it.</summary>
            public bool IsNpc
            {
                get { return Connection == null; }
            }
        }

        static readonly Dictionary<int, Dictionary<byte, Npc>> s_npcs = new Dictionary<int, Dictionary<byte, Npc>>();
        static readonly Dictionary<int, ParamHolder<byte>> s_tiers = new Dictionary<int, ParamHolder<byte>>();

        readonly Server m_server;
        readonly RoomState m_room;
        readonly Dictionary<string, string> m_stage;
        readonly Dictionary<eLANETYPE, Lane> m_lanes = new Dictionary<eLANETYPE, Lane>();
        readonly Damage.UnitParameterManager m_units = new Damage.UnitParameterManager();
        readonly Damage.RelapseResistance m_relapseResistance = new Damage.RelapseResistance(0);
        readonly Timer m_timer;
        ushort m_turn = 1;
        byte m_lesserCount;
        /// <summary>A character of the player's has been down (a norm "without losing" is then not met).</summary>
        bool m_lost;
        ePHASE m_phase = ePHASE.FIRST_READY;
        DateTime m_deadline = DateTime.MaxValue;
        eLANETYPE m_bossLane = eLANETYPE.CENTER;
        IDictionary m_lastLog = new Hashtable();

        /// <summary>
        /// The skill and config tables the Damage rules read (and the item table the total power reads), and the npc and tier tables of every stage, read once
        /// before any fight.
        /// </summary>
        public static void LoadTables(PlayerState state)
        {
            if (G.skillParamHolder == null)
            {
                ParamHolder<ushort> skills = new ParamHolder<ushort>();
                skills.LoadFromCSV(new List<string> { "skilldata_monster", "skilldata_player" });
                G.skillParamHolder = skills;
            }
            if (G.configParamHolder == null)
            {
                ParamHolder<uint> config = new ParamHolder<uint>();
                config.LoadFromCSV("configdata");
                G.configParamHolder = config;
            }
            if (G.itemParamHolder == null)
            {
                ParamHolder<uint> items = new ParamHolder<uint>();
                items.LoadFromCSV("itemdata");
                G.itemParamHolder = items;
            }
            lock (s_npcs)
            {
                foreach (Dictionary<string, string> stage in state.Rows("stagedata"))
                {
                    int id = PlayerState.Number(stage, "id");
                    if (s_npcs.ContainsKey(id))
                        continue;
                    string name = NyIDParser.StageStringFromID((ushort)id);
                    s_npcs[id] = Npc.LoadFromCsv("Stages/" + name + "/nt" + name);
                    ParamHolder<byte> tiers = new ParamHolder<byte>();
                    tiers.LoadFromCSV("Data/", "Stages/" + name + "/tt" + name, 0);
                    s_tiers[id] = tiers;
                }
            }
        }

        public BattleRoom(Server server, RoomState room)
        {
            m_server = server;
            m_room = room;
            PlayerState state = server.State;
            m_stage = state.Rows("stagedata").Find(r => PlayerState.Number(r, "id") == room.MasterStageId);

            // The others not in the room, those the player has blocked last.
            List<UserState> allies = state.Users.Values.Where(u => room.Member(u.FriendCode) == null).OrderBy(u => state.Player.Blocks.Contains(u.FriendCode)).ToList();
            foreach (eLANETYPE type in new eLANETYPE[] { eLANETYPE.CENTER, eLANETYPE.LEFT, eLANETYPE.RIGHT })
            {
                int index = (int)type - 1;
                Lane lane = new Lane { Type = type };
                if (index < room.Members.Count)
                {
                    lane.User = state.Users[room.Members[index].FriendCode];
                }
                else
                {
                    lane.User = allies[0];
                    allies.RemoveAt(0);
                }
                AddFighters(lane, index);
                Deal(lane.Fighters, lane.Dealt, m_units, m_server.State.Random);
                m_lanes[type] = lane;
            }

            foreach (Npc npc in s_npcs[room.MasterStageId].Values)
            {
                if (npc.npcType != eNPCTYPE.BOSS && npc.npcType != eNPCTYPE.REGION && npc.npcType != eNPCTYPE.REGION_SPARE)
                    continue;
                Damage.AttributeInfo attribute = new Damage.AttributeInfo
                {
                    MaxHp = npc.max_hp, Atk = npc.atk, Def = npc.def, Accuracy = npc.accuracy, Evasion = npc.evasion,
                    Critical = npc.critical, CriticalDamageProbability = npc.critical_damage_probability, Technique = npc.technique,
                };
                Damage.EnemyUnitParameter enemy = new Damage.EnemyUnitParameter(npc.localNpcId, npc.max_hp, attribute, null, null, new Damage.RelapseResistanceManager(), G.configParamHolder.Param<uint>(ENEMY_DEFAULT_HP_BARRIER_PARAM_ID, 1));
                enemy.NpcType = (byte)npc.npcType;
                enemy.ReachLane = npc.reach_lane;
                enemy.Element = (byte)npc.element;
                enemy.Species = (byte)npc.species;
                enemy.DamageScale = npc.damageScale;
                enemy.DamageSyncRatio = npc.damage_sync_ratio;
                enemy.WeaknessStat = WeaknessOf(npc.localNpcId);
                m_units.Enemies.Add(enemy);
            }

            m_timer = new Timer(state2 => { lock (m_server.Lock) { Tick(); } }, null, 250, 250);
        }

        Tier CurrentTier
        {
            get { return new Tier(s_tiers[m_room.MasterStageId], TIER); }
        }

        byte WeaknessOf(byte localNpcId)
        {
            int index = localNpcId - BOSS;
            byte[] weakness = CurrentTier.weakness_stat;
            return index >= 0 && index < weakness.Length ? weakness[index] : (byte)0;
        }

        /// <summary>
        /// The lane's three characters (one of each job): the player's with what they have equipped; an ally of the
        /// room or an NPC ally fights with what the player has on the character of the same job.
        /// </summary>
        void AddFighters(Lane lane, int laneIndex)
        {
            PlayerState state = m_server.State;
            byte localNpcId = (byte)(Damage.Consts.LOCAL_NPC_ID_PLAYER_MIN + laneIndex * Damage.Consts.LOCAL_NPC_ID_PLAYER_MAX_PER_LANE);
            foreach (string job in new string[] { "job.knight", "job.healer", "job.hunter" })
            {
                CharacterState character = state.Player.Characters[state.Int(job)];
                Fighter fighter = new Fighter();
                fighter.Character.localNpcId = localNpcId++;
                fighter.Character.name = lane.User.Name;
                fighter.Character.classCode = (byte)character.JobCode;
                if (lane.User == state.Player)
                {
                    fighter.Character.hairCode = (uint)character.HairCode;
                    fighter.Character.faceCode = (uint)character.FaceCode;
                    fighter.Character.voiceCode = (byte)character.VoiceCode;
                }
                else
                {
                    fighter.Character.hairCode = (uint)lane.User.HairCode;
                    fighter.Character.faceCode = (uint)lane.User.FaceCode;
                }
                foreach (KeyValuePair<(int Region, int Slot), ulong> equipment in character.Equipment)
                {
                    ItemState item;
                    if (state.Player.Items.TryGetValue(equipment.Value, out item))
                        Equip(fighter, item, equipment.Key.Region);
                }
                fighter.Character.maxHp = fighter.Attribute.MaxHp;
                fighter.Character.hp = fighter.Attribute.MaxHp;
                Damage.PlayerUnitParameter unit = new Damage.PlayerUnitParameter(fighter.Character.localNpcId, fighter.Attribute.MaxHp, fighter.Attribute, null, null, new Damage.RelapseResistanceManager(), G.configParamHolder.Param<uint>(DEFAULT_HP_BARRIER_PARAM_ID, 1), fighter.Character.classCode);
                m_units.Players.Add(unit);
                lane.Fighters.Add(fighter);
            }
        }

        /// <summary>An item's master values add to the character's; a weapon brings its skill and shows in its hand.</summary>
        void Equip(Fighter fighter, ItemState item, int region)
        {
            PlayerState state = m_server.State;
            Dictionary<string, string> master = state.Rows("itemdata").Find(r => PlayerState.Number(r, "id") == item.MasterId);
            if (master == null)
                return;
            Damage.AttributeInfo a = fighter.Attribute;
            a.MaxHp += (uint)PlayerState.Number(master, "hp");
            a.Atk += (uint)PlayerState.Number(master, "atk");
            a.Def += (uint)PlayerState.Number(master, "def");
            a.Accuracy += (ushort)PlayerState.Number(master, "accuracy");
            a.Evasion += (ushort)PlayerState.Number(master, "evasion");
            a.Critical += (ushort)PlayerState.Number(master, "critical");
            a.Technique += (ushort)PlayerState.Number(master, "technique");
            a.Fire += (ushort)PlayerState.Number(master, "fire");
            a.Water += (ushort)PlayerState.Number(master, "water");
            a.Tree += (ushort)PlayerState.Number(master, "tree");
            a.Light += (ushort)PlayerState.Number(master, "light");
            a.Dark += (ushort)PlayerState.Number(master, "dark");
            a.Bleed += (ushort)PlayerState.Number(master, "bleed");
            a.Poison += (ushort)PlayerState.Number(master, "poison");
            a.Sleep += (ushort)PlayerState.Number(master, "sleep");
            a.Stun += (ushort)PlayerState.Number(master, "stun");
            a.Vaporize += (ushort)PlayerState.Number(master, "vaporize");
            a.StatusDown += (ushort)PlayerState.Number(master, "status_down");
            a.ElementDown += (ushort)PlayerState.Number(master, "element_down");
            a.BlockHeal += (ushort)PlayerState.Number(master, "block_heal");

            if (region == state.Int("region.weapon"))
            {
                fighter.Character.equipment.weaponMasterItemIds.Add((uint)item.MasterId);
                int skill = PlayerState.Number(master, "skill1");
                if (skill != 0)
                    fighter.Pool.Add(new ProtocolSkill { masterSkillId = (ushort)skill, masterItemId = (uint)item.MasterId, itemLevel = (byte)item.Level, evolutionStage = (byte)item.Evolution, skillLevel = (byte)item.SkillLevel });
            }
            else if (region == state.Int("region.head"))
            {
                fighter.Character.equipment.headMasterItemId = (uint)item.MasterId;
            }
            else if (region == state.Int("region.body"))
            {
                fighter.Character.equipment.bodyMasterItemId = (uint)item.MasterId;
            }
        }

        // ================================================================================
        //	Joining
        // ================================================================================

        Lane LaneOf(string friendCode)
        {
            return m_lanes.Values.FirstOrDefault(l => l.User.FriendCode == friendCode);
        }

        /// <summary>
        /// The member's client plays its lane from now on. A first join before the first turn brings the party's state
        /// from the lesser fights; a rejoin gets the room as it is now.
        /// </summary>
        public void Join(BattleConnection connection, string friendCode, byte lesserBattleCount, ProtocolInheritance inheritance, bool rejoin)
        {
            Lane lane = LaneOf(friendCode);
            if (lane.Connection != null && lane.Connection != connection)
                lane.Connection.Room = null;
            lane.Connection = connection;
            lane.FirstReady = false;
            connection.Room = this;
            connection.Lane = lane.Type;
            if (m_phase == ePHASE.FIRST_READY && !rejoin)
            {
                m_lesserCount = lesserBattleCount;
                if (inheritance != null)
                {
                    Inherit(lane, inheritance);
                    Deal(lane.Fighters, lane.Dealt, m_units, m_server.State.Random);
                }
            }

            ProtocolResponseJoinRoom response = rejoin ? new ProtocolResponseRejoinRoom() : new ProtocolResponseJoinRoom();
            response.turn = m_turn;
            response.tierId = TIER;
            response.skillCost = lane.Cost;
            response.enemyInfo = EnemyInfo();
            foreach (Lane other in m_lanes.Values)
                response.users[other.Type] = UserOf(other);
            connection.Send(response);
        }

        /// <summary>HP, barrier and status of the party at the end of the lesser fights (by their order in the lane).</summary>
        void Inherit(Lane lane, ProtocolInheritance inheritance)
        {
            foreach (ProtoCharacterForTurnEnd character in inheritance.characters)
            {
                int index = character.localNpcId - Damage.Consts.LOCAL_NPC_ID_PLAYER_MIN;
                if (index < 0 || index >= lane.Fighters.Count)
                    continue;
                Damage.PlayerUnitParameter unit = m_units.Player(lane.Fighters[index].Character.localNpcId);
                unit.Damaged(unit.Hp - Math.Min(unit.Hp, character.hp), false);
                unit.HpBarrier.Set(character.hpBarrier);
                unit.Buffs.AddRange(character.buffs);
                unit.Debuffs.AddRange(character.debuffs);
            }
        }

        ProtocolUser UserOf(Lane lane)
        {
            ProtocolUser user = new ProtocolUser
            {
                friendCode = lane.User.FriendCode,
                name = lane.User.Name,
                level = (byte)lane.User.Level,
                totalPower = (uint)lane.User.TotalPower,
                isNpc = lane.IsNpc,
                leader = (byte)lane.User.LeaderJob,
                questStartedByType = m_room.Member(lane.User.FriendCode) != null ? m_room.Member(lane.User.FriendCode).StartedBy : m_room.StartedBy,
                target = lane.Target,
                cost = lane.Cost,
                commandInfo = CommandInfoOf(lane),
            };
            foreach (Fighter fighter in lane.Fighters)
            {
                Damage.PlayerUnitParameter unit = m_units.Player(fighter.Character.localNpcId);
                fighter.Character.hp = unit.Hp;
                fighter.Character.maxHp = unit.MaxHp;
                user.characters.Add(fighter.Character);
            }
            return user;
        }

        ProtocolCommandInfo CommandInfoOf(Lane lane)
        {
            return new ProtocolCommandInfo { skills = new Dictionary<byte, Dictionary<Damage.eSKILL_POSITION, ProtocolSkill>>(lane.Dealt) };
        }

        ProtocolEnemyInfo EnemyInfo()
        {
            ProtocolEnemyInfo info = new ProtocolEnemyInfo { lane = m_bossLane };
            foreach (Damage.EnemyUnitParameter enemy in m_units.Enemies)
            {
                ProtocolEnemy part = new ProtocolEnemy { localNpcId = enemy.LocalNpcId, hp = enemy.Hp, maxHp = enemy.MaxHp, weaknessStat = enemy.WeaknessStat, hpBarrier = enemy.HpBarrier };
                part.buffs.AddRange(enemy.Buffs);
                part.debuffs.AddRange(enemy.Debuffs);
                info.parts.Add(part);
            }
            return info;
        }

        List<ProtoCharacterForTurnEnd> PartyOf(Lane lane)
        {
            List<ProtoCharacterForTurnEnd> party = new List<ProtoCharacterForTurnEnd>();
            foreach (Fighter fighter in lane.Fighters)
            {
                Damage.PlayerUnitParameter unit = m_units.Player(fighter.Character.localNpcId);
                ProtoCharacterForTurnEnd character = new ProtoCharacterForTurnEnd { localNpcId = unit.LocalNpcId, hp = unit.Hp, maxHp = unit.MaxHp, hpBarrier = unit.HpBarrier };
                character.buffs.AddRange(unit.Buffs);
                character.debuffs.AddRange(unit.Debuffs);
                party.Add(character);
            }
            return party;
        }

        /// <summary>The client is gone: the server plays its lane until it comes back.</summary>
        public void Leave(BattleConnection connection)
        {
            Lane lane;
            if (m_lanes.TryGetValue(connection.Lane, out lane) && lane.Connection == connection)
                lane.Connection = null;
            connection.Room = null;
        }

        /// <summary>The fight goes no further; the clients close their sockets themselves.</summary>
        void Stop()
        {
            m_phase = ePHASE.END;
            m_timer.Dispose();
        }

        /// <summary>The room ends under the fight (retired, dismissed, the server stopping): the clients are let go.</summary>
        public void Close()
        {
            Stop();
            foreach (Lane lane in m_lanes.Values)
            {
                if (lane.Connection != null)
                {
                    lane.Connection.Room = null;
                    lane.Connection.Close();
                    lane.Connection = null;
                }
            }
        }

        // ================================================================================
        //	Turns
        // ================================================================================

        IEnumerable<Lane> Players
        {
            get { return m_lanes.Values.Where(l => !l.IsNpc); }
        }

        bool AllPlayers(Func<Lane, bool> done)
        {
            return Players.Any() && Players.All(done);
        }

        void SendAll(Func<Lane, ProtocolBase> message)
        {
            foreach (Lane lane in Players.ToList())
                lane.Connection.Send(message(lane));
        }

        void SendOthers(Lane from, ProtocolBase message)
        {
            foreach (Lane lane in Players.ToList())
            {
                if (lane != from)
                    lane.Connection.Send(message);
            }
        }

        public void Receive(BattleConnection connection, ushort pid, byte[] data)
        {
            Lane lane = m_lanes[connection.Lane];
            LANRIVEX.Units.BinaryUnpacker unpack = new LANRIVEX.Units.BinaryUnpacker(data);
            switch (pid)
            {
                case PID.SendFirstReady:
                    lane.FirstReady = true;
                    if (m_phase == ePHASE.FIRST_READY && AllPlayers(l => l.FirstReady))
                    {
                        ProtocolPushFirstTurnStart first = new ProtocolPushFirstTurnStart { center = PartyOf(m_lanes[eLANETYPE.CENTER]), left = PartyOf(m_lanes[eLANETYPE.LEFT]), right = PartyOf(m_lanes[eLANETYPE.RIGHT]) };
                        SendAll(l => first);
                        StartPhase(ePHASE.TARGET, TARGET_SECONDS);
                    }
                    else if (m_phase == ePHASE.TARGET || m_phase == ePHASE.COMMAND || m_phase == ePHASE.READY)
                    {
                        // A lane that has rejoined: its first-turn start, and the turn's choices begin anew.
                        lane.Connection.Send(new ProtocolPushFirstTurnStart { center = PartyOf(m_lanes[eLANETYPE.CENTER]), left = PartyOf(m_lanes[eLANETYPE.LEFT]), right = PartyOf(m_lanes[eLANETYPE.RIGHT]) });
                        StartPhase(ePHASE.TARGET, TARGET_SECONDS);
                    }
                    break;
                case PID.SendRecover:
                    // The client is out of step: it gets the turn as the others have it.
                    SendRecover(lane);
                    break;
                case PID.SendSetTarget:
                case PID.SendDecidedTarget:
                    ProtocolSendTarget target = pid == PID.SendSetTarget ? (ProtocolSendTarget)new ProtocolSendSetTarget() : new ProtocolSendDecidedTarget();
                    target.Unpack(unpack);
                    if (target.turn != m_turn || m_units.Enemy(target.localNpcId) == null)
                        break;
                    lane.Target = target.localNpcId;
                    if (pid == PID.SendSetTarget)
                    {
                        SendOthers(lane, new ProtocolPushChangeTarget { Lane = lane.Type, localNpcId = lane.Target });
                        break;
                    }
                    lane.TargetDecided = true;
                    SendOthers(lane, new ProtocolPushDecidedTarget { Lane = lane.Type, localNpcId = lane.Target });
                    if (m_phase == ePHASE.TARGET && AllPlayers(l => l.TargetDecided))
                        StartCommands();
                    break;
                case PID.SendReservedCommand:
                case PID.SendDecidedCommand:
                    ProtocolSendCommand command = pid == PID.SendReservedCommand ? (ProtocolSendCommand)new ProtocolSendReservedCommand() : new ProtocolSendDecidedCommand();
                    command.Unpack(unpack);
                    ProtocolSkill skill = SkillOf(lane.Dealt, m_units, command.localNpcId, (Damage.eSKILL_POSITION)command.position);
                    // A lane that is not ready for the turn (loading the fight after a rejoin) chooses nothing.
                    if (command.turn != m_turn || skill == null || !lane.FirstReady || (m_phase != ePHASE.TARGET && m_phase != ePHASE.COMMAND))
                        break;
                    ProtocolCommands commands = new ProtocolCommands();
                    commands.characterSkills.Add(new ProtocolCharacterSkill { localNpcId = command.localNpcId, skill = skill });
                    if (pid == PID.SendReservedCommand)
                    {
                        lane.Reserved[command.localNpcId] = (Damage.eSKILL_POSITION)command.position;
                        SendOthers(lane, new ProtocolPushReservedCommands { commands = commands });
                        break;
                    }
                    if (lane.Decided.Count == 0 && new Skill(skill.masterSkillId).skill_cost > lane.Cost)
                        break;
                    lane.Decided[command.localNpcId] = (Damage.eSKILL_POSITION)command.position;
                    SendOthers(lane, new ProtocolPushDecidedCommands { commands = commands });
                    if (AllPlayers(l => AllDecided(l.Reserved, l.Decided)))
                        EndTurn();
                    break;
                case PID.SendFinishTurnEnd:
                    lane.Finished = true;
                    if (m_phase == ePHASE.TURN_END && AllPlayers(l => l.Finished))
                        NextTurn();
                    break;
                case PID.SendReady:
                    lane.Ready = true;
                    if (m_phase == ePHASE.READY && AllPlayers(l => l.Ready))
                        StartTurn();
                    break;
                case PID.SendGiveUp:
                    Leave(connection);
                    m_server.FinishRoom(m_room);
                    Stop();
                    break;
                case PID.SendChat:
                    ProtocolSendChat chat = new ProtocolSendChat();
                    chat.Unpack(unpack);
                    ProtocolPushChat push = new ProtocolPushChat { lane = (byte)lane.Type, message = chat.message, time = (uint)PlayerState.Now() };
                    SendAll(l => push);
                    break;
            }
        }

        /// <summary>What a client out of step needs to go on: the turn end it waits for, or the next turn.</summary>
        void SendRecover(Lane lane)
        {
            switch (m_phase)
            {
                case ePHASE.TARGET:
                case ePHASE.COMMAND:
                    if (m_turn == 1)
                        lane.Connection.Send(new ProtocolPushFirstTurnStart { center = PartyOf(m_lanes[eLANETYPE.CENTER]), left = PartyOf(m_lanes[eLANETYPE.LEFT]), right = PartyOf(m_lanes[eLANETYPE.RIGHT]) });
                    else
                        lane.Connection.Send(TurnStart());
                    break;
                case ePHASE.TURN_END:
                    lane.Connection.Send(TurnEndOf());
                    break;
                case ePHASE.READY:
                    lane.Connection.Send(NextTurnOf(lane));
                    break;
            }
        }

        /// <summary>The client decides each skill it reserved, one command a skill: the lane has chosen when all are in.</summary>
        internal static bool AllDecided(Dictionary<byte, Damage.eSKILL_POSITION> reserved, Dictionary<byte, Damage.eSKILL_POSITION> decided)
        {
            return decided.Count > 0 && reserved.Keys.All(decided.ContainsKey);
        }

        internal static ProtocolSkill SkillOf(Dictionary<byte, Dictionary<Damage.eSKILL_POSITION, ProtocolSkill>> dealt, Damage.UnitParameterManager units, byte localNpcId, Damage.eSKILL_POSITION position)
        {
            Dictionary<Damage.eSKILL_POSITION, ProtocolSkill> skills;
            ProtocolSkill skill;
            if (!dealt.TryGetValue(localNpcId, out skills) || !skills.TryGetValue(position, out skill))
                return null;
            Damage.PlayerUnitParameter unit = units.Player(localNpcId);
            return unit != null && unit.IsAlive() ? skill : null;
        }

        void StartPhase(ePHASE phase, double seconds)
        {
            m_phase = phase;
            m_deadline = DateTime.UtcNow.AddSeconds(seconds);
        }

        /// <summary>
        /// The server's clock: a phase the players have not finished in time goes on without them. With nobody
        /// connected the lanes choose as undecided ones do and the waits for the clients pass at once, so the fight
        /// plays on to its end; a lane that has rejoined holds the clock until it is ready for the turn.
        /// </summary>
        void Tick()
        {
            if (m_phase == ePHASE.END || Players.Any(l => !l.FirstReady)
                || (DateTime.UtcNow < m_deadline && (Players.Any() || m_phase == ePHASE.TARGET || m_phase == ePHASE.COMMAND)))
                return;
            switch (m_phase)
            {
                case ePHASE.FIRST_READY:
                    StartPhase(ePHASE.TARGET, TARGET_SECONDS);
                    break;
                case ePHASE.TARGET:
                    StartCommands();
                    break;
                case ePHASE.COMMAND:
                    EndTurn();
                    break;
                case ePHASE.TURN_END:
                    NextTurn();
                    break;
                case ePHASE.READY:
                    StartTurn();
                    break;
            }
            if (!Players.Any())
                Tick();
        }

        /// <summary>The skills of the lane for this turn: a left and a right one for each living character, drawn from its weapons' skills.</summary>
        internal static void Deal(List<Fighter> fighters, Dictionary<byte, Dictionary<Damage.eSKILL_POSITION, ProtocolSkill>> dealtSkills, Damage.UnitParameterManager units, Random random)
        {
            dealtSkills.Clear();
            foreach (Fighter fighter in fighters)
            {
                if (fighter.Pool.Count == 0 || units.Player(fighter.Character.localNpcId).IsDead())
                    continue;
                List<ProtocolSkill> rest = new List<ProtocolSkill>(fighter.Pool);
                Dictionary<Damage.eSKILL_POSITION, ProtocolSkill> dealt = new Dictionary<Damage.eSKILL_POSITION, ProtocolSkill>();
                foreach (Damage.eSKILL_POSITION position in new Damage.eSKILL_POSITION[] { Damage.eSKILL_POSITION.LEFT, Damage.eSKILL_POSITION.RIGHT })
                {
                    if (rest.Count == 0)
                        rest.AddRange(fighter.Pool);
                    int index = random.Next(rest.Count);
                    dealt[position] = rest[index];
                    rest.RemoveAt(index);
                }
                dealtSkills[fighter.Character.localNpcId] = dealt;
            }
        }

        /// <summary>Target selection is over: the lanes nobody plays take the boss (or the weakest enemy left).</summary>
        void StartCommands()
        {
            foreach (Lane lane in m_lanes.Values)
            {
                if (lane.IsNpc || !lane.TargetDecided)
                    lane.Target = Living(lane.Target);
            }
            SendAll(l => new ProtocolPushCommandSelectingStart());
            StartPhase(ePHASE.COMMAND, COMMAND_SECONDS);
        }

        /// <summary>The target if it lives, else the living enemy with the least HP (the lower id first).</summary>
        byte Living(byte target)
        {
            Damage.EnemyUnitParameter enemy = m_units.Enemy(target);
            if (enemy != null && enemy.IsAlive())
                return target;
            Damage.EnemyUnitParameter weakest = m_units.Enemies.Where(e => e.IsAlive()).OrderBy(e => e.Hp).ThenBy(e => e.LocalNpcId).FirstOrDefault();
            return weakest != null ? weakest.LocalNpcId : target;
        }

        /// <summary>A lane nobody decided for uses the first skill dealt that its cost allows.</summary>
        void ChooseFor(Lane lane)
        {
            foreach (KeyValuePair<byte, Dictionary<Damage.eSKILL_POSITION, ProtocolSkill>> character in lane.Dealt)
            {
                foreach (KeyValuePair<Damage.eSKILL_POSITION, ProtocolSkill> skill in character.Value)
                {
                    if (m_units.Player(character.Key).IsAlive() && new Skill(skill.Value.masterSkillId).skill_cost <= lane.Cost)
                    {
                        lane.Decided[character.Key] = skill.Key;
                        return;
                    }
                }
            }
        }

        /// <summary>Scene group of a player's skill by its first effect (Damage.Consts.GROUP_*): the order of the turn.</summary>
        internal static byte GroupOf(eEFFECTTYPE effect)
        {
            switch ((byte)effect)
            {
                case Damage.Consts.EFFECT_TYPE_REBIRTH:
                case Damage.Consts.EFFECT_TYPE_SHIELD_REBIRTH:
                    return Damage.Consts.GROUP_REBIRTH;
                case Damage.Consts.EFFECT_TYPE_DIRECT_HEAL:
                case Damage.Consts.EFFECT_TYPE_HEAL_OVER_TIME:
                case Damage.Consts.EFFECT_TYPE_DOT_OFF:
                case Damage.Consts.EFFECT_TYPE_ABNORMAL_OFF:
                case Damage.Consts.EFFECT_TYPE_STATUS_DEBUFF_OFF:
                case Damage.Consts.EFFECT_TYPE_ELEMENT_DEBUFF_OFF:
                case Damage.Consts.EFFECT_TYPE_ALL_DEBUFF_OFF:
                case Damage.Consts.EFFECT_TYPE_HP_BARRIER:
                    return Damage.Consts.GROUP_BUFF_AND_HEAL;
                case Damage.Consts.EFFECT_TYPE_TAUNT_ON:
                case Damage.Consts.EFFECT_TYPE_CONVERSION:
                    return Damage.Consts.GROUP_TAUNT_AND_CONVERSION;
                case Damage.Consts.EFFECT_TYPE_PARTY_GUARD:
                case Damage.Consts.EFFECT_TYPE_RAID_GUARD:
                    return Damage.Consts.GROUP_GUARD;
                case Damage.Consts.EFFECT_TYPE_SHIELD_PROTECT:
                case Damage.Consts.EFFECT_TYPE_SHIELD_COUNTER:
                case Damage.Consts.EFFECT_TYPE_SHIELD_HEAL:
                case Damage.Consts.EFFECT_TYPE_SHIELD_DOT:
                case Damage.Consts.EFFECT_TYPE_SHIELD_ABNORMAL:
                case Damage.Consts.EFFECT_TYPE_SHIELD_STUN:
                    return Damage.Consts.GROUP_SHIELD;
                case Damage.Consts.EFFECT_TYPE_SLEEP_ON:
                case Damage.Consts.EFFECT_TYPE_STUN_ON:
                    return Damage.Consts.GROUP_SLEEP_AND_STUN;
            }
            if ((byte)effect >= Damage.Consts.EFFECT_TYPE_MAX_HP_UP && (byte)effect < Damage.Consts.EFFECT_TYPE_MAX_HP_DOWN)
                return Damage.Consts.GROUP_BUFF_AND_HEAL;
            if ((byte)effect >= Damage.Consts.EFFECT_TYPE_MAX_HP_DOWN && (byte)effect <= Damage.Consts.EFFECT_TYPE_ALL_BUFF_OFF)
                return Damage.Consts.GROUP_DEBUFF;
            return Damage.Consts.GROUP_ATTACK;
        }

        internal static Damage.Skill DamageSkill(Skill master, ProtocolSkill skill)
        {
            Damage.Skill damageSkill = new Damage.Skill();
            damageSkill.MasterSkill = OfflineBattleController.CreateMasterSkill(master);
            damageSkill.itemType = (LANRIVEX.Tables.Item.eSubCategory)PlayerModel.GetWeaponCategory(skill.masterItemId);
            damageSkill.skillLevel = skill.skillLevel;
            return damageSkill;
        }

        /// <summary>
        /// Everyone has chosen (or the time is up): the turn is computed. The players act first, by scene group
        /// and then lane, each on its lane's target (or, that one dead, on the living enemy with the least HP); then
        /// the boss uses the skill of its tier on one lane. The log goes to each client with the commands chosen.
        /// </summary>
        void EndTurn()
        {
            foreach (Lane lane in m_lanes.Values)
            {
                if (lane.Decided.Count == 0)
                    ChooseFor(lane);
                lane.Target = Living(lane.Target);
            }
            SendAll(CommandDecidedOf);

            Damage.DamageInfo log = new Damage.DamageInfo(m_relapseResistance);
            List<KeyValuePair<Lane, byte>> actions = new List<KeyValuePair<Lane, byte>>();
            foreach (Lane lane in m_lanes.Values)
            {
                foreach (byte caster in lane.Decided.Keys)
                    actions.Add(new KeyValuePair<Lane, byte>(lane, caster));
            }
            foreach (KeyValuePair<Lane, byte> action in actions.OrderBy(a => GroupOf(new Skill(a.Key.Dealt[a.Value][a.Key.Decided[a.Value]].masterSkillId).effect_param[0].effect_type)))
            {
                Lane lane = action.Key;
                Damage.PlayerUnitParameter caster = m_units.Player(action.Value);
                if (caster.IsDead())
                    continue;
                ProtocolSkill skill = lane.Dealt[action.Value][lane.Decided[action.Value]];
                Skill master = new Skill(skill.masterSkillId);
                lane.Cost = (byte)Math.Max(0, lane.Cost - master.skill_cost);
                byte target = Living(lane.Target);
                log.PushCondition(1, caster.LocalNpcId, skill.masterSkillId, (byte)master.effect_param[0].effect_type, (byte)master.effect_param[1].effect_type, (byte)lane.Type, GroupOf(master.effect_param[0].effect_type));
                new Damage.DamageCalc(new Damage.DamageCalcArgs(caster, DamageSkill(master, skill), m_units, target, (byte)lane.Type, log, false, 1, false)).Execute();
                log.PopCondition();
            }

            Damage.EnemyUnitParameter boss = m_units.Enemy(BOSS);
            ushort bossSkill = CurrentTier.charge_skill_id;
            List<Lane> standing = m_lanes.Values.Where(l => l.Fighters.Any(f => m_units.Player(f.Character.localNpcId).IsAlive())).ToList();
            if (boss != null && boss.IsAlive() && bossSkill != 0 && standing.Count > 0)
            {
                m_bossLane = standing[m_server.State.Random.Next(standing.Count)].Type;
                Skill master = new Skill(bossSkill);
                log.PushCondition((int)eSceneGroup.ENEMY_ATTACK, BOSS, bossSkill, (byte)master.effect_param[0].effect_type, (byte)master.effect_param[1].effect_type, (byte)m_bossLane, 0);
                Damage.Skill damageSkill = new Damage.Skill { MasterSkill = OfflineBattleController.CreateMasterSkill(master), skillLevel = 1 };
                new Damage.DamageCalc(new Damage.DamageCalcArgs(boss, damageSkill, m_units, 0, (byte)m_bossLane, log, false, 1, false)).Execute();
                log.PopCondition();
            }

            m_units.UpdateEnemiesBuffsAndDebuffs(log);
            m_units.UpdatePlayersBuffsAndDebuffs(log);
            m_lastLog = log.ToH();

            foreach (Lane lane in m_lanes.Values)
                lane.Finished = false;
            StartPhase(ePHASE.TURN_END, SYNC_SECONDS);
            SendAll(l => TurnEndOf());
        }

        /// <summary>The commands of the turn, with the one chosen for the client's own lane (its first; NORMAL when it chose none, its party down).</summary>
        ProtocolBase CommandDecidedOf(Lane lane)
        {
            ProtocolPushCommandDecided decided = new ProtocolPushCommandDecided { commands = CommandsOf(), Position = (byte)Damage.eSKILL_POSITION.NORMAL };
            foreach (KeyValuePair<byte, Damage.eSKILL_POSITION> own in lane.Decided)
            {
                decided.localNpcId = own.Key;
                decided.Position = (byte)own.Value;
                break;
            }
            return decided;
        }

        ProtocolCommands CommandsOf()
        {
            ProtocolCommands commands = new ProtocolCommands();
            foreach (Lane lane in m_lanes.Values)
            {
                foreach (KeyValuePair<byte, Damage.eSKILL_POSITION> decided in lane.Decided)
                    commands.characterSkills.Add(new ProtocolCharacterSkill { localNpcId = decided.Key, skill = lane.Dealt[decided.Key][decided.Value] });
            }
            return commands;
        }

        ProtocolPushTurnEnd TurnEndOf()
        {
            ProtocolPushTurnEnd turnEnd = new ProtocolPushTurnEnd { damageInfo = m_lastLog, BossDirection = m_bossLane };
            foreach (ProtocolCharacterSkill command in CommandsOf().characterSkills)
                turnEnd.SelectedCommands[command.localNpcId] = command.skill;
            foreach (Lane lane in m_lanes.Values)
                turnEnd.LastTargets[lane.Type] = lane.Target;
            return turnEnd;
        }

        /// <summary>
        /// Every client has played the turn (or the time is up). The boss down is a win; all the characters down,
        /// or the stage's turns used up, a loss: the battle ends with the result. Else the next turn.
        /// </summary>
        void NextTurn()
        {
            Damage.EnemyUnitParameter boss = m_units.Enemy(BOSS);
            bool win = boss == null || boss.IsDead();
            bool lose = !win && (m_units.Players.All(p => p.IsDead()) || m_turn >= PlayerState.Number(m_stage, "limit_turn"));
            m_lost = m_lost || m_lanes.Values.Where(l => l.User == m_server.State.Player).SelectMany(l => l.Fighters).Any(f => m_units.Player(f.Character.localNpcId).IsDead());
            if (win || lose)
            {
                BattleResultResponse result = m_server.FinishBattle(m_room, win, m_lesserCount, m_units.Enemies.Where(e => e.IsDead()).Select(e => (int)e.LocalNpcId).ToList(), m_lost);
                SendAll(l => new ProtocolPushBattleEnd { win = win, Response = result });
                Stop();
                return;
            }

            m_turn++;
            int maximum = m_server.State.Column("userbasedata", m_server.State.Player.Level, "max_cost");
            foreach (Lane lane in m_lanes.Values)
            {
                lane.Cost = (byte)Math.Min(maximum, lane.Cost + COST_PER_TURN);
                lane.TargetDecided = false;
                lane.Reserved.Clear();
                lane.Decided.Clear();
                lane.Ready = false;
                Deal(lane.Fighters, lane.Dealt, m_units, m_server.State.Random);
            }
            StartPhase(ePHASE.READY, SYNC_SECONDS);
            SendAll(NextTurnOf);
        }

        ProtocolBase NextTurnOf(Lane lane)
        {
            ProtocolPushNextTurn next = new ProtocolPushNextTurn
            {
                nextTurn = m_turn,
                nextTierId = TIER,
                nextSkillCost = lane.Cost,
                enemyInfo = EnemyInfo(),
                commandInfo = CommandInfoOf(lane),
            };
            foreach (Lane other in m_lanes.Values)
            {
                next.userSummaries[other.Type] = new ProtocolUserSummary { name = other.User.Name, targetLocalNpcId = other.Target, cost = other.Cost, isNpc = other.IsNpc };
                next.characterInfo.characters[other.Type] = PartyOf(other);
            }
            return next;
        }

        ProtocolPushTurnStart TurnStart()
        {
            return new ProtocolPushTurnStart { centerNpc = m_lanes[eLANETYPE.CENTER].IsNpc, leftNpc = m_lanes[eLANETYPE.LEFT].IsNpc, rightNpc = m_lanes[eLANETYPE.RIGHT].IsNpc };
        }

        void StartTurn()
        {
            StartPhase(ePHASE.TARGET, TARGET_SECONDS);
            SendAll(l => TurnStart());
        }
    }
}
