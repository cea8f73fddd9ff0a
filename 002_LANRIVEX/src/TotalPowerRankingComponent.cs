/*
 * A ranking panel for total power: a header with the player's own rank and power, and a scrolling
 * grid holding a fixed number of banners, one per ranker. The banners are instantiated once after
 * the object list is set up, and the panel is then hidden until Setup shows it and fills one
 * banner per data entry. Open and Close play tweens around the collision object. OnClose fires
 * from the close button, and OnSelectUser forwards a clicked banner's friend code.
 */
using UnityEngine;
using System.Collections.Generic;
using LANRIVEX;

public class TotalPowerRankingComponent : GameObjectListComponentBase {
	public static string PrefabPath {
		get { return "UI/Common/Component/pre_Pnl_TotalPower_Ranking"; }
	}

	/// <summary>
	/// Filled from tween0 and tween1; Open and Close index it directly, so both entries must exist.
	/// </summary>
	private Dictionary<eANIMATION, Art_UIPlayTweens> anim = new Dictionary<eANIMATION, Art_UIPlayTweens>();

	private UIMyRanking myRanking;
	private UIScrollView scrollView;
	private UIGrid bannerGrid;
	private GameObject uiCollision;
	private List<TotalPowerRankingBannerComponent> banners = new List<TotalPowerRankingBannerComponent>();

	#region action
	public System.Action OnClose;
	public System.Action<string> OnSelectUser;
	#endregion

	#region callback
	protected override void SetupByGameObjectData(GameObjectData obj) {
		switch(obj.name) {
		case "text0":
			obj.obj.GetComponent<UILabel>().text = LANRIVEX.Tables.String.ConvertString(329082);
			break;
		case "text1":
			obj.obj.GetComponent<UILabel>().text = LANRIVEX.Tables.String.ConvertString(394624);
			break;
		case "list0": // スコア
			myRanking = new UIMyRanking(obj.obj.GetComponent<Art_GameObjectList>());
			break;
		case "scrollview":
			scrollView = obj.obj.GetComponent<UIScrollView>();
			break;
		case "scrollview_collision":
		case "scrollview_bar":
			break;
		case "scrollview_grid":
			bannerGrid = obj.obj.GetComponent<UIGrid>();
			// Removes existing grid children, so only the banners made by CreateBanners remain in
			// the grid.
			bannerGrid.gameObject.DestroyAllChildren();
			break;
		case "button0":
			var button0 = obj.obj.GetComponent<UIButton>();
			EventDelegate.Add(button0.onClick, PushClose);
			break;
		case "tween0":
			anim.Add(eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
			anim[eANIMATION.OPEN].AttachTweenObserver();
			break;
		case "tween1":
			anim.Add(eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
			anim[eANIMATION.CLOSE].AttachTweenObserver();
			break;
		case "collision":
			uiCollision = obj.obj;
			break;
		}
	}

	private enum eANIMATION {
		OPEN,
		CLOSE,
	}

	/// <summary>
	/// Runs after the list has cached bannerGrid, which CreateBanners needs, then hides the panel
	/// until Setup.
	/// </summary>
	protected override void InitializeAfterSetupGameObjectList() {
		base.InitializeAfterSetupGameObjectList();
		CreateBanners();
		base.gameObject.SetActive(false);
	}
	#endregion

	#region interface
	/// <summary>
	/// Banners past datas.Count are hidden, and entries past the banner count are dropped. With 10
	/// banners and 3 rankers, banners 0 to 2 are filled and 3 to 9 are hidden. OnSelect is
	/// reassigned on every call.
	/// </summary>
	public void Setup(LANRIVEX.Api.UserTotalPowerRanker myData, List<LANRIVEX.Api.UserTotalPowerRanker> datas) {
		base.gameObject.SetActive(true);
		myRanking.Setup(myData);
		for(int i = 0;i < banners.Count; i++) {
			banners[i].gameObject.SetActive(i < datas.Count);
			if(i < datas.Count) {
				banners[i].Setup(datas[i]);
				banners[i].OnSelect = PushBanner;
			}
		}
		Reposition();
	}

	/// <summary>bannerPrefabの作成。固定数</summary>
	private void CreateBanners() {
		// The banner count is read from the config holder once here; Setup never adds banners.
		var max = G.configParamHolder.Param<uint>(24577u, 1);
		var prefab = TotalPowerRankingBannerComponent.Prefab;
		for(int i = 0; i < max; i++) {
			var go = Object.Instantiate(prefab);
			// Zero-padded names such as rank_007 make alphabetic grid sorting match creation order
			// for indexes 0 to 999.
			go.name = "rank_" + i.ToString("000");
			go.transform.SetParentAndReset(bannerGrid.transform);
			var banner = go.AddComponent<TotalPowerRankingBannerComponent>();
			banners.Add(banner);
		}
	}

	private void Reposition() {
		// ソートしないと順番が期待と異なる
		bannerGrid.sorting = UIGrid.Sorting.Alphabetic;
		// 非表示は飛ばす
		bannerGrid.hideInactive = true;
		bannerGrid.enabled = true;
		bannerGrid.Reposition();
		// 位置リセット
		scrollView.SetDragAmount(0, 0, true);
	}

	/// <summary>コリジョンをオンにした後Openアニメーション</summary>
	public void Open(System.Action onTweenEnd) {
		uiCollision.SetActive(true);
		anim[eANIMATION.OPEN].Play(onTweenEnd);
	}

	/// <summary>Closeアニメーション後コリジョンをオフにする</summary>
	public void Close(System.Action onTweenEnd) {
		// The collision is disabled only in the completion callback, so it stays active for the
		// whole tween.
		anim[eANIMATION.CLOSE].Play(() => {
			uiCollision.SetActive(false);
			if(onTweenEnd != null) {
				onTweenEnd();
			}
		});
	}
	#endregion

	#region event
	private void PushClose() {
		// Plays the system sound effect before notifying the listener, so the sound plays even
		// when OnClose is null.
		G.audioManager.PlaySE((ushort)1001, eSOUNDPRIORITY.SYSTEM_SE);
		if(OnClose != null) {
			OnClose();
		}
	}

	/// <summary>バナーが押された</summary>
	private void PushBanner(string friendCode) {
		if(OnSelectUser != null) {
			OnSelectUser(friendCode);
		}
	}
	#endregion

	/// <summary>自分の点</summary>
	private class UIMyRanking {
		private UITotalPowerLabel powerLabel;
		private GameObject rankOutRoot;
		private GameObject rankInRoot;
		private UILabel rankingLabel;

		/// <summary>
		/// Expects list0 and list1 in the given list and text0 inside list1, while text1 and text2
		/// feed the power label.
		/// </summary>
		public UIMyRanking(Art_GameObjectList objList) {
			powerLabel = new UITotalPowerLabel(objList, "text1", "text2");
			rankOutRoot = objList.FindByName("list0");
			var sublist = objList.FindByName("list1").GetComponent<Art_GameObjectList>();
			rankInRoot = sublist.gameObject;
			rankingLabel = sublist.FindByName("text0").GetComponent<UILabel>();
		}

		public void Setup(LANRIVEX.Api.UserTotalPowerRanker myData) {
			// A null ranking means the player is unranked: the out-of-rank group shows, and the
			// rank label keeps its previous text.
			rankInRoot.SetActive(myData.RankingNullable.HasValue);
			rankOutRoot.SetActive(!myData.RankingNullable.HasValue);
			powerLabel.Setup((uint)myData.TotalPower);
			if(myData.RankingNullable.HasValue) {
				rankingLabel.text = myData.Ranking.ToString();
			}
		}
	}
}
