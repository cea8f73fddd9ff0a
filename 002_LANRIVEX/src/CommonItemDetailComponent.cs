/*
 * Shows a detail panel for one item. SetupByGameObjectData binds named child objects to fields and
 * click handlers, InitializeAfterSetupGameObjectList readies the open and close tweens, and
 * SetData fills the banner and equip detail and decides which buttons can be used. Open and Close
 * show and hide the panel with tweens, switching the collider root on and off around them. The
 * jewel, enhance, skill and socket buttons pass the current item to other tasks or common windows,
 * and the first two also close the panel. The lock button toggles the item's guard flag through
 * the item API and redraws its icons when the reply arrives.
 */
using System;
using System.Linq;
using UnityEngine;

public class CommonItemDetailComponent : GameObjectListComponentBase
{
	public enum eUIType
	{
		Default,
		LockGuardButton,
		LockSceneChangeButtons,
	}

	public enum eAnimationType
	{
		Open,
		Close,
	}

	private ItemOutlineBannerComponent	 currentItemBanner; 
	private UIScrollView				 scrollView;
	private UIButton 					 okButton;
	private EquipDetailComponent 		 equipDetailComponent;

	public	ItemInfo 					 CurrentItemInfo;
	public 	eUIType						 CurrentUIType;

	private UIButton						 jewelButton;
	private UIButton 						 enhanceButton;
	private UIButton						 jewelDetailButton;
	private UIButton 						 lockButton;
	private UIButton 						 skillDetailButton;

	private Collider 						 uiCollider;

	private UISprite						 lockTextSprite;
	private UISprite						 lockMarkSprite;

	/// <summary>
	/// Open and close tweens keyed by animation type, filled from "tween0" and "tween1" during
	/// setup; indexing a key that was never filled throws KeyNotFoundException in Open, Close or
	/// InitializeAfterSetupGameObjectList.
	/// </summary>
	private System.Collections.Generic.Dictionary<eAnimationType, Art_UIPlayTweens> animations = new System.Collections.Generic.Dictionary<eAnimationType, Art_UIPlayTweens>();

	/// <summary>
	/// Material items have no skill detail; every other item enables the skill button.
	/// </summary>
	private bool isSkillDetailEnable
	{
		get
		{
			return !CurrentItemInfo.Master.IsMaterial;
		}
	}

	/// <summary>
	/// Socket detail needs a non-material item that the inventory lookup by Id still finds.
	/// </summary>
	private bool isJewelDetailEnable
	{
		get
		{
			if (CurrentItemInfo.Master.IsMaterial) return false;
			return G.ItemInventory.Inventory.GetItemInfoById (CurrentItemInfo.Id) != null;
		}
	}

	/// <summary>
	/// Moving to the jewel screen needs four things: a non-material item that is in the inventory,
	/// a UI type other than LockSceneChangeButtons, and neither a StageTask nor an UnreadRewordTask
	/// running.
	/// </summary>
	private bool isJewelButtonEnable
	{
		get
		{
			if (CurrentItemInfo.Master.IsMaterial) return false;
			return CurrentUIType != eUIType.LockSceneChangeButtons &&
				G.ItemInventory.Inventory.Any (item => item.Id == CurrentItemInfo.Id) &&
				!G.taskScheduler.IsTask(LANRIVEX.Task.TaskType.StageTask) &&
				!G.taskScheduler.IsTask (LANRIVEX.Task.TaskType.UnreadRewordTask);
		}
	}

	/// <summary>
	/// Same four conditions as isJewelButtonEnable, so the jewel and enhance buttons switch
	/// together.
	/// </summary>
	private bool isEnhanceButtonEnable
	{
		get
		{
			if (CurrentItemInfo.Master.IsMaterial) return false;
			return CurrentUIType != eUIType.LockSceneChangeButtons &&
				G.ItemInventory.Inventory.Any (item => item.Id == CurrentItemInfo.Id) &&
				!G.taskScheduler.IsTask(LANRIVEX.Task.TaskType.StageTask) &&
				!G.taskScheduler.IsTask (LANRIVEX.Task.TaskType.UnreadRewordTask);
		}
	}

