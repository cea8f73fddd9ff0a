/*
 * Drives the character edit screen: it binds named child objects as the base list hands them over,
 * builds two icon lists, and turns taps into a sound effect plus a callback through its public
 * Action fields. SetupByGameObjectData runs once per named object and fills the fields.
 * InitializeAfterSetupGameObjectList then creates the main and sub scroll lists, so Setup and the
 * icon setup methods depend on both having run. The main list shows the styles or items of the
 * chosen part, and the sub list shows hair colors or real items; IsClosedSubIcons tracks whether
 * the sub panel's open tween has been played. Swipes, the turn button and the class labels all go
 * through the ChangeSwipeCharacterView.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX;
using LANRIVEX.Tables;
using LANRIVEX.Units;

public class CharacterEditComponent : GameObjectListComponentBase
{
	/// <summary>
	/// Edit categories reported through OnPushTab; None is not bound to any tab.
	/// </summary>
	public enum eEDITPARTS
	{
		None,
		Hair,
		Face,
		Head,
		Body,
	}

	private CharacterEditScrollPartsComponent mainParts;
	private CharacterEditScrollPartsComponent subParts;

	private UISprite classIcon;
	private ChangeSwipeCharacterView swipeCharacterControl;
	private UIToggle showToggle;
	private UIButton showButton;
	private UIButton removeButton;
	private UIButton voiceButton;
	private UISprite centerClassSprite;
	private UISprite leftClassSprite;
	private UISprite rightClassSprite;
	private GameObject uiCollision;

	/// <summary>
	/// Holds the four part tabs added in AttachTabs; each tab's callback ignores the index it
	/// receives and passes a fixed part.
	/// </summary>
	private UITabControl tabs = new UITabControl();

	private Art_UIPlayTweens changeEffect;
	/// <summary>
	/// Position in PushTurn's angle table; it starts at 0, so the first press uses the second
	/// entry.
	/// </summary>
	private int turnIndex = 0;

	private enum eANIMATION
	{
		OPEN,
		CLOSE,
	}
	/// <summary>
	/// Filled by the tween0/tween1 objects (main) and the tween2/tween3 objects (sub). Open, Close
	/// and the sub-panel methods index these keys directly, so a missing tween throws
	/// KeyNotFoundException, and a repeated name throws on Add.
	/// </summary>
	private Dictionary<eANIMATION, Art_UIPlayTweens> mainAnim = new Dictionary<eANIMATION, Art_UIPlayTweens>();
	private Dictionary<eANIMATION, Art_UIPlayTweens> subAnim = new Dictionary<eANIMATION, Art_UIPlayTweens>();
	/// <summary>
	/// True while the sub list is treated as closed; it starts true so that the first fill of the
	/// sub list plays the open tween.
	/// </summary>
	private bool IsClosedSubIcons = true;

	/// <summary>
	/// Outgoing events for the owner; every method that raises one checks it for null, so any of
	/// them may be left unset.
	/// </summary>
	public Action<eEDITPARTS> OnPushTab;
	public Action<eCLASS> OnChangeCharacter;
	public Action<int> OnPushMainIcon;
	public Action<int> OnPushSubIcon;
	public Action OnPlayMotion;
	public Action OnPushRemove;
	public Action<bool> OnSwitchShow;
	public Action OnPushVoice;

	/// <summary>
	/// Delegates to the swipe view, so it needs "node3" to have been bound.
	/// </summary>
	public PlayerModel GetModel( eCLASS classCode )
	{
		return swipeCharacterControl.GetModel(classCode);
	}

	/// <summary>
	/// Called once for each named child object; the name decides which field is filled or which
	/// handler is attached, and unknown names are ignored.
	/// </summary>
	protected override void SetupByGameObjectData( GameObjectData obj )
	{
		base.SetupByGameObjectData(obj);

		switch(obj.name)
		{
			case "list0":
				// The tab buttons are looked up inside this nested object list, which is why the
				// top-level "button0" and "button1" cases below do nothing.
				this.AttachTabs( obj.obj.GetComponent<Art_GameObjectList>() );
				break;
			case "text0":
				var title = obj.obj.GetComponent<UILabel>() as UILabel;
				title.text = LANRIVEX.Tables.String.ConvertString(115548);
				break;
			case "text1":
				classIcon = obj.obj.GetComponent<UISprite>() as UISprite;
				break;
			case "icon0":
				centerClassSprite = obj.obj.GetComponent<UISprite>();
				break;
			case "icon1":
				leftClassSprite = obj.obj.GetComponent<UISprite>();
				break;
			case "icon2":
				rightClassSprite = obj.obj.GetComponent<UISprite>();
				break;
			case "node3":
				swipeCharacterControl = obj.obj.GetComponent<ChangeSwipeCharacterView>();
				// Swipe results go out through SwipeMove to OnChangeCharacter.
				swipeCharacterControl.OnMove = this.SwipeMove;
				break;
			case "button2":
				// A listener is added rather than fetched, so the model object needs no button
				// component.
				var modelButton = obj.obj.AddComponent<UIEventListener>() as UIEventListener;
				modelButton.onClick += this.TapModel;
				break;
			case "tween0":
				mainAnim.Add( eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>() as Art_UIPlayTweens );
				break;
			case "tween1":
				mainAnim.Add( eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>() as Art_UIPlayTweens );
				break;
			case "tween2":
				subAnim.Add( eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>() as Art_UIPlayTweens );
				break;
			case "tween3":
				subAnim.Add( eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>() as Art_UIPlayTweens );
				break;
			case "button3":
				showToggle = obj.obj.GetComponent<UIToggle>() as UIToggle;
				showButton = obj.obj.GetComponent<UIButton>() as UIButton;
				// The toggle's change, not a click, drives PushShow.
				EventDelegate.Add(showToggle.onChange, this.PushShow);
				break;
			case "button4":
				removeButton = obj.obj.GetComponent<UIButton>() as UIButton;
				EventDelegate.Add(removeButton.onClick, this.PushRemove);
				break;
			case "button5":
				voiceButton = obj.obj.GetComponent<UIButton>() as UIButton;
				EventDelegate.Add(voiceButton.onClick, this.PushVoice);
				break;
			case "button6":
				turnButton = obj.obj.GetComponent<UIButton>() as UIButton;
				EventDelegate.Add(turnButton.onClick, this.PushTurn);
				break;
			case "button0":
			case "button1":
				break;
			case "collision1":
				uiCollision = obj.obj;
				break;
			case "tween4":
				changeEffect = obj.obj.GetComponent<Art_UIPlayTweens>();
				break;
		}
	}

	protected override void InitializeAfterSetupGameObjectList()
	{
		var objlist = this.CurrentGameObjectList;
		// Runs after every named object has been handed over. The main list is created with isMain
		// true and the sub list with false, and each reports icon taps to its own handler.
		mainParts = AttachEditParts( objlist, "scrollview0", "grid0", true, this.PushMainIcon );
		subParts = AttachEditParts( objlist, "scrollview1", "grid1", false, this.PushSubIcon );
	}

	/// <summary>
	/// Puts a new CharacterEditScrollPartsComponent on the scroll view object, initializes it,
	/// hooks up the tap callback, then attaches the scroll view and grid. FindByName results are
	/// used without checks, so both names must exist.
	/// </summary>
	private CharacterEditScrollPartsComponent AttachEditParts( Art_GameObjectList objList, string scrollViewName, string gridName, bool isMain, Action<int> pushIcon )
	{
		var scrollview = objList.FindByName(scrollViewName).GetComponent<UIScrollView>();
		var grid = objList.FindByName(gridName).GetComponent<UIGrid>();

		var component = scrollview.gameObject.AddComponent<CharacterEditScrollPartsComponent>();
		component.Initialize(isMain);
		component.OnPushIcon = pushIcon;
		component.Attach(scrollview, grid);

		return component;
	}

	private void AttachTabs( Art_GameObjectList objList )
	{
		tabs.AddTab(objList.FindByName("button0"), (index) => { PushTab(eEDITPARTS.Hair); });
		tabs.AddTab(objList.FindByName("button1"), (index) => { PushTab(eEDITPARTS.Face); });
		tabs.AddTab(objList.FindByName("button2"), (index) => { PushTab(eEDITPARTS.Head); });
		tabs.AddTab(objList.FindByName("button3"), (index) => { PushTab(eEDITPARTS.Body); });
	}

	/// <summary>
	/// Hands the models and the starting class to the swipe view. The show toggle starts active
	/// when the head equipment is hidden, which matches SwitchShowHeadItemButton.
	/// </summary>
	public void Setup(List<PlayerModel> list, eCLASS defaultClass, bool isHeadEquipmentShow)
	{
		swipeCharacterControl.SetPlayerModel(list, defaultClass);
		showToggle.startsActive = !isHeadEquipmentShow;
	}

	private bool IsOpened{ get; set; }
	/// <summary>
	/// IsOpened changes only when the tween's completion callback runs, not when Play is called.
	/// </summary>
	public void Open()
	{
		this.mainAnim[eANIMATION.OPEN].Play(()=>{
			IsOpened = true;
		});
	}

	public void Close()
	{
		this.mainAnim[eANIMATION.CLOSE].Play(()=>{
			IsOpened = false;
		});
	}

	private bool IsRequestSubOpened { get; set; }

	private void SwipeMove(eCLASS activeClass)
	{
		if(this.OnChangeCharacter != null)
		{
			this.OnChangeCharacter(activeClass);
		}
	}

	/// <summary>
	/// Each push handler plays the same system sound effect before raising its event.
	/// </summary>
	private void PushTab( eEDITPARTS part )
	{
		G.audioManager.PlaySE( (ushort)1002, eSOUNDPRIORITY.SYSTEM_SE );
		if(this.OnPushTab != null)
		{
			this.OnPushTab(part);
		}
	}

	private void TapModel( GameObject obj )
	{
		G.audioManager.PlaySE( (ushort)1002, eSOUNDPRIORITY.SYSTEM_SE );
		if(this.OnPlayMotion != null)
		{
			this.OnPlayMotion();
		}
	}

	private void PushMainIcon( int index )
	{
		G.audioManager.PlaySE( (ushort)1002, eSOUNDPRIORITY.SYSTEM_SE );
		if(this.OnPushMainIcon != null)
		{
			this.OnPushMainIcon(index);
		}
	}

	private void PushSubIcon(int index)
	{
		G.audioManager.PlaySE( (ushort)1002, eSOUNDPRIORITY.SYSTEM_SE );
		if(this.OnPushSubIcon != null)
		{
			this.OnPushSubIcon(index);
		}
	}

	private void PushRemove()
	{
		G.audioManager.PlaySE( (ushort)1002, eSOUNDPRIORITY.SYSTEM_SE );
		if(this.OnPushRemove != null)
		{
			this.OnPushRemove();
		}
	}

	private UIButton turnButton;

	/// <summary>
	/// Cycles through the angle table: presses move turnIndex to 1, then 2, then wrap it to 0,
	/// giving -45, 145, 360, -45 and so on, each passed with a 0.25 duration. Presses made while a
	/// turn is running are dropped without advancing the index.
	/// </summary>
	private void PushTurn()
	{
		float[] turnArray = { 360.0f, -45.0f, 145.0f };

		if (swipeCharacterControl.IsTurnPlaying)
			return;

		++turnIndex;
		if (turnIndex >= turnArray.Length) turnIndex = 0;
		float y = turnArray[turnIndex];

		swipeCharacterControl.TurnAllModel(y, 0.25f);
	}

	/// <summary>
	/// Sends the toggle's raw value, which is true when the head item is set to hidden.
	/// </summary>
	private void PushShow()
	{
		if(this.OnSwitchShow != null)
		{
			this.OnSwitchShow(showToggle.value);
		}
	}

	private void PushVoice()
	{
		if (this.OnPushVoice != null)
			this.OnPushVoice();
	}

	/// <summary>
	/// Face has no sub list, so both extra buttons are disabled and the sub panel is closed.
	/// </summary>
	public void SetupFaceIcon( List<uint> ids, int initialIndex )
	{
		showButton.isEnabled = false;
		this.removeButton.isEnabled = false;

		mainParts.SetupFaceIcons(ids);
		mainParts.SetInitalizePosition(initialIndex);
		this.CloseSubIcon();
	}

	public void CloseSubIcon()
	{
		// The flag is set at once, but the sub icons are cleared only after the close tween
		// finishes.
		if (!this.IsClosedSubIcons)
		{
			this.IsClosedSubIcons = true;
			this.subAnim[eANIMATION.CLOSE].Play(()=> { subParts.ClearIcons(); });
		}
	}

	/// <summary>
	/// Hair allows the show toggle but not removal; the color list goes to the sub panel.
	/// </summary>
	public void SetupHairIcons( List<uint> ids, List<uint> colorIds, int initialStyleIndex, int initialColorIndex, bool isHeadShow )
	{
		showButton.isEnabled = true;
		removeButton.isEnabled = false;

		mainParts.SetupHairIcons(ids);
		mainParts.SetInitalizePosition(initialStyleIndex);
		SwitchShowHeadItemButton(isHeadShow);
		RefreshHairColorIcons(colorIds, initialColorIndex);
	}

	public void RefreshHairColorIcons( List<uint> colorIds, int colorIndex )
	{
		subParts.SetupHairIcons(colorIds);
		subParts.SetInitalizePosition(colorIndex);

		// Here the flag turns false only when the open tween completes, whereas SetupRealItemIcons
		// clears it before playing.
		if (this.IsClosedSubIcons)
		{
			this.subAnim[eANIMATION.OPEN].Play(()=> { this.IsClosedSubIcons = false; });
		}
	}

	/// <summary>
	/// Head items enable both the show toggle and removal. The main list gets visual items and the
	/// sub list gets real items, each with its stored index.
	/// </summary>
	public void SetupHeadItemIcons( CharacterEditPreviewDataHolder.EquipmentItemControl controller, bool isShow )
	{
		showButton.isEnabled = true;
		removeButton.isEnabled = true;
		SwitchShowHeadItemButton(isShow);
		this.SetupVisualItemIcons(controller.MainItems, controller.MainIndex);
		this.SetupRealItemIcons(controller.SubItems, controller.SubIndex);
	}

	public void SwitchShowHeadItemButton(bool isShow)
	{
		// Inverted: the toggle is active when the head item is hidden.
		showToggle.value = !isShow;
	}

	/// <summary>
	/// Body items can be removed but have no show toggle.
	/// </summary>
	public void SetupBodyItemIcons( CharacterEditPreviewDataHolder.EquipmentItemControl controller )
	{
		showButton.isEnabled = false;
		removeButton.isEnabled = true;
		this.SetupVisualItemIcons(controller.MainItems, controller.MainIndex);
		this.SetupRealItemIcons(controller.SubItems, controller.SubIndex);
	}

	private void SetupVisualItemIcons( List<ItemInfo> ids, int initialIndex )
	{
		mainParts.SetupVisualItemIcons(ids);
		mainParts.SetInitalizePosition(initialIndex);
	}

	public void SetupRealItemIcons( List<ItemInfo> ids, int initialIndex )
	{
		subParts.SetupRealItemIcons(ids);
		subParts.SetInitalizePosition(initialIndex);

		if (this.IsClosedSubIcons)
		{
			this.IsClosedSubIcons = false;
			this.subAnim[eANIMATION.OPEN].Play();
		}
	}

	/// <summary>
	/// Sets both lists' active icon to -1 and empties the sub list; the sub panel is not closed,
	/// and IsClosedSubIcons is unchanged.
	/// </summary>
	public void RemoveItem()
	{
		mainParts.SetActiveIcon(-1);
		subParts.SetActiveIcon(-1);
		subParts.ClearIcons();
	}

	public void UpdateClassInfo()
	{
		// Sprite names are built from the class's byte value; for example, a class with value 3
		// gives "txt_job_3".
		centerClassSprite.spriteName = string.Format("txt_job_{0}", (byte)swipeCharacterControl.CenterClass);
		leftClassSprite.spriteName = string.Format("txt_job_{0}", (byte)swipeCharacterControl.LeftClass);
		rightClassSprite.spriteName = string.Format("txt_job_{0}", (byte)swipeCharacterControl.RightClass);
	}

	public void PlayChangeEffect()
	{
		// The collision object doubles as a busy flag: while it is active a change effect is
		// running, and further calls are ignored until the tween's callback hides it.
		if (uiCollision.activeInHierarchy)
			return;

		uiCollision.SetActive(true);

		changeEffect.Play(() =>
		{
			uiCollision.SetActive(false);
		});
	}
}
