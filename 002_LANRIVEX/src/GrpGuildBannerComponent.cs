/*
 * Fills a guild banner's labels and icons from either a full guild or a guild summary, and
 * forwards taps on its detail button to whoever set OnPushDetail. The widgets are bound as the
 * base class hands each named child to SetupByGameObjectData, so they are usable only after that
 * setup has run. SetGuildInfo and SetGuildSummary both end in SetCommon, which reads the member
 * limit and the icon tables of PnlGuildInfoComponent.
 */
using System;
using UniLinq;
using UnityEngine;

/// <summary>
/// A guild banner: name, recruitment, initiation and member count. Its detail button reports the
/// tap.
/// </summary>
public class GrpGuildBannerComponent : GameObjectListComponentBase
{
    public const string PrefabPath = "UI/Common/Component/pre_Grp_guild_banner";

    UILabel nameLabel;
    UILabel memberCountLabel;
    UISprite recruitmentIcon;
    UISprite initiationIcon;
    UIButton detailButton;

    public Action OnPushDetail;

    /// <summary>
    /// Called once per named child. Only these five names bind a widget; any other name is ignored.
    /// The click handler is registered here, so a tap reaches PushDetail only once "button0" has
    /// been seen.
    /// </summary>
    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);
        switch (obj.name)
        {
            case "text0":
                nameLabel = obj.obj.GetComponent<UILabel>();
                break;
            case "text1":
                memberCountLabel = obj.obj.GetComponent<UILabel>();
                break;
            case "icon0":
                recruitmentIcon = obj.obj.GetComponent<UISprite>();
                break;
            case "icon1":
                initiationIcon = obj.obj.GetComponent<UISprite>();
                break;
            case "button0":
                detailButton = obj.obj.GetComponent<UIButton>();
                EventDelegate.Add(detailButton.onClick, PushDetail);
                break;
        }
    }

    /// <summary>
    /// The banner only shows the guild; its detail button is hidden.
    /// </summary>
    public void SetDisableDetail()
    {
        detailButton.gameObject.SetActive(false);
    }

    public void SetGuildInfo(LANRIVEX.Api.Guild guild)
    {
        // A full guild carries its member list, so the count is taken from it; a summary already
        // holds the number.
        SetCommon(guild.Name, guild.Members.Count(), guild.Recruitment, guild.Initiation);
    }

    public void SetGuildSummary(LANRIVEX.Api.GuildSummary summary)
    {
        SetCommon(summary.Name, summary.MemberCount, summary.Recruitment, summary.Initiation);
    }

    void SetCommon(string name, int memberCount, int recruitment, int initiation)
    {
        nameLabel.text = name;
        // Members out of the limit, e.g. "12/30".
        memberCountLabel.text = memberCount + "/" + Constants.GUILD_MEMBER_MAXIMUM;
        // A recruitment value missing from the shared table gets a fixed sprite name. An unknown
        // initiation value below gets the same one.
        recruitmentIcon.spriteName = PnlGuildInfoComponent.recruitmentIcons.ContainsKey(recruitment) ? PnlGuildInfoComponent.recruitmentIcons[recruitment] : "txt_sort_17";
        initiationIcon.spriteName = PnlGuildInfoComponent.initiationIcons.ContainsKey(initiation) ? PnlGuildInfoComponent.initiationIcons[initiation] : "txt_sort_17";
    }

    void PushDetail()
    {
        // With no listener set, a tap does nothing.
        if (OnPushDetail != null)
        {
            OnPushDetail();
        }
    }
}
