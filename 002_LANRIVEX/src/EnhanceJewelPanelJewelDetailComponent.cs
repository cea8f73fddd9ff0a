/*
 * Shows a jewel as it is now and as it would be one level higher. SetupByGameObjectData stores the
 * named labels and sprites and creates the jewel icon. Awake wraps each of the four effect labels'
 * parent objects in a JewelEffectViewComponent paired with its icon. UpdateUI builds a preview
 * JewelInfo at the next level and fills the before/after effect views, tier sprites and campaign
 * probability note from the two jewels.
 */
using UnityEngine;

public class EnhanceJewelPanelJewelDetailComponent : GameObjectListComponentBase
{
	private UILabel jewelName;
	private UILabel enhanceProbability;
	private UILabel beforeMainEffectParam;
	private UILabel beforeSubEffectParam;
	private UILabel afterMainEffectParam;
	private UILabel afterSubEffectParam;
	private UISprite currentTierSprite;
	private UISprite beforeTierSprite;
	private UISprite afterTierSprite;
	private UISprite beforeMainEffectIcon;
	private UISprite beforeSubEffectIcon;
	private UISprite afterMainEffectIcon;
	private UISprite afterSubEffectIcon;
	private JewelIconComponent jewelIcon;

	private JewelInfo beforeJewelInfo;
	private JewelInfo afterJewelInfo;

	private JewelEffectViewComponent beforeMainEffectView;
	private JewelEffectViewComponent beforeSubEffectView;
	private JewelEffectViewComponent afterMainEffectView;
	private JewelEffectViewComponent afterSubEffectView;
	private GameObject probabilityNode;

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);

		switch (obj.name)
		{
		case "text0":
			jewelName = obj.GetComponent<UILabel>();
			break;
		case "text1":
			enhanceProbability = obj.GetComponent<UILabel>();
			break;
		case "text2":
			beforeMainEffectParam = obj.GetComponent<UILabel>();
			break;
		case "text3":
			beforeSubEffectParam = obj.GetComponent<UILabel>();
			break;
		case "text4":
			afterMainEffectParam = obj.GetComponent<UILabel>();
			break;
		case "text5":
			afterSubEffectParam = obj.GetComponent<UILabel>();
			break;
		case "icon0":
			currentTierSprite = obj.GetComponent<UISprite>();
			break;
		case "icon1":
			beforeTierSprite = obj.GetComponent<UISprite>();
			break;
		case "icon2":
			afterTierSprite = obj.GetComponent<UISprite>();
			break;
		case "icon3":
			beforeMainEffectIcon = obj.GetComponent<UISprite>();
			break;
		case "icon4":
			beforeSubEffectIcon = obj.GetComponent<UISprite>();
			break;
		case "icon5":
			afterMainEffectIcon = obj.GetComponent<UISprite>();
			break;
		case "icon6":
			afterSubEffectIcon = obj.GetComponent<UISprite>();
			break;
		case "node0":
			jewelIcon = JewelIconComponent.InstantiateComponent(obj.obj, false);
			break;
		case "node1":
			probabilityNode = obj.obj;
			break;
		}
	}


	/// <summary>
	/// Reads fields set in SetupByGameObjectData, so those must already be bound when base.Awake
	/// returns; otherwise the parent lookups fail.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		beforeMainEffectView = beforeMainEffectParam.transform.parent.gameObject.AddComponent<JewelEffectViewComponent>();
		beforeSubEffectView = beforeSubEffectParam.transform.parent.gameObject.AddComponent<JewelEffectViewComponent>();
		afterMainEffectView = afterMainEffectParam.transform.parent.gameObject.AddComponent<JewelEffectViewComponent>();
		afterSubEffectView = afterSubEffectParam.transform.parent.gameObject.AddComponent<JewelEffectViewComponent>();

		beforeMainEffectView.Initialize(beforeMainEffectIcon, beforeMainEffectParam);
		beforeSubEffectView.Initialize(beforeSubEffectIcon, beforeSubEffectParam);
		afterMainEffectView.Initialize(afterMainEffectIcon, afterMainEffectParam);
		afterSubEffectView.Initialize(afterSubEffectIcon, afterSubEffectParam);
	}

	public void UpdateUI(JewelInfo jewel)
	{
		beforeJewelInfo = jewel;

		jewelName.text = jewel.Master.name;
		jewelIcon.Initialize(beforeJewelInfo);
		// Preview copy keeping Id, master id and Sub, with Level plus one cast to byte. For
		// example, level 3 gives a level 4 preview.
		afterJewelInfo = new JewelInfo(beforeJewelInfo.Id,beforeJewelInfo.MasterJewelId ,(byte)(beforeJewelInfo.Level + 1), beforeJewelInfo.Sub);
		
		beforeMainEffectView.SetJewel(beforeJewelInfo, JewelTypeInfo.eOptionType.Main);
		beforeSubEffectView.SetJewel(beforeJewelInfo, JewelTypeInfo.eOptionType.Sub);

		// If the jewel cannot level up, the after views show an empty state for their option type.
		// Each view is hidden when the jewel lacks that option.
		if (beforeJewelInfo.CanLevelUp())
		{
			afterMainEffectView.SetJewel(afterJewelInfo, JewelTypeInfo.eOptionType.Main);
			afterSubEffectView.SetJewel(afterJewelInfo, JewelTypeInfo.eOptionType.Sub);
		}
		else
		{
			afterMainEffectView.SetActive(beforeJewelInfo.HasJewelOption(JewelTypeInfo.eOptionType.Main));
			afterSubEffectView.SetActive(beforeJewelInfo.HasJewelOption(JewelTypeInfo.eOptionType.Sub));

			var atferMainType = beforeJewelInfo.GetOptionType(JewelTypeInfo.eOptionType.Main);
			var atferSubType = beforeJewelInfo.GetOptionType(JewelTypeInfo.eOptionType.Sub);
			
			afterMainEffectView.ShowEmpty(atferMainType);
			afterSubEffectView.ShowEmpty(atferSubType);
		}
		
		// The sprite name is built from the tier value; a tier of 2 gives "txt_gemTitle_2".
		currentTierSprite.spriteName = string.Format("txt_gemTitle_{0}", beforeJewelInfo.GetJewelTier());
		beforeTierSprite.spriteName = string.Format("txt_gemTitle_{0}", beforeJewelInfo.GetJewelTier());	
		afterTierSprite.spriteName = string.Format("txt_gemTitle_{0}", afterJewelInfo.GetJewelTier());
		// The after tier sprite is shown only when a next level exists.
		afterTierSprite.gameObject.SetActive(beforeJewelInfo.CanLevelUp());
		var text = G.CampaignModel.GetCampaignText(CampaignModel.eCampaignCategory.Gem);
		// The probability note appears only for non-empty campaign text. Passing true to
		// GetComponentInChildren finds the label even while the node is inactive.
		probabilityNode.SetActive(!string.IsNullOrEmpty(text));
		probabilityNode.GetComponentInChildren<UILabel>(true).text = text;
	}
}
