/*
 * Extension methods on ItemInfo that derive equipment progression values: evolution price and
 * level caps, enhancement experience and the resulting level, battle stats with jewel and combo
 * bonuses, equip state across characters, and material recommendation rankings. The private
 * dictionaries key on a master item's rarity and hold either config parameter keys or a list of
 * level caps per evolution stage, where the list index is the item's Evolution and the list length
 * is its stage count. The enhancement preview runs CalcEnhancedItemInfo, then GetExperience for
 * each material, then CalcItemInfoAddExp, which walks the exp table up to
 * GetMaxLevelCurrentEvolve. Stat methods start from LevelStatus and add jewel and combo
 * differences on top of CurrentLevelStatus. Most methods read shared holders through G (config
 * params, inventories, character equipment), so their results depend on that state being loaded
 * first.
 */
using LANRIVEX;
using LANRIVEX.Tables;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

/// <summary>
/// ItemInfo拡張クラス.
/// </summary>
public static class ItemInfoExtentions
{
    /// <summary>
    /// 進化レアリティ別の進化消費ゴールドを取得するための Key値.
    /// </summary>
    private static Dictionary<byte, uint> ItemEvolveRarityRatioKey = new Dictionary<byte, uint>()
    {
        { Constants.ITEM_RARITY_N,  61623u},     // n=0
        { Constants.ITEM_RARITY_HN, 61623u},     // hn=1
        { Constants.ITEM_RARITY_R,  61623u},     // r=2
        { Constants.ITEM_RARITY_SR, 61624u},    // sr=3
        { Constants.ITEM_RARITY_L,  61625u},     // l=4
        { Constants.ITEM_RARITY_LL, 61626u},     // ll=5
        { Constants.ITEM_RARITY_UNKNOWN, 61627u},     // ???=28
        { (byte)(Constants.ITEM_RARITY_HN + Constants.ITEM_RARITY_UNKNOWN), 61623u},     // 1+？？？=29
        { (byte)(Constants.ITEM_RARITY_R + Constants.ITEM_RARITY_UNKNOWN), 61623u},     // 2+？？？=30
        { (byte)(Constants.ITEM_RARITY_SR + Constants.ITEM_RARITY_UNKNOWN), 61623u},     // 3+？？？=31
        { (byte)(Constants.ITEM_RARITY_L + Constants.ITEM_RARITY_UNKNOWN), 61623u},     // 4+？？？=32
        { (byte)(Constants.ITEM_RARITY_LL + Constants.ITEM_RARITY_UNKNOWN), 61623u},     // 5+？？？=33
        { (byte)(Constants.ITEM_RARITY_UNKNOWN + Constants.ITEM_RARITY_UNKNOWN), 61623u},     // ？？？+？？？=56
    };

    /// <summary>
    /// 経験値ボーナス.
    /// </summary>
    private static Dictionary<byte, uint> ItemEnhanceExperienceRarityKey = new Dictionary<byte, uint>()
    {
        { Constants.ITEM_RARITY_N,  61602u},     // n=0
        { Constants.ITEM_RARITY_HN, 61603u},     // hn=1
        { Constants.ITEM_RARITY_R,  61604u},     // r=2
        { Constants.ITEM_RARITY_SR, 61605u},     // sr=3
        { Constants.ITEM_RARITY_L,  61606u},     // l=4
        { Constants.ITEM_RARITY_LL, 61607u},     // ll=5
        { Constants.ITEM_RARITY_UNKNOWN, 61608u},     // ???=28
    };

    /// <summary>
    /// 経験値ボーナス.
    /// </summary>
    private static Dictionary<byte, uint> EnhanceMaterialItemEnhanceExperienceRarityKey = new Dictionary<byte, uint>()
    {
        { Constants.ITEM_RARITY_N,  61609u},     // n=0
        { Constants.ITEM_RARITY_HN, 61610u},     // hn=1
        { Constants.ITEM_RARITY_R,  61611u},     // r=2
        { Constants.ITEM_RARITY_SR, 61612u},     // sr=3
        { Constants.ITEM_RARITY_L,  61613u},     // l=4
        { Constants.ITEM_RARITY_LL, 61614u},     // ll=5
        { Constants.ITEM_RARITY_UNKNOWN, 61615u},     // ???=28
    };

    /// <summary>
    /// 所持可能レアリティと覚醒進化限界レベル.
    /// </summary>
    private static Dictionary<byte, List<byte>> ItemEvolveLimitLevel = new Dictionary<byte, List<byte>>()
    {
        { Constants.ITEM_RARITY_N, new List<byte>() { 30 } },           // n=0
        { Constants.ITEM_RARITY_HN, new List<byte>() { 30 } },           // hn=1
        { Constants.ITEM_RARITY_R, new List<byte>() { 30, 50 } },           // r=2
        { Constants.ITEM_RARITY_SR, new List<byte>() { 30, 50, 70 } },           // sr=3
        { Constants.ITEM_RARITY_L, new List<byte>() { 30, 50, 70, 90 } },           // l=4
        { Constants.ITEM_RARITY_LL, new List<byte>() { 90 } },           // ll=5
        { Constants.ITEM_RARITY_UNKNOWN, new List<byte>() { 1 } },     // ???=28
        { (byte)(Constants.ITEM_RARITY_HN + Constants.ITEM_RARITY_UNKNOWN), new List<byte>() { 1 } },     // 1+？？？=29
        { (byte)(Constants.ITEM_RARITY_R + Constants.ITEM_RARITY_UNKNOWN), new List<byte>() { 1 } },     // 2+？？？=30
        { (byte)(Constants.ITEM_RARITY_SR + Constants.ITEM_RARITY_UNKNOWN), new List<byte>() { 1 } },     // 3+？？？=31
        { (byte)(Constants.ITEM_RARITY_L + Constants.ITEM_RARITY_UNKNOWN), new List<byte>() { 1 } },     // 4+？？？=32
        { (byte)(Constants.ITEM_RARITY_LL + Constants.ITEM_RARITY_UNKNOWN), new List<byte>() { 1} },     // 5+？？？=33
        { (byte)(Constants.ITEM_RARITY_UNKNOWN + Constants.ITEM_RARITY_UNKNOWN), new List<byte>() { 1} },     // ？？？+？？？=56
    };

