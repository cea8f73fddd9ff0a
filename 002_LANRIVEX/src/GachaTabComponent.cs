/*
 * Builds a horizontal strip of gacha tabs from a pool of tab objects that grows as needed, selects
 * the tab that matches a gacha type, and scrolls the view until that tab is fully visible. Setup
 * runs a coroutine that assigns the data, waits for the grid to lay out, then selects. Swiping
 * moves the selection with wrap-around among the active tabs.
 */
using System.Collections.Generic;
using LANRIVEX.Controller;
using UnityEngine;

public class GachaTabComponent : GameObjectListComponentBase
{
	private List<GachaTabItemConponent> tabs = new List<GachaTabItemConponent>();
	private UIGrid grid;
	private UIScrollView scrollView;

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData (obj);
		switch(obj.name)
		{
		case "scrollview":
			scrollView = obj.obj.GetComponent<UIScrollView>();
			scrollView.onDragFinished = OnDragFinished;
			break;
		case "grid":
			grid = obj.obj.GetComponent<UIGrid>();
			obj.obj.DestroyAllChildren();
			break;
		case "collision":
		case "icon0":
		case "icon1":
			break;
		}
	}

	/// <summary>
	/// Number of hidden tabs created up front; AttachTabComponents adds more when more entries
	/// arrive.
	/// </summary>
	private static readonly int InitializeTabUIMax = 9;

	protected override void InitializeAfterSetupGameObjectList()
	{
		AddTab(InitializeTabUIMax);
	}

	public void Setup(List<IGachaViewData> infos, int gachaType)
	{
		StartCoroutine(UpdateTabITems(infos, gachaType));
	}

	private int ActiveTabCount
	{
		get {
			int activeCount = 0;
			// Counts tabs that are shown and have data; the swipe methods use it as their
			// wrap-around bound.
			tabs.ForEach((GachaTabItemConponent tab) => {
				if (tab != null && tab.gameObject.activeSelf && tab.IsActiveTab) {
					activeCount += 1;
				}
			});
			return activeCount;
		}
	}

	public void SwipeNextTab()
	{
		var selectIndex = tabs.FindIndex((GachaTabItemConponent item) => {
			return item.IsSelected;
		});

		if (selectIndex == -1) {
			return;
		}
		// Wraps to the first tab: with 3 active tabs, selection 2 moves to 0.
		if (selectIndex == ActiveTabCount - 1) {
			selectIndex = 0;
		} else {
			selectIndex += 1;
		}
		SwipeTab(selectIndex);
	}

	public void SwipePreviousTab()
	{
		var selectIndex = tabs.FindIndex((GachaTabItemConponent item) => {
			return item.IsSelected;
		});

		if (selectIndex == -1) {
			return;
		}
		// Wraps to the last active tab: with 3 active tabs, selection 0 moves to 2.
		if (selectIndex == 0) {
			selectIndex = ActiveTabCount - 1;
		} else {
			selectIndex -= 1;
		}
		SwipeTab(selectIndex);
	}

	private void SwipeTab(int activeIndex)
	{
		if (activeIndex == -1) {
			return;
		}
		tabs[activeIndex].SetSelectAndPush(true);
		RepositionScrollView(activeIndex);
	}

	private void AddTab(int itemMax)
	{
		var parentTransform = grid.transform;
		var prefab = Resources.Load("UI/Common/Component/pre_Btn_gachaTab") as GameObject;
		for (var i = 0; i < itemMax; i++) {
			var tabObject = UnityEngine.Object.Instantiate(prefab) as GameObject;
			tabObject.transform.SetParentAndReset(parentTransform);
			tabs.Add(tabObject.AddComponent<GachaTabItemConponent>());
			tabObject.gameObject.SetActive(false);
		}
	}

	private void AttachTabComponents(List<IGachaViewData> infos)
	{
		if (tabs.Count < infos.Count) {
			AddTab(infos.Count - tabs.Count);
		}
		// Tabs beyond the entry count are hidden rather than destroyed so later calls can reuse
		// them.
		for(var i = 0; i < tabs.Count; i++) {
			if (i < infos.Count) {
				tabs[i].gameObject.SetActive(true);
				tabs[i].Setup(infos[i]);
			} else {
				tabs[i].gameObject.SetActive(false);
			}
		}
	}

	private System.Collections.IEnumerator UpdateTabITems(List<IGachaViewData> infos, int gachaType)
	{
		AttachTabComponents (infos);
		// The grid is enabled after one frame and repositioned at the end of the next, so the new
		// tabs are laid out before the scroll position is computed.
		yield return null;
		grid.enabled = true;
		yield return new WaitForEndOfFrame();
		grid.Reposition();
		var activeIndex = tabs.FindIndex((GachaTabItemConponent item) => {
			return item.GachaType == gachaType;
		});
		if (activeIndex == -1) {
			yield break;
		}
		// SetSelect, unlike swiping, does not invoke the tab's switch callback.
		tabs[activeIndex].SetSelect(true);
		RepositionScrollView(activeIndex);
	}

	private void RepositionScrollView(int activeIndex)
	{
		var regionWidth = scrollView.panel.baseClipRegion.z;
		var localPosX = scrollView.transform.localPosition.x;
		var leftDiverge = grid.cellWidth * activeIndex;
		var rightDiverge = grid.cellWidth * (activeIndex + 1);
		var repositionX = 0f;
		// Tab edges are cellWidth times the index: with cellWidth 200, clip width 500, index 3 and
		// x at 0, the right edge 800 exceeds 500, so x becomes -300 and the clip offset becomes
		// 300.
		if (localPosX + leftDiverge < 0) {
			 repositionX = -leftDiverge;
		} else if (regionWidth < localPosX + rightDiverge) {
			repositionX = -(rightDiverge - regionWidth);
		} else {
			return ;
		}
		var localPos = scrollView.transform.localPosition;
		localPos.x = repositionX;
		scrollView.transform.localPosition = localPos;
		// The clip offset takes the negated position so the clipped region follows the moved
		// content.
		scrollView.panel.clipOffset = new Vector2(- localPos.x, 0f);
	}

	//UIScrollView　Drag終了通知
	private void OnDragFinished()
	{
	}
}
