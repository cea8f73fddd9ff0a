/*
 * Base for the login bonus modal: it caches the title, OK button, collision object and open/close
 * tweens from named children, and builds up to seven BonusIconComponent rows under list0's node0
 * to node6. Subclasses implement Setup and fill the modal through the protected helpers
 * SetupItems, SetTitle and DisableButton. Play drives the tweens, enabling the collision before
 * opening and disabling it after closing, and PushOK is raised when the OK button is clicked.
 */
using UnityEngine;
using System.Collections.Generic;
using LANRIVEX;
public abstract class LoginBonusBaseComponent : GameObjectListComponentBase {

	/// <summary>
	/// Upper bound for the node slots probed in list0; missing slots are skipped, so fewer icons
	/// may be built.
	/// </summary>
	private const int BonusIconNum = 7;

	/// <summary>
	/// The default yields nothing and ends at once; an override may load a character image over
	/// several frames.
	/// </summary>
	public virtual System.Collections.IEnumerator SetCharacterSprite(string image) {
		yield break;
	}

	/// <summary>
	/// 最初のモーダル表示時に使われるData
	/// </summary>
	public abstract void Setup(LANRIVEX.Api.LoginBonusReceipt receipt);

	UILabel titleLabel;
	public System.Action PushOK;
	UIButton okButton;	
	GameObject collision;
	
	UIManager uiManager = new UIManager();

	List<BonusIcon> bonusIcons = new List<BonusIcon>();
	/// <summary>
	/// Holds one tween per animation kind; Dictionary.Add throws if tween0 or tween1 arrives twice.
	/// </summary>
	Dictionary<eAnimation,Art_UIPlayTweens> Tweens = new Dictionary<eAnimation,Art_UIPlayTweens>();

	protected override void Awake(){
		base.Awake();
	}

	protected override void SetupByGameObjectData(GameObjectData obj) {
		switch(obj.name) {
		case "text0":
			titleLabel = obj.obj.GetComponent<UILabel>();
			break;
		case "list0":
			var objList = obj.obj.GetComponent<Art_GameObjectList>();
			for(var i = 0; i < BonusIconNum; i++){
				// bonusIcons stays compact: if node2 is missing, node3 becomes bonusIcons[2], so
				// list positions can differ from node numbers.
				if(objList.FindByName("node"+i) == null){
					continue;
				}
				var data = new BonusIcon(uiManager,objList.FindByName("node"+i));
				bonusIcons.Add(data);
			}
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
	/// An unregistered type returns without calling action. OPEN enables the collision before the
	/// tween starts. CLOSE disables it only when the tween completes, and action runs after that.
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

	public enum eAnimation : byte{
		OPEN = 0,
		CLOSE = 1,
	}

	#region Protected

	int RewardSort(LANRIVEX.Api.LoginBonusReward a, LANRIVEX.Api.LoginBonusReward b){
		return a.Day.CompareTo(b.Day);
	}

	/// <summary>
	/// Sorts the schedule's reward list in place by Day, then fills the icons in order until they
	/// run out. A reward counts as claimed when its index is below receipt.Day-1: with Day 3,
	/// indexes 0 and 1 get the mark and index 2, today's reward, does not.
	/// </summary>
	protected void SetupItems(LANRIVEX.Api.LoginBonusReceipt receipt){
		var index = 0;
		receipt.LoginBonusSchedule.LoginBonusRewards.Sort(RewardSort);
		foreach(var data in receipt.LoginBonusSchedule.LoginBonusRewards){
			if(index >= bonusIcons.Count){
				break;
			}
			bonusIcons[index].iconComponent.Setup(index,data,receipt.LoginBonusSchedule.BonusType == LANRIVEX.Api.LoginBonusSchedule.LoginBonusType.Campaign,index < receipt.Day-1);
			index++;
		}
	}

	protected void DisableButton(bool flag){
		okButton.gameObject.SetActive(flag);
	}

	/// <summary>
	/// day is 1-based, so day 1 marks bonusIcons[0], and a day equal to the icon count marks the
	/// last icon.
	/// </summary>
	public void ShowGet(int day){
		if(day > bonusIcons.Count){
			return;
		}
		bonusIcons[day-1].iconComponent.ShowGet(true);
	}

	public void ShowButton(bool flag){
		okButton.gameObject.SetActive(flag);
	}

	public void ClearAllGet(){
		foreach(BonusIcon bonus in bonusIcons){
			bonus.iconComponent.ShowGet(false);
		}
	}

	protected void SetTitle(string title){
		titleLabel.text = title;
	}
	#endregion

	/// <summary>
	/// Empties the node, instantiates the bonus icon prefab under it and attaches a
	/// BonusIconComponent to the new object.
	/// </summary>
	class BonusIcon {
		public BonusIcon(UIManager uiManager, GameObject node){
			this.node = node;
			this.node.transform.DestroyChildren();
			var rootIcon = uiManager.addGroup("UI/Common/Component/pre_Grp_bonusIcon", this.node.transform,string.Empty);
			this.iconComponent = uiManager.getGameObject(rootIcon).AddComponent<BonusIconComponent>();
		}
		
		GameObject node;
		
		public BonusIconComponent iconComponent;
	}
}