	/// <summary>
	/// Called for each named child object; the base handler runs first, then the name picks which
	/// field or handler the object feeds, and names without a case are ignored.
	/// </summary>
	protected override void SetupByGameObjectData (GameObjectData obj)
	{
		base.SetupByGameObjectData (obj);
		switch (obj.name)
		{
		case "node0":
			uiCollider = obj.obj.GetComponent<Collider>();
			break;
			
			
		case "tween0":
			animations[eAnimationType.Open] = obj.obj.GetComponent<Art_UIPlayTweens>();
			break;
			
		case "tween1":
			animations[eAnimationType.Close] = obj.obj.GetComponent<Art_UIPlayTweens>();
			break;
			
		case "btn_item_now":
			currentItemBanner = ItemOutlineBannerComponent.InstantiateComponent(obj.obj);
			break;
			
		case "itemList_scrollView":
			scrollView = obj.obj.GetComponent<UIScrollView>();
			break;
			
		case "text0":
			break;
			
		case "node1":
			{
				// Creates the equip detail from its prefab as a child of this node and attaches
				// the component that SetData later fills.
				var equipObject = NGUITools.AddChild (obj.obj, EquipDetailComponent.Prefab);
				equipDetailComponent = equipObject.AddComponent<EquipDetailComponent> ();
			}
			break;
			
		case "text1":
		case "sprite":
			obj.obj.SetActive (false);
			break;
		
		case "button0":
			jewelButton = obj.obj.GetComponent<UIButton>();
			// The jewel, enhance and skill buttons start disabled, so none can be tapped before
			// SetData decides their state.
			ButtonSetting (obj.obj.GetComponent<UIButton> (), GoToJewelTask, SoundTriggerComponent.eSoundType.SE_OK);
			jewelButton.isEnabled = false;
			break;
		
		case "button1":
			enhanceButton = obj.obj.GetComponent<UIButton>();
			ButtonSetting (obj.obj.GetComponent<UIButton>(),GoToEnhanceTask, SoundTriggerComponent.eSoundType.SE_OK);
			enhanceButton.isEnabled = false;
			break;
			
		case "button2":
			lockButton = obj.obj.GetComponent<UIButton> ();
			ButtonSetting (obj.obj.GetComponent<UIButton>(),LockCurrentItem, SoundTriggerComponent.eSoundType.SE_PUSH);
			break;
			
		case "button3":
			skillDetailButton = obj.obj.GetComponent<UIButton> ();
			ButtonSetting (obj.obj.GetComponent<UIButton>(),OpenSkillDetail, SoundTriggerComponent.eSoundType.SE_PUSH);
			skillDetailButton.isEnabled = false;
			break;
			
		case "button4":
			jewelDetailButton = obj.obj.GetComponent<UIButton>();
			ButtonSetting (jewelDetailButton, OpenJewelDetail, SoundTriggerComponent.eSoundType.SE_PUSH);
			break;			
			
		case "button5":
			okButton = obj.obj.GetComponent<UIButton>();
			ButtonSetting(okButton,OnOkButton, SoundTriggerComponent.eSoundType.SE_PUSH);
			// OK closes the panel through OnOkButton, and its object also receives the back-key
			// component.
			okButton.gameObject.AddComponent<UIBackKeyEventComponent>();
			break;
		
		case "text2":
			obj.obj.GetComponent<UILabel>().text = LANRIVEX.Tables.String.ConvertString(105560U);
			break;
			
		case "icon0":
			lockMarkSprite = obj.obj.GetComponent<UISprite>();
			break;
			
		case "icon1":
			lockTextSprite = obj.obj.GetComponent<UISprite>();
			break;
		}
	}

	protected override void InitializeAfterSetupGameObjectList ()
	{
		// Both tweens must have been found during setup; if either is missing, this throws
		// KeyNotFoundException.
		animations [eAnimationType.Open].AttachTweenObserver ();
		animations [eAnimationType.Close].AttachTweenObserver ();
	}

	/// <summary>
	/// Registers the click handler and attaches a sound component of the given type to the button's
	/// object.
	/// </summary>
	private void ButtonSetting(UIButton button,EventDelegate.Callback onClick,SoundTriggerComponent.eSoundType soundType)
	{
		EventDelegate.Add(button.onClick,onClick);
		SoundTriggerComponent.AddSoundComponent (button.gameObject, soundType);
	}

	public void Open(Action onTweenEnd)
	{
		// On every open, the scroll bar is reset to 0 and the collider root is enabled before the
		// open tween plays.
		scrollView.verticalScrollBar.value = 0.0F;
		uiCollider.gameObject.SetActive (true);
		animations [eAnimationType.Open].Play (onTweenEnd);
	}

