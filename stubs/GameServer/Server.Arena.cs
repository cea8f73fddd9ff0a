// Stand-in for the game's servers: the arena (PvP). The player's record and the rate rankings, the queue for a
// battle, its matching with a team of the server's other users, the end of the battle with the rate change. The
// battle itself is fought on the battle socket (ArenaBattleRoom).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using LANRIVEX.Api;
using LANRIVEX.Protocol;
using LANRIVEX.Tables;
using LANRIVEX.Units;
using Fighter = GameServer.BattleRoom.Fighter;

namespace GameServer
{
    public partial class Server
    {
        /// <summary>How long a free queue waits for others before its group is locked in.</summary>
        const int ARENA_LOCK_IN_SECONDS = 6;

        void RegisterArena()
        {
            Add("arena/history", ArenaHistoryOf);
            Add("arena/queue", ArenaQueue);
            Add("arena/dequeue", ArenaDequeue);
            Add("arena/find_queue", ArenaFindQueue);
            Add("arena/join_queue", ArenaJoinQueue);
            Add("arena/ready", ArenaReady);
            Add("arena/change_queue_state", ArenaChangeQueueState);
            Add("arena/dismiss", ArenaDismiss);
            Add("arena/match", request => ArenaMatching(request, true));
            Add("arena/matching_state", request => ArenaMatching(request, false));
            Add("arena/force_retire", ArenaForceRetire);
            Add("ranking/arena_rate/near_rankers", NearRankers);
            Add("ranking/arena_rate/top_rankers/current", request => TopRankers(request, true));
            Add("ranking/arena_rate/top_rankers/previous", request => TopRankers(request, false));
        }

        /// <summary>The player's record of each arena fought, by order number. (One of the others has a party room open.)</summary>
        ApiResponseBase ArenaHistoryOf(ApiRequest request)
        {
            OpenOthersArenaRoom();
            List<ArenaHistory> histories = new List<ArenaHistory>();
            foreach (KeyValuePair<int, ArenaRecordState> record in State.ArenaRecords.OrderBy(r => r.Key))
                histories.Add(HistoryOf(record.Key, record.Value));
            return new ArenaHistoryResponse { Value = new ArenaHistoryResponseData { ArenaHistories = histories, ArenaTotalMvp = new ArenaTotalMvp() } };
        }

        ArenaHistory HistoryOf(int orderNumber, ArenaRecordState record)
        {
            int rate = State.ArenaRate(State.Player);
            return new ArenaHistory
            {
                OrderNumber = orderNumber,
                IsAssisted = record.Total > 0,
                Rank = State.ArenaRankOf(rate),
                Ranking = State.ArenaRanking().IndexOf(State.Player) + 1,
                Rate = rate,
                WinNullable = record.Win,
                TotalBattleCount = record.Total,
                WinningRate = record.Total > 0 ? record.Win * 100 / record.Total : (int?)null,
            };
        }

        /// <summary>The arena of the id (one of arenadata, all open this week), or null.</summary>
        Dictionary<string, string> ArenaRow(int masterArenaId)
        {
            return State.Rows("arenadata").Find(r => PlayerState.Number(r, "id") == masterArenaId);
        }

        int ArenaOrderNumber(int masterArenaId)
        {
            return State.Rows("arenadata").FindIndex(r => PlayerState.Number(r, "id") == masterArenaId) + 1;
        }

        int ArenaPlaysToday()
        {
            int played;
            State.Player.ArenaPlays.TryGetValue(PlayerState.Now() / DAY * DAY, out played);
            return played;
        }

        /// <summary>
        /// A free queue for the arena, or a party room (type Portal) that the player owns. Refused for an arena not open,
        /// (but for a mock battle) when the plays of the day are used up, and while a battle of the player's goes on.
        /// </summary>
        ApiResponseBase ArenaQueue(ApiRequest request)
        {
            ArenaQueueRequest body = request.Read<ArenaQueueRequest>();
            if (body == null)
                return Error(State.ErrorCode("invalid_parameters"));
            if (ArenaRow(body.MasterArenaId) == null)
                return Error(State.ErrorCode("arena_not_started"));
            if (!body.Custom && ArenaPlaysToday() >= ARENA_PLAY_LIMIT)
                return Error(State.ErrorCode("exceeded_arena_playable_limit_of_day"));
            if (State.ArenaQueue != null && State.ArenaQueue.LockedIn && !State.ArenaQueue.Finished)
                return Error(State.ErrorCode("recoverable_arena_existing"));
            State.ArenaQueue = State.NewArenaQueue(State.Player, body.MasterArenaId, body.Custom, body.Type == LANRIVEX.Api.Arena.MatchingType.Portal, ARENA_LOCK_IN_SECONDS);
            return new ArenaQueueResponse { Value = new ArenaQueueResponseData { QueueInfo = QueueInfoOf(State.ArenaQueue) } };
        }

        /// <summary>The player leaves the queue (or another's room) before it is locked in.</summary>
        ApiResponseBase ArenaDequeue(ApiRequest request)
        {
            if (State.ArenaQueue != null && !State.ArenaQueue.LockedIn)
            {
                State.ArenaQueue.Team.Remove(State.Player);
                State.ArenaQueue.Ready.Remove(State.Player);
                State.ArenaQueue = null;
            }
            return new ArenaDequeueResponse { Value = new ArenaDequeueResponseData() };
        }

        /// <summary>
        /// The queue's state. arena/match looks for a group first: a team of the others against the player. In another's
        /// room its owner closes it once every member is ready, and the room is matched as its members poll. The group
        /// is locked in (and its battle opened) once the queue's lock-in time has come.
        /// </summary>
        ApiResponseBase ArenaMatching(ApiRequest request, bool match)
        {
            ArenaQueueState queue = State.ArenaQueue;
            if (queue == null || queue.Finished)
                return Error(State.ErrorCode("arena_queue_broken"));
            int teamSize = State.Int("arena.queue.member_limit");
            bool others = queue.Owner != State.Player;
            if (others && queue.Joinable && queue.Team.TrueForAll(u => u == queue.Owner || queue.Ready.Contains(u)))
                CloseArenaRoom(queue, false);
            if ((match || others) && !queue.Joinable && queue.GroupId == 0)
                State.MatchArenaQueue(teamSize);
            if (queue.GroupId != 0 && !queue.LockedIn && PlayerState.Now() >= queue.AutoLockInAt)
            {
                queue.LockedIn = true;
                queue.Battle = new ArenaBattleRoom(this, queue, ArenaRow(queue.MasterArenaId));
            }
            QueueInfo info = QueueInfoOf(queue);
            if (match)
                return new ArenaMatchResponse { Value = new ArenaMatchResponseData { QueueInfo = info } };
            return new ArenaMatchingStateResponse { Value = new ArenaMatchingStateResponseData { QueueInfo = info } };
        }

