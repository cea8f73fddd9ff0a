// Stand-in for the game's servers: the arena (PvP). The player's record and the rate rankings, the queue for a
// battle, its matching with a team of the server's other users, the end of the battle with the rate change. The
// battle itself is fought on the battle socket (ArenaBattleRoom).
using System;
using System.Collections.Generic;
using System.Linq;
using LANRIVEX.Api;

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
            Add("arena/match", request => ArenaMatching(request, true));
            Add("arena/matching_state", request => ArenaMatching(request, false));
            Add("arena/force_retire", ArenaForceRetire);
            Add("ranking/arena_rate/near_rankers", NearRankers);
            Add("ranking/arena_rate/top_rankers/current", request => TopRankers(request, true));
            Add("ranking/arena_rate/top_rankers/previous", request => TopRankers(request, false));
        }

        /// <summary>The player's record of each arena fought, by order number.</summary>
        ApiResponseBase ArenaHistoryOf(ApiRequest request)
        {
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
        /// A free queue for the arena. Refused while the arena is locked for the player, for an arena not open, and
        /// (but for a mock battle) when the plays of the day are used up.
        /// </summary>
        ApiResponseBase ArenaQueue(ApiRequest request)
        {
            ArenaQueueRequest body = request.Read<ArenaQueueRequest>();
            if (body == null)
                return Error(State.ErrorCode("invalid_parameters"));
            if (!State.ArenaFeatures().Any())
                return Error(State.ErrorCode("feature_not_released"));
            if (ArenaRow(body.MasterArenaId) == null)
                return Error(State.ErrorCode("arena_not_started"));
            if (!body.Custom && ArenaPlaysToday() >= ARENA_PLAY_LIMIT)
                return Error(State.ErrorCode("exceeded_arena_playable_limit_of_day"));
            if (State.ArenaQueue != null && State.ArenaQueue.LockedIn && !State.ArenaQueue.Finished)
                return Error(State.ErrorCode("recoverable_arena_existing"));
            State.NewArenaQueue(body.MasterArenaId, body.Custom, ARENA_LOCK_IN_SECONDS);
            return new ArenaQueueResponse { Value = new ArenaQueueResponseData { QueueInfo = QueueInfoOf(State.ArenaQueue) } };
        }

        ApiResponseBase ArenaDequeue(ApiRequest request)
        {
            if (State.ArenaQueue != null && !State.ArenaQueue.LockedIn)
                State.ArenaQueue = null;
            return new ArenaDequeueResponse { Value = new ArenaDequeueResponseData() };
        }

        /// <summary>
        /// The queue's state. arena/match looks for a group first: a team of the others against the player. The
        /// group is locked in (and its battle opened) once the queue's lock-in time has come.
        /// </summary>
        ApiResponseBase ArenaMatching(ApiRequest request, bool match)
        {
            ArenaQueueState queue = State.ArenaQueue;
            if (queue == null || queue.Finished)
                return Error(State.ErrorCode("arena_queue_broken"));
            int teamSize = State.Int("arena.queue.member_limit");
            if (match && queue.GroupId == 0)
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

        QueueInfo QueueInfoOf(ArenaQueueState queue)
        {
            return new QueueInfo
            {
                Code = queue.Code,
                MasterArenaId = queue.MasterArenaId,
                OwnerFriendCode = State.Player.FriendCode,
                GroupId = queue.GroupId,
                Joinable = false,
                LockedIn = queue.LockedIn,
                AutoLockInAt = queue.AutoLockInAt,
                TotalMember = queue.Team.Count + queue.Opponents.Count,
                Members = queue.Team.Select(u => MemberOf(u, 1)).ToList(),
                Others = queue.Opponents.Select(u => MemberOf(u, 2)).ToList(),
                IpAddress = "127.0.0.1",
                Port = BattlePort,
            };
        }

        ArenaMember MemberOf(UserState user, int team)
        {
            int rate = State.ArenaRate(user);
            return new ArenaMember
            {
                FriendCode = user.FriendCode, Name = user.Name, Level = user.Level, TotalPower = user.TotalPower, ArenaRank = State.ArenaRankOf(rate), ArenaRate = rate,
                Team = team, Ready = true, Leader = new CharacterFace { JobCode = user.LeaderJob, HairCode = user.HairCode, FaceCode = user.FaceCode },
            };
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
        /// rate (within the rate limits) and rank. The queue is over.
        /// </summary>
        internal ArenaResultResponse FinishArena(ArenaQueueState queue, bool win)
        {
            Player player = State.Player;
            queue.Finished = true;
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
                    record.Win++;
            }
            return new ArenaResultResponse { Value = new ArenaResultResponseData { ArenaRateBefore = before, ArenaRateAfter = after, ArenaRankBefore = State.ArenaRankOf(before), ArenaRankAfter = State.ArenaRankOf(after) } };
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
    /// <summary>The battle of an arena group on the battle socket: the player's team against the team of others.</summary>
    public class ArenaBattleRoom
    {
        readonly Server m_server;
        readonly ArenaQueueState m_queue;
        readonly Dictionary<string, string> m_arena;

        public ArenaBattleRoom(Server server, ArenaQueueState queue, Dictionary<string, string> arena)
        {
            m_server = server;
            m_queue = queue;
            m_arena = arena;
        }

        /// <summary>The battle goes no further; its client is let go.</summary>
        public void Close()
        {
        }
    }
}
