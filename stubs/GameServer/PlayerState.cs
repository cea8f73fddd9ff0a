// Stand-in for the game's servers: the state they keep, for one player (and the few other users the
// player meets), in memory only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;

namespace GameServer
{
    /// <summary>A user as others see them: the player, or one of the others the player meets.</summary>
    public class UserState
    {
        public string FriendCode;
        public string Name = string.Empty;
        public string Comment = string.Empty;
        public int Level = 1;
        public int TotalPower;
        public int ArenaRank;
        public int LastLoginAt;
        public int LeaderJob = 1;
        public int HairCode = 1;
        public int FaceCode = 1;
    }

    public class ItemState
    {
        public ulong Id;
        public int MasterId;
        public int Level = 1;
        public int Exp;
        public int SkillLevel = 1;
        public int Evolution;
        public bool Guard;
        public long CreatedAt;
        /// <summary>socket number -> jewel id</summary>
        public readonly Dictionary<int, ulong> Jewels = new Dictionary<int, ulong>();
    }

    public class JewelState
    {
        public ulong Id;
        public int MasterId;
        public int Level = 1;
        public int Sub;
        public long CreatedAt;
    }

    /// <summary>The account and what the player owns.</summary>
    public partial class Player : UserState
    {
        public string LoginCode;
        public string Password;
        public string Hashkey;
        public string ConfirmationCode;
        public int ChargedStones;
        public int Stamina;
        public int StaminaUpdatedAt;
        public int Exp;
        public int ItemLimitCount;
        public int GuildId;
        public readonly Dictionary<int, CharacterState> Characters = new Dictionary<int, CharacterState>();
        public readonly Dictionary<ulong, ItemState> Items = new Dictionary<ulong, ItemState>();
        public readonly Dictionary<ulong, JewelState> Jewels = new Dictionary<ulong, JewelState>();
        /// <summary>stacked item master id -> count (gold and the free stones among them)</summary>
        public readonly Dictionary<int, int> Stacked = new Dictionary<int, int>();
        /// <summary>friend code -> when the friendship or the request began</summary>
        public readonly Dictionary<string, int> Friends = new Dictionary<string, int>();
        public readonly Dictionary<string, int> RequestsSent = new Dictionary<string, int>();
        public readonly Dictionary<string, int> RequestsReceived = new Dictionary<string, int>();
        public readonly List<string> Blocks = new List<string>();
        public readonly List<LANRIVEX.Api.Message> Messages = new List<LANRIVEX.Api.Message>();
        public readonly HashSet<int> CompletedConditions = new HashSet<int>();
    }

    /// <summary>One of the player's characters (a job): its look and voice.</summary>
    public partial class CharacterState
    {
        public int JobCode;
        public int HairCode = 1;
        public int FaceCode = 1;
        public int VoiceCode = 1;
        /// <summary>(region, slot) -> item id</summary>
        public readonly Dictionary<(int Region, int Slot), ulong> Equipment = new Dictionary<(int Region, int Slot), ulong>();
    }

    public partial class PlayerState
    {
        readonly Dictionary<string, int> m_integers = new Dictionary<string, int>();
        readonly Dictionary<string, string> m_strings = new Dictionary<string, string>();

        readonly Dictionary<string, List<Dictionary<string, string>>> m_tables = new Dictionary<string, List<Dictionary<string, string>>>();
        ulong m_lastId;

        public readonly Random Random = new Random();

        /// <summary>The player (null until the first login registers one).</summary>
        public Player Player;

        /// <summary>Every user by friend code: the others the player meets, and the player.</summary>
        public readonly Dictionary<string, UserState> Users = new Dictionary<string, UserState>();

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

        /// <summary>
        /// The rows of a master table of the game (Resources/Data/Tables/NAME.csv, as the client has it, else the
        /// server's own NAME.csv beside it), by column name; an unnamed first column is "id". Empty when the table
        /// is not there.
        /// </summary>
        public List<Dictionary<string, string>> Rows(string name)
        {
            List<Dictionary<string, string>> rows;
            if (m_tables.TryGetValue(name, out rows))
                return rows;
            rows = new List<Dictionary<string, string>>();
            string path = Path.Combine(AppContext.BaseDirectory, "Resources", "Data", "Tables", name + ".csv");
            if (!File.Exists(path))
                path = Path.Combine(AppContext.BaseDirectory, name + ".csv");
            if (File.Exists(path))
            {
                string[] lines = File.ReadAllLines(path);
                string[] header = lines[0].Split(',');
                if (header[0].Length == 0)
                    header[0] = "id";
                for (int i = 1; i < lines.Length; i++)
                {
                    string[] cells = lines[i].Split(',');
                    Dictionary<string, string> row = new Dictionary<string, string>();
                    for (int c = 0; c < header.Length && c < cells.Length; c++)
                        row[header[c]] = cells[c];
                    rows.Add(row);
                }
            }
            m_tables[name] = rows;
            return rows;
        }

        /// <summary>A column of the row whose id is given, as a number (0 when there is none).</summary>
        public int Column(string table, int id, string column)
        {
            Dictionary<string, string> row = Rows(table).Find(r => Number(r, "id") == id);
            return row != null ? Number(row, column) : 0;
        }

        public static int Number(Dictionary<string, string> row, string column)
        {
            string value;
            int number;
            return row.TryGetValue(column, out value) && int.TryParse(value, out number) ? number : 0;
        }