        /// <summary>The player's battle going on (locked in, not over), as a start offers it again; else null.</summary>
        QueueInfo ArenaInProgress()
        {
            ArenaQueueState queue = State.ArenaQueue;
            return queue != null && queue.LockedIn && !queue.Finished ? QueueInfoOf(queue) : null;
        }

        QueueInfo QueueInfoOf(ArenaQueueState queue)
        {
            return new QueueInfo
            {
                Code = queue.Code,
                MasterArenaId = queue.MasterArenaId,
                OwnerFriendCode = queue.Owner.FriendCode,
                GroupId = queue.GroupId,
                Joinable = queue.Joinable,
                LockedIn = queue.LockedIn,
                AutoLockInAt = queue.AutoLockInAt,
                TotalMember = queue.Team.Count + queue.Opponents.Count,
                Members = queue.Team.Select(u => MemberOf(u, 1, u == queue.Owner || queue.Ready.Contains(u) || queue.GroupId != 0)).ToList(),
                Others = queue.Opponents.Select(u => MemberOf(u, 2, true)).ToList(),
                IpAddress = "127.0.0.1",
                Port = BattlePort,
            };
        }

        ArenaMember MemberOf(UserState user, int team, bool ready)
        {
            int rate = State.ArenaRate(user);
            return new ArenaMember
            {
                FriendCode = user.FriendCode, Name = user.Name, Level = user.Level, TotalPower = user.TotalPower, ArenaRank = State.ArenaRankOf(rate), ArenaRate = rate,
                Team = team, Ready = ready, Leader = new CharacterFace { JobCode = user.LeaderJob, HairCode = user.HairCode, FaceCode = user.FaceCode },
            };
        }

        /// <summary>
        /// One of the others (the first) holds a party room of the arena open while none of theirs is: the console tells
        /// its code, as its owner would tell it to the player.
        /// </summary>
        void OpenOthersArenaRoom()
        {
            if (State.ArenaRooms.Exists(r => r.Joinable))
                return;
            UserState owner = State.Users.Values.First(u => u != State.Player);
            ArenaQueueState room = State.NewArenaQueue(owner, PlayerState.Number(State.Rows("arenadata")[0], "id"), false, true, ARENA_LOCK_IN_SECONDS);
            State.ArenaRooms.Add(room);
            Console.WriteLine("GameServer: " + owner.Name + " holds the arena party room " + room.Code);
        }

        /// <summary>An open party room of the others with the code (a mock one for a mock battle), or null.</summary>
        ArenaQueueState ArenaRoomOf(string code, bool custom)
        {
            return State.ArenaRooms.Find(r => r.Joinable && r.Code == code && r.Custom == custom);
        }

        /// <summary>A party room of the others, by its code: refused when there is none open.</summary>
        ApiResponseBase ArenaFindQueue(ApiRequest request)
        {
            ArenaFindQueueRequest body = request.Read<ArenaFindQueueRequest>();
            ArenaQueueState room = body == null ? null : ArenaRoomOf(body.QueueCode, body.Custom);
            if (room == null)
                return Error(State.ErrorCode("room_not_found"));
            return new ArenaFindQueueResponse { Value = new ArenaFindQueueResponseData { QueueInfo = QueueInfoOf(room) } };
        }

        /// <summary>The player joins a party room of the others: refused when it is not open or full, or while a battle of the player's goes on.</summary>
        ApiResponseBase ArenaJoinQueue(ApiRequest request)
        {
            ArenaJoinQueueRequest body = request.Read<ArenaJoinQueueRequest>();
            ArenaQueueState room = body == null ? null : ArenaRoomOf(body.QueueCode, body.Custom);
            if (room == null)
                return Error(State.ErrorCode("room_not_found"));
            if (State.ArenaQueue != null && State.ArenaQueue.LockedIn && !State.ArenaQueue.Finished)
                return Error(State.ErrorCode("recoverable_arena_existing"));
            if (!room.Team.Contains(State.Player))
            {
                if (room.Team.Count >= State.Int("arena.queue.member_limit"))
                    return Error(State.ErrorCode("queue_is_full"));
                room.Team.Add(State.Player);
            }
            State.ArenaQueue = room;
            return new ArenaJoinQueueResponse { Value = new ArenaJoinQueueResponseData { QueueInfo = QueueInfoOf(room) } };
        }

        /// <summary>The player, a member of another's room, is ready (or not).</summary>
        ApiResponseBase ArenaReady(ApiRequest request)
        {
            ArenaReadyRequest body = request.Read<ArenaReadyRequest>();
            ArenaQueueState queue = State.ArenaQueue;
            if (body == null || queue == null || queue.Finished)
                return Error(State.ErrorCode("arena_queue_broken"));
            if (body.Ready)
                queue.Ready.Add(State.Player);
            else
                queue.Ready.Remove(State.Player);
            return new ArenaReadyResponse { Value = new ArenaReadyResponseData { QueueInfo = QueueInfoOf(queue) } };
        }

        /// <summary>
        /// A party room is closed to members (it is matched once its lock-in time has come), or opened again: the group
        /// it was matched into, if any, is let go.
        /// </summary>
        void CloseArenaRoom(ArenaQueueState queue, bool joinable)
        {
            queue.Joinable = joinable;
            queue.AutoLockInAt = joinable ? 0 : PlayerState.Now() + ARENA_LOCK_IN_SECONDS;
            if (!joinable)
                return;
            queue.GroupId = 0;
            queue.Opponents.Clear();
            queue.Team.RemoveAll(u => u != queue.Owner && !queue.Ready.Contains(u));
        }

