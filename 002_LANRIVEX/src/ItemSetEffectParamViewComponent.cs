/*
 * Renders one set effect row: an effect type icon, a percentage label and a "new" marker. Hide
 * toggles the whole row.
 */
using UnityEngine;

public class ItemSetEffectParamViewComponent : GameObjectListComponentBase
{
	private UISprite effectTypeIcon;
	private UILabel effectParam;
	private UISprite newEffectIcon;

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);
		switch (obj.name)
		{
		case "text0":
			effectParam = obj.GetComponent<UILabel>();
			break;
		case "icon0":
			effectTypeIcon = obj.GetComponent<UISprite>();
			break;
		case "icon1":
			newEffectIcon = obj.GetComponent<UISprite>();
			break;
		}
	}

	public void Hide(bool isHide)
	{
		gameObject.SetActive(!isHide);
	}

	public void SetData(JewelComboEffectInfo effectData, bool isNew)
	{
		newEffectIcon.gameObject.SetActive(isNew);
		// The combo power is shown with a percent sign; a power of 15 shows as "15%".
		effectParam.text = effectData.GetComboPower() + "%";
		// The effect type is mapped to a bonus category, and that category's byte value completes
		// the sprite name.
		effectTypeIcon.spriteName = string.Format("txt_setInformation_{0}", (byte)G.JewelInventory.Util.MatchComboBonusCategory((byte)effectData.CurrentEffectData.effectType));
	}
}
