/*
 * Shows one day's login bonus reward: a day caption in either the normal or the campaign style,
 * the reward amount, an icon chosen by the reward's item type, and a marker for whether the reward
 * has been claimed. SetupByGameObjectData caches the child widgets by name, so list0, list1,
 * node0, text0 and icon0 must have been cached before Setup or ShowGet runs. Setup builds the icon
 * under node0, whose children are destroyed only once, when node0 is cached.
 */
using UnityEngine;
using LANRIVEX;

public class BonusIconComponent : GameObjectListComponentBase {

	DateLabel normalDate;
	DateLabel campainDate;
	GameObject iconNodeObject;
	UILabel numLabel;
	UISprite getSprite;

	UIManager uiManager = new UIManager();
	Art_UIPlayTweens getTween;

	protected override void Awake(){
		base.Awake();
	}

	/// <summary>
	/// Matches each child by name and ignores any name not listed; node0's existing children are
	/// destroyed here, so only icons that Setup adds sit under it afterwards.
	/// </summary>
	protected override void SetupByGameObjectData(GameObjectData obj) {
		switch(obj.name) {
		case "list0":
			normalDate = new DateLabel(obj.obj,obj.obj.GetComponent<Art_GameObjectList>());
			break;
		case "list1":
			campainDate = new DateLabel(obj.obj,obj.obj.GetComponent<Art_GameObjectList>());
			break;
		case "node0":
			iconNodeObject = obj.obj;
			iconNodeObject.transform.DestroyChildren();
			break;
		case "text0":
			numLabel = obj.obj.GetComponent<UILabel>();
			break;
		case "icon0":
			getSprite = obj.obj.GetComponent<UISprite>();
			break;
		case "tween0":
			getTween = obj.obj.GetComponent<Art_UIPlayTweens>();
			break;
		}
	}

	#region Public
	/// <summary>
	/// index is zero-based and the caption shows index+1, so index 0 reads as day 1. Only one of
	/// the two date groups stays active. The caption and amount are written first, so an item type
	/// matched by no branch below still writes them before the whole icon is hidden.
	/// </summary>
	public void Setup(int index, LANRIVEX.Api.LoginBonusReward reward, bool isCampain, bool isGet){
		if(isCampain){
			normalDate.SetActive(false);
			campainDate.SetActive(true);
			campainDate.Setup(index+1);
		}
		else{
			normalDate.SetActive(true);
			campainDate.SetActive(false);
			normalDate.Setup(index+1);
		}
		// The "#,0" format gives group separators and no decimals, so 12345 becomes 12,345 in a
		// culture that uses commas.
		numLabel.text = reward.Amount.ToString("#,0");
		if(reward.ItemType == Constants.ABSTRACT_ITEM_TYPE_ITEM){
			var iconInfo = new ItemInfo((uint)reward.MasterId);
			var rootIcon = uiManager.addGroup("UI/Common/Component/pre_Btn_ItemIcon_Equip", iconNodeObject.transform,string.Empty);
			var iconComponent = uiManager.getGameObject(rootIcon).AddComponent<ItemIconComponent>();
			iconComponent.Initialize(iconInfo);
			iconComponent.SetActiveButton(false);
		}
		else if(reward.ItemType == Constants.ABSTRACT_ITEM_TYPE_JEWEL){
			var iconInfo = new JewelInfo(0,(ushort)reward.MasterId,(byte)1,(byte)0);
			var rootIcon = uiManager.addGroup("UI/Common/Component/pre_Btn_ItemIcon_Gem", iconNodeObject.transform,string.Empty);
			var iconComponent = uiManager.getGameObject(rootIcon).AddComponent<JewelIconComponent>();
			iconComponent.Initialize(iconInfo);
			iconComponent.SetEnableButton(false);
		}
		else if(reward.ItemType == Constants.ABSTRACT_ITEM_TYPE_STACKED_ITEM){
			var iconInfo = new StackedItemInfo((uint)reward.MasterId, (uint)reward.Amount);
			var iconComponent = EtcItemIconComponent.MakeIcon(iconNodeObject.transform);
			iconComponent.Setup(iconInfo.Master);
			iconComponent.SetActiveButton(false);
		}
		else{
			gameObject.SetActive(false);
		}
		getSprite.gameObject.SetActive(isGet);
	}

	public void ShowGet(bool flag){
		getSprite.gameObject.SetActive(flag);
	}
	#endregion
	/// <summary>
	/// Pairs a date group's root object, which is toggled as a whole, with the text0 label inside
	/// it that shows the day caption.
	/// </summary>
	class DateLabel{
		public DateLabel(GameObject body, Art_GameObjectList objlist){
			this.body = body;
			dayLabel = objlist.FindByName("text0").GetComponent<UILabel>();
		}
		
		public void SetActive(bool flag){
			body.SetActive(flag);
		}
		
		public void Setup(int day){
			dayLabel.text = LANRIVEX.Tables.String.Format(86737,day);
		}
		
		GameObject body;
		
		UILabel dayLabel;
	}
}