        /// <summary>The owner closes the player's party room or opens it again; refused once it is locked in.</summary>
        ApiResponseBase ArenaChangeQueueState(ApiRequest request)
        {
            ArenaChangeQueueStateRequest body = request.Read<ArenaChangeQueueStateRequest>();
            ArenaQueueState queue = State.ArenaQueue;
            if (body == null || queue == null || queue.Finished || queue.Owner != State.Player)
                return Error(State.ErrorCode("arena_queue_broken"));
            if (queue.LockedIn)
                return Error(State.ErrorCode("invalid_api"));
            CloseArenaRoom(queue, body.Joinable);
            return new ArenaChangeQueueStateResponse { Value = new ArenaChangeQueueStateResponseData { QueueInfo = QueueInfoOf(queue) } };
        }

        /// <summary>The owner breaks up the player's party room.</summary>
        ApiResponseBase ArenaDismiss(ApiRequest request)
        {
            if (State.ArenaQueue != null && State.ArenaQueue.Owner == State.Player && !State.ArenaQueue.LockedIn)
                State.ArenaQueue = null;
            return new ArenaDismissResponse { Value = new ArenaDismissResponseData() };
        }

        /// <summary>The player leaves the battle: it is lost.</summary>
        ApiResponseBase ArenaForceRetire(ApiRequest request)
        {
            ArenaQueueState queue = State.ArenaQueue;
            if (queue != null && queue.LockedIn && !queue.Finished)
            {
                if (queue.Battle != null)
                    queue.Battle.Close();
                FinishArena(queue, false);
            }
            return new ForceRetireResponse { Value = new ForceRetireResponseData() };
        }

        /// <summary>
        /// The rate change of a battle: 16 points, one more for each 25 the team against was rated above the
        /// player (one fewer below), from 1 to 31; a loss takes as many.
        /// </summary>
        public static int ArenaRateChange(int own, int opponents, bool win)
        {
            int change = Math.Max(1, Math.Min(31, 16 + (win ? opponents - own : own - opponents) / 25));
            return win ? change : -change;
        }

        /// <summary>
        /// The battle has ended: a play of the day, the arena's record, and but for a mock battle the player's new
        /// rate (within the rate limits) and rank, and a win clears the arena's missions (its norms give their reward).
        /// The queue is over; its result stays unread until the lobby reads it.
        /// </summary>
        internal ArenaResultResponse FinishArena(ArenaQueueState queue, bool win)
        {
            Player player = State.Player;
            Notifications notifications = new Notifications { ClearedMasterMissionIds = new List<int>() };
            queue.Finished = true;
            player.UnreadArenaResult = new UnreadArenaResult { MasterArenaId = queue.MasterArenaId, Win = win };
            int before = State.ArenaRate(player);
            int after = before;
            if (!queue.Custom)
            {
                int today = PlayerState.Now() / DAY * DAY;
                player.ArenaPlays[today] = ArenaPlaysToday() + 1;
                int opponents = (int)queue.Opponents.Average(u => State.ArenaRate(u));
                after = Math.Max(State.Int("arena.rate.lower_limit"), Math.Min(State.Int("arena.rate.upper_limit"), before + ArenaRateChange(before, opponents, win)));
                State.ArenaRates[player.FriendCode] = after;
                player.ArenaRank = State.ArenaRankOf(after);
                int order = ArenaOrderNumber(queue.MasterArenaId);
                ArenaRecordState record;
                if (!State.ArenaRecords.TryGetValue(order, out record))
                    State.ArenaRecords[order] = record = new ArenaRecordState();
                record.Total++;
                if (win)
                {
                    record.Win++;
                    ClearStageMissions(queue.MasterArenaId, false, new BattleResultResponseData { MissionRewards = new List<MissionReward>(), MissionProgresses = new List<ActiveMasterMission>() }, notifications);
                }
            }
            return new ArenaResultResponse { Value = new ArenaResultResponseData { ArenaRateBefore = before, ArenaRateAfter = after, ArenaRankBefore = State.ArenaRankOf(before), ArenaRankAfter = State.ArenaRankOf(after) }, Notifications = notifications };
        }

        /// <summary>The users rated within the limits above and below the player's place, with the player's own.</summary>
        ApiResponseBase NearRankers(ApiRequest request)
        {
            RankingArenaRateNearRankersRequest body = request.Read<RankingArenaRateNearRankersRequest>();
            List<UserState> ranking = State.ArenaRanking();
            int own = ranking.IndexOf(State.Player);
            int upper = body != null ? body.UpperLimit : 0;
            int lower = body != null ? body.LowerLimit : 0;
            int first = Math.Max(0, own - upper);
            List<ArenaRateRanker> rankers = ranking.Skip(first).Take(own - first + 1 + lower).Select(u => State.Ranker(u)).ToList();
            ArenaRecordState record = new ArenaRecordState { Win = State.ArenaRecords.Values.Sum(r => r.Win), Total = State.ArenaRecords.Values.Sum(r => r.Total) };
            int today = PlayerState.Now() / DAY * DAY;
            return new RankingArenaRateNearRankersResponse
            {
                Value = new RankingArenaRateNearRankersResponseData
                {
                    StartAtNullable = today, EndAtNullable = today + 7 * DAY, Rankers = rankers, Own = State.Ranker(State.Player),
                    ArenaHistory = record.Total > 0 ? HistoryOf(0, record) : null,
                },
            };
        }

        /// <summary>The top of the rates now (this week), up to the limit; the week before had no battles.</summary>
        ApiResponseBase TopRankers(ApiRequest request, bool current)
        {
            int today = PlayerState.Now() / DAY * DAY;
            if (!current)
                return new RankingArenaRateTopRankersPreviousResponse { Value = new RankingArenaRateTopRankersPreviousResponseData { StartAtNullable = today - 7 * DAY, EndAtNullable = today, Rankers = new List<ArenaRateRanker>() } };
            RankingArenaRateTopRankersCurrentRequest body = request.Read<RankingArenaRateTopRankersCurrentRequest>();
            int limit = body != null ? body.Limit : 1;
            List<ArenaRateRanker> rankers = State.ArenaRanking().Take(limit).Select(u => State.Ranker(u)).ToList();
            return new RankingArenaRateTopRankersCurrentResponse { Value = new RankingArenaRateTopRankersCurrentResponseData { StartAtNullable = today, EndAtNullable = today + 7 * DAY, Rankers = rankers } };
        }
    }
}