    /// <summary>
    /// Characterが装備可能なアイテムの集合をクラス別に区分する.
    /// </summary>
    private static Dictionary<eCLASS, EquipItemIds> equipItemIds = new Dictionary<eCLASS, EquipItemIds>()
    {
        { eCLASS.WARRIOR, new EquipItemIds(
            new byte[] { 0, 1, 2, 3 },
            new byte[] { 13 },
            new byte[] { 12 },
            new byte[] { 18 })
        },
        { eCLASS.PRIEST, new EquipItemIds(
            new byte[] { 4, 5, 6, 7 },
            new byte[] { 15 },
            new byte[] { 14 },
            new byte[] { 19 })
        },
        { eCLASS.MAGE, new EquipItemIds(
            new byte[] { 8, 9, 10, 11 },
            new byte[] { 17 },
            new byte[] { 16 },
            new byte[] { 20 })
        },
    };

    /// <summary>
    /// 副装備比率を取得するための Key値.
    /// </summary>
    public static Dictionary<byte, uint> SubEquipRatioKey = new Dictionary<byte, uint>()
    {
        { Constants.ITEM_RARITY_N,  61630u},     // n=0
        { Constants.ITEM_RARITY_HN, 61631u},     // hn=1
        { Constants.ITEM_RARITY_R,  61632u},     // r=2
        { Constants.ITEM_RARITY_SR, 61633u},    // sr=3
        { Constants.ITEM_RARITY_L,  61634u},     // l=4
        { Constants.ITEM_RARITY_LL, 61635u},     // ll=5
        { Constants.ITEM_RARITY_UNKNOWN, 61636u},     // ???=28
    };

    /// <summary>
    /// ItemInfoをIdによってListから検索して返却する.
    /// </summary>
    /// <param name="list">対象List.</param>
    /// <param name="id">対象Id.</param>
    public static ItemInfo GetItemInfoById(this List<ItemInfo> list, ulong id)
    {
        // A null list is logged and answered with a new default ItemInfo, while a non-null list
        // with no matching Id gives null from FirstOrDefault, so callers can see two different
        // kinds of miss.
        if (list == null)
        {
            TriLogger.LogError("this list is null!");
            return new ItemInfo();
        }
        return list.FirstOrDefault(item => item.Id == id);
    }

    /// <summary>
    /// Overwrites the first element whose Id matches info.Id, keeping its position; when nothing
    /// matches, the list is left as it was and info is not appended.
    /// </summary>
    public static void Replace(this List<ItemInfo> list, ItemInfo info)
    {
        int index = list.FindIndex(item => item.Id == info.Id); 
        if (index >= 0)
        {
            list[index] = info;
        }
    }

    /// <summary>
    /// 指定のClassCodeと被るアイテムのみフィルターし返却する.
    /// </summary>
    /// <param name="list">対象Itemリスト.</param>
    /// <param name="classcode">対象のClassCode.</param>
    public static List<ItemInfo> GetFilteredItemInfoListByClassCode(this List<ItemInfo> list , eCLASS classcode)
    {
        // NONE returns the same list instance rather than a new filtered list, so changing the
        // result also changes the input.
        if (classcode == eCLASS.NONE) { return list; }   // 23型限定武器はフィルタースルー

        // The equipItemIds indexer throws KeyNotFoundException for any class other than WARRIOR,
        // PRIEST or MAGE.
        var ids = equipItemIds[classcode];
        var masterIds = new List<byte>();
        masterIds.AddRange(ids.weapon);
        masterIds.AddRange(ids.body);
        masterIds.AddRange(ids.head);
        masterIds.AddRange(ids.accessory);

        // Keeps the input order and returns a new list holding only items whose master
        // GetClassCode equals classcode.
        return list.Where(item => item.Master.GetClassCode() == classcode).ToList();
    }

    /// <summary>
    /// 進化に必要なゴールドを算出します.
    /// </summary>
    /// <returns>進化に必要なゴールド.</returns>
    public static uint CalcEvolvePrice(this ItemInfo info)
    {
        uint result = 0;
        Item item = info.GetItemMaster();

        G.configParamHolder.Param<uint>(ItemEvolveRarityRatioKey[item.rarity], 1);
        // Price is (Evolution + 1) times the rarity's configured ratio times 1000; for Evolution 1
        // and a ratio of 5 that is 2 × 5 × 1000 = 10000. A rarity missing from
        // ItemEvolveRarityRatioKey throws at the dictionary lookup.
        result = (uint)((info.Evolution + 1) * G.configParamHolder.Param<uint>(ItemEvolveRarityRatioKey[item.rarity], 1) * 1000);

        CampaignInfo campaignInfo = G.CampaignModel.GetCampaignInfoByCategoryAndType(CampaignModel.eCampaignCategory.ItemEvolve, Constants.CAMPAIGN_ITEM_EVOLVING_CONSUMPTION_GOLD_DISCOUNT);
        if (campaignInfo != null)
        {
            // An active evolve-gold campaign subtracts result × effect power and rounds up, so
            // 10000 with a power of 0.2 becomes 8000, and 10001 with 0.25 gives 7500.75, which
            // becomes 7501.
            result = (uint)Mathf.CeilToInt(result - result * campaignInfo.GetEffectPower());
        }
        return result;
    }

    public static bool IsLevelMax(this ItemInfo info)
    {
        // Compares against the cap of the current evolution stage only. An unknown rarity yields a
        // cap of 0, so such an item always counts as maxed.
        return info.Level >= info.GetMaxLevelCurrentEvolve();
    }

    public static bool IsLevelMaxSkill1(this ItemInfo info)
    {
        Skill skill1 = new Skill(info.Master.skill1);
        // The skill counts as maxed when its level-up data has no row for Skill1Lv + 1; at
        // Skill1Lv 3, a row for level 4 means it can still level.
        return !skill1.SkillLevelUpData().Any(item => item.Level == info.Skill1Lv + 1);
    }

    public static byte GetMaxLevelCurrentEvolve(this ItemInfo info)
    {
        Item masterInfo = new Item(info.MasterItemId);
        // The checks run in this order: an unknown rarity gives 0, then any material gives 1, and
        // only then is the rarity table indexed by the current Evolution.
        if (!ItemEvolveLimitLevel.ContainsKey(masterInfo.rarity))
        {
            return 0;   // レアリティが想定外
        }
        if (masterInfo.IsMaterial)
        {
            return 1;
        }
        // Evolution must be smaller than the list length, or the index throws; for SR {30, 50,
        // 70}, Evolution 1 gives 50, and LL's single entry {90} accepts only Evolution 0.
        return ItemEvolveLimitLevel[masterInfo.rarity][info.Evolution];
    }

