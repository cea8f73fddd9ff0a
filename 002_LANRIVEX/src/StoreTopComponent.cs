/*
 * Builds the store's top screen from named children: a tab bar, a counter for the item a tab
 * spends, two item grids and open and close tweens. SwitchList selects a tab, shows the counter
 * only for tabs not paid with real money, and fills one of the two grids depending on whether the
 * tab uses trade information. UIStoreTabAndAlertControl maps store types to tab indices by their
 * position in the list it is given, so button N and icon N belong to the N-th type. Clicks leave
 * through public Action fields that the owner assigns.
 */
using LANRIVEX;
using LANRIVEX.Task;
using LANRIVEX.Tables;
using System;
using System.Collections.Generic;
using UnityEngine;

public class StoreTopComponent : GameObjectListComponentBase
{
	private enum eANIMATION : byte {
		OPEN = 0,
		CLOSE,
	}
	/// <summary>
	/// Keyed by the tween's role; both tweens get AttachTweenObserver when registered.
	/// </summary>
	private Dictionary<eANIMATION, Art_UIPlayTweens> anim = new Dictionary<eANIMATION, Art_UIPlayTweens>();


	private UIStoreTabAndAlertControl tab;
	private UILabel consumeItemCountLabel;
	private UISprite consumeItemIconSprite;
	private GameObject consumeItemRoot;
	private UIScrollView scrollView;
	private GameObject stoneItemRoot;
	private StoreItemListComponent moneyItemListGrid; // 魔石
	private GameObject otherItemRoot;
	private StoreItemListComponent otherItemListGrid; // 魔石以外
	private GameObject bgCollision;

	/// <summary>
	/// Called with the store type of the pressed tab, as translated back from the tab index by
	/// UIStoreTabAndAlertControl.
	/// </summary>
	public Action<eSTORE_TYPE> OnPushTab;


	public Action OnPushCheckStackRecept;
	public Action OnPushCheckAge;
	public Action OnPushHowToTrade;
	public Action<StoreItemData> OnPushBanner;

	public Action OnPushClose;

	private void PushTab(eSTORE_TYPE type) {
		if(OnPushTab != null) {
			OnPushTab(type);
		}
	}

	private void PushCheckStackRecept() {
		if(OnPushCheckStackRecept != null) {
			OnPushCheckStackRecept();
		}
	}
	private void PushCheckAge() {
		if(OnPushCheckAge != null) {
			OnPushCheckAge();
		}
	}
	private void PushHowToTrade() {
		if(OnPushHowToTrade != null) {
			OnPushHowToTrade();
		}
	}

	private void PushBanner(StoreItemData data) {
		if(OnPushBanner != null) {
			OnPushBanner(data);
		}
	}

	private void pushClose() {
		if(OnPushClose != null) {
			OnPushClose();
		}
	}

