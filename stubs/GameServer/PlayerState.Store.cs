// Stand-in for the game's servers: the player's stones and what the stores keep (the exchanges of each
// lineup). Purchases are never paid here, so no purchase is kept.
using System;
using System.Collections.Generic;

namespace GameServer
{
    public partial class Player
    {
        /// <summary>exchange lineup id -> times exchanged</summary>
        public readonly Dictionary<int, int> Exchanges = new Dictionary<int, int>();
    }

    public partial class PlayerState
    {
        /// <summary>The hero points a new player starts with, to spend in the exchange store.</summary>
        const int START_HERO_POINTS = 500;

        /// <summary>The revenge points (of no element) a new player starts with, to spend in the revenge store.</summary>
        const int START_REVENGE_POINTS = 100;

        public int FreeStones
        {
            get { return Count(Int("stacked_item.master_id.free_stone")); }
        }

        /// <summary>
        /// Takes the stones, the free ones first (none of them when only charged stones count); false, and nothing
        /// taken, when there are not enough. Returns the free stones taken in freeSpent.
        /// </summary>
        public bool SpendStones(int amount, bool chargedOnly, out int freeSpent)
        {
            freeSpent = chargedOnly ? 0 : Math.Min(FreeStones, amount);
            if (Player.ChargedStones < amount - freeSpent)
            {
                freeSpent = 0;
                return false;
            }
            Add(Int("stacked_item.master_id.free_stone"), -freeSpent);
            Player.ChargedStones -= amount - freeSpent;
            return true;
        }

        public int Exchanges(int lineupId)
        {
            int times;
            Player.Exchanges.TryGetValue(lineupId, out times);
            return times;
        }
    }
}
