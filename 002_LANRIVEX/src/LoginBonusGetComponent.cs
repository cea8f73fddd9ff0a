/*
 * Shows the single reward granted for the current login day. It picks the normal or campaign
 * header, builds the reward icon under node0, and fills in the item name and amount. The widgets
 * are cached by name in SetupByGameObjectData, which must run before Setup or Play. The reward is
 * read at receipt.Day-1 from the schedule's list in its current order. Play runs the open and
 * close tweens with the collision object enabled in between, and PushOK is raised on an OK click.
 */
using UnityEngine;
using System.Collections.Generic;
using LANRIVEX;

public class LoginBonusGetComponent : GameObjectListComponentBase {

	GameObject iconNode;
	GameObject normalNode;
	GameObject campainNode;
	UILabel itemNameLabel;
	UILabel numLabel;
	UILabel messageLabel;
	public System.Action PushOK;
	UIButton okButton;
	GameObject collision;
	
	UIManager uiManager = new UIManager();
	Dictionary<eAnimation,Art_UIPlayTweens> Tweens = new Dictionary<eAnimation,Art_UIPlayTweens>();

	protected override void Awake(){
		base.Awake();
	}

	/// <summary>
	/// text2 receives its fixed message as soon as it is cached, while the other labels wait for
	/// Setup.
	/// </summary>
	protected override void SetupByGameObjectData(GameObjectData obj) {
		switch(obj.name) {
		case "node0":
			iconNode = obj.obj;
			iconNode.transform.DestroyChildren();
			break;
		case "node1":
			normalNode = obj.obj;
			break;
		case "node2":
			campainNode = obj.obj;
			break;
		case "text0":
			itemNameLabel = obj.obj.GetComponent<UILabel>();
			break;
		case "text1":
			numLabel = obj.obj.GetComponent<UILabel>();
			break;
		case "text2":
			messageLabel = obj.obj.GetComponent<UILabel>();
			messageLabel.text = LANRIVEX.Tables.String.ConvertString(86738);
			break;
		case "button0":
			okButton = obj.obj.GetComponent<UIButton>();
			EventDelegate.Add(okButton.onClick,OnPushOK);
			break;
		case "collision":
			collision = obj.obj;
			break;
		case "tween0":
			Tweens.Add(eAnimation.OPEN,obj.obj.GetComponent<Art_UIPlayTweens>());
			Tweens[eAnimation.OPEN].AttachTweenObserver();
			break;
		case "tween1":
			Tweens.Add(eAnimation.CLOSE,obj.obj.GetComponent<Art_UIPlayTweens>());
			Tweens[eAnimation.CLOSE].AttachTweenObserver();
			break;
		}
	}

	private void OnPushOK(){
		if(PushOK != null){
			PushOK();
		}
	}

	/// <summary>
	/// An unregistered type returns without calling action. The collision turns on before OPEN and
	/// off only after CLOSE completes, and action runs last.
	/// </summary>
	public void Play(eAnimation type, System.Action action = null){
		if(!Tweens.ContainsKey(type)){
			return;
		}

		if(type == eAnimation.OPEN){
			collision.SetActive(true);
		}

		Tweens[type].Play(()=>{
			if(type == eAnimation.CLOSE){
				collision.SetActive(false);
			}
			if(action != null){
				action();
			}
		});
	}

	/// <summary>
	/// Day is 1-based: Day 1 reads LoginBonusRewards[0]. A Day of 0, or a Day beyond the list
	/// count, throws an out-of-range exception.
	/// </summary>
	public void Setup(LANRIVEX.Api.LoginBonusReceipt receipt){
		if(receipt.LoginBonusSchedule.BonusType == LANRIVEX.Api.LoginBonusSchedule.LoginBonusType.Campaign){
			normalNode.SetActive(false);
			campainNode.SetActive(true);
		}
		else{
			normalNode.SetActive(true);
			campainNode.SetActive(false);
		}
		// The list is indexed in whatever order it holds. If LoginBonusBaseComponent.SetupItems
		// already ran on the same receipt, that order is sorted by Day.
		var reward = receipt.LoginBonusSchedule.LoginBonusRewards[receipt.Day-1];

		if(reward.ItemType == Constants.ABSTRACT_ITEM_TYPE_ITEM){
			var iconInfo = new ItemInfo((uint)reward.MasterId);
			var rootIcon = uiManager.addGroup("UI/Common/Component/pre_Btn_ItemIcon_Equip", iconNode.transform,string.Empty);
			var iconComponent = uiManager.getGameObject(rootIcon).AddComponent<ItemIconComponent>();
			iconComponent.Initialize(iconInfo);
			iconComponent.SetActiveButton(false);
			// Item and stacked-item names come from name_str_id, and jewel names come from name.
			itemNameLabel.text = iconInfo.Master.name_str_id;
		}
		else if(reward.ItemType == Constants.ABSTRACT_ITEM_TYPE_JEWEL){
			var iconInfo = new JewelInfo(0,(ushort)reward.MasterId,(byte)1,(byte)0);
			var rootIcon = uiManager.addGroup("UI/Common/Component/pre_Btn_ItemIcon_Gem", iconNode.transform,string.Empty);
			var iconComponent = uiManager.getGameObject(rootIcon).AddComponent<JewelIconComponent>();
			iconComponent.Initialize(iconInfo);
			iconComponent.SetEnableButton(false);
			itemNameLabel.text = iconInfo.Master.name;
		}
		else if(reward.ItemType == Constants.ABSTRACT_ITEM_TYPE_STACKED_ITEM){
			var iconInfo = new StackedItemInfo((uint)reward.MasterId, (uint)reward.Amount);
			var iconComponent = EtcItemIconComponent.MakeIcon(iconNode.transform);
			iconComponent.Setup(iconInfo.Master);
			iconComponent.SetActiveButton(false);
			itemNameLabel.text = iconInfo.Master.name_str_id;
		}
		else{
			// An unmatched item type hides the whole panel, but the amount below is still written.
			gameObject.SetActive(false);
		}
		
		numLabel.text = reward.Amount.ToString("#,0");
	}

	public enum eAnimation : byte{
		OPEN = 0,
		CLOSE = 1,
	}
}
