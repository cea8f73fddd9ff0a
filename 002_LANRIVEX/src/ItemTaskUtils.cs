/*
 * Computes item enhancement values: a gold price from the base item's current level cost times the
 * material count, lowered while a gold-discount enhancement campaign is active, and an experience
 * value read from configuration by the base item's rarity.
 */
using UnityEngine;
using System.Collections.Generic;


public class ItemTaskUtils
{
    /// <summary>
    /// Maps rarities 1 to 14 to configuration parameter ids; any other rarity throws
    /// KeyNotFoundException in CalcEnhanceExperience.
    /// </summary>
    static Dictionary<byte, uint> m_ItemEnhanceExperienceRarityKey = new Dictionary<byte, uint>
    {
        {1, 61602 },
        {2, 61603 },
        {3, 61604 },
        {4, 61605 },
        {5, 61606 },
        {6, 61607 },
        {7, 61608 },
        {8, 61609 },
        {9, 61610 },
        {10, 61611 },
        {11, 61612 },
        {12, 61613 },
        {13, 61614 },
        {14, 61615 },
    };

    public static uint CalcItemEnhancePrice(ItemInfo baseItem, uint materialItemNum)
    {
        uint calcNum = ItemInfoExtentions.GetCurrentLevelExpData(baseItem).Cost;
        uint calcRes = calcNum * (uint)materialItemNum;
        CampaignInfo campaignInfo = G.CampaignModel.GetCampaignInfoByCategoryAndType(CampaignModel.eCampaignCategory.ItemEnhance, 
		                                                                             Constants.CAMPAIGN_ITEM_ENHANCING_CONSUMPTION_GOLD_DISCOUNT);
        if (campaignInfo != null)
        {
            // Example: cost 100 with 3 materials gives 300; with an effect power of 0.2 this
            // becomes CeilToInt(300 - 60) = 240, so fractions round up in the player's disfavor.
            calcRes = (uint)(Mathf.CeilToInt(calcRes - calcRes * campaignInfo.GetEffectPower()));
        }
        return calcRes <= 0 ? 0 : calcRes;

    }

    public static uint CalcEnhanceExperience(ItemInfo baseItem, byte materialCount)
    {
        LANRIVEX.Tables.Item item = new LANRIVEX.Tables.Item(baseItem.MasterItemId);

        uint ParaId = m_ItemEnhanceExperienceRarityKey[item.rarity];

        return G.configParamHolder.Param<uint>(ParaId, 1);
    }
}
