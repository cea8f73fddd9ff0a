/*
 * Decides which warnings an enhancement needs and picks recommended materials.
 * ContainsImportantToMaterial combines the same checks that GetEnhanceLabelWarning turns into text
 * lines; the task uses the first to decide whether to show a dialog and the second for its text.
 * ChoiceRecommendedMaterials ranks candidate items and adds them until the cap is reached or a
 * simulated enhancement hits max level.
 */
using System.Collections.Generic;
using System.Linq;
using LANRIVEX.Tables;
using UnityEngine;

public class ItemEnhanceTaskModel
{
    /// <summary>
    /// The checks short-circuit in order, so later ones are skipped once one is true; each check
    /// enumerates materials anew.
    /// </summary>
    public bool ContainsImportantToMaterial(ItemInfo baseItem, IEnumerable<ItemInfo> materials)
    {
        // masterList is lazy and maps each material to its master record for the skill checks.
        var masterList = materials.Select(item => item.Master);

        return
            ContaintsRarerityThanRInMaterials(materials)                                  ||
            ContaintsLevelThanOneInMaterials(materials)                                   ||
            ContaintsEquipJewelInMaterials(materials)                                     ||
            CanNotPowerupCurrentItem(baseItem)                                            ||
            CanNotPowerupCurrentItemButCanLevelUpSkill(baseItem, masterList)              ||
            CanNotLevelUpSkill(baseItem, masterList)                                      ||
            CanLevelupSkillOnlyButCanNotLevelUpSkillThisMaterials(baseItem, masterList);
    }

    public string GetEnhanceLabelWarning(ItemInfo baseItem, IEnumerable<ItemInfo> materials)
    {
        var masterList = materials.Select(item => item.Master);
        // Each true check appends its own localized line plus a newline, and the start prompt is
        // always appended last.
        var text       = string.Empty;

        if (ContaintsRarerityThanRInMaterials(materials))
        {
            text += G.stringsParamHolder.Param<string>(WordID_ETI.WARNING_ENHANCE_MATERIAL_RARITY_R, 1) + "\n";
        }

        if (ContaintsLevelThanOneInMaterials(materials))
        {
            text += G.stringsParamHolder.Param<string>(WordID_ETI.WARNING_ENHANCE_MATERIAL_LEVEL_UP, 1) + "\n";
        }

        if (ContaintsEquipJewelInMaterials(materials))
        {
            text += G.stringsParamHolder.Param<string>(WordID_ETI.WARNING_ENHANCE_MATERIAL_JEWEL, 1) + "\n";
        }

        if (CanNotPowerupCurrentItem(baseItem))
        {
            text += G.stringsParamHolder.Param<string>(WordID_ETI.WARNING_ENHANCE_MATERIAL_ALL_MAX, 1) + "\n";
        }

        if (CanNotPowerupCurrentItemButCanLevelUpSkill(baseItem, masterList))
        {
            text += G.stringsParamHolder.Param<string>(WordID_ETI.WARNING_ENHANCE_MATERIAL_CAN_SKILL_LVUP, 1) + "\n";
        }

        if (CanNotLevelUpSkill(baseItem, masterList))
        {
            text += G.stringsParamHolder.Param<string>(WordID_ETI.WARNING_ENHANCE_MATERIAL_SKILL, 1) + "\n";
        }

        if (CanLevelupSkillOnlyButCanNotLevelUpSkillThisMaterials(baseItem, masterList) && !CanNotLevelUpSkill(baseItem, masterList))
        {
            text += G.stringsParamHolder.Param<string>(WordID_ETI.WARNING_ENHANCE_MATERIAL_OVER_SKILL_LEVELMAX, 1) + "\n";
        }

        text += G.stringsParamHolder.Param<string>(WordID_ETI.WARNING_START_ENHANCE, 1) + "\n";

        return text;
    }

    // 素材にレア度Ｒ以上が含まれているかどうか
    public bool ContaintsRarerityThanRInMaterials(IEnumerable<ItemInfo> materials)
    {
        // DisplayRarity at or above ITEM_RARITY_R counts, so an R material itself triggers the
        // warning.
        return materials.Any(item => item.Master.DisplayRarity >= Constants.ITEM_RARITY_R);
    }

