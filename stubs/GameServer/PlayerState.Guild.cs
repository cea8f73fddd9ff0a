// Stand-in for the game's servers: the guilds, their members, the applications to them and their
// invitations.
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public class GuildState
    {
        public int Id;
        public string Name;
        public string OwnerFriendCode;
        public int Recruitment;
        public int Initiation;
        public string Information = string.Empty;
        public string Introduction = string.Empty;
        /// <summary>friend codes, the founder first</summary>
        public readonly List<string> Members = new List<string>();
        /// <summary>friend code of an applicant -> when they applied</summary>
        public readonly Dictionary<string, int> Requests = new Dictionary<string, int>();
        /// <summary>friend code of an invited user -> when they were invited</summary>
        public readonly Dictionary<string, int> Invitations = new Dictionary<string, int>();
    }

    public partial class PlayerState
    {
        /// <summary>Guild ids start above the lobby chat channels' ids: a guild's chat channel is its id.</summary>
        const int FIRST_GUILD_ID = 1001;
        /// <summary>initiation: anyone may join at once (0) or the owner approves (1)</summary>
        public const int INITIATION_FREE = 0;

        static readonly string[] s_guildNames = { "Starfall", "Ironhold" };

        public readonly Dictionary<int, GuildState> Guilds = new Dictionary<int, GuildState>();
        int m_lastGuildId;

        /// <summary>
        /// The guilds of the others: the second and third found the first, which anyone may join; the
        /// fourth founds the second, which approves its members and has invited the player. The first
        /// of the others belongs to none.
        /// </summary>
        void RegisterGuilds()
        {
            Guilds.Clear();
            m_lastGuildId = FIRST_GUILD_ID - 1;
            UserState[] others = Users.Values.Where(user => user != Player).ToArray();
            GuildState open = NewGuild(s_guildNames[0], others[1].FriendCode);
            open.Members.Add(others[2].FriendCode);
            open.Introduction = others[1].Name;
            GuildState strict = NewGuild(s_guildNames[1], others[3].FriendCode);
            strict.Initiation = 1;
            strict.Recruitment = 2;
            strict.Introduction = others[3].Name;
            strict.Invitations[Player.FriendCode] = Now();
        }

        public GuildState NewGuild(string name, string ownerFriendCode)
        {
            GuildState guild = new GuildState { Id = ++m_lastGuildId, Name = name, OwnerFriendCode = ownerFriendCode };
            guild.Members.Add(ownerFriendCode);
            Guilds[guild.Id] = guild;
            return guild;
        }

        public GuildState Guild(int id)
        {
            GuildState guild;
            Guilds.TryGetValue(id, out guild);
            return guild;
        }

        /// <summary>The guild a user belongs to (null: none).</summary>
        public GuildState GuildOf(string friendCode)
        {
            return Guilds.Values.FirstOrDefault(guild => guild.Members.Contains(friendCode));
        }

        /// <summary>A user joins: their applications and invitations elsewhere end.</summary>
        public void Join(GuildState guild, string friendCode)
        {
            foreach (GuildState other in Guilds.Values)
            {
                other.Requests.Remove(friendCode);
                other.Invitations.Remove(friendCode);
            }
            guild.Members.Add(friendCode);
            if (friendCode == Player.FriendCode)
                Player.GuildId = guild.Id;
        }

        /// <summary>A member leaves: the next member takes over from a leaving owner; a guild left empty ends.</summary>
        public void Leave(GuildState guild, string friendCode)
        {
            guild.Members.Remove(friendCode);
            if (friendCode == Player.FriendCode)
                Player.GuildId = 0;
            if (guild.Members.Count == 0)
                Guilds.Remove(guild.Id);
            else if (guild.OwnerFriendCode == friendCode)
                guild.OwnerFriendCode = guild.Members[0];
        }
    }
}
