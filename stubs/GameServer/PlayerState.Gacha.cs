// Stand-in for the game's servers: what the gacha keeps for the player (the draws of each gacha, for the
// limited draws and the discount).
using System.Collections.Generic;

namespace GameServer
{
    public partial class Player
    {
        /// <summary>gacha id -> times drawn</summary>
        public readonly Dictionary<int, int> GachaDraws = new Dictionary<int, int>();
    }

    public partial class PlayerState
    {
        public int GachaDraws(int gachaId)
        {
            int times;
            Player.GachaDraws.TryGetValue(gachaId, out times);
            return times;
        }
    }
}