namespace GameServer
{
    /// <summary>PID.ArenaPushCommandSelectingStart: the target selection is over (it carries nothing).</summary>
    public class ArenaCommandSelectingStart : ProtocolEmpty
    {
        public override ushort PID { get { return LANRIVEX.Protocol.PID.ArenaPushCommandSelectingStart; } }
    }

    /// <summary>PID.PushRoomError: the battle asked for is not there (its result is read as an unread one).</summary>
    public class ArenaRoomError : ProtocolEmpty
    {
        public override ushort PID { get { return LANRIVEX.Protocol.PID.PushRoomError; } }
    }

    public partial class Server
    {
        /// <summary>The connections playing an arena battle.</summary>
        readonly Dictionary<BattleConnection, ArenaBattleRoom> m_arenaConnections = new Dictionary<BattleConnection, ArenaBattleRoom>();

        /// <summary>
        /// An arena message (ids 10 to 39): a join (refused with a room error when the group is not the player's
        /// battle going on, or it ends as the client joins) or a message of the battle the connection plays. False for
        /// any other message.
        /// </summary>
        bool ArenaMessage(BattleConnection connection, ushort pid, byte[] data)
        {
            if (pid < LANRIVEX.Protocol.PID.ArenaRequestJoinRoom || pid > LANRIVEX.Protocol.PID.ArenaPushCommandSelectingStart)
                return false;
            if (pid == LANRIVEX.Protocol.PID.ArenaRequestJoinRoom || pid == LANRIVEX.Protocol.PID.ArenaRequestRejoinRoom)
            {
                ProtocolArenaRequestJoinRoom join = new ProtocolArenaRequestJoinRoom();
                join.Unpack(new BinaryUnpacker(data));
                ArenaQueueState queue = State.ArenaQueue;
                if (queue == null || queue.Battle == null || queue.Finished || queue.GroupId != join.groupId || join.friendCode != State.Player.FriendCode
                    || !queue.Battle.Join(connection, pid == LANRIVEX.Protocol.PID.ArenaRequestRejoinRoom))
                {
                    connection.Send(new ArenaRoomError());
                    return true;
                }
                m_arenaConnections[connection] = queue.Battle;
                return true;
            }
            ArenaBattleRoom room;
            if (m_arenaConnections.TryGetValue(connection, out room))
                room.Receive(pid, data);
            return true;
        }

        /// <summary>The client is gone: the server plays its lane.</summary>
        void LeaveArena(BattleConnection connection)
        {
            ArenaBattleRoom room;
            if (m_arenaConnections.TryGetValue(connection, out room))
            {
                room.Leave(connection);
                m_arenaConnections.Remove(connection);
            }
        }
    }

    /// <summary>
    /// The battle of an arena group: two teams of three lanes (three characters each), the player's team (A, the
    /// player in one of its lanes) against the team of others (B), each with its obelisk. Each turn every lane
    /// uses a skill of one of its characters on the obelisk of the other team, computed with the game's own
    /// Damage rules as the boss room computes its turn; the lanes nobody plays choose for themselves. An obelisk
    /// down loses its team the battle; at the arena's turn limit the team whose obelisk has kept more of its HP
    /// wins (the player's team loses a draw).
    /// </summary>
    public class ArenaBattleRoom
    {
        const double TARGET_SECONDS = 15;
        const double COMMAND_SECONDS = 20;
        const double SYNC_SECONDS = 70;
        const byte FIRST_COST = 3;
        const byte COST_PER_TURN = 3;
        /// <summary>The characters of team B come after those of team A (1 to 9).</summary>
        const byte TEAM_B_FIRST_ID = 11;
        /// <summary>The obelisks of team A and B: the arena's npc table has a row for each.</summary>
        const byte OBELISK_A = Damage.Consts.LOCAL_NPC_ID_BOSS;
        const byte OBELISK_B = Damage.Consts.LOCAL_NPC_ID_BOSS + 1;
        /// <summary>configdata rows of the default HP barrier of characters and of enemies</summary>
        const uint DEFAULT_HP_BARRIER_PARAM_ID = 0x0000EBB9;
        const uint ENEMY_DEFAULT_HP_BARRIER_PARAM_ID = 0x0000EBBA;

        const string NPC_NAME = "NPC";

        static readonly eLANETYPE[] s_lanes = { eLANETYPE.CENTER, eLANETYPE.LEFT, eLANETYPE.RIGHT };

        enum ePHASE
        {
            FIRST_READY,
            TARGET,
            COMMAND,
            TURN_END,
            READY,
            END,
        }

        class Lane
        {
            public eLANETYPE Type;
            public UserState User;
            public List<Fighter> Fighters = new List<Fighter>();
            public byte Target;
            public byte Cost = FIRST_COST;
            public Dictionary<byte, Dictionary<Damage.eSKILL_POSITION, ProtocolSkill>> Dealt = new Dictionary<byte, Dictionary<Damage.eSKILL_POSITION, ProtocolSkill>>();
            public Dictionary<byte, Damage.eSKILL_POSITION> Reserved = new Dictionary<byte, Damage.eSKILL_POSITION>();
            public Dictionary<byte, Damage.eSKILL_POSITION> Decided = new Dictionary<byte, Damage.eSKILL_POSITION>();
        }

        /// <summary>A team: its lanes, its obelisk, and the units its skills reach (its characters, the other obelisk).</summary>
        class Team
        {
            public Dictionary<eLANETYPE, Lane> Lanes = new Dictionary<eLANETYPE, Lane>();
            public Damage.EnemyUnitParameter Obelisk;
            public Damage.UnitParameterManager Units = new Damage.UnitParameterManager();
        }

        readonly Server m_server;
        readonly ArenaQueueState m_queue;
        readonly Dictionary<string, string> m_arena;
        readonly Team m_teamA = new Team();
        readonly Team m_teamB = new Team();
        readonly Damage.RelapseResistance m_relapseResistance = new Damage.RelapseResistance(0);
        readonly Timer m_timer;
        BattleConnection m_connection;
        ushort m_turn = 1;
        ePHASE m_phase = ePHASE.FIRST_READY;
        DateTime m_deadline = DateTime.UtcNow.AddSeconds(SYNC_SECONDS);
        System.Collections.IDictionary m_lastLog;