    /// <summary>
    /// 現在の覚醒状態で戻るレベル
    /// </summary>
    /// <param name="info"></param>
    /// <returns></returns>
    public static byte GetMinLevelCurrentEvolve(this ItemInfo info)
    {
        // An item that has not evolved has no earlier stage to fall back to, so it returns 0
        // before any lookup.
        if(info.Evolution < 1) { return 0; }
        Item masterInfo = new Item(info.MasterItemId);
        // The cap of the previous stage is the level the item returns to; SR at Evolution 2 reads
        // index 1, which is 50.
        byte evolution = (byte)(info.Evolution - 1);
        if (!ItemEvolveLimitLevel.ContainsKey(masterInfo.rarity))
        {
            return 0;   // レアリティが想定外
        }
        if (masterInfo.IsMaterial)
        {
            return 1;
        }
        return ItemEvolveLimitLevel[masterInfo.rarity][evolution];
    }

    public static int GetMaxEvolveCount(this ItemInfo info)
    {
        Item masterInfo = new Item(info.MasterItemId);
        if (!ItemEvolveLimitLevel.ContainsKey(masterInfo.rarity))
        {
            return 0;   // レアリティが想定外
        }
        if (masterInfo.IsMaterial)
        {
            return 1;
        }
        // The number of evolution stages for the rarity, for example 4 for L and 1 for N, HN, LL
        // and every UNKNOWN combination.
        return ItemEvolveLimitLevel[masterInfo.rarity].Count;
    }

    public static byte GetMaxLevelFinalEvolve(this ItemInfo info)
    {
        Item masterInfo = new Item(info.MasterItemId);
        if (!ItemEvolveLimitLevel.ContainsKey(masterInfo.rarity))
        {
            return 0;   // レアリティが想定外
        }
        // Takes the last cap in the rarity's list (R gives 50, LL gives 90). Unlike the
        // neighbouring methods there is no material case, so a material gets its rarity's final
        // cap instead of 1.
        return ItemEvolveLimitLevel[masterInfo.rarity][ItemEvolveLimitLevel[masterInfo.rarity].Count - 1];
    }

    public static byte GetMaxLevelNextEvolve(this ItemInfo info)
    {
        // Logs the item on every call.
        TriLogger.Log("GetMaxLevelNextEvolve: " + info.ToString());
        Item masterInfo = new Item(info.MasterItemId);
        if (!ItemEvolveLimitLevel.ContainsKey(masterInfo.rarity))
        {
            return 0;   // レアリティが想定外
        }
        // Uses the next stage's cap when one exists and otherwise repeats the current one; R at
        // Evolution 0 gives 50, and R at Evolution 1 also gives 50 because index 2 is not below
        // the count of 2.
        if ((byte)(info.Evolution + 1) < ItemEvolveLimitLevel[masterInfo.rarity].Count)
        {
            return ItemEvolveLimitLevel[masterInfo.rarity][(byte)(info.Evolution + 1)];
        }
        return ItemEvolveLimitLevel[masterInfo.rarity][info.Evolution];
    }

    /// <summary>
    /// アイテム進化可能フラグ.
    /// </summary>
    /// <param name="info">対象ItemInfo.</param>
    /// <returns>進化可能ならtrue.</returns>
    public static bool CanEvolve(this ItemInfo info)
    {
        Item masterInfo = new Item(info.MasterItemId);
        if (!ItemEvolveLimitLevel.ContainsKey(masterInfo.rarity))
        {
            return false;   // レアリティが想定外
        }
        // An item can evolve only when it is not at its final stage and its level has reached the
        // current cap; SR at Evolution 0 and level 30 passes, because 1 < 3 stages and 30 is not
        // below 30.
        return !info.IsEvolveLimit() && !(info.Level < info.GetMaxLevelCurrentEvolve());
    }

    /// <summary>
    /// 進化ができないアイテムか.
    /// </summary>
    /// <param name="info">対象ItemInfo.</param>
    /// <returns>true or false.</returns>
    public static bool IsEvolveNoneItem(this ItemInfo info)
    {
        byte rarity = info.GetItemMaster().rarity;
        if (ItemEvolveLimitLevel.ContainsKey(rarity))
        {
            // A single-stage list means the item cannot evolve, which covers N, HN, LL and all the
            // UNKNOWN keys in the table.
            return ItemEvolveLimitLevel[info.GetItemMaster().rarity].Count <= 1;
        }
        else
        {
            // A rarity missing from the table is logged as a warning and treated as not evolvable.
            TriLogger.LogWarning(" ---想定外のRarity--- ");
            return true;
        }
    }

    /// <summary>
    /// 進化限界値か.
    /// </summary>
    /// <param name="info">対象ItemInfo.</param>
    /// <returns>true or false.</returns>
    public static bool IsEvolveLimit(this ItemInfo info)
    {
        byte rarity = info.GetItemMaster().rarity;
        if (ItemEvolveLimitLevel.ContainsKey(rarity))
        {
            // The limit is reached when Evolution + 1 is at least the stage count; R (2 stages) at
            // Evolution 1 gives 2 >= 2, which is true.
            return (byte)(info.Evolution + 1) >= ItemEvolveLimitLevel[rarity].Count;
        }
        else
        {
            // An unknown rarity counts as already at the limit, so CanEvolve and similar checks
            // stay false.
            TriLogger.LogWarning(" ---想定外のRarity--- ");
            return true;
        }
    }

    public static ushort GetExperienceRatio(this ItemInfo info)
    {
        Item masterItem = new Item(info.MasterItemId);

        // Rarities numerically outside N..UNKNOWN give a ratio of 0, which leaves GetExperience at
        // 0 for that material.
        if (masterItem.rarity < Constants.ITEM_RARITY_N || Constants.ITEM_RARITY_UNKNOWN < masterItem.rarity) { return 0; }

        // Rarity comes from a fresh Item built from MasterItemId, while the table choice follows
        // info.Master.IsEnhanceMaterial; enhance materials use their own set of config keys.
        uint configParam = !info.Master.IsEnhanceMaterial ? ItemEnhanceExperienceRarityKey[masterItem.rarity] : EnhanceMaterialItemEnhanceExperienceRarityKey[masterItem.rarity];
        return G.configParamHolder.Param<ushort>(configParam, 1);
    }

    public static bool CanAwakening(this ItemInfo info)
    {
        // Returns false for every item regardless of its state.
        return false;
    }

    public static uint GetExperience(this ItemInfo info, ItemInfo material)
    {
        Item baseMasterItem = new Item(info.MasterItemId);
        Item matMasterItem = new Item(material.MasterItemId);
        // The ratio comes from the material's own rarity, not from the base item.
        double experienceRatio = material.GetExperienceRatio();
        double exAllRate = 0.08;
        double materialLevel = material.Level;
        double categoryBonus = baseMasterItem.GetCategoryBonus(matMasterItem);
        // Experience is floor((ratio + ratio × 0.08 × materialLevel) × categoryBonus); a ratio of
        // 100 at level 5 with a bonus of 1.5 gives (100 + 40) × 1.5 = 210.
        return LANRIVEX.Utils.Math.Floor((experienceRatio + experienceRatio * exAllRate * materialLevel) * categoryBonus);
    }