	public void Close(Action onTweenEnd)
	{
		// Hiding happens in the tween's completion callback so the close animation stays visible;
		// after it, the collider root and this object are deactivated and the optional callback
		// runs.
		animations [eAnimationType.Close].Play (() =>
		                                        {
			uiCollider.gameObject.SetActive(false);
			gameObject.SetActive(false);
			if(onTweenEnd != null) onTweenEnd();
		});
	}

	public void SetData(ItemInfo currentItemInfo,eUIType uiType)
	{
		CurrentUIType = uiType;
		CurrentItemInfo = currentItemInfo;
		// A level below 1 is raised to 1 (e.g. 0 becomes 1) before the banner and equip detail are
		// filled.
		if (CurrentItemInfo.Level < 1) CurrentItemInfo.Level = 1;
		currentItemBanner.SetData (currentItemInfo);
		// The banner's icon is made non-interactive inside this panel.
		currentItemBanner.itemIcon.SetActiveButton (false);
		equipDetailComponent.SetData (currentItemInfo);
		skillDetailButton.isEnabled = isSkillDetailEnable;
		jewelDetailButton.isEnabled = isJewelDetailEnable;
		jewelButton.isEnabled = isJewelButtonEnable;
		enhanceButton.isEnabled = isEnhanceButtonEnable;
		// The lock icons follow the current guard flag. The lock button only needs a UI type other
		// than LockGuardButton and the item in the inventory, with no material check.
		SetLockButton (CurrentItemInfo.IsItemGuarded);
		lockButton.isEnabled = uiType != eUIType.LockGuardButton &&
				G.ItemInventory.Inventory.Any (item => item.Id == currentItemInfo.Id);
	}

	private void OnOkButton()
	{
		Close (null);
	}

	private void SetLockButton(bool isLcoked)
	{
		// Locked shows ico_lock_lock with txt_normal_unlock; unlocked shows ico_lock_unlock with
		// txt_normal_lock.
		lockMarkSprite.spriteName = 	 isLcoked ? 
			"ico_lock_lock" : 
			"ico_lock_unlock";
		lockTextSprite.spriteName = isLcoked ? 
			"txt_normal_unlock" : 
			"txt_normal_lock";
	}
	
	private void LockCurrentItem()
	{
		// Requests the opposite of the current guard flag. CurrentItemInfo and the icons change
		// only when the API callback returns the updated item, so the display stays as it is until
		// then.
		G.ItemInventory.ItemApi.ApiItemGuard(CurrentItemInfo.Id, !CurrentItemInfo.IsItemGuarded ,(itemInfo) => {
			CurrentItemInfo = itemInfo;
			SetLockButton(CurrentItemInfo.IsItemGuarded);
		});
	}

	private void GoToJewelTask()
	{
		// The header/footer task receives the whole item for the jewel screen, then the panel
		// closes.
		G.taskScheduler.SendMessage(LANRIVEX.Task.TaskType.HeaderFooterTask, LANRIVEX.Task.HeaderFooterTask.MessageID_GoToJewelTop, CurrentItemInfo);
		Close (null);
	}

	private void GoToEnhanceTask()
	{
		// If the enhance task is already running, it only receives the item Id as its new base.
		// Otherwise the header/footer task is asked to open enhancement with the whole item.
		// Either way the panel closes.
		if(G.taskScheduler.IsTask(LANRIVEX.Task.TaskType.ItemEnhance))
			G.taskScheduler.SendMessage(LANRIVEX.Task.TaskType.ItemEnhance, ItemEnhanceTask.MessageID_SetEnhanceBase, CurrentItemInfo.Id);
		else
			G.taskScheduler.SendMessage(LANRIVEX.Task.TaskType.HeaderFooterTask, LANRIVEX.Task.HeaderFooterTask.MessageID_GoToItemEnhance, CurrentItemInfo);
		Close (null);
	}

	private void OpenSkillDetail()
	{
		// The skill window gets the master's first skill at the item's Skill1Lv.
		LANRIVEX.Task.CommonUITask.OpenSkillDetail (new LANRIVEX.Task.SkillDetailWindowData {
			skill = new LANRIVEX.Tables.Skill(CurrentItemInfo.Master.skill1),
			level = CurrentItemInfo.Skill1Lv
		});
	}

	private void OpenJewelDetail()
	{
		LANRIVEX.Task.CommonUITask.OpenItemSocketDetail (CurrentItemInfo);
	}
}
