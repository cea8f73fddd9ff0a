// Stand-in for the game's servers: what the characters wear and show, and the player's equipment sets.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public partial class CharacterState
    {
        public bool VisibleHeadEquipment = true;
        /// <summary>region -> item id shown in place of the equipped one</summary>
        public readonly Dictionary<int, ulong> Costume = new Dictionary<int, ulong>();
    }

    /// <summary>A registered equipment set: its name and the equipment it holds.</summary>
    public class EquipmentSetState
    {
        public string Name;
        /// <summary>(region, slot) -> item id</summary>
        public Dictionary<(int Region, int Slot), ulong> Equipment = new Dictionary<(int Region, int Slot), ulong>();
    }

    public partial class Player
    {
        /// <summary>(character id, group number) -> set</summary>
        public readonly Dictionary<(int CharacterId, int GroupNumber), EquipmentSetState> EquipmentSets = new Dictionary<(int CharacterId, int GroupNumber), EquipmentSetState>();
    }

    public partial class PlayerState
    {
        /// <summary>strings_jp row of the knight's default set name; the healer's and the hunter's follow</summary>
        const int DEFAULT_SET_NAME_STRING_ID = 105537;

        /// <summary>
        /// A new character: the first face and hair of the avatar tables that anyone may take, and the
        /// character's own weapon and body of what the player owns, in the first slot.
        /// </summary>
        public void StartCharacter(CharacterState character)
        {
            character.HairCode = Number(Rows("avatar_hair").First(row => Number(row, "exclusive_flag") == 0), "id");
            character.FaceCode = Number(Rows("avatar_face").First(row => Number(row, "exclusive_flag") == 0), "id");
            foreach (int region in new int[] { Int("region.weapon"), Int("region.body") })
            {
                ItemState item = Player.Items.Values.FirstOrDefault(i => EquipmentRegion(i.MasterId) == region && EquipmentJob(i.MasterId) == character.JobCode);
                if (item != null)
                    character.Equipment[(region, 1)] = item.Id;
            }
        }

        /// <summary>
        /// The region of an equipment master by its sub category as the game sorts them (weapons 0-11,
        /// head and body armour 12-17 in turn, accessories 18-20); 0 when it is no equipment.
        /// </summary>
        public int EquipmentRegion(int masterId)
        {
            int category = Column("itemdata", masterId, "sub_category");
            if (Column("itemdata", masterId, "item_type") != Int("item.main_category.equipment") || category > 20)
                return 0;
            if (category < 12)
                return Int("region.weapon");
            if (category < 18)
                return category % 2 == 0 ? Int("region.head") : Int("region.body");
            return Int("region.accessory");
        }

        /// <summary>The job that wears an equipment master: four weapon, two armour and one accessory category each.</summary>
        public int EquipmentJob(int masterId)
        {
            int category = Column("itemdata", masterId, "sub_category");
            int job = category < 12 ? category / 4 : category < 18 ? (category - 12) / 2 : category - 18;
            return Int("job.knight") + job;
        }

        /// <summary>How many slots a region has.</summary>
        public int RegionSlots(int region)
        {
            foreach (string name in new string[] { "weapon", "head", "body", "accessory", "assist" })
            {
                if (Int("region." + name) == region)
                    return Int("equipment.default_region_slots." + name);
            }
            return 0;
        }

        /// <summary>
        /// The features whose covers read "Unlocks after the tutorial" (the character screens' basic buttons, the
        /// lobby menu, the gacha), the fellows and the header menu (one cover text), others' profiles, the board and
        /// the inbox: by RestrictionFeatureModel's ids.
        /// </summary>
        static readonly int[] s_afterTutorialFeatures = { 1, 2, 4, 5, 7, 8, 11, 12 };

        /// <summary>
        /// The features whose covers name a player level: the play style's rooms ("Unlocks at player level 5") and
        /// the roulette matching ("... level 2"), by RestrictionFeatureModel's ids -> that level.
        /// </summary>
        static readonly Dictionary<int, int> s_levelFeatures = new Dictionary<int, int> { { 3, 5 }, { 14, 2 } };

        /// <summary>
        /// The features the player has unlocked: those after the tutorial once its stage is cleared (the tutorial
        /// battle, whose win battle/result reports, is that stage), and those of the player's level.
        /// </summary>
        public List<int> UnlockedFeatures()
        {
            int clears;
            if (!Player.StageClears.TryGetValue(Int("tutorial.master_stage_id"), out clears) || clears == 0)
                return new List<int>();
            return s_afterTutorialFeatures.Concat(s_levelFeatures.Where(f => Player.Level >= f.Value).Select(f => f.Key)).ToList();
        }

        /// <summary>The name a set has until it is renamed: the job's default name and the group number.</summary>
        public string DefaultSetName(int jobCode, int groupNumber)
        {
            Dictionary<string, string> row = Rows("strings_jp").Find(r => Number(r, "id") == DEFAULT_SET_NAME_STRING_ID + jobCode - Int("job.knight"));
            return (row != null ? row["text"] : string.Empty) + groupNumber;
        }
    }
}