    /// <summary>
    /// 補正を含めた、かつジュエル効果込みの現在のパラメータを取得する.
    /// </summary>
    /// <returns>パラメータ.</returns>
    public static ItemBattleStatus CurrentLevelStatusWithJewelEffect(this ItemInfo info)
    {
        // All jewel and combo differences below are computed against this same unmodified base, so
        // the bonuses add up and do not compound on each other.
        ItemBattleStatus baseStatus = info.CurrentLevelStatus();

        // Empty sockets and unresolved ids come back as null from GetJewelInfoAll and are dropped
        // before the combo lookup.
        List<JewelInfo> jewels = info.GetJewelInfoAll().Where(jewel => jewel != null).ToList();

        ItemBattleStatus jewelEffectBonus = info.CurrentLevelJewelEffect();

        ItemBattleStatus comboEffectStatus = new ItemBattleStatus();
        List<JewelComboEffectInfo> comboList = G.JewelInventory.Util.GetComboEffects(jewels);
        if (comboList != null && comboList.Count > 0)
        {
            comboList.ForEach(combo =>
            {
                comboEffectStatus += G.JewelInventory.Util.CalcEffectBonusStatusDiff(baseStatus, (byte)combo.CurrentEffectData.effectType, (ushort)combo.GetComboPower());
            });
        }
        // Equals CurrentLevelStatus plus CurrentLevelJewelEffect plus CurrentLevelJewelSetEffect,
        // with the combo part computed inline here.
        return baseStatus + jewelEffectBonus + comboEffectStatus;
    }

    /// <summary>
    /// 宝石による効果分のみのパラメータを取得する.
    /// </summary>
    /// <returns></returns>
    public static ItemBattleStatus CurrentLevelJewelEffect(this ItemInfo info)
    {
        ItemBattleStatus baseStatus = info.CurrentLevelStatus();
        List<JewelInfo> jewels = info.GetJewelInfoAll().Where(jewel => jewel != null).ToList();

        ItemBattleStatus jewelEffectStatus = new ItemBattleStatus();
        jewels.ForEach(jewel =>
        {
            // Each jewel adds a difference for its master type at its main power, plus a second
            // difference for its Sub effect type when Sub is nonzero; a Sub of 0 means no sub
            // option.
            ItemBattleStatus jewelMainEffectDiff = G.JewelInventory.Util.CalcEffectBonusStatusDiff(baseStatus, jewel.Master.type, jewel.GetJewelBonusPower(JewelTypeInfo.eOptionType.Main));
            ItemBattleStatus jewelSubEffectDiff = jewel.Sub != 0 ? G.JewelInventory.Util.CalcEffectBonusStatusDiff(baseStatus, jewel.Sub, jewel.GetJewelBonusPower(JewelTypeInfo.eOptionType.Sub)) : new ItemBattleStatus();
            jewelEffectStatus += jewelMainEffectDiff + jewelSubEffectDiff;
        });
        return jewelEffectStatus;
    }

    public static ItemBattleStatus CurrentLevelJewelSetEffect(this ItemInfo info)
    {
        ItemBattleStatus baseStatus = info.CurrentLevelStatus();
        List<JewelInfo> jewels = info.GetJewelInfoAll().Where(jewel => jewel != null).ToList();

        ItemBattleStatus comboEffectStatus = new ItemBattleStatus();
        List<JewelComboEffectInfo> comboList = G.JewelInventory.Util.GetComboEffects(jewels);
        if (comboList != null && comboList.Count > 0)
        {
            comboList.ForEach(combo =>
            {
                // Each active combo adds a difference for its current effect type at its combo
                // power, measured against the base status.
                comboEffectStatus += G.JewelInventory.Util.CalcEffectBonusStatusDiff(baseStatus, (byte)combo.CurrentEffectData.effectType, (ushort)combo.GetComboPower());
            });
        }
        return comboEffectStatus;
    }

    /// <summary>
    /// 補正を含めた現在のパラメータを取得する.
    /// </summary>
    /// <param name="isSub">サブ装備の効果をかけるか.</param>
    /// <returns>パラメータ.</returns>
    public static ItemBattleStatus CurrentLevelStatus(this ItemInfo info, bool isSub = false)
    {
        ItemBattleStatus status = info.LevelStatus(info.Level);
        // For sub equipment the whole status is scaled by GetSubEquipRatio, so a configured value
        // of 500 gives 0.5 of the base.
        return !isSub ? status : status * info.GetSubEquipRatio();
    }

    /// <summary>
    /// 指定した経験値が入った時のパラメータ情報を算出して返却する.
    /// </summary>
    /// <param name="exp">入る経験値.</param>
    public static ItemBattleStatus CalcLevelStatus(this ItemInfo info, uint exp)
    {
        // Simulates the exp gain, including the stage cap, then computes stats at the resulting
        // level.
        return info.LevelStatus(info.CalcLevelAddExp(exp));
    }

    /// <summary>
    /// 指定した経験値が入った時のレベルを算出して返却する.
    /// </summary>
    /// <param name="info">対象素材.</param>
    /// <param name="exp">入る経験値.</param>
    public static byte CalcLevelAddExp(this ItemInfo info, uint exp)
    {
        ItemInfo calc = info.CalcItemInfoAddExp(exp);
        // A null simulation result maps to level 0.
        if (calc == null) { return 0; }
        return calc.Level;
    }

    /// <summary>
    /// 指定した素材で強化した状態のItemInfoを算出する.
    /// </summary>
    /// <param name="baseItem">強化対象.</param>
    /// <param name="materialIds">素材アイテムのIdリスト.</param>
    public static ItemInfo CalcEnhancedItemInfo(this ItemInfo baseItem, List<ulong> materialIds)
    {
        // The ItemEnhance campaign is looked up once and applied to the summed experience, not to
        // each material.
        CampaignInfo campaignInfo = G.CampaignModel.GetCampaignInfoByCategoryAndType(CampaignModel.eCampaignCategory.ItemEnhance, Constants.CAMPAIGN_ITEM_ENHANCEMENT_EXP_UP);
        uint totalExp = 0;
        if (materialIds != null)
        {
            foreach (var materialId in materialIds)
            {
                // Materials are resolved from the global item inventory by Id, and each one's
                // experience is added to the total.
                ItemInfo material = G.ItemInventory.Inventory.Find(item => item.Id == materialId);
                totalExp += baseItem.GetExperience(material);
            }
        }
        // The campaign power multiplies the total and the result is rounded up, so 1050 with a
        // power of 1.2 gives 1260; without a campaign the multiplier is 1.
        float addExp = Mathf.Ceil((float)totalExp * (campaignInfo == null ? 1f : campaignInfo.GetEffectPower()));
        return baseItem.CalcItemInfoAddExp((uint)addExp);
    }

