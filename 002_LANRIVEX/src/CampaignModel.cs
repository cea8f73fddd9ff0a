/*
 * Keeps the campaigns fetched from the server and answers which of them apply now.
 * InitializeCampaignTable must run first, because the category lookups read campaignIdGroup
 * without a null check. That dictionary maps each category to its campaign type ids.
 * UpdateCampaignList replaces campaignInfoList with the server response. The lookups then filter
 * that list by type and by CampaignInfo.IsActiveToday, so results change with the game clock even
 * without a new request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LANRIVEX.Api;

public class CampaignModel
{
    public enum eCampaignCategory
    {
        Gem,
        ItemEnhance,
        ItemEvolve,
        Quest
    }


    /// <summary>
    /// The list starts empty, so any lookup before the first successful update finds nothing.
    /// </summary>
    List<CampaignInfo> campaignInfoList = new List<CampaignInfo>();

    Dictionary<eCampaignCategory, List<Byte>> campaignIdGroup;

    public CampaignModel() { }

    public void InitializeCampaignTable()
    {
        // A new dictionary is built on each call, so calling again does not fail on Add with
        // duplicate keys.
        campaignIdGroup = new Dictionary<eCampaignCategory, List<Byte>>();

        campaignIdGroup.Add(eCampaignCategory.Gem,
            new List<Byte>()
            {
                Constants.CAMPAIGN_GEM_ENHANCEMENT_RATE_UP,
                Constants.CAMPAIGN_JEWEL_ENHANCING_CONSUMPTION_GOLD_DISCOUNT
            });

        campaignIdGroup.Add(eCampaignCategory.ItemEnhance,
            new List<Byte>()
            {
                Constants.CAMPAIGN_ITEM_ENHANCEMENT_EXP_UP,
                Constants.CAMPAIGN_ITEM_ENHANCING_CONSUMPTION_GOLD_DISCOUNT
            });

        campaignIdGroup.Add(eCampaignCategory.ItemEvolve,
            new List<Byte>()
            {
                Constants.CAMPAIGN_ITEM_EVOLVING_CONSUMPTION_GOLD_DISCOUNT
            });

        campaignIdGroup.Add(eCampaignCategory.Quest,
            new List<Byte>()
            {
                Constants.CAMPAIGN_GAIN_EXP_UP,
                Constants.CAMPAIGN_GAIN_GOLD_UP,
                Constants.CAMPAIGN_REGION_BREAK_REWARD_QUANTITY_UP,
                Constants.CAMPAIGN_STAMINA_COST_DISCOUNT
            });
    }

    public void UpdateCampaignList(Action<List<CampaignInfo>> onComplete)
    {
		UnityEngine.Debug.LogWarning("-----UpdateCampaignList")
;
        ApiCampaignList campaignListApi = new ApiCampaignList();
        // On success the whole list is replaced and onComplete receives it. On error the old list
        // stays and onComplete is not called; GOTO_TITLE sends the player to the title screen, and
        // other actions do nothing here.
        campaignListApi.Initialize((LANRIVEX.Tables.ApiErrorConfig.eSCREENID)ConstSCREENID.NET_IGNORE, (ApiBase apiBase) => {
            var campaignList = (ApiCampaignList)apiBase;
            campaignInfoList = campaignList.ApiResponse.Value.Campaigns.Select(item => new CampaignInfo(item)).ToList();

            TriLogger.LogD("-----UpdateCampaignList Complete: " + campaignList.ApiResponse.Value.Campaigns.Count);
            if (onComplete != null)
            {
                onComplete(this.campaignInfoList);
            }
        }, delegate (ApiBase data, LANRIVEX.Tables.ApiErrorConfig.eACTION selecedAction) {
            TriLogger.LogD("-----UpdateCampaignList Error: " + selecedAction);

            switch (selecedAction)
            {
                case LANRIVEX.Tables.ApiErrorConfig.eACTION.GOTO_TITLE:
                    LoadTaskManager.GotoTitle();
                    return;
                default:
                    break;
            }
        });

        // The request starts here, and the callbacks above run later with its response.
        WebRequestManager.WebRequest(campaignListApi);
    }

    

    public CampaignInfo GetCampaignInfoByCategory(eCampaignCategory category)
    {
        if(!campaignIdGroup.ContainsKey(category))
        {
            return null;
        }

        var camaignGroup = campaignIdGroup[category];

        // For a non-empty group the Any reduces to IsActiveToday, so this keeps the campaigns
        // active today. The type check comes in the next step. The query is lazy, so both filters
        // run inside FirstOrDefault.
        var list = campaignInfoList.Where(item => camaignGroup.Any(type => item.IsActiveToday()));

        // The result is the first active campaign, in list order, whose type is in the group, or
        // null if there is none.
        return list.FirstOrDefault(item => camaignGroup.Any(type => item.Type == type));
    }

    public CampaignInfo GetCampaignInfoByCategoryAndType(eCampaignCategory category, int type)
    {
        // Takes the first campaign of that type that is active today; category is not used.
        var result = campaignInfoList.FirstOrDefault(item => item.Type == type && item.IsActiveToday());
        if(result != null && result.IsActiveToday())
        {
            return result;
        }

        return null;
    }


    /// <summary>
    /// Returns at most one campaign per type, in the group's order: for each type, the first
    /// campaign of that type that is active today. An unknown category gives an empty list, not
    /// null.
    /// </summary>
    public List<CampaignInfo> GetCampaignInfosByCategory(eCampaignCategory category)
    {
        if(!campaignIdGroup.ContainsKey(category))
        {
            return new List<CampaignInfo>();
        }
        
        var camaignGroup = campaignIdGroup[category];
        
        List<CampaignInfo> list = new List<CampaignInfo>();

        for(int i = 0; i < camaignGroup.Count; i++)
        {
            var data = campaignInfoList.FirstOrDefault(item => item.Type == camaignGroup[i] && item.IsActiveToday());
            if(data != null)
            {
                list.Add(data);
            }
        }
        
        return list;
    }

    public bool IsCampaignInfoByCategory(eCampaignCategory category)
    {
        return GetCampaignInfosByCategory(category).Count != 0;
    }

    public string GetCampaignText(eCampaignCategory category)
    {
        var info = G.CampaignModel.GetCampaignInfoByCategory(category);

        if(info == null)
        {
            return string.Empty;
        }

        return info.GetCampaignText();
    }

    public CampaignInfo GetStaminaDiscountCampaignInfo(byte areaId)
    {
        var list = GetCampaignInfosByCategory(eCampaignCategory.Quest);

        if(list == null || list.Count == 0)
        {
            return null;
        }

        // Only one stamina campaign can reach this loop: the first active one of that type. The
        // area check therefore applies to that campaign alone.
        var type = Constants.CAMPAIGN_STAMINA_COST_DISCOUNT;
        foreach(var item in list)
        {
            if(item.Type == type && item.IsTargetArea(areaId))
            {
                return item;
            }
        }
        
        return null;
    }
}