	private UIButton rankRewardButton;
	public Action PushRankReward;
	private void pushRankReward() {
		if(PushRankReward != null) {
			PushRankReward();
		}
	}

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		switch(obj.name) {
		case "text0":
			{
				var label = obj.obj.GetComponent<UILabel>();
				// Fixed text from the string table, written once at setup.
				label.text = LANRIVEX.Tables.String.ConvertString(328288u);
			}
			break;
		case "text1":
			consumeItemCountLabel = obj.obj.GetComponent<UILabel>();
			break;
		case "icon0":
			consumeItemIconSprite = obj.obj.GetComponent<UISprite>();
			break;
		case "button0": // 戻るボタン
			{
				var btn = obj.obj.GetComponent<UIButton>();
				EventDelegate.Add(btn.onClick, pushClose);
				// The close button also gets a back-key component; no hook is assigned to it here.
				btn.gameObject.AddComponent<UIBackKeyEventComponent>();
			}
			break;
		case "scrollview":
			scrollView = obj.obj.GetComponent<UIScrollView>();
			break;
		case "grid0":
		{
				moneyItemListGrid = obj.obj.AddComponent<StoreItemListComponent>();
				// Removes any children already under the grid so only the items later passed to
				// SetStoreItems appear.
				moneyItemListGrid.gameObject.DestroyAllChildren();
				// Banner taps in either grid reach OnPushBanner through PushBanner.
				moneyItemListGrid.OnPushBanner = PushBanner;
		}
		break;
		case "grid1":
		{
				otherItemListGrid = obj.obj.AddComponent<StoreItemListComponent>();
				otherItemListGrid.gameObject.DestroyAllChildren();
				otherItemListGrid.OnPushBanner = PushBanner;
		}
			break;
		case "node0":
			stoneItemRoot = obj.obj;
			break;
		case "node1":
			otherItemRoot = obj.obj;

			break;
		case "node2":
			consumeItemRoot = obj.obj;
			break;
		case "tween1":
			anim.Add(eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
			anim[eANIMATION.CLOSE].AttachTweenObserver();
			break;
		case "tween0":
			anim.Add(eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
			anim[eANIMATION.OPEN].AttachTweenObserver();
			break;
		case "collision":
			bgCollision = obj.obj;
			break;
		case "button1":
			rankRewardButton = obj.obj.GetComponent<UIButton>();
			EventDelegate.Add(rankRewardButton.onClick, pushRankReward);
			// Hidden at setup; the owner shows it with SetActiveRankRewardButton.
			SetActiveRankRewardButton(false);
			break;
		}
	}

	/// <summary>
	/// Needs "button1" to have been set up, since rankRewardButton is only assigned there.
	/// </summary>
	public void SetActiveRankRewardButton(bool flag)
	{
		rankRewardButton.gameObject.SetActive(flag);
	}

	/// <summary>
	/// Runs after all children are set up; if "list0" is missing, tab stays null and the tab calls
	/// in IntializeTab and SwitchList are skipped.
	/// </summary>
	protected override void InitializeAfterSetupGameObjectList()
	{
		GameObject goTab = CurrentGameObjectList.FindByName("list0");
		if(goTab != null)
		{
			var t = goTab.GetComponent<Art_GameObjectList>();
			// StoreTabItems fixes the order of types, which must match the numbered buttonN and
			// iconN children under list0.
			tab = new UIStoreTabAndAlertControl(t, PushTab, LANRIVEX.Task.StoreUIUtil.StoreTabItems);
		}

		GameObject goCheckUseStackReceipt = CurrentGameObjectList.FindByName("list1");
		if(goCheckUseStackReceipt != null)
		{
			var list = goCheckUseStackReceipt.GetComponent<Art_GameObjectList>();

			// The lookups are used without null checks, so list1 must contain button0, button1 and
			// button2.
			var btn0 = list.FindByName("button0").GetComponent<UIButton>();
			EventDelegate.Add(btn0.onClick, PushCheckStackRecept);

			var btn1 = list.FindByName("button1").GetComponent<UIButton>();
			EventDelegate.Add(btn1.onClick, PushCheckAge);

			var btn2 = list.FindByName("button2").GetComponent<UIButton>();
			EventDelegate.Add(btn2.onClick, PushHowToTrade);
		}
	}

	/// <summary>
	/// Activates this object, then enables or locks the tab and sets its alert icon; for a type not
	/// in the tab list both calls do nothing.
	/// </summary>
	public void IntializeTab(eSTORE_TYPE type, bool isLock, bool isAlert)
	{
		gameObject.SetActive(true);
		if(tab != null)
		{
			tab.LookTab(type, isLock);
			tab.SetAlert(type, isAlert);
		}
	}

	/**
	 *	[引数] eSTORE_TYPE type
	 *		表示したい商品のタブ種別
	 *	[引数] List<StoreItemData> items
	 *		表示したい商品リスト
	 */
	public void SwitchList(eSTORE_TYPE type, List<StoreItemData> items)
	{
		gameObject.SetActive(true);

		if(tab != null)
		{
			tab.SwtichTab(type);
		}

		// 現在表示しているタブが実際のお金で購入できるかどうか
		{
			// A real-money tab hides the counter root; any other tab shows it with the icon of the
			// item it spends. The count label is written in both cases.
			consumeItemRoot.SetActive(!StoreUIUtil.IsConsumeRealMoney(type));
			if(!StoreUIUtil.IsConsumeRealMoney(type))
			{
				uint id = StoreUIUtil.GetConsumeItemId(type);
				consumeItemIconSprite.spriteName = EtcItemData.UIIcon.ConsumeItemIconName(id);
			}
			// The "#,0" format groups thousands, so 12345 shows as 12,345 under a comma-grouping
			// culture.
			consumeItemCountLabel.text = StoreUIUtil.GetConsumeItemCount(type).ToString("#,0");
		}

		// Only one of the two roots is shown and items go only to the grid under it; the hidden
		// grid keeps whatever it held before.
		bool isStone = StoreUIUtil.UseTradeInformation(type);
		stoneItemRoot.SetActive(isStone);
		otherItemRoot.SetActive(!isStone);
		if(isStone)
		{
			moneyItemListGrid.SetStoreItems(type, items);
		}
		else
		{
			otherItemListGrid.SetStoreItems(type, items);
		}

		// Moves the vertical scroll bar back to 0 after each refill so every switch starts from
		// the same scroll position.
		scrollView.verticalScrollBar.value = 0.0f;
	}

	public void Open()
	{
		// The collision object is turned on before the open tween starts.
		gameObject.SetActive(true);
		bgCollision.SetActive(true);
		anim[eANIMATION.OPEN].Play();
	}

	public void Close(Action onTweenEnd)
	{
		// When the close tween ends: collision off, then the callback, then this object is
		// deactivated, so the callback still runs while the object is active.
		anim[eANIMATION.CLOSE].Play(()=>{
			bgCollision.SetActive(false);
			if(onTweenEnd != null) {
				onTweenEnd();
			}
			gameObject.SetActive(false);
		});
	}
}

public class UIStoreTabAndAlertControl
{
	/// <summary>
	/// A type's position in this list is the index used by tab, by alert and in the buttonN and
	/// iconN child names.
	/// </summary>
	private List<eSTORE_TYPE> tabTypes;
	private UITabControl tab = new UITabControl();
	// タブに表示する通知アイコンオブジェクト
	private List<GameObject> alert = new List<GameObject>();
	