    /// <summary>
    /// 経験値を加算した状態のItemInfoを算出する.
    /// </summary>
    /// <param name="info">対象素材.</param>
    /// <param name="exp">加算する経験値.</param>
    private static ItemInfo CalcItemInfoAddExp(this ItemInfo info, uint exp)
    {
        // Leftover exp on the current level plus the gain is what the walk below spends.
        uint afterExp = (uint)info.Exp + exp;

        Item masterItem = new Item(info.MasterItemId);
        // Exp rows are keyed by the rarity value as a string; GetExpData instead keys by
        // DisplayRarity.
        List<ItemExpData> expDatas = G.itemExpDataHolder.GetListByKey(masterItem.rarity.ToString());
        if (expDatas == null)
        {
            TriLogger.LogE("item rarity not found in ItemExpData. : " + masterItem.rarity.ToString());
            // When no table exists for the rarity, the original info is returned unchanged, which
            // gives the caller no gain.
            return info;
        }
        // Rows below the current level are dropped because the walk only moves upward.
        List<ItemExpData> after_exp = expDatas.Where(item => item.Level >= info.Level).ToList();

        // レベル計算
        byte afterLevel = info.Level;
        while (afterLevel < info.GetMaxLevelCurrentEvolve())
        {
            ItemExpData expData = after_exp.FirstOrDefault(item => item.Level == afterLevel);
            // A level is gained only when the remaining exp is strictly greater than NextExp. From
            // level 1 with 250 exp and a NextExp of 100 for levels 1 and 2: 250 becomes 150 at
            // level 2, then 50 at level 3. An amount exactly equal to NextExp stays on the same
            // level with a full bar.
            if (afterExp > expData.NextExp)
            {
                afterExp -= expData.NextExp;
                afterLevel++;
            }
            else
            {
                break;
            }
        }

        // レベル調整
        byte maxLevel = info.GetMaxLevelCurrentEvolve();
        // Covers an item that already starts above the current stage's cap: the loop never runs,
        // so the level is clamped down here and leftover exp is dropped.
        if (afterLevel > maxLevel)
        {
            afterLevel = maxLevel;
            afterExp = 0;
        }

        // The result is a new ItemInfo built from info, with only Level and Exp changed, so the
        // caller's info keeps its own values.
        ItemInfo calc = new ItemInfo(info);
        calc.Level = afterLevel;
        // The ushort cast keeps only the low 16 bits of the leftover exp.
        calc.Exp = (ushort)afterExp;
        return calc;
    }

    /// <summary>
    /// 現ステータスのExpDataを返却する.
    /// </summary>
    /// <returns>ExpData.</returns>
    public static ItemExpData GetCurrentLevelExpData(this ItemInfo info)
    {
        return info.GetExpData(info.Level);
    }

    /// <summary>
    /// 指定したレベルのExpDataを返却する.
    /// </summary>
    /// <returns>ExpData.</returns>
    public static ItemExpData GetExpData(this ItemInfo info, byte level)
    {
        Item master = info.GetItemMaster();
        List<ItemExpData> itemExps = G.itemExpDataHolder.GetListByKey(master.DisplayRarity.ToString());
        // Returns null when the table has no row for that level.
        return itemExps.FirstOrDefault(item => item.Level == level);
    }

    /// <summary>
    /// 現在のExpの割合で返却する.
    /// </summary>
    /// <returns>現在のExp割合.</returns>
    public static float GetCurrentExpRatio(this ItemInfo info)
    {
        // The bar ratio is Exp / NextExp, clamped to 0..1; Exp 30 against 120 needed gives 0.25,
        // and a positive Exp against 0 needed gives infinity, which clamps to 1.
        float percent = (float)info.Exp / (float)info.GetNeedNextLevelExp();
        return percent > 1 ? 1 : percent < 0 ? 0 : percent;
    }

    /// <summary>
    /// サブ装備の場合の補正比率を取得する.
    /// </summary>
    /// <returns>サブ装備の場合の補正比率.</returns>
    public static float GetSubEquipRatio(this ItemInfo info)
    {
        if (info == null) { return 0; }
        // The config value is per-mille, so 750 becomes 0.75. A rarity missing from
        // SubEquipRatioKey throws at the lookup.
        return (float)((float)G.configParamHolder.Param<uint>(SubEquipRatioKey[info.Master.rarity], 1) / 1000);
    }

    /// <summary>
    /// 次のレベルアップに必要な経験値量を取得する.
    /// </summary>
    /// <returns>次のレベルアップに必要な経験値量.</returns>
    public static uint GetNeedNextLevelExp(this ItemInfo info)
    {
        ItemExpData expdata = info.GetCurrentLevelExpData();
        // No exp row for the current level gives 0.
        if (expdata == null) { return 0; }
        return expdata.NextExp;
    }

    /// <summary>
    /// 指定したレベルのアイテムステータスを算出して返却する.
    /// </summary>
    /// <param name="level">算出対象のレベル.</param>
    /// <returns>ステータス.</returns>
    public static ItemBattleStatus LevelStatus(this ItemInfo info, byte level)
    {
        Item masterItem = new Item(info.MasterItemId);
        ItemParameterData parameterData = G.ItemParameterDataHolder.GetItemParameterData(level, masterItem.parameter_up_id);
        // With no growth row for this level and parameter_up_id, the master's default status is
        // used without growth.
        if (parameterData == null)
        {
            return ItemExtensions.GetDefaultItemStatus(masterItem);
        }
        // HP through the elemental stats are grown by the level's ratios, while the eight ailment
        // values are copied from the master unchanged.
        return new ItemBattleStatus(
            CalcGrewParameter(masterItem.hp, parameterData.HpGrowRatio),
            CalcGrewParameter(masterItem.atk, parameterData.AtkGrowRatio),
            CalcGrewParameter(masterItem.def, parameterData.DefGrowRatio),
            (ushort)CalcGrewParameter(masterItem.accuracy, parameterData.AccuraciGrowRatio),
            (ushort)CalcGrewParameter(masterItem.evasion, parameterData.EvasionGrowRatio),
            (ushort)CalcGrewParameter(masterItem.critical, parameterData.CriticalGrowRatio),
            (ushort)CalcGrewParameter(masterItem.technique, parameterData.TechniqueGrowRatio),
            (ushort)CalcGrewParameter(masterItem.fire, parameterData.ElementalFireGrowRatio),
            (ushort)CalcGrewParameter(masterItem.water, parameterData.ElementalWaterGrowRatio),
            (ushort)CalcGrewParameter(masterItem.tree, parameterData.ElementalTreeGrowRatio),
            (ushort)CalcGrewParameter(masterItem.light, parameterData.ElementalLightGrowRatio),
            (ushort)CalcGrewParameter(masterItem.dark, parameterData.ElementalDarknessGrowRatio),
            (ushort)masterItem.bleed,
            (ushort)masterItem.poison,
            (ushort)masterItem.sleep,
            (ushort)masterItem.stun,
            (ushort)masterItem.vaporize,
            (ushort)masterItem.status_down,
            (ushort)masterItem.element_down,
            (ushort)masterItem.block_heal);
    }

