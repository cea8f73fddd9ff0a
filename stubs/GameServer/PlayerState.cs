// Stand-in for the game's servers: the state they keep, for one player (and the few other users the
// player meets), in memory only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;

namespace GameServer
{
    /// <summary>The account and what the player owns.</summary>
    public class Player
    {
        public string LoginCode;
        public string Password;
        public string Hashkey;
        public string ConfirmationCode;
        public string FriendCode;
        public string Name = string.Empty;
        public string Comment = string.Empty;
        public int Level = 1;
        public int Gold;
        public int FreeStones;
        public int ChargedStones;
        public int Stamina;
        public int LeaderJob;
        public int GuildId;
        public readonly Dictionary<int, CharacterState> Characters = new Dictionary<int, CharacterState>();
    }

    /// <summary>One of the player's characters (a job): its look and voice.</summary>
    public class CharacterState
    {
        public int JobCode;
        public int HairCode = 1;
        public int FaceCode = 1;
        public int VoiceCode = 1;
    }

    public class PlayerState
    {
        readonly Dictionary<string, int> m_integers = new Dictionary<string, int>();
        readonly Dictionary<string, string> m_strings = new Dictionary<string, string>();

        public readonly Random Random = new Random();

        /// <summary>The player (null until the first login registers one).</summary>
        public Player Player;

        /// <param name="constantsPath">key,value,type lines: the constants constant/list gives the game</param>
        public PlayerState(string constantsPath)
        {
            foreach (string line in File.ReadAllLines(constantsPath))
            {
                string[] cells = line.Split(',');
                if (cells.Length < 3 || cells[0] == "key")
                    continue;
                if (cells[2] == "string")
                    m_strings[cells[0]] = cells[1];
                else
                    m_integers[cells[0]] = int.Parse(cells[1]);
            }
        }

        public IDictionary<string, int> Integers
        {
            get { return m_integers; }
        }

        public IDictionary<string, string> Strings
        {
            get { return m_strings; }
        }

        public int Int(string key)
        {
            return m_integers[key];
        }

        /// <summary>The code of error_code.NAME.</summary>
        public int ErrorCode(string name)
        {
            return m_integers["error_code." + name];
        }

        /// <summary>A new player: fresh credentials, the three jobs, the starting gold, stones and stamina.</summary>
        public Player Register()
        {
            Player player = new Player();
            player.LoginCode = Hex(16);
            player.Password = Hex(16);
            player.Hashkey = Hex(8);
            player.ConfirmationCode = Digits(10);
            player.FriendCode = Digits(9);
            player.Stamina = Int("stamina.max.initial_value");
            player.LeaderJob = Int("job.knight");
            foreach (string job in new string[] { "job.knight", "job.healer", "job.hunter" })
            {
                player.Characters[Int(job)] = new CharacterState { JobCode = Int(job) };
            }
            Player = player;
            return player;
        }

        public string Hex(int bytes)
        {
            return Convert.ToHexString(RandomNumberGenerator.GetBytes(bytes)).ToLowerInvariant();
        }

        public string Digits(int count)
        {
            char[] digits = new char[count];
            for (int i = 0; i < count; i++)
                digits[i] = (char)('0' + Random.Next(i == 0 ? 1 : 0, 10));
            return new string(digits);
        }
    }
}