    public bool ContaintsLevelThanOneInMaterials(IEnumerable<ItemInfo> materials)
    {
        // A material at level 2 or higher triggers this; level 1 does not.
        return materials.Any(item => item.Level > 1);
    }

    public bool ContaintsEquipJewelInMaterials(IEnumerable<ItemInfo> materials)
    {
        // A jewel id of 0 is not counted, so only materials with a non-zero id in JewelIds match.
        return materials.Any(item => item.JewelIds.Any(jewel => jewel != 0));
    }

    public bool CanNotPowerupCurrentItem(ItemInfo baseItem)
    {
        return baseItem.IsLevelMax();
    }

    public bool CanNotPowerupCurrentItemButCanLevelUpSkill(ItemInfo baseItem, IEnumerable<Item> materials )
    {
        bool isContainsSkillItem                            = materials.Any(item => item.subCategory == (int) ItemCategory.SubCategory.SKILL);
        bool isContainsCanNotSkillLevelMaximizationMaterial = materials.Any(item => item.item_id       == baseItem.Master.item_id);

        // True when the base is at max level, its first skill is not, and some material is a skill
        // sub-category item or shares the base's item_id.
        return baseItem.IsLevelMax() && baseItem.IsLevelMaxSkill1() == false && (isContainsSkillItem || isContainsCanNotSkillLevelMaximizationMaterial);
    }

    public bool CanNotLevelUpSkill(ItemInfo baseItem, IEnumerable<Item> materials)
    {
        var baseItemMaster         = baseItem.Master;
        bool isContaintsCanNotSkillLevelMaximizationMaterial = materials.Any(item => baseItemMaster.CanLevelUpSkillMaterial(item));

        return baseItem.IsLevelMaxSkill1() && isContaintsCanNotSkillLevelMaximizationMaterial;
    }

    public bool CanLevelupSkillOnlyButCanNotLevelUpSkillThisMaterials(ItemInfo baseItem, IEnumerable<Item> materials)
    {
        bool isContaintsSkillLevelMaximizationMaterial = materials.Any(item => baseItem.Master.CanLevelUpSkillMaterial(item));

        return baseItem.IsLevelMaxSkill1() && isContaintsSkillLevelMaximizationMaterial;
    }

    //===================================================================
    /**
	 * @brief	素材アイテムのおすすめ選択
	 * 優先度は　スキル素材レベルアップ　→　レア度順　→　取得した日付順　
	 */
    public List<ulong> ChoiceRecommendedMaterials(ulong baseItemId, List<ItemInfo> materials)
    {
        var selectMaterialIds = new List<ulong>();

        var baseItem          = G.ItemInventory.Inventory.GetItemInfoById(baseItemId);
        // Each OrderBy re-sorts the whole sequence, so the stable sort by priority on the next
        // line decides first, with rarity and then CreatedAt breaking ties.
        var greatestPriority  = materials.Where(item => baseItem.IsRecommendedMaterial(item))
                                         .OrderBy(item => item.Master.DisplayRarity)
                                         .ThenBy(item => item.CreatedAt);

        // The lowest GetRecommendedMaterialPriority value comes first; ties keep the earlier
        // order, so a rarity 1 candidate stays ahead of a rarity 3 one with equal priority.
        List<ItemInfo> threshold25 = greatestPriority.OrderBy(item => baseItem.GetRecommendedMaterialPriority(item)).ToList();

        // The loop runs at most ENHANCEMENT_MATERIAL_AMOUNT_MAXIMUM times, and fewer when there
        // are fewer candidates.
        for (int i = 0, to = Mathf.Min((int)Constants.ENHANCEMENT_MATERIAL_AMOUNT_MAXIMUM, threshold25.Count); i < to; ++i)
        {
            selectMaterialIds.Add(threshold25[i].Id);

            // Simulates the enhancement with every id picked so far; the material that reaches max
            // level is kept and then selection stops.
            var setUpModel = baseItem.CalcEnhancedItemInfo(selectMaterialIds);

            // 素材をオートに選んで、レベル１００になったら、それ以上はとらない
            if (setUpModel.IsLevelMax())
            {
                break;
            }
        }

        // The list is empty when no candidate passes IsRecommendedMaterial.
        return selectMaterialIds;
    }
}