    /// <summary>
    /// 成長値を算出する.
    /// </summary>
    /// <param name="baseValue">成長前のステータス.</param>
    /// <param name="growRatio">成長補正値.</param>
    /// <returns>算出されたステータス値.</returns>
    public static uint CalcGrewParameter(double baseValue, double growRatio)
    {
        // growRatio is in units of 1/10000: a base of 200 with a ratio of 2500 gives 200 + 200 ×
        // 0.25 = 250, floored.
        return LANRIVEX.Utils.Math.Floor(baseValue + (baseValue * growRatio * 0.0001));
    }

    /// <summary>
    /// 現在進化のフェーズで必要な進化消費素材情報を返す.
    /// </summary>
    /// <returns>List<EvolveItemData></returns>
    public static List<EvolveItemData> GetRequiredEvolveItem(this ItemInfo current)
    {
        Item master = new Item(current.MasterItemId);
        uint evolvePatternId = 0;

        // Evolution 0, 1 and 2 choose evolve pattern 1, 2 and 3; any higher Evolution keeps 0.
        if (current.Evolution == 0)
        {
            evolvePatternId = master.evolve_pattern_id_1;
        }
        else if (current.Evolution == 1)
        {
            evolvePatternId = master.evolve_pattern_id_2;
        }
        else if (current.Evolution == 2)                                // 覚醒進化必要アイテムリストはとりあえず作っておく
        {
            evolvePatternId = master.evolve_pattern_id_3;
        }

        // An id of 0, whether from a higher Evolution or from an unset pattern, means no required
        // items, and null is returned.
        if (evolvePatternId == 0) { return null; }
        EvolvePatternData evloveInfo = new EvolvePatternData(evolvePatternId);

        return evloveInfo.RequiredItems;
    }

    /// <summary>
    /// マスタークラスを取得する.
    /// </summary>
    /// <returns></returns>
    public static Item GetItemMaster(this ItemInfo current)
    {
        return current.Master;
    }

    /// <summary>
    /// Characterに装備中かどうか.
    /// </summary>
    /// <returns>装備中であればtrue.</returns>
    public static bool IsEquiped(this ItemInfo current)
    {
        // Id 0 never counts as equipped.
        if(current.Id == 0) { return false; }
        IEnumerable<List<ulong>> ie = G.charactersEquipmentInfo.Select((character) => character.Equipment.ItemIds );
        bool result =  ie.Where((equip) => equip.Any((item) => item == current.Id)).Any();
        // An item counts as equipped when it is in any character's equipment ids, in any
        // character's appearance main ids, or in the equipment set list.
        return result || IsAppearanceEquiped(current) || IsSetEquipment(current);
    }

    /// <summary>
    /// メイン装備かどうか.
    /// </summary>
    /// <returns>装備中であればtrue.</returns>
    public static bool IsMainEquiped(this ItemInfo current)
    {
        if (current.Id == 0) { return false; }
        // Checks only each character's MainEquipment list, not appearance or sets.
        IEnumerable<List<ulong>> ie = G.charactersEquipmentInfo.Select((character) => character.MainEquipment);
        bool result = ie.Where((equip) => equip.Any((item) => item == current.Id)).Any();
        return result;
    }

#region サブ装備
    /// <summary>
    /// サブ装備中かどうか.
    /// </summary>
    public static bool IsSubEquiped(this ItemInfo current)
    {
        IEnumerable<List<ulong>> ie = G.charactersEquipmentInfo.Select((character) => character.SubEquipments);
        // With no characters there are no lists to search, so the result is false.
        if(ie.Count() == 0) { return false; }
        bool result = ie.Where((equip) => equip.Any((item) => item == current.Id)).Any();
        return result;
    }
#endregion

    /// <summary>
    /// 外装装備中かどうか.
    /// </summary>
    public static bool IsAppearanceEquiped(this ItemInfo current)
    {
        // Matches only against the main ids of each character's appearance equipment.
        IEnumerable<List<ulong>> ie = G.charactersEquipmentInfo.Select((character) => character.LookingEquipment.MainItemIds);
        bool result = ie.Where((equip) => equip.Any((item) => item == current.Id)).Any();
        return result;
    }

    /// <summary>
    /// セット装備かどうか.
    /// </summary>
    /// <returns>セット装備であればtrue.</returns>
    public static bool IsSetEquipment(this ItemInfo current)
    {
        // Looks at the global equipment-set id list, not at per-character equipment.
        return G.charactersEquipmentSetItemIds.Exists(id => id == current.Id);
    }

    /// <summary>
    /// 進化/スキルレベルアップの素材アイテムにおすすめできるかどうか.
    /// </summary>
    public static bool IsRecommendedMaterial(this ItemInfo current, ItemInfo material)
    {
        if (material == null) { return false; }
        var itemMaster = material.GetItemMaster();
        // A recommended material is a different item at level 1, with display rarity HN or lower
        // or an enhance material, not a skill or sale-only material, at skill level 1, unequipped,
        // with every jewel id 0, and not guarded.
        return current.Id != material.Id && material.Level == 1 && (itemMaster.DisplayRarity <= Constants.ITEM_RARITY_HN || itemMaster.IsEnhanceMaterial) && !itemMaster.IsSkillMaterial && !itemMaster.IsSaleOnlyMaterial && material.Skill1Lv == 1 && !material.IsEquiped() && !material.JewelIds.Any(jewel => jewel != 0) && !material.IsItemGuarded;
    }

    /// <summary>
    /// 指定の素材に使用できるかどうか.
    /// </summary>
    public static bool IsSelectableEnhanceMaterial(this ItemInfo current)
    {
        // Looser than IsRecommendedMaterial: only equip state and the guard flag are checked, with
        // no rarity, level or jewel rules.
        return !current.IsEquiped()
            && !current.IsItemGuarded;
    }

