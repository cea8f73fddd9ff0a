/*
 * Shows a gold summary of amount, current gold and gold afterwards, either for a cost or for a
 * sale, plus an optional campaign banner. SetupByGameObjectData binds the labels, the sprite and
 * the banner root by object name. SetNeedGold or SetSellingPrice then fill them from G.UserInfo,
 * and SetEnhanceAppeal or SetEvolveAppeal switch the banner. The setters use the bound fields
 * without null checks, so setup must have found every named object first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 消費Gold用コンポーネント.
/// </summary>
public class ConsumeGoldComponent : GameObjectListComponentBase
{
	private UILabel needGoldLabel = null;
	private UILabel beforeGoldLabel = null;
	private UILabel afterGoldLabel = null;
    private UILabel goldShortWarningLabel = null;

    private GameObject appealRoot = null;
    private UILabel   appealInfoLabel = null;

    // オブジェクト名毎の特別処理
    private UISprite totalInfoSprite = null;

    /// <summary>
    /// Called once per named child object; a name not listed here is ignored, and the field it
    /// would have set stays null.
    /// </summary>
    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        string name = obj.name;
        switch (name)
        {
            case "text0":
                needGoldLabel = obj.obj.GetComponent<UILabel>();
                break;
            case "text1":
                beforeGoldLabel = obj.obj.GetComponent<UILabel>();
                break;
            case "text2":
                afterGoldLabel = obj.obj.GetComponent<UILabel>();
                break;
            case "text3":
                goldShortWarningLabel = obj.obj.GetComponent<UILabel>();
                break;
            case "list0":
                appealRoot = obj.obj;
                // The banner label is looked up inside the list0 child's own object list rather
                // than this component's list.
                appealInfoLabel = obj.obj.GetComponent<Art_GameObjectList>().FindByName("text0").GetComponent<UILabel>();
                // The banner starts hidden and is shown only when SetAppeal finds a campaign.
                appealRoot.SetActive(false);
                break;
            case "icon0":
                totalInfoSprite = obj.obj.GetComponent<UISprite>();
                break;
        }
    }

	/// <summary>
	/// 消費Gold表示用Prefabのロード
	/// </summary>
	/// <value>The UI prefab.</value>
    public static GameObject UIPrefab
	{
		get {
            return Resources.Load("UI/Common/Component/pre_Grp_Golds") as GameObject;
		}
	}

    /// <summary>
    /// 必要な所持金を表示する
    /// </summary>
    public void SetNeedGold(uint needGold)
    {
        // The subtraction is done in long so that a cost above current gold gives a negative value
        // instead of wrapping. For example, gold 1,000 and a cost of 1,500 give -500, which is
        // shown as "0" and turns on the shortage warning.
        long afterGold = (long)G.UserInfo.gold - (long)needGold;
        // The "#,0" format adds group separators: 1234567 becomes 1,234,567 under a culture that
        // groups with commas.
        this.needGoldLabel.text = needGold.ToString("#,0");
        this.beforeGoldLabel.text = G.UserInfo.gold.ToString("#,0");
        this.afterGoldLabel.text = (afterGold < 0) ? "0" : afterGold.ToString("#,0");

        // 色をArtParamsから変更する
        string color = "SCORE_DEFAULT";
        // A zero cost keeps the default colour; otherwise the colour depends on whether
        // IsEnoughGold accepts the cost.
        if (needGold != 0)
        {
	        if (G.UserInfo.IsEnoughGold((int)needGold))
			{
                color = "SCORE_MINUS";
			}
			else
			{
                color = "SCORE_WARNING";
			}
        }
        this.afterGoldLabel.color = G.ArtParams.FindOtherColorData(color).color;

        this.goldShortWarningLabel.gameObject.SetActive((afterGold < 0));

        this.totalInfoSprite.spriteName = "txt_needGold";
    }

    /// <summary>
    /// 入手ゴールドを表示する
    /// </summary>
    public void SetSellingPrice(uint sellingPrice)
    {
        long maxGold = G.UserInfo.ItemLimits.Stack(EtcItemData.Gold.ItemId);

        // Gold 900 plus a price of 200 gives 1,100; with a limit of 999 the shown result is
        // clamped to 999.
        long afterGold = (long)G.UserInfo.gold + (long)sellingPrice;
        if (maxGold < afterGold)
        {
            // 売却後のゴールドが所持上限を超えないようにする
            afterGold = maxGold;
        }

        this.needGoldLabel.text = sellingPrice.ToString("#,0");
        this.beforeGoldLabel.text = G.UserInfo.gold.ToString("#,0");
        this.afterGoldLabel.text = (afterGold < 0) ? "0" : afterGold.ToString("#,0");
        // Any non-zero price colours the result as a gain, and a zero price keeps the default
        // colour.
        this.afterGoldLabel.color = (sellingPrice != 0) ? G.ArtParams.FindOtherColorData("SCORE_PLUS").color : G.ArtParams.FindOtherColorData("SCORE_DEFAULT").color;

        this.totalInfoSprite.spriteName = "txt_sale";
    }

    public void SetEnhanceAppeal()
    {
        SetAppeal(CampaignModel.eCampaignCategory.ItemEnhance, Constants.CAMPAIGN_ITEM_ENHANCING_CONSUMPTION_GOLD_DISCOUNT);
    }

    public void SetEvolveAppeal()
    {
        SetAppeal(CampaignModel.eCampaignCategory.ItemEvolve, Constants.CAMPAIGN_ITEM_EVOLVING_CONSUMPTION_GOLD_DISCOUNT);
    }

    void SetAppeal(CampaignModel.eCampaignCategory category, int type)
    {
        // This is null when no campaign of this category and type exists. In that case the banner
        // is hidden and its old text is left unchanged.
        CampaignInfo campaignInfo = G.CampaignModel.GetCampaignInfoByCategoryAndType(category, type);

        appealRoot.SetActive(campaignInfo != null);
        if (campaignInfo != null)
        {
            appealInfoLabel.text = campaignInfo.GetCampaignText();
        }
    }
}
