/*
 * Drives the mission top screen. It binds prefab child objects by name to tab buttons, per-tab
 * message panels, a banner grid and open/close tweens, and passes each tab or filter click on to
 * public actions that its owner sets. The owner calls SetGenerator, then Setup with the active
 * tab, badge counts, filter and mission list; RefreshBadgeAndList later redraws only the badges
 * and banners. Banners are pooled, reused in order and topped up through the generator. The grid
 * is repositioned only while the object is active, which is why Open repositions it again, and
 * Open and Close track the tween progress in uiStatus.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using LANRIVEX;
using LANRIVEX.Api;
using LANRIVEX.Tables;
using LANRIVEX.Task;

public class MissionTopComponent : GameObjectListComponentBase {

	#region	FIELD

	/// <summary>
	/// Enabled in Open and disabled only after the close tween finishes, so it stays active while
	/// the screen is shown or animating.
	/// </summary>
	private GameObject collisionObject;
	/// <summary>
	/// Holds one entry per tab, filled by AttachTabMenu from "list0". SwitchMissionTab and
	/// UpdateMissionBadge index it by tab, so a tab without an entry throws.
	/// </summary>
	private Dictionary<MissionTopController.eTAB, MissionTab> misstionTab = new Dictionary<MissionTopController.eTAB, MissionTab>();
	/// <summary>
	/// Pool of banner instances that only grows. UpdateBanner reuses them from index 0 before
	/// asking bannerGenerator for more.
	/// </summary>
	private List<MissionBannerComponent> banners = new List<MissionBannerComponent>();
	/// <summary>
	/// Must be set through SetGenerator before UpdateBanner needs more banners than the pool holds.
	/// </summary>
	private IBannerGenerator bannerGenerator;
	private UISprite characterSprite;
	private UIGrid bannerRootGrid;
	private UIScrollView bannerScrollView;
	private UISprite acceptFilterText;
	/// <summary>
	/// Starts at NONE, the default value. It moves through OPENING and OPENED in Open, and through
	/// CLOSING and CLOSED in Close.
	/// </summary>
	private eUISTATUS uiStatus;
	private Dictionary<eANIMATION, Art_UIPlayTweens> anim = new Dictionary<eANIMATION, Art_UIPlayTweens>();

	/// <summary>
	/// Handlers assigned by the owner. The private onClick wrappers call them only when they are
	/// non-null, so an unset action turns the click into a no-op.
	/// </summary>
	public System.Action OnClickEventTab;
	public System.Action OnClickMissionTab;
	public System.Action OnClickDailyTab;
	public System.Action OnClickDailyCompTab;
	public System.Action OnClickAcceptFilter;

	#endregion

	#region	FUNCTION

	private void onClickEventTab()
	{
		if (this.OnClickEventTab != null)
			this.OnClickEventTab();
	}
	private void onClickMissionTab()
	{
		if (this.OnClickMissionTab != null)
			this.OnClickMissionTab();
	}
	private void onClickDailyTab()
	{
		if (this.OnClickDailyTab != null)
			this.OnClickDailyTab();
	}
	private void onClickDailyCompTab()
	{
		if (this.OnClickDailyCompTab != null)
			this.OnClickDailyCompTab();
	}
	private void onClickAcceptFilter()
	{
		if (this.OnClickAcceptFilter != null)
			this.OnClickAcceptFilter();
	}
	#endregion

	#region	GAMEOBJECTLIST
	/// <summary>
	/// 使用しているプレハブの各オブジェクトを追加する場合オーバライドして実装してください
	/// </summary>
	/// <param name="obj"></param>
	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData( obj );
		// Child objects are matched by their prefab name, and names not listed here are ignored.
		switch(obj.name)
		{
			case "node0":	this.collisionObject = obj.obj;																		break;
			case "icon0":	this.characterSprite = obj.obj.GetComponent<UISprite>();											break;
			// Clears any children already placed in the grid so that only generated banners live
			// there. hideInactive makes the grid skip inactive banners when it lays them out.
			case "grid0":	this.bannerRootGrid = obj.obj.GetComponent<UIGrid>();	this.bannerRootGrid.gameObject.DestroyAllChildren();	this.bannerRootGrid.hideInactive = true;
							// The scroll view is expected on the grid's direct parent.
							this.bannerScrollView = obj.obj.transform.parent.gameObject.GetComponent<UIScrollView>();			break;
			case "list0":	this.AttachTabMenu(obj.obj.GetComponent<Art_GameObjectList>());												break;
			// Each of list1 to list4 becomes a message panel keyed by tab, and UpdateMessage shows
			// only the panel of the active tab.
			case "list1":	this.messageItems.Add(MissionTopController.eTAB.DAILY,		new MessageItems(obj.obj.GetComponent<Art_GameObjectList>()));	break;
			case "list2":	this.messageItems.Add(MissionTopController.eTAB.NORMAL,		new MessageItems(obj.obj.GetComponent<Art_GameObjectList>()));	break;
			case "list3":	this.messageItems.Add(MissionTopController.eTAB.EVENT,		new MessageItems(obj.obj.GetComponent<Art_GameObjectList>()));	break;
			case "list4":	this.messageItems.Add(MissionTopController.eTAB.DAILY_COMP,	new MessageItems(obj.obj.GetComponent<Art_GameObjectList>()));	break;
			case "button0":
							UIButton uiBtn = obj.obj.GetComponent<UIButton>();
							EventDelegate.Add(uiBtn.onClick, onClickAcceptFilter);
							break;
			case "icon1":	this.acceptFilterText = obj.obj.GetComponent<UISprite>();											break;
			case "tween0":	this.anim.Add(eANIMATION.OPEN,  obj.obj.GetComponent<Art_UIPlayTweens>());							break;
			case "tween1":	this.anim.Add(eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());							break;

		}
	}

	/// <summary>
	/// Builds one MissionTab per callback. The Nth entry enumerated is hooked to "buttonN", and its
	/// alert badge is "nodeN" with label "textN", with N counting from 0.
	/// </summary>
	private void AttachTabMenu(Art_GameObjectList objList)
	{
		Dictionary<MissionTopController.eTAB, EventDelegate.Callback> tabCallBacks = new Dictionary<MissionTopController.eTAB, EventDelegate.Callback>();
		tabCallBacks.Add(MissionTopController.eTAB.EVENT, onClickEventTab);
		tabCallBacks.Add(MissionTopController.eTAB.NORMAL, onClickMissionTab);
		tabCallBacks.Add(MissionTopController.eTAB.DAILY, onClickDailyTab);
		tabCallBacks.Add(MissionTopController.eTAB.DAILY_COMP, onClickDailyCompTab);

		int count = 0;
		foreach (KeyValuePair<MissionTopController.eTAB, EventDelegate.Callback> tabCallBack in tabCallBacks)
		{
			UIButton tabButton = objList.FindByName("button" + count).GetComponent<UIButton>();
			EventDelegate.Add(tabButton.onClick, tabCallBack.Value);

			MissionTab mTab = new MissionTab();
			mTab.toggle = tabButton.gameObject.GetComponent<UIToggle>();
			mTab.alert.root = objList.FindByName("node" + count);
			mTab.alert.countLabel = objList.FindByName("text" + count).GetComponent<UILabel>();
			// The badge label always shows "!"; UpdateMissionBadge only toggles whether it is
			// visible.
			mTab.alert.countLabel.text = "!";
			misstionTab.Add(tabCallBack.Key, mTab);

			++count;
		}
	}

	public void SetGenerator(IBannerGenerator generator)
	{
		this.bannerGenerator = generator;
	}

	/// <summary>
	/// RepositionBanner runs here because UpdateBanner skips it while the object is inactive in the
	/// hierarchy.
	/// </summary>
	public void Open()
	{
		this.gameObject.SetActive(true);
		this.collisionObject.SetActive(true);
		this.RepositionBanner();
		uiStatus = eUISTATUS.OPENING;
		// The completion callback is reassigned on every Open, so the status becomes OPENED only
		// when the tween ends.
		anim[eANIMATION.OPEN].OnAnimationComplete = () => { uiStatus = eUISTATUS.OPENED; };
		anim[eANIMATION.OPEN].Play();
	}

	/// <summary>
	/// True only after the open tween has completed, not while it is still playing.
	/// </summary>
	public bool IsOpend
	{
		get{ return this.uiStatus == eUISTATUS.OPENED; }
	}

	public void Close()
	{
		this.uiStatus = eUISTATUS.CLOSING;
		// Both objects are deactivated inside the completion callback so the close tween can play
		// to its end first.
		anim[eANIMATION.CLOSE].Play(() => {
				this.collisionObject.SetActive(false);
				this.gameObject.SetActive(false);
				this.uiStatus = eUISTATUS.CLOSED;
			});
	}

	public bool IsClosed
	{
		get{ return this.uiStatus == eUISTATUS.CLOSED; }
	}

	/// <summary>
	/// Badges, tab selection and messages rely on misstionTab and messageItems, which
	/// SetupByGameObjectData filled. The banner list is rebuilt before the message text is set.
	/// </summary>
	public void Setup(MissionTopController.eTAB activeType, Dictionary<MissionTopController.eTAB, int> tabBadges, MissionTopController.eFILTER filter, List<ActiveMasterMission> dataList)
	{
		this.SetupNavigator();
		this.UpdateMissionBadge(tabBadges);
		this.SwitchMissionTab(activeType);
		this.UpdateAcceptFilter(filter);
		this.UpdateBanner(dataList);
		this.UpdateMessage(activeType);
	}

	public void RefreshBadgeAndList(Dictionary<MissionTopController.eTAB, int> tabBadges, List<ActiveMasterMission> dataList)
	{
		this.UpdateMissionBadge(tabBadges);
		this.UpdateBanner(dataList);
	}

	/// <summary>
	/// Every tab in misstionTab needs a key in tabBadges, or the lookup throws. Any non-zero count,
	/// such as 3, shows the badge, and 0 hides it.
	/// </summary>
	public void UpdateMissionBadge(Dictionary<MissionTopController.eTAB, int> tabBadges)
	{
		foreach (var item in this.misstionTab)
		{
			item.Value.SetAlertActive(tabBadges[item.Key] != 0);
		}
	}
	public void SwitchMissionTab(MissionTopController.eTAB activeType)
	{
		// Only the chosen tab is set, and true is passed as the second argument of UIToggle.Set.
		this.misstionTab[activeType].SetSelected(true);
		this.UpdateMessage(activeType);
	}

	/// <summary>
	/// Filters other than UNACHIEVED and RECEIVED leave the sprite unchanged.
	/// </summary>
	public void UpdateAcceptFilter(MissionTopController.eFILTER filter)
	{
		if (filter == MissionTopController.eFILTER.UNACHIEVED)
		{
			acceptFilterText.spriteName = "txt_missionChangeView_notClear";
		}
		else if (filter == MissionTopController.eFILTER.RECEIVED)
		{
			acceptFilterText.spriteName = "txt_missionChangeView_clear";
		}
	}

	/// <summary>
	/// Picks one of the two navigator character sprites according to the mission table's check.
	/// </summary>
	private void SetupNavigator()
	{
		// ナビゲータを分ける
		if (LANRIVEX.Tables.Mission.IsCassNavigation())
		{
			characterSprite.spriteName = "spr_missionCharacter_1";
		}
		else
		{
			characterSprite.spriteName = "spr_missionCharacter_0";
		}
	}

	private Dictionary<MissionTopController.eTAB, MessageItems> messageItems = new Dictionary<MissionTopController.eTAB, MessageItems>();
	/// <summary>
	/// Shows only the given tab's message panel and then fills it. Only the daily tabs get a
	/// countdown; the other tabs pass an empty time text.
	/// </summary>
	private void UpdateMessage(MissionTopController.eTAB type)
	{
		foreach (var item in this.messageItems)
		{
			item.Value.rootObject.SetActive(item.Key == type);
		}

		string infoText = string.Empty;
		string timeText = string.Empty;
		switch (type)
		{
			case MissionTopController.eTAB.NORMAL:
				infoText = LANRIVEX.Tables.String.ConvertString(393421);
				break;
			case MissionTopController.eTAB.DAILY:
			case MissionTopController.eTAB.DAILY_COMP:
				infoText = LANRIVEX.Tables.String.ConvertString(393417);
				timeText = this.TimeUntilMidnightToText();
				break;
			case MissionTopController.eTAB.EVENT:
				infoText = LANRIVEX.Tables.String.ConvertString(393420);
				break;
		}
		// Throws if the tab's list object was not bound during setup, because messageItems is
		// indexed directly.
		this.messageItems[type].SetMessage(infoText, timeText);
	}

	/// <summary>
	/// Returns the time left until the next midnight of the game clock as "HH:MM", dropping the
	/// seconds. For example, at 22:15:30 the span is 1:44:30, which gives "01:44".
	/// </summary>
	private string TimeUntilMidnightToText()
	{
		DateTime tomorrowDateTime = G.gameDateTime.Now;
		tomorrowDateTime = tomorrowDateTime.AddDays(1);

		// Taking tomorrow's date with the time set to zero gives the coming midnight.
		DateTime midnightDateTime = new DateTime(tomorrowDateTime.Year, tomorrowDateTime.Month, tomorrowDateTime.Day, 0, 0, 0);

		TimeSpan ts = midnightDateTime - G.gameDateTime.Now;
		return string.Format("{0:d2}:{1:d2}", ts.Hours, ts.Minutes);
	}

	/// <summary>
	/// Resets every pooled banner, then walks the data and skips hidden missions. The first visible
	/// missions reuse existing banners in order, and each further mission gets a newly generated
	/// banner. For example, with 3 pooled banners and 5 visible missions, banners 0 to 2 are reused
	/// and 2 are added, leaving 5 in the pool.
	/// </summary>
	public void UpdateBanner(List<ActiveMasterMission> dataList)
	{
		foreach (var item in this.banners)
		{
			item.Reset();
		}

		// Pool size before this call. Banners generated in the loop are not counted, so
		// activeItemCount stops growing once it reaches this value.
		int inactiveBannerCount = this.banners.Count;
		int activeItemCount = 0;
		for (int i = 0; i < dataList.Count; ++i)
		{
			ActiveMasterMission activeMission = dataList[i];
			if (activeMission.IsHide)
			{
				continue;
			}
			if (activeItemCount < inactiveBannerCount)
			{
				this.banners[activeItemCount].Setup(activeMission);
				activeItemCount += 1;
			}
			else
			{
				MissionBannerComponent newMissionBanner = this.bannerGenerator.Generate();
				newMissionBanner.Setup(activeMission);
				// The new banner takes the grid's layer so that it is rendered with the rest of
				// the grid.
				newMissionBanner.gameObject.layer = this.bannerRootGrid.gameObject.layer;
				newMissionBanner.transform.SetParentAndReset(this.bannerRootGrid.transform);
				this.banners.Add(newMissionBanner);
			}
		}
		if (this.gameObject.activeInHierarchy)
		{
			this.RepositionBanner();
		}
	}

	/// <summary>
	/// Scrolls back to drag amount (0,0) and resets the scroll view before laying out the grid
	/// again.
	/// </summary>
	private void RepositionBanner()
	{
		this.bannerRootGrid.enabled = true;
		this.bannerScrollView.SetDragAmount(0f, 0f, true);
		this.bannerScrollView.ResetPosition();
		this.bannerRootGrid.Reposition();
	}

	/// <summary>
	/// Applies the lock to every pooled banner, including ones that were reset and not reused.
	/// </summary>
	public void SetLockRewardGetButton(bool isLock)
	{
		foreach (var item in this.banners)
		{
			item.SetRewardButtonLock(isLock);
		}
	}

	#endregion

	#region MissionTabClass
	/// <summary>
	/// Pairs a tab's toggle with its alert badge objects.
	/// </summary>
	private class MissionTab
	{
		public UIToggle toggle;
		public AlertItem alert = new AlertItem();

		public class AlertItem
		{
			public GameObject root;
			public UILabel countLabel;
		}

		public void SetSelected(bool isSelected)
		{
			this.toggle.Set(isSelected, true);
		}

		public void SetAlertActive(bool isActive)
		{
			this.alert.root.SetActive(isActive);
		}
	}
	#endregion // MissionTabClass

	#region MessageItems
	/// <summary>
	/// One tab's message panel. The time label is optional and is filled only when "text1" exists
	/// under the list.
	/// </summary>
	private class MessageItems
	{
		public GameObject rootObject;
		public UILabel infoLabel;
		public UILabel timeLabel;

		public MessageItems(Art_GameObjectList objList)
		{
			this.rootObject = objList.gameObject;
			this.infoLabel = objList.FindByName("text0").GetComponent<UILabel>();
			var timeNode = objList.FindByName("text1");
			if (timeNode != null)
			{
				this.timeLabel = timeNode.GetComponent<UILabel>();
			}
		}

		public void SetMessage(string message, string timeText)
		{
			this.infoLabel.text = message;
			if (this.timeLabel != null)
			{
				this.timeLabel.text = timeText;
			}
		}
	}
	#endregion // MessageItems

	#region	INTERFACE
	public interface IBannerGenerator
	{
		MissionBannerComponent Generate();
	}
	#endregion	//	INTERFACE

	#region	ENUM
	private enum eANIMATION
	{
		OPEN,
		CLOSE,
	}

	private enum eUISTATUS
	{
		NONE,
		STANDBY,
		OPENING,
		OPENED,
		CLOSING,
		CLOSED,
	}
	#endregion	//	ENUM

}