    public static int GetRecommendedMaterialPriority(this ItemInfo current, ItemInfo material)
    {
        // 99 is left only when no branch matches and the display rarity is not one of N through LL
        // in the fallback.
        int priority = 99;

        // 優先度を決定するのに必要な判断材料
        var isOver = material.Master.DisplayRarity < Constants.ITEM_RARITY_SR;
        // isOver means below SR and isOverLL means below LL. The Equip flags require a material
        // that is not an enhance material, and the Enhance flags require an enhance material.
        var isOverLL = material.Master.DisplayRarity < Constants.ITEM_RARITY_LL;
        var isSameClassCode = current.Master.GetClassCode() == material.Master.GetClassCode();
        var isSameWeaponType = current.Master.FakeItemType == material.Master.FakeItemType;
        var isSameWeaponTypeEquip = isSameWeaponType && isOver && !material.Master.IsEnhanceMaterial;
        var isSameWeaponTypeEnhance = isSameWeaponType && isOverLL && material.Master.IsEnhanceMaterial;
        var isSameClassEquip = isSameClassCode && isOver && !material.Master.IsEnhanceMaterial;
        var isSameClassEnhance = isSameClassCode && isOverLL && material.Master.IsEnhanceMaterial;
        var isN = material.Master.DisplayRarity == Constants.ITEM_RARITY_N;
        var isHN = material.Master.DisplayRarity == Constants.ITEM_RARITY_HN;
        var isR = material.Master.DisplayRarity == Constants.ITEM_RARITY_R;
        var isSR = material.Master.DisplayRarity == Constants.ITEM_RARITY_SR;
        var isL = material.Master.DisplayRarity == Constants.ITEM_RARITY_L;

        // The branches are tested in order and the first match wins, so an N enhance material of
        // the same weapon type gets 1 even if it also shares the class, which alone would give 2.
        if (isSameWeaponTypeEnhance && isN)
        {
            // 優先度1.同じ武器種，LL未満の強化素材，N
            priority = 1;
        }
        else if (isSameClassEnhance && isN)
        {
            // 優先度2.同じ型，LL未満の強化素材，N
            priority = 2;
        }
        else if (isSameWeaponTypeEnhance && isHN)
        {
            // 優先度3.同じ武器種，LL未満の強化素材，HN
            priority = 3;
        }
        else if (isSameClassEnhance && isHN)
        {
            // 優先度4.同じ型，LL未満の強化素材，HN
            priority = 4;
        }
        else if (isSameWeaponTypeEquip && isN)
        {
            // 優先度5.同じ武器種，SR未満の装備品，N
            priority = 5;
        }
        else if (isSameClassEquip && isN)
        {
            // 優先度6.同じ型，SR未満の装備品，N
            priority = 6;
        }
        else if (isSameWeaponTypeEquip && isHN)
        {
            // 優先度7.同じ武器種，SR未満の装備品，HN
            priority = 7;
        }
        else if (isSameClassEquip && isHN)
        {
            // 優先度8.同じ型，SR未満の装備品，HN
            priority = 8;
        }
        else if (isSameWeaponTypeEnhance && isR)
        {
            // 優先度9.同じ武器種，LL未満の強化素材，R
            priority = 9;
        }
        else if (isSameClassEnhance && isL)
        {
            // 優先度10.同じ型，LL未満の強化素材，L
            priority = 10;
        }
        else if (isSameClassEnhance && isSR)
        {
            // 優先度11.同じ型，LL未満の強化素材，SR
            priority = 11;
        }
        else if (isSameClassEnhance && isR)
        {
            // 優先度12.同じ型，LL未満の強化素材，R
            priority = 12;
        }
        else if (isSameClassEnhance && isHN)
        {
            // 優先度13.同じ型，LL未満の強化素材，HN
            priority = 13;
        }
        else if (isSameClassEnhance && isN)
        {
            // 優先度14.同じ型，LL未満の強化素材，N
            priority = 14;
        }
        else
        {
            // それ以外は武器種や型に関わらず，レアリティ順の優先度を使用する
            byte[] priorityParam = { Constants.ITEM_RARITY_N,
                        Constants.ITEM_RARITY_HN,
                        Constants.ITEM_RARITY_R,
                        Constants.ITEM_RARITY_SR,
                        Constants.ITEM_RARITY_L,
                        Constants.ITEM_RARITY_LL
            };
            // In the fallback the priority follows the display rarity's position: N gives 13, HN
            // 14, R 15, SR 16, L 17 and LL 18.
            for (int i = 0; i < priorityParam.Length; i++)
            {
                if (priorityParam[i] == material.Master.DisplayRarity)
                {
                    priority = 13 + i;
                    break;
                }
            }
        }
        return priority;
    }

    /// <summary>
    /// 進化Rarityを取得する.
    /// </summary>
    /// <returns>Rarity.</returns>
    public static byte EvolveRarity(this ItemInfo current)
    {
        // Display rarity serves as the evolve rarity, which is the key used by GetProbabilityList
        // and GetEnhancedSkillLevelUpProbabilityWeight.
        return current.GetItemMaster().DisplayRarity;
    }

    /// <summary>
    /// 指定ソケットのジュエル情報を取得する.
    /// </summary>
    /// <param name="jewelSocket">ソケットID.</param>
    public static JewelInfo GetJewelInfoBySocket(this ItemInfo current, byte jewelSocket)
    {
        // Sockets are numbered from 1, so socket 1 reads index 0; jewelSocket must be at least 1.
        int index = jewelSocket - 1;
        // A socket past the end of JewelIds, like a stored id of 0, gives null.
        ulong id = current.JewelIds.Count <= index ? 0 : current.JewelIds.ToArray()[index];

        if (id == 0) { return null; }

        return G.JewelInventory.Inventory.GetItemInfoById(id);
    }

    /// <summary>
    /// 所持しているジュエルの情報を返却する.
    /// </summary>
    public static List<JewelInfo> GetJewelInfoAll(this ItemInfo current)
    {
        // Owned jewels come first in JewelIds order, followed by jewels generated for each master
        // jewel id; entries can be null, which the status methods filter out.
        List<JewelInfo> jewels = current.JewelIds.Select(id => G.JewelInventory.Inventory.GetItemInfoById(id)).ToList();
        foreach (var masterJewelId in current.MasterJewelIds)
        {
            JewelInfo jewel = G.JewelInventory.Util.GetRamdomJewelInfo(masterJewelId);
            jewels.Add(jewel);
        }
        return jewels;
    }

    /// <summary>
    /// 該当アイテムに発生する可能性のあるコンボ効果情報リストを返却する.
    /// </summary>
    /// <returns>コンボ効果情報リスト.</returns>
    public static List<JewelComboEffectInfo> GetComboEffectInfoList(this ItemInfo info)
    {
        List<JewelInfo> jewels = info.GetJewelInfoAll();
        // Unlike the status methods, this passes the list to GetComboEffects without dropping null
        // entries.
        return G.JewelInventory.Util.GetComboEffects(jewels);
    }

