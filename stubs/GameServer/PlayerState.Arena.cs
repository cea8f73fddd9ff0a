// Stand-in for the game's servers: the arena's state (the rates of the users, the player's record of each arena,
// the player's queue and its group).
using System;
using System.Collections.Generic;
using System.Linq;
using LANRIVEX.Api;

namespace GameServer
{
    /// <summary>
    /// A waiting place for an arena battle (the player's free queue, or a party room that others find by its code), and
    /// the group it was matched into.
    /// </summary>
    public class ArenaQueueState
    {
        public string Code;
        /// <summary>Who opened it (the first of the team).</summary>
        public UserState Owner;
        /// <summary>A party room open to members; its owner closes it to be matched.</summary>
        public bool Joinable;
        /// <summary>The members who have marked themselves ready (the owner is always).</summary>
        public readonly HashSet<UserState> Ready = new HashSet<UserState>();
        public int MasterArenaId;
        /// <summary>A mock battle: the rate does not change.</summary>
        public bool Custom;
        public int AutoLockInAt;
        /// <summary>0 until the queue is matched with a team of others.</summary>
        public int GroupId;
        public bool LockedIn;
        /// <summary>The player's team (the player first) and the team against it.</summary>
        public readonly List<UserState> Team = new List<UserState>();
        public readonly List<UserState> Opponents = new List<UserState>();
        public ArenaBattleRoom Battle;
        public bool Finished;
    }

    /// <summary>The player's battles of one arena (by its order number).</summary>
    public class ArenaRecordState
    {
        public int Win;
        public int Total;
    }

    public partial class PlayerState
    {
        /// <summary>RestrictionFeatureModel.eFEATURE.ARENA</summary>
        const int ARENA_FEATURE = 6;
        /// <summary>The rate of a user who has not fought; the others' rise with their power.</summary>
        public const int ARENA_START_RATE = 1000;

        /// <summary>friend code -> arena rate (a user not here has the start rate, or the others' by power)</summary>
        public readonly Dictionary<string, int> ArenaRates = new Dictionary<string, int>();
        /// <summary>arena order number -> the player's record there</summary>
        public readonly Dictionary<int, ArenaRecordState> ArenaRecords = new Dictionary<int, ArenaRecordState>();
        /// <summary>The player's queue (null when not queued).</summary>
        public ArenaQueueState ArenaQueue;
        /// <summary>The party rooms the others have opened.</summary>
        public readonly List<ArenaQueueState> ArenaRooms = new List<ArenaQueueState>();
        int m_lastGroupId;

        /// <summary>The arena's feature: open to every player (arena/list says when each arena runs).</summary>
        public IEnumerable<int> ArenaFeatures()
        {
            return new int[] { ARENA_FEATURE };
        }

        public int ArenaRate(UserState user)
        {
            int rate;
            if (ArenaRates.TryGetValue(user.FriendCode, out rate))
                return rate;
            return user == Player ? ARENA_START_RATE : ARENA_START_RATE + Math.Max(0, user.TotalPower - 1000) / 4;
        }

        /// <summary>The arena rank of a rate: the rank (arenarankdata) of the highest rate_min not above it.</summary>
        public int ArenaRankOf(int rate)
        {
            int rank = 0;
            int best = -1;
            foreach (Dictionary<string, string> row in Rows("arenarankdata"))
            {
                int min = Number(row, "rate_min");
                if (min <= rate && min > best)
                {
                    best = min;
                    rank = Number(row, "id");
                }
            }
            return rank;
        }

        /// <summary>Every user by rate, the highest first (the lower friend code first among equals).</summary>
        public List<UserState> ArenaRanking()
        {
            return Users.Values.OrderByDescending(u => ArenaRate(u)).ThenBy(u => u.FriendCode).ToList();
        }

        public ArenaRateRanker Ranker(UserState user)
        {
            int rate = ArenaRate(user);
            return new ArenaRateRanker
            {
                FriendCode = user.FriendCode,
                Name = user.Name,
                Leader = new CharacterFace { JobCode = user.LeaderJob, HairCode = user.HairCode, FaceCode = user.FaceCode },
                RankingNullable = ArenaRanking().IndexOf(user) + 1,
                ArenaRateNullable = rate,
                ArenaRankNullable = ArenaRankOf(rate),
            };
        }

        /// <summary>A queue of the owner: a free one locks in after the seconds, a party room waits for its owner to close it.</summary>
        public ArenaQueueState NewArenaQueue(UserState owner, int masterArenaId, bool custom, bool joinable, int lockInSeconds)
        {
            string code;
            do
            {
                code = Digits(5);
            } while (ArenaRooms.Exists(r => r.Code == code));
            ArenaQueueState queue = new ArenaQueueState { Code = code, Owner = owner, Joinable = joinable, MasterArenaId = masterArenaId, Custom = custom, AutoLockInAt = joinable ? 0 : Now() + lockInSeconds };
            queue.Team.Add(owner);
            return queue;
        }

        /// <summary>
        /// The queue meets a group: the team against the player is the others (not in the player's team) nearest to the
        /// player's rate (as many as a team has), the others left fill the player's team up to its size.
        /// </summary>
        public void MatchArenaQueue(int teamSize)
        {
            int rate = ArenaRate(Player);
            List<UserState> others = Users.Values.Where(u => !ArenaQueue.Team.Contains(u)).OrderBy(u => Math.Abs(ArenaRate(u) - rate)).ThenBy(u => u.FriendCode).ToList();
            ArenaQueue.Opponents.AddRange(others.Take(teamSize));
            ArenaQueue.Team.AddRange(others.Skip(teamSize).Take(teamSize - ArenaQueue.Team.Count));
            ArenaQueue.GroupId = ++m_lastGroupId;
        }
    }
}
