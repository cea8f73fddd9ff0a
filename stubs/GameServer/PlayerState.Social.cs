// Stand-in for the game's servers: the player's social state beyond friends and blocks (the team
// history), and the guilds of the others the player meets.
using System.Collections.Generic;

namespace GameServer
{
    public partial class Player
    {
        /// <summary>friend code -> when the player last teamed up with them</summary>
        public readonly Dictionary<string, int> TeamHistory = new Dictionary<string, int>();
    }

    public partial class PlayerState
    {
        /// <summary>
        /// The others a new player has already met: the ones who have not asked to be friends were in
        /// the player's team of the first (tutorial) battle; the guilds stand ready.
        /// </summary>
        void RegisterSocial(Player player)
        {
            foreach (UserState other in Users.Values)
            {
                if (other != player && !player.RequestsReceived.ContainsKey(other.FriendCode))
                    player.TeamHistory[other.FriendCode] = player.LastLoginAt;
            }
            RegisterGuilds();
        }
    }
}