        public ItemState NewItem(int masterId)
        {
            ItemState item = new ItemState { Id = NewId(), MasterId = masterId, CreatedAt = Now() };
            Player.Items[item.Id] = item;
            return item;
        }

        public JewelState NewJewel(int masterId)
        {
            JewelState jewel = new JewelState { Id = NewId(), MasterId = masterId, CreatedAt = Now() };
            Player.Jewels[jewel.Id] = jewel;
            return jewel;
        }

        public ulong NewId()
        {
            return ++m_lastId;
        }

        public int Count(int stackedItemId)
        {
            int count;
            Player.Stacked.TryGetValue(stackedItemId, out count);
            return count;
        }

        /// <summary>Adds (or with a negative amount takes) stacked items, up to the item's maximum.</summary>
        public void Add(int stackedItemId, int amount)
        {
            Player.Stacked[stackedItemId] = Math.Max(0, Math.Min(StackMaximum(stackedItemId), Count(stackedItemId) + amount));
        }

        /// <summary>A stacked item's maximum by its etcitemdata item_type, as the client's ItemLimit.Stack gives it.</summary>
        public int StackMaximum(int stackedItemId)
        {
            int type = Column("etcitemdata", stackedItemId, "item_type");
            string kind = type == Int("stacked_item.item_type.gold") ? "gold"
                : type == Int("stacked_item.item_type.free_stone") ? "free_stone"
                : type == Int("stacked_item.item_type.monolith_normal") || type == Int("stacked_item.item_type.monolith_limited") ? "monolith"
                : type == Int("stacked_item.item_type.store_point") ? "store_point"
                : type == Int("stacked_item.item_type.evolution_material") ? "evolution_material"
                : type == Int("stacked_item.item_type.revenge_point") ? "revenge_point" : "default";
            return Int("stacked_item.maximum." + kind);
        }

        public int Gold
        {
            get { return Count(Int("stacked_item.master_id.gold")); }
        }

        /// <summary>The player's maximum stamina: the max_stamina of the player's level in the level table.</summary>
        public int MaxStamina
        {
            get { return Column("userbasedata", Player.Level, "max_stamina"); }
        }

        /// <summary>The player's stamina now: one more each stamina.interval seconds, up to the maximum.</summary>
        public int Stamina()
        {
            int maximum = MaxStamina;
            if (Player.Stamina >= maximum)
                return Player.Stamina;
            return Math.Min(maximum, Player.Stamina + (Now() - Player.StaminaUpdatedAt) / Int("stamina.interval"));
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

        const int START_GOLD = 10000;
        const int START_FREE_STONES = 500;
        static readonly string[] s_otherNames = { "Aria", "Bram", "Cleo", "Dorn" };

        /// <summary>
        /// A new player: fresh credentials, the three jobs, one of each common (rarity n) item of the item table
        /// (each job wearing its weapon and body) and the items of RegisterItems, the starting gold, free stones, hero
        /// points and stamina; the others
        /// the player meets, the first of whom has asked
        /// to be the player's friend.
        /// </summary>
        public Player Register()
        {
            Users.Clear();
            for (int i = 0; i < s_otherNames.Length; i++)
            {
                UserState other = new UserState { FriendCode = Digits(9), Name = s_otherNames[i], Level = 10 + i * 5, TotalPower = 1000 + i * 400, LastLoginAt = Now() - i * 3600 };
                Users[other.FriendCode] = other;
            }
            Player player = new Player();
            player.LoginCode = Hex(16);
            player.Password = Hex(16);
            player.Hashkey = Hex(8);
            player.ConfirmationCode = Digits(10);
            player.FriendCode = Digits(9);
            player.Stamina = Column("userbasedata", player.Level, "max_stamina");
            player.StaminaUpdatedAt = Now();
            player.ItemLimitCount = Int("item.inventory.initial_size");
            player.LeaderJob = Int("job.knight");
            foreach (string job in new string[] { "job.knight", "job.healer", "job.hunter" })
            {
                player.Characters[Int(job)] = new CharacterState { JobCode = Int(job) };
            }
            player.LastLoginAt = Now();
            foreach (UserState other in Users.Values)
            {
                if (other.Name == s_otherNames[0])
                    player.RequestsReceived[other.FriendCode] = Now();
            }
            Player = player;
            Users[player.FriendCode] = player;
            RegisterSocial(player);
            foreach (Dictionary<string, string> master in Rows("itemdata"))
            {
                if (Number(master, "rarity") == Int("item.rarity.n"))
                    NewItem(Number(master, "id"));
            }
            foreach (CharacterState character in player.Characters.Values)
                StartCharacter(character);
            RegisterItems();
            RegisterMessages();
            Add(Int("stacked_item.master_id.gold"), START_GOLD);
            Add(Int("stacked_item.master_id.free_stone"), START_FREE_STONES);
            Add(Int("stacked_item.master_id.store_point.hero"), START_HERO_POINTS);
            Add(Int("stacked_item.master_id.store_point.revenge_none"), START_REVENGE_POINTS);
            return player;
        }

        /// <summary>
        /// A request of the player: the player is logged in now, as a live server keeps the last login, and the
        /// others the player meets log in with the player, each as long before it as they did before.
        /// </summary>
        public void LogIn()
        {
            if (Player == null)
                return;
            int now = Now();
            foreach (UserState user in Users.Values)
            {
                if (user != Player)
                    user.LastLoginAt += now - Player.LastLoginAt;
            }
            Player.LastLoginAt = now;
        }

        public static int Now()
        {
            return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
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
