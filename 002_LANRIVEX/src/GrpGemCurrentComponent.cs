/*
 * Displays the currently chosen jewel: name, icon, tier sprite, the combo set effect of its
 * series, and its main and sub effects. InstantiateComponent loads the prefab from Resources, adds
 * it under the given parent with NGUITools.AddChild and attaches this component. Awake wraps the
 * parents of the two effect icons in JewelEffectViewComponent instances. UpdateUI fills every
 * part, and a null jewel blanks the display through ShowJewelInfo.
 */
using UnityEngine;

public class GrpGemCurrentComponent : GameObjectListComponentBase
{
	public static string PrefabPath = "UI/Common/Component/pre_Grp_gemCurrent";

	private UILabel jewelName;
	private UILabel mainEffectParam;
	private UILabel subEffectParam;
	private UILabel setEffectName;
	private UILabel setEffectDetail;
	private UISprite rankIcon;
	private UISprite mainEffectIcon;
	private UISprite subEffectIcon;
	private UISprite setEffectTextSprite;
	private UISprite invocationTextSprite;
	private JewelIconComponent jewelIcon;
	public JewelInfo CurrentJewelInfo { get; private set; }
	private JewelEffectViewComponent mainEffectView;
	private JewelEffectViewComponent subEffectView;

	public static GrpGemCurrentComponent InstantiateComponent(GameObject parent)
	{
		var res = Resources.Load(PrefabPath) as GameObject;
		var uiRoot = (GameObject)NGUITools.AddChild(parent, res);
		return uiRoot.AddComponent<GrpGemCurrentComponent>();
	}

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);
		switch (obj.name)
		{
		case "text0":
			jewelName = obj.GetComponent<UILabel>();
			break;
		case "text1":
			mainEffectParam = obj.GetComponent<UILabel>();
			break;
		case "text2":
			subEffectParam = obj.GetComponent<UILabel>();
			break;
		case "text3":
			setEffectName = obj.GetComponent<UILabel>();
			break;
		case "text4":
			setEffectDetail = obj.GetComponent<UILabel>();
			break;
		case "icon0":
			rankIcon = obj.GetComponent<UISprite>();
			break;
		case "icon1":
			mainEffectIcon = obj.GetComponent<UISprite>();
			break;
		case "icon2":
			subEffectIcon = obj.GetComponent<UISprite>();
			break;
		case "icon3":
			setEffectTextSprite = obj.GetComponent<UISprite>();
			break;
		case "icon4":
			invocationTextSprite = obj.GetComponent<UISprite>();
			break;
		case "node0":
			jewelIcon = JewelIconComponent.InstantiateComponent(obj.obj, false);
			break;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		// Uses the icon fields bound during setup, so those children must exist in the prefab
		// before Awake continues.
		mainEffectView = mainEffectIcon.transform.parent.gameObject.AddComponent<JewelEffectViewComponent>();
		mainEffectView.Initialize(mainEffectIcon, mainEffectParam);
		subEffectView = subEffectIcon.transform.parent.gameObject.AddComponent<JewelEffectViewComponent>();
		subEffectView.Initialize(subEffectIcon, subEffectParam);
	}

	public void UpdateUI(JewelInfo jewel)
	{		
		// This runs before the null check so that a null jewel still hides every part, while a
		// real jewel turns them back on before they are filled.
		ShowJewelInfo(jewel != null);
		if (jewel == null) return;
		
		jewelName.text = jewel.Master.name;
		jewelIcon.Initialize(jewel);
		rankIcon.spriteName = string.Format("txt_gemTitle_{0}", jewel.GetJewelTier());
		// The combo effect is looked up by the master's series, and its two texts fill the set
		// effect name and detail labels.
		var comboEffect = G.JewelInventory.Util.GetComboEffectData(jewel.Master.series);
		setEffectName.text = comboEffect.EffectTypeText();
		setEffectDetail.text = comboEffect.NeedCountText();
		mainEffectView.SetJewel(jewel, JewelTypeInfo.eOptionType.Main);
		subEffectView.SetJewel(jewel, JewelTypeInfo.eOptionType.Sub);
	}

	public void ShowJewelInfo(bool isShow)
	{
		jewelName.gameObject.SetActive(isShow);
		mainEffectParam.gameObject.SetActive(isShow);
		subEffectParam.gameObject.SetActive(isShow);
		setEffectName.gameObject.SetActive(isShow);
		setEffectDetail.gameObject.SetActive(isShow);
		rankIcon.gameObject.SetActive(isShow);
		mainEffectIcon.gameObject.SetActive(isShow);
		subEffectIcon.gameObject.SetActive(isShow);
		jewelIcon.gameObject.SetActive(isShow);
		// When hiding, both effect views are reset with BonusCategory.None and the sub view is
		// also deactivated. The main view stays active in its empty state.
		if (!isShow) mainEffectView.ShowEmpty(JewelUtil.BonusCategory.None);
		if (!isShow) subEffectView.ShowEmpty(JewelUtil.BonusCategory.None);
		if (!isShow) subEffectView.SetActive(false);
		
		setEffectTextSprite.gameObject.SetActive(isShow);
		invocationTextSprite.gameObject.SetActive(isShow);
	}
}