	public UIStoreTabAndAlertControl(Art_GameObjectList tabRoot, Action<eSTORE_TYPE> onPushTab, List<eSTORE_TYPE> types)
	{
		tabTypes = types;
		
		for(int i=0; i<tabTypes.Count; ++i)
		{
			// UITabControl reports the tab index; the lambda turns it back into a store type for
			// onPushTab.
			tab.AddTab(tabRoot.FindByName("button"+i), (index) => {
				onPushTab(tabTypes[index]);
			});
			
			// alert[i] is the icon paired with button i, added in the same loop so both lists
			// share indices.
			alert.Add(tabRoot.FindByName("icon"+i));
		}
	}
	
	/**
	 *	[引数] eSTORE_TYPE type
	 *		有効/無効にしたいアラートの対象タブ
	 *	[引数] bool isActive
	 *		対象のアラートを表示するかどうか
	 */
	public void SetAlert(eSTORE_TYPE type, bool isActive)
	{
		// A type not in the list returns silently, as in SwtichTab and LookTab.
		int index = tabTypes.FindIndex((item)=>item==type);
		if(index < 0)
			return;
		
		alert[index].SetActive(isActive);
	}
	
	
	/**
	 *	[引数] eSTORE_TYPE type
	 *		選択したいタブ種別
	 */
	public void SwtichTab(eSTORE_TYPE type)
	{
		int index = tabTypes.FindIndex((item)=>item==type);
		if(index < 0)
			return;
		
		// Selecting a tab also hides its alert, so the tab being viewed never shows its badge.
		tab.SetDefaultTab(index);
		
		// 表示したタブの通知アイコンは消す
		alert[index].SetActive(false);
	}
	
	/**
	 *	[引数] eSTORE_TYPE type
	 *		見たい/見たくないタブの種別
	 *	[引数] bool isLock
	 *		見たい/見たくない
	 */
	public void LookTab(eSTORE_TYPE type, bool isLock)
	{
		int index = tabTypes.FindIndex((item)=>item==type);
		if(index < 0)
			return;
		
		// isLock true disables the tab; false enables it.
		tab.SetEnable(index, !isLock);
	}
}