        public ArenaBattleRoom(Server server, ArenaQueueState queue, Dictionary<string, string> arena)
        {
            m_server = server;
            m_queue = queue;
            m_arena = arena;
            string name = NyIDParser.StageStringFromID((ushort)queue.MasterArenaId);
            Dictionary<byte, Npc> npcs = Npc.LoadFromCsv("Arena/" + name + "/nt" + name);
            m_teamA.Obelisk = ObeliskOf(npcs[OBELISK_A]);
            m_teamB.Obelisk = ObeliskOf(npcs[OBELISK_B]);
            m_teamA.Units.Enemies.Add(m_teamB.Obelisk);
            m_teamB.Units.Enemies.Add(m_teamA.Obelisk);
            for (int i = 0; i < s_lanes.Length; i++)
            {
                AddLane(m_teamA, s_lanes[i], i < queue.Team.Count ? queue.Team[i] : null, (byte)(Damage.Consts.LOCAL_NPC_ID_PLAYER_MIN + i * Damage.Consts.LOCAL_NPC_ID_PLAYER_MAX_PER_LANE), OBELISK_B);
                AddLane(m_teamB, s_lanes[i], i < queue.Opponents.Count ? queue.Opponents[i] : null, (byte)(TEAM_B_FIRST_ID + i * Damage.Consts.LOCAL_NPC_ID_PLAYER_MAX_PER_LANE), OBELISK_A);
            }
            m_lastLog = new Damage.DamageInfo(m_relapseResistance).ToH();
            m_timer = new Timer(state => { lock (m_server.Lock) { Tick(); } }, null, 250, 250);
        }

        static Damage.EnemyUnitParameter ObeliskOf(Npc npc)
        {
            Damage.AttributeInfo attribute = new Damage.AttributeInfo
            {
                MaxHp = npc.max_hp, Atk = npc.atk, Def = npc.def, Accuracy = npc.accuracy, Evasion = npc.evasion,
                Critical = npc.critical, CriticalDamageProbability = npc.critical_damage_probability, Technique = npc.technique,
            };
            Damage.EnemyUnitParameter obelisk = new Damage.EnemyUnitParameter(npc.localNpcId, npc.max_hp, attribute, null, null, new Damage.RelapseResistanceManager(), G.configParamHolder.Param<uint>(ENEMY_DEFAULT_HP_BARRIER_PARAM_ID, 1));
            obelisk.NpcType = (byte)npc.npcType;
            obelisk.Element = (byte)npc.element;
            obelisk.Species = (byte)npc.species;
            obelisk.DamageScale = npc.damageScale;
            obelisk.DamageSyncRatio = npc.damage_sync_ratio;
            return obelisk;
        }

