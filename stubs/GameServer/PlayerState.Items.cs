// Stand-in for the game's servers: the rules of the items and jewels, from the game's master tables.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public partial class PlayerState
    {
        /// <summary>The stacked item (etcitemdata) that evolution patterns ask for.</summary>
        public const int EVOLUTION_CRYSTAL_ID = 13111328;
        /// <summary>Enough to bring the R sword to the cap of its first stage (about 13 for it, the rest for others).</summary>
        const int START_TRAINING_STONES = 24;
        const int START_EVOLUTION_CRYSTALS = 3;

        /// <summary>The level caps of each evolution stage, by item rarity (as the client has them).</summary>
        static readonly Dictionary<string, int[]> s_evolveLimitLevels = new Dictionary<string, int[]>
        {
            { "item.rarity.n", new[] { 30 } },
            { "item.rarity.hn", new[] { 30 } },
            { "item.rarity.r", new[] { 30, 50 } },
            { "item.rarity.sr", new[] { 30, 50, 70 } },
            { "item.rarity.l", new[] { 30, 50, 70, 90 } },
            { "item.rarity.ll", new[] { 90 } },
            { "item.rarity.unknown", new[] { 1 } },
        };

        /// <summary>configdata rows: the experience ratio of an equipment / enhancement material by rarity, the category bonus (tenths) and the evolve price ratio.</summary>
        const int CONFIG_EXPERIENCE_RATIO = 61602;
        const int CONFIG_MATERIAL_EXPERIENCE_RATIO = 61609;
        const int CONFIG_CATEGORY_BONUS_NONE = 61616;
        const int CONFIG_CATEGORY_BONUS_MAIN = 61617;
        const int CONFIG_CATEGORY_BONUS_SUB = 61618;

        /// <summary>
        /// What a new player starts with besides the common items: training stones, an R sword and the
        /// crystals its first evolution needs, and one jewel of each kind.
        /// </summary>
        void RegisterItems()
        {
            foreach (Dictionary<string, string> master in Rows("itemdata"))
            {
                if (Number(master, "item_type") == Int("item.main_category.enhancement_material"))
                {
                    // One came with the common items.
                    for (int i = 1; i < START_TRAINING_STONES; i++)
                        NewItem(Number(master, "id"));
                }
                else if (Number(master, "rarity") == Int("item.rarity.r") && Number(master, "item_type") == Int("item.main_category.equipment"))
                    NewItem(Number(master, "id"));
            }
            Add(EVOLUTION_CRYSTAL_ID, START_EVOLUTION_CRYSTALS);
            foreach (Dictionary<string, string> jewel in Rows("gemitemdata"))
                NewJewel(Number(jewel, "id"));
        }

        public Dictionary<string, string> ItemMaster(int masterId)
        {
            return Rows("itemdata").Find(r => Number(r, "id") == masterId);
        }

        int[] EvolveLimitLevels(Dictionary<string, string> master)
        {
            foreach (KeyValuePair<string, int[]> limit in s_evolveLimitLevels)
            {
                if (Int(limit.Key) == Number(master, "rarity"))
                    return limit.Value;
            }
            return new int[] { 0 };
        }

        /// <summary>The level cap of the item's evolution stage (1 for materials).</summary>
        public int MaxLevel(ItemState item)
        {
            Dictionary<string, string> master = ItemMaster(item.MasterId);
            if (Number(master, "item_type") != Int("item.main_category.equipment"))
                return 1;
            int[] limits = EvolveLimitLevels(master);
            return limits[Math.Min(item.Evolution, limits.Length - 1)];
        }

        /// <summary>True while another evolution stage follows the item's.</summary>
        public bool HasNextEvolution(ItemState item)
        {
            return item.Evolution + 1 < EvolveLimitLevels(ItemMaster(item.MasterId)).Length;
        }

        /// <summary>itemexpdata's row of a rarity and level.</summary>
        Dictionary<string, string> ExpRow(int rarity, int level)
        {
            return Rows("itemexpdata").Find(r => Number(r, "rarity") == rarity && Number(r, "level") == level);
        }

        /// <summary>The gold of one material at the base's level (by its display rarity).</summary>
        public int EnhanceCost(ItemState baseItem)
        {
            return Number(ExpRow(Number(ItemMaster(baseItem.MasterId), "display_rarity"), baseItem.Level), "cost");
        }

        /// <summary>
        /// floor((ratio + ratio × 0.08 × material level) × category bonus): the ratio of the material's
        /// rarity (enhancement materials have their own), the bonus by how near the material is to the base.
        /// </summary>
        public int Experience(ItemState baseItem, ItemState material)
        {
            Dictionary<string, string> main = ItemMaster(baseItem.MasterId);
            Dictionary<string, string> sub = ItemMaster(material.MasterId);
            bool isEnhanceMaterial = Number(sub, "item_type") == Int("item.main_category.enhancement_material");
            double ratio = Column("configdata", (isEnhanceMaterial ? CONFIG_MATERIAL_EXPERIENCE_RATIO : CONFIG_EXPERIENCE_RATIO) + Number(sub, "rarity"), "value");
            int bonusId = CONFIG_CATEGORY_BONUS_NONE;
            if (Number(main, "fake_item_type") == Number(sub, "fake_item_type") || (isEnhanceMaterial && ClassOf(main) == ClassOf(sub)))
                bonusId = CONFIG_CATEGORY_BONUS_SUB;
            else if (MainCategory(main) == MainCategory(sub))
                bonusId = CONFIG_CATEGORY_BONUS_MAIN;
            double bonus = Column("configdata", bonusId, "value") / 10.0;
            return (int)Math.Floor((ratio + ratio * 0.08 * material.Level) * bonus);
        }

        /// <summary>The main category of the item's sub category (weapons 1, armour 2, accessories 3, skill materials 4).</summary>
        static int MainCategory(Dictionary<string, string> master)
        {
            int sub = Number(master, "sub_category");
            return sub <= 11 ? 1 : sub <= 17 ? 2 : sub <= 20 ? 3 : sub >= 23 && sub <= 25 ? 4 : 0;
        }

        /// <summary>The class of an item: an equipment's by its sub category, a material's by its model or its look.</summary>
        int ClassOf(Dictionary<string, string> master)
        {
            bool isMaterial = Number(master, "item_type") != Int("item.main_category.equipment");
            int model = Number(master, "model_id");
            if (isMaterial && model >= 21 && model <= 23)
                return model - 20;
            int sub = Number(master, isMaterial ? "fake_item_type" : "sub_category");
            int[][] categories = { new[] { 0, 1, 2, 3, 12, 13, 18 }, new[] { 4, 5, 6, 7, 14, 15, 19 }, new[] { 8, 9, 10, 11, 16, 17, 20 } };
            for (int i = 0; i < categories.Length; i++)
            {
                if (categories[i].Contains(sub))
                    return i + 1;
            }
            return 0;
        }

        /// <summary>
        /// Adds experience: each level takes its next_exp (more than it, not equal) until the stage's cap.
        /// </summary>
        public void AddExperience(ItemState item, int exp)
        {
            int rarity = Number(ItemMaster(item.MasterId), "rarity");
            int afterExp = item.Exp + exp;
            int maxLevel = MaxLevel(item);
            while (item.Level < maxLevel)
            {
                int next = Number(ExpRow(rarity, item.Level), "next_exp");
                if (afterExp <= next)
                    break;
                afterExp -= next;
                item.Level++;
            }
            item.Exp = afterExp;
        }

        /// <summary>(Evolution + 1) × the configdata ratio of the rarity × 1000.</summary>
        public int EvolvePrice(ItemState item)
        {
            int rarity = Number(ItemMaster(item.MasterId), "rarity");
            int ratioId = rarity == Int("item.rarity.sr") ? 61624 : rarity == Int("item.rarity.l") ? 61625 : rarity == Int("item.rarity.ll") ? 61626 : rarity == Int("item.rarity.unknown") ? 61627 : 61623;
            return (item.Evolution + 1) * Column("configdata", ratioId, "value") * 1000;
        }

        /// <summary>The stacked items (id, count) the item's next evolution takes (evolvepatterndata), or null when it has no pattern.</summary>
        public List<KeyValuePair<int, int>> EvolveMaterials(ItemState item)
        {
            int patternId = Number(ItemMaster(item.MasterId), "evolve_pattern_id_" + (item.Evolution + 1));
            Dictionary<string, string> pattern = Rows("evolvepatterndata").Find(r => Number(r, "id") == patternId);
            if (patternId == 0 || pattern == null)
                return null;
            List<KeyValuePair<int, int>> materials = new List<KeyValuePair<int, int>>();
            for (int i = 1; i <= 5; i++)
            {
                if (Number(pattern, "item_id" + i) != 0)
                    materials.Add(new KeyValuePair<int, int>(Number(pattern, "item_id" + i), Number(pattern, "count" + i)));
            }
            return materials;
        }
    }
}
