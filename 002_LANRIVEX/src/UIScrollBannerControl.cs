/*
 * Refreshes a banner grid inside a scroll view and then scrolls so that a chosen row is in view.
 * The constructor empties the grid, so callers build every row in the refresh callback.
 */
using System;
using System.Collections;
using UnityEngine;

public class UIScrollBannerControl
{
	private UIScrollView bannerScrollView;
	private UIGrid bannerRootGrid;

	public UIScrollBannerControl(GameObject grid, GameObject scroll)
	{
		// バナー用の既存childを削除
		grid.DestroyAllChildren();

		this.bannerRootGrid = grid.GetComponent<UIGrid>();
		this.bannerScrollView = scroll.GetComponent<UIScrollView>();
	}

	public IEnumerator UpdateBanner(Action<Transform> bannerRefresh, int activeItemIndex)
	{
		// バナー更新
		bannerRefresh(this.bannerRootGrid.transform);

		// グリッドの位置を再計算する
		yield return null;
		// The steps are spread over frames so that Reposition sees the rows the callback added and
		// the scroll reset comes after the grid layout.
		this.bannerRootGrid.enabled = true;
		yield return new WaitForEndOfFrame();
		this.bannerRootGrid.Reposition();

		// スクロールバーの位置を再設定する
		yield return new WaitForEndOfFrame();
		this.bannerScrollView.ResetPosition();
		this.RepositionScrollView(activeItemIndex);
	}

	/*
		NEXTマークが見えるように
	*/
	private void RepositionScrollView(int activeIndex)
	{
		// 表示可能サイズ比
		var totalHeight = this.bannerRootGrid.cellHeight * this.bannerRootGrid.transform.childCount;
		if (totalHeight < this.bannerScrollView.panel.GetViewSize().y) return;

		// Example: index 2 with 5 children gives 0.5, which is halfway down. childCount also
		// counts inactive children.
		var listCompleteRate = (float)activeIndex / (float)(this.bannerRootGrid.transform.childCount - 1);
		this.bannerScrollView.SetDragAmount(0, listCompleteRate, true); //y:100%~listNum
	}
}