        /// <summary>
        /// A lane of the team and its three characters (one of each job); a lane no user has matched into is the
        /// server's own (an NPC, as the matching shows it). The server keeps no gear for the others, so each
        /// lane's characters wear what the player's wear, with the user's own looks.
        /// </summary>
        void AddLane(Team team, eLANETYPE type, UserState user, byte firstId, byte target)
        {
            PlayerState state = m_server.State;
            if (user == null)
                user = new UserState { FriendCode = string.Empty, Name = NPC_NAME, Level = state.Player.Level };
            Lane lane = new Lane { Type = type, User = user, Target = target };
            byte localNpcId = firstId;
            foreach (string job in new string[] { "job.knight", "job.healer", "job.hunter" })
            {
                CharacterState character = state.Player.Characters[state.Int(job)];
                Fighter fighter = new Fighter();
                fighter.Character.localNpcId = localNpcId++;
                fighter.Character.name = user.Name;
                fighter.Character.classCode = (byte)character.JobCode;
                fighter.Character.hairCode = (uint)(user == state.Player ? character.HairCode : user.HairCode);
                fighter.Character.faceCode = (uint)(user == state.Player ? character.FaceCode : user.FaceCode);
                fighter.Character.voiceCode = (byte)character.VoiceCode;
                foreach (KeyValuePair<(int Region, int Slot), ulong> equipment in character.Equipment)
                {
                    ItemState item;
                    if (state.Player.Items.TryGetValue(equipment.Value, out item))
                        Equip(fighter, item, equipment.Key.Region);
                }
                fighter.Character.maxHp = fighter.Attribute.MaxHp;
                fighter.Character.hp = fighter.Attribute.MaxHp;
                team.Units.Players.Add(new Damage.PlayerUnitParameter(fighter.Character.localNpcId, fighter.Attribute.MaxHp, fighter.Attribute, null, null, new Damage.RelapseResistanceManager(), G.configParamHolder.Param<uint>(DEFAULT_HP_BARRIER_PARAM_ID, 1), fighter.Character.classCode));
                lane.Fighters.Add(fighter);
            }
            team.Lanes[type] = lane;
            BattleRoom.Deal(lane.Fighters, lane.Dealt, team.Units, m_server.State.Random);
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

        /// <summary>The HP of the obelisk of the player's team, or of the team against it.</summary>
        public uint ObeliskHp(bool own)
        {
            return (own ? m_teamA : m_teamB).Obelisk.Hp;
        }

        /// <summary>A test's own arrangement: the obelisk of the team against the player is left with this HP.</summary>
        public void SetOpponentObeliskHp(uint hp)
        {
            m_teamB.Obelisk.Damaged(m_teamB.Obelisk.Hp - Math.Min(hp, m_teamB.Obelisk.Hp), false);
        }

        /// <summary>The player's lane: the center in the player's own queue, the one after the owner's in another's room.</summary>
        Lane PlayerLane
        {
            get { return m_teamA.Lanes.Values.First(l => l.User == m_server.State.Player); }
        }

        // ================================================================================
        //	Joining
        // ================================================================================

        /// <summary>
        /// The player's client plays its lane of team A from now on; it gets the battle as it is. A client starts as at
        /// the first turn, and sends its first-ready once its entry has played: a turn played out is ended first, and
        /// the current turn starts anew at that first-ready (or when the sync time is up). False when the battle has
        /// ended.
        /// </summary>
        public bool Join(BattleConnection connection, bool rejoin)
        {
            if (m_phase == ePHASE.TURN_END)
                NextTurn();
            if (m_phase == ePHASE.END)
                return false;
            StartPhase(ePHASE.FIRST_READY, SYNC_SECONDS);
            m_connection = connection;
            ProtocolArenaResponseJoinRoom response = rejoin ? new ProtocolArenaResponseRejoinRoom() : new ProtocolArenaResponseJoinRoom();
            response.turn = m_turn;
            response.skillCost = PlayerLane.Cost;
            response.teamA = TeamOf(m_teamA);
            response.teamB = TeamOf(m_teamB);
            response.commandInfo = CommandInfoOf(PlayerLane);
            response.damageInfo = new ProtocolDamageInfoArena { damageInfo = new Damage.DamageInfo(m_relapseResistance).ToH() };
            connection.Send(response);
            return true;
        }

        public void Leave(BattleConnection connection)
        {
            if (m_connection == connection)
                m_connection = null;
        }

        ProtocolTeam TeamOf(Team team)
        {
            ProtocolTeam protocol = new ProtocolTeam { obelisk = ObeliskInfoOf(team), front = FrontOf(team) };
            foreach (Lane lane in team.Lanes.Values)
            {
                ProtocolUser user = new ProtocolUser
                {
                    friendCode = lane.User.FriendCode, name = lane.User.Name, level = (byte)lane.User.Level, totalPower = (uint)lane.User.TotalPower,
                    isNpc = IsNpc(lane), leader = (byte)lane.User.LeaderJob, target = lane.Target, cost = lane.Cost, commandInfo = CommandInfoOf(lane),
                };
                foreach (Fighter fighter in lane.Fighters)
                {
                    Damage.PlayerUnitParameter unit = team.Units.Player(fighter.Character.localNpcId);
                    fighter.Character.hp = unit.Hp;
                    fighter.Character.maxHp = unit.MaxHp;
                    user.characters.Add(fighter.Character);
                }
                protocol.users[lane.Type] = user;
            }
            return protocol;
        }

        /// <summary>The lane's first living character stands in front.</summary>
        ProtocolLaneValue FrontOf(Team team)
        {
            ProtocolLaneValue front = new ProtocolLaneValue();
            foreach (Lane lane in team.Lanes.Values)
            {
                Fighter first = lane.Fighters.FirstOrDefault(f => team.Units.Player(f.Character.localNpcId).IsAlive()) ?? lane.Fighters[0];
                if (lane.Type == eLANETYPE.CENTER)
                    front.center = first.Character.localNpcId;
                else if (lane.Type == eLANETYPE.LEFT)
                    front.left = first.Character.localNpcId;
                else
                    front.right = first.Character.localNpcId;
            }
            return front;
        }

        static ProtocolObeliskInfo ObeliskInfoOf(Team team)
        {
            Damage.EnemyUnitParameter obelisk = team.Obelisk;
            ProtocolObeliskInfo info = new ProtocolObeliskInfo { enemy = new ProtocolEnemy { localNpcId = obelisk.LocalNpcId, hp = obelisk.Hp, maxHp = obelisk.MaxHp, weaknessStat = obelisk.WeaknessStat, hpBarrier = obelisk.HpBarrier } };
            info.enemy.buffs.AddRange(obelisk.Buffs);
            info.enemy.debuffs.AddRange(obelisk.Debuffs);
            return info;
        }

        static ProtocolCommandInfo CommandInfoOf(Lane lane)
        {
            return new ProtocolCommandInfo { skills = new Dictionary<byte, Dictionary<Damage.eSKILL_POSITION, ProtocolSkill>>(lane.Dealt) };
        }

        bool IsNpc(Lane lane)
        {
            return lane != PlayerLane || m_connection == null;
        }

        List<ProtoCharacterForTurnEnd> PartyOf(Team team, Lane lane)
        {
            List<ProtoCharacterForTurnEnd> party = new List<ProtoCharacterForTurnEnd>();
            foreach (Fighter fighter in lane.Fighters)
            {
                Damage.PlayerUnitParameter unit = team.Units.Player(fighter.Character.localNpcId);
                ProtoCharacterForTurnEnd character = new ProtoCharacterForTurnEnd { localNpcId = unit.LocalNpcId, hp = unit.Hp, maxHp = unit.MaxHp, hpBarrier = unit.HpBarrier };
                character.buffs.AddRange(unit.Buffs);
                character.debuffs.AddRange(unit.Debuffs);
                party.Add(character);
            }
            return party;
        }

        ProtocolTeamTurnStart TurnStartOf(Team team)
        {
            ProtocolTeamTurnStart start = new ProtocolTeamTurnStart();
            foreach (Lane lane in team.Lanes.Values)
            {
                if (lane.Type == eLANETYPE.CENTER)
                    start.centerNpc = IsNpc(lane);
                else if (lane.Type == eLANETYPE.LEFT)
                    start.leftNpc = IsNpc(lane);
                else
                    start.rightNpc = IsNpc(lane);
                start.characterInfo.characters[lane.Type] = PartyOf(team, lane);
            }
            return start;
        }

        void Send(ProtocolBase protocol)
        {
            if (m_connection != null)
                m_connection.Send(protocol);
        }

        void Stop()
        {
            m_phase = ePHASE.END;
            m_timer.Dispose();
        }

        /// <summary>The battle goes no further (retired, the server stopping); its client is let go.</summary>
        public void Close()
        {
            Stop();
            if (m_connection != null)
            {
                m_connection.Close();
                m_connection = null;
            }
        }

        // ================================================================================
        //	Turns
        // ================================================================================

        public void Receive(ushort pid, byte[] data)
        {
            BinaryUnpacker unpack = new BinaryUnpacker(data);
            switch (pid)
            {
                case LANRIVEX.Protocol.PID.ArenaSendFirstReady:
                    if (m_phase == ePHASE.FIRST_READY)
                        StartTurn(new ProtocolArenaPushFirstTurnStart());
                    break;
                case LANRIVEX.Protocol.PID.ArenaSendReservedTarget:
                case LANRIVEX.Protocol.PID.ArenaSendDecidedTarget:
                    // The skills reach the other team's obelisk only: the lane keeps it as its target.
                    ProtocolArenaSendDecidedTarget target = new ProtocolArenaSendDecidedTarget();
                    target.Unpack(unpack);
                    if (pid == LANRIVEX.Protocol.PID.ArenaSendDecidedTarget && target.turn == m_turn)
                        StartCommands();
                    break;
                case LANRIVEX.Protocol.PID.ArenaSendReservedCommand:
                case LANRIVEX.Protocol.PID.ArenaSendDecidedCommand:
                    ProtocolArenaSendDecidedCommand command = new ProtocolArenaSendDecidedCommand();
                    command.Unpack(unpack);
                    ProtocolSkill skill = BattleRoom.SkillOf(PlayerLane.Dealt, m_teamA.Units, command.localNpcId, (Damage.eSKILL_POSITION)command.position);
                    if (command.turn != m_turn || skill == null || m_phase == ePHASE.TURN_END || m_phase == ePHASE.END)
                        break;
                    if (pid == LANRIVEX.Protocol.PID.ArenaSendReservedCommand)
                    {
                        PlayerLane.Reserved[command.localNpcId] = (Damage.eSKILL_POSITION)command.position;
                        break;
                    }
                    if (PlayerLane.Decided.Count == 0 && new Skill(skill.masterSkillId).skill_cost > PlayerLane.Cost)
                        break;
                    PlayerLane.Decided[command.localNpcId] = (Damage.eSKILL_POSITION)command.position;
                    // A choice made before the turn has started (the command input takes one while its scene plays) is
                    // kept for it.
                    if ((m_phase == ePHASE.TARGET || m_phase == ePHASE.COMMAND) && BattleRoom.AllDecided(PlayerLane.Reserved, PlayerLane.Decided))
                        EndTurn();
                    break;
                case LANRIVEX.Protocol.PID.ArenaSendFinishTurnEnd:
                    if (m_phase == ePHASE.TURN_END)
                        NextTurn();
                    break;
                case LANRIVEX.Protocol.PID.ArenaSendReady:
                    if (m_phase == ePHASE.READY)
                        StartTurn(new ProtocolArenaPushTurnStart());
                    break;
                case LANRIVEX.Protocol.PID.ArenaSendChat:
                    ProtocolArenaSendChat chat = new ProtocolArenaSendChat();
                    chat.Unpack(unpack);
                    Send(new ProtocolArenaPushChat { lane = (byte)eLANETYPE.CENTER, message = chat.message, time = (uint)PlayerState.Now() });
                    break;
            }
        }

        void StartPhase(ePHASE phase, double seconds)
        {
            m_phase = phase;
            m_deadline = DateTime.UtcNow.AddSeconds(seconds);
        }

        /// <summary>
        /// The server's clock: a phase the player has not finished in time goes on without them. With nobody connected
        /// the battle plays on, its lanes deciding as an undecided lane does: the first-ready, the target and the
        /// command keep their time, the turn's end and the ready wait for no client.
        /// </summary>
        void Tick()
        {
            if (m_phase == ePHASE.END || (DateTime.UtcNow < m_deadline && (m_connection != null || m_phase < ePHASE.TURN_END)))
                return;
            switch (m_phase)
            {
                case ePHASE.FIRST_READY:
                    StartTurn(new ProtocolArenaPushFirstTurnStart());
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
                    StartTurn(new ProtocolArenaPushTurnStart());
                    break;
            }
        }

        void StartTurn(ProtocolArenaPushFirstTurnStart start)
        {
            start.teamA = TurnStartOf(m_teamA);
            start.teamB = TurnStartOf(m_teamB);
            StartPhase(ePHASE.TARGET, TARGET_SECONDS);
            Send(start);
        }

        void StartCommands()
        {
            if (m_phase != ePHASE.TARGET)
                return;
            StartPhase(ePHASE.COMMAND, COMMAND_SECONDS);
            Send(new ArenaCommandSelectingStart());
            if (BattleRoom.AllDecided(PlayerLane.Reserved, PlayerLane.Decided))
                EndTurn();
        }

        /// <summary>A lane nobody decided for uses the first skill dealt that its cost allows.</summary>
        static void ChooseFor(Team team, Lane lane)
        {
            foreach (KeyValuePair<byte, Dictionary<Damage.eSKILL_POSITION, ProtocolSkill>> character in lane.Dealt)
            {
                foreach (KeyValuePair<Damage.eSKILL_POSITION, ProtocolSkill> skill in character.Value)
                {
                    if (team.Units.Player(character.Key).IsAlive() && new Skill(skill.Value.masterSkillId).skill_cost <= lane.Cost)
                    {
                        lane.Decided[character.Key] = skill.Key;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Every lane has chosen (the server for those nobody plays): the turn is computed. The skills go by scene
        /// group, team A's before team B's within a group, each on the other team's obelisk. The log goes to the
        /// client with the commands chosen.
        /// </summary>
        void EndTurn()
        {
            if (m_phase != ePHASE.TARGET && m_phase != ePHASE.COMMAND)
                return;
            List<KeyValuePair<Team, Lane>> lanes = new List<KeyValuePair<Team, Lane>>();
            foreach (Team team in new Team[] { m_teamA, m_teamB })
            {
                foreach (Lane lane in team.Lanes.Values)
                {
                    if (lane.Decided.Count == 0)
                        ChooseFor(team, lane);
                    lanes.Add(new KeyValuePair<Team, Lane>(team, lane));
                }
            }
            ProtocolArenaPushCommandDecided decided = new ProtocolArenaPushCommandDecided { commands = CommandsOf(lanes) };
            foreach (KeyValuePair<byte, Damage.eSKILL_POSITION> own in PlayerLane.Decided)
            {
                decided.localNpcId = own.Key;
                decided.position = (byte)own.Value;
            }
            Send(decided);

            Damage.DamageInfo log = new Damage.DamageInfo(m_relapseResistance);
            List<KeyValuePair<KeyValuePair<Team, Lane>, byte>> actions = new List<KeyValuePair<KeyValuePair<Team, Lane>, byte>>();
            foreach (KeyValuePair<Team, Lane> lane in lanes)
            {
                foreach (byte caster in lane.Value.Decided.Keys)
                    actions.Add(new KeyValuePair<KeyValuePair<Team, Lane>, byte>(lane, caster));
            }
            foreach (KeyValuePair<KeyValuePair<Team, Lane>, byte> action in actions.OrderBy(a => BattleRoom.GroupOf(new Skill(a.Key.Value.Dealt[a.Value][a.Key.Value.Decided[a.Value]].masterSkillId).effect_param[0].effect_type)))
            {
                Team team = action.Key.Key;
                Lane lane = action.Key.Value;
                Damage.PlayerUnitParameter caster = team.Units.Player(action.Value);
                if (caster.IsDead() || team.Units.Enemies[0].IsDead())
                    continue;
                ProtocolSkill skill = lane.Dealt[action.Value][lane.Decided[action.Value]];
                Skill master = new Skill(skill.masterSkillId);
                lane.Cost = (byte)Math.Max(0, lane.Cost - master.skill_cost);
                log.PushCondition(1, caster.LocalNpcId, skill.masterSkillId, (byte)master.effect_param[0].effect_type, (byte)master.effect_param[1].effect_type, (byte)lane.Type, BattleRoom.GroupOf(master.effect_param[0].effect_type));
                new Damage.DamageCalc(new Damage.DamageCalcArgs(caster, BattleRoom.DamageSkill(master, skill), team.Units, lane.Target, (byte)lane.Type, log, false, 1, false)).Execute();
                log.PopCondition();
            }
            foreach (Team team in new Team[] { m_teamA, m_teamB })
            {
                team.Units.UpdateEnemiesBuffsAndDebuffs(log);
                team.Units.UpdatePlayersBuffsAndDebuffs(log);
            }
            m_lastLog = log.ToH();
            StartPhase(ePHASE.TURN_END, SYNC_SECONDS);
            Send(TurnEndOf());
        }

        ProtocolCommands CommandsOf(List<KeyValuePair<Team, Lane>> lanes)
        {
            ProtocolCommands commands = new ProtocolCommands();
            foreach (KeyValuePair<Team, Lane> lane in lanes)
            {
                foreach (KeyValuePair<byte, Damage.eSKILL_POSITION> decided in lane.Value.Decided)
                    commands.characterSkills.Add(new ProtocolCharacterSkill { localNpcId = decided.Key, skill = lane.Value.Dealt[decided.Key][decided.Value] });
            }
            return commands;
        }

        static ProtocolTeamTurnEnd TeamTurnEndOf(Team team)
        {
            ProtocolTeamTurnEnd end = new ProtocolTeamTurnEnd();
            foreach (eLANETYPE type in s_lanes)
            {
                end.betInfo.bets[type] = new List<eLANETYPE>();
                Lane lane;
                if (!team.Lanes.TryGetValue(type, out lane))
                    continue;
                ProtocolTargetAndSkill used = type == eLANETYPE.CENTER ? end.targetAndSkills.center : type == eLANETYPE.LEFT ? end.targetAndSkills.left : end.targetAndSkills.right;
                used.target = lane.Target;
                foreach (KeyValuePair<byte, Damage.eSKILL_POSITION> decided in lane.Decided)
                    used.skill = lane.Dealt[decided.Key][decided.Value];
            }
            return end;
        }

        ProtocolArenaPushTurnEnd TurnEndOf()
        {
            return new ProtocolArenaPushTurnEnd { teamA = TeamTurnEndOf(m_teamA), teamB = TeamTurnEndOf(m_teamB), damageInfo = new ProtocolDamageInfoArena { damageInfo = m_lastLog } };
        }

        /// <summary>
        /// The client has played the turn (or the time is up). An obelisk down, or the arena's turns used up,
        /// ends the battle: the player's rate changes and the result goes to the client. Else the next turn.
        /// </summary>
        void NextTurn()
        {
            if (m_phase != ePHASE.TURN_END)
                return;
            float ratioA = (float)m_teamA.Obelisk.Hp / m_teamA.Obelisk.MaxHp;
            float ratioB = (float)m_teamB.Obelisk.Hp / m_teamB.Obelisk.MaxHp;
            if (m_teamA.Obelisk.IsDead() || m_teamB.Obelisk.IsDead() || m_turn >= PlayerState.Number(m_arena, "limit_turn"))
            {
                bool win = m_teamB.Obelisk.IsDead() || (!m_teamA.Obelisk.IsDead() && ratioA > ratioB);
                ArenaResultResponse result = m_server.FinishArena(m_queue, win);
                Send(new ProtocolArenaPushBattleEnd { win = win, Response = result });
                Stop();
                return;
            }

            m_turn++;
            int maximum = m_server.State.Column("userbasedata", m_server.State.Player.Level, "max_cost");
            foreach (Team team in new Team[] { m_teamA, m_teamB })
            {
                foreach (Lane lane in team.Lanes.Values)
                {
                    lane.Cost = (byte)Math.Min(maximum, lane.Cost + COST_PER_TURN);
                    lane.Reserved.Clear();
                    lane.Decided.Clear();
                    BattleRoom.Deal(lane.Fighters, lane.Dealt, team.Units, m_server.State.Random);
                }
            }
            StartPhase(ePHASE.READY, SYNC_SECONDS);
            Send(new ProtocolArenaPushNextTurn
            {
                nextTurn = m_turn,
                nextSkillCost = PlayerLane.Cost,
                teamA = NextTurnOf(m_teamA),
                teamB = NextTurnOf(m_teamB),
                commandInfo = CommandInfoOf(PlayerLane),
                damageInfo = new ProtocolDamageInfoArena { damageInfo = new Damage.DamageInfo(m_relapseResistance).ToH() },
            });
        }

        ProtocolTeamNextTurn NextTurnOf(Team team)
        {
            ProtocolTeamNextTurn next = new ProtocolTeamNextTurn { front = FrontOf(team), obelisk = ObeliskInfoOf(team) };
            foreach (eLANETYPE type in s_lanes)
            {
                Lane lane;
                if (!team.Lanes.TryGetValue(type, out lane))
                    continue;
                next.userSummaries.Add(new ProtocolUserSummary { name = lane.User.Name, targetLocalNpcId = lane.Target, cost = lane.Cost, isNpc = IsNpc(lane) });
                next.characterInfo.characters[type] = PartyOf(team, lane);
            }
            return next;
        }
    }
}
