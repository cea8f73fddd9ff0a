// Stand-in for the game's servers: the lobby's state (the missions' progress, the arena plays, the campaigns
// running).
using System.Collections.Generic;
using LANRIVEX.Api;

namespace GameServer
{
    public partial class Player
    {
        /// <summary>mission id -> progress (a mission not here has none)</summary>
        public readonly Dictionary<int, int> MissionProgress = new Dictionary<int, int>();
        /// <summary>The missions whose reward the player has taken.</summary>
        public readonly HashSet<int> MissionsReceived = new HashSet<int>();
        /// <summary>The missions the player has seen in the list.</summary>
        public readonly HashSet<int> MissionsViewed = new HashSet<int>();
        /// <summary>day (its first second, UTC) -> arena battles fought that day</summary>
        public readonly Dictionary<int, int> ArenaPlays = new Dictionary<int, int>();
        /// <summary>The result of the last arena battle until the lobby has read it.</summary>
        public UnreadArenaResult UnreadArenaResult;
    }
}

namespace GameServer
{
    public partial class PlayerState
    {
        /// <summary>The campaigns running now (none unless a test starts one).</summary>
        public readonly List<ActiveCampaign> Campaigns = new List<ActiveCampaign>();
    }
}