    public static int SellPrice(this ItemInfo current)
    {
        return G.ItemUtils.GetItemSellPrice(current);
    }

    public static uint GetParam(this ItemInfo current, Item.eStatus type)
    {
        // Reads from the main (non-sub) current-level status.
        ItemBattleStatus status = current.CurrentLevelStatus();
        return status.GetStatus(type);
    }

    /// <summary>
    /// 進化/スキルレベルアップの際に素材アイテムで発動する素材効果の発動優先順位を決める値を返します。
    /// </summary>
    public static int GetEnhancedSkillLevelUpProbabilityWeight(this ItemInfo baseItem, List<ItemInfo> materials)
    {
        // An empty list returns 0 before the probability table is read.
        if (materials.Count == 0) { return 0; }
        var probabilityDatas = baseItem.GetProbabilityList();
        var baseMaster = baseItem.Master;
        var result = 0;
        foreach (var material in materials)
        {
            if (material == null) { continue; }

            // Materials whose evolve rarity has no row among the base item's probability rows add
            // nothing.
            if (!probabilityDatas.Exists(tmp => tmp.PremiseMaterialItemRarity == material.EvolveRarity())) { continue; }
            var rarityDataWeight = probabilityDatas.First(probability => probability.PremiseMaterialItemRarity == material.EvolveRarity()).SkillLevelUpWeight;
            var master = material.Master;
            var sameWeight = 0;
            // The same item doubles the rarity weight and a skill-level-up material keeps it as
            // is; any other material multiplies by 0 and adds nothing.
            if (baseMaster.IsSameItem(master))
            {
                // 同一カードはレア度の補正に2倍のボーナスをつける
                var sameItemBonus = 2;
                sameWeight = sameItemBonus;
            }
            else if (material.Master.item_type == Constants.ITEM_MAIN_CATEGORY_SKILL_LEVEL_UP_MATERIAL)
            {
                // スキルレベルアップ素材はレア度の補正をそのまま使う
                var skilLevelItemBonus = 1;
                sameWeight = skilLevelItemBonus;
            }

            result += rarityDataWeight * sameWeight;

            // Max値は10000(万分率系)
            if (result > 10000) { result = 10000; }
        }
        return result;
    }

    public static bool IsSkillLevelupItem(this ItemInfo baseItem, ItemInfo materialItem, List<SkillLevelUpProbability> probabilityList = null)
    {
        if (materialItem == null) { return false; }
        // True in the same two cases that give a nonzero weight in
        // GetEnhancedSkillLevelUpProbabilityWeight.
        return baseItem.Master.IsSameItem(materialItem.Master) || materialItem.Master.item_type == Constants.ITEM_MAIN_CATEGORY_SKILL_LEVEL_UP_MATERIAL;
    }

    public static List<SkillLevelUpProbability> GetProbabilityList(this ItemInfo baseItem)
    {
        // Picks the base's evolve-rarity rows whose premise skill level equals the base's current
        // Skill1Lv.
        return G.skillLevelupProbabilityDataHolder[baseItem.EvolveRarity()].Where(item => item.PremiseBaseItemSkillLevel == baseItem.Skill1Lv).ToList();
    }

    public static string GetDisplaySkillLevelText(this ItemInfo current)
    {
        var skillLevelMessage = G.stringsParamHolder.Param<string>(105564u, 1);
        // Skill1Lv 1 or lower shows no text; otherwise the level shown is Skill1Lv − 1, so 4 is
        // displayed as 3.
        return current.Skill1Lv <= 1 ? string.Empty : string.Format(skillLevelMessage, current.Skill1Lv - 1);
    }

    /// <summary>
    /// アイテムのキャラクター装備位置を取得する
    /// </summary>
    /// <param name="current"></param>
    /// <returns></returns>
    public static CharacterInfoForEquipment.eEQUIPMENT? GetEquipmentPosition(this ItemInfo current)
    {
        // Id 0 is treated as not placed anywhere.
        if( current.Id == 0){ return null; }
        foreach(var character in G.charactersEquipmentInfo)
        {
            foreach(var equip in character.Equipment.Items)
            {
                foreach (var item_set in equip.Value)
                {
                    if(item_set.Value == current.Id)
                    {
                        if (equip.Key == LANRIVEX.Utils.Equipment.eEQUIPMENT_REGION.WEBPON)
                        {
                            // Weapon slot keys start at 1, so key 1 maps to WEBPON_1 and key 2 to
                            // the next enum value.
                            return (CharacterInfoForEquipment.eEQUIPMENT)((int)CharacterInfoForEquipment.eEQUIPMENT.WEBPON_1 + (item_set.Key - 1));
                        }
                        else if (equip.Key == LANRIVEX.Utils.Equipment.eEQUIPMENT_REGION.HEAD)
                        {
                            return CharacterInfoForEquipment.eEQUIPMENT.HEAD;
                        }
                        else if (equip.Key == LANRIVEX.Utils.Equipment.eEQUIPMENT_REGION.BODY)
                        {
                            return CharacterInfoForEquipment.eEQUIPMENT.BODY;
                        }
                        else if (equip.Key == LANRIVEX.Utils.Equipment.eEQUIPMENT_REGION.ACCESSORY)
                        {
                            return CharacterInfoForEquipment.eEQUIPMENT.ACCESSORY;
                        }
                        else if (equip.Key == LANRIVEX.Utils.Equipment.eEQUIPMENT_REGION.ASSIST)
                        {
                            // The ASSIST region is reported as ARTS; a match in any other region
                            // keeps the search going.
                            return CharacterInfoForEquipment.eEQUIPMENT.ARTS;
                        }
                    }
                }
            }
        }
        // null when no character's equipment holds this Id.
        return null;
    }

    /// <summary>
    /// 装備アイテムの状態
    /// </summary>
    public enum ItemStatusType
    {
        None = 0,   // 装備無し
        MainEquiped,// メイン装備中(装備画面内の装備リスト)
        SubEquiped, // サブ装備中(REBORN装備)
        Locked, 
    }

    /// <summary>
    /// Holds the master id groups per equipment category for one class, filled from the static
    /// equipItemIds table.
    /// </summary>
    private class EquipItemIds
    {
        public List<byte> weapon;
        public List<byte> body;
        public List<byte> head;
        public List<byte> accessory;

        /// <summary>
        /// Each array is copied into a new List, so the lists do not share storage with the arrays
        /// passed in.
        /// </summary>
        public EquipItemIds(byte[] weapon, byte[] body, byte[] head, byte[] accessory)
        {
            this.weapon = weapon.ToList();
            this.body = body.ToList();
            this.head = head.ToList();
            this.accessory = accessory.ToList();
        }
    }
}
