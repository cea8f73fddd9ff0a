/*
 * Shows the arena ranking reward panel. SetupByGameObjectData binds the named child objects, and
 * the scroll controller is built once all of them are bound. Setup fills the grid with one banner
 * per entry in G.arenaRankDataHolder and scrolls to the player's current rank. Open activates the
 * collision object and plays the open tween. The close button plays a sound, then runs the close
 * tween, and when it finishes the collision is hidden and OnClose is called.
 */
using LANRIVEX;
using System;
using System.Collections.Generic;
using UnityEngine;

public class ArenaRankingRewardComponent : GameObjectListComponentBase
{
	private enum eANIMATION
	{
		OPEN,
		CLOSE
	}

	private UIScrollView scrollView;

	private UIGrid bannerGrid;

	private GameObject uiCollision;

	private UIScrollBannerControl scrollControl;

	/// <summary>
	/// Filled from the "tween0" and "tween1" objects; Open and Close index it directly, so both
	/// entries must have been registered before either is called.
	/// </summary>
	private Dictionary<ArenaRankingRewardComponent.eANIMATION, Art_UIPlayTweens> anim = new Dictionary<ArenaRankingRewardComponent.eANIMATION, Art_UIPlayTweens>();

	public Action OnClose;

	public static string PrefabPath
	{
		get
		{
			return "UI/Common/Component/pre_Pnl_Arena_RankingReward";
		}
	}

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);
		switch (obj.name)
		{
		case "text0":
		{
			UILabel label = obj.obj.GetComponent<UILabel>();
			label.text = LANRIVEX.Tables.String.ConvertString(329084u);
			break;
		}
		case "scrollview":
			this.scrollView = obj.obj.GetComponent<UIScrollView>();
			break;
		case "scrollview_grid":
			this.bannerGrid = obj.obj.GetComponent<UIGrid>();
			// Alphabetic sorting orders banners by GameObject name, which is why CreateBanners
			// zero-pads the index: unpadded, "banner_10" would sort before "banner_2".
			this.bannerGrid.sorting = UIGrid.Sorting.Alphabetic;
			break;
		case "button0":
		{
			UIButton button = obj.obj.GetComponent<UIButton>();
			EventDelegate.Add(button.onClick, new EventDelegate.Callback(this.PushClose));
			break;
		}
		case "tween0":
			this.anim.Add(ArenaRankingRewardComponent.eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
			this.anim[ArenaRankingRewardComponent.eANIMATION.OPEN].AttachTweenObserver();
			break;
		case "tween1":
			this.anim.Add(ArenaRankingRewardComponent.eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
			this.anim[ArenaRankingRewardComponent.eANIMATION.CLOSE].AttachTweenObserver();
			break;
		case "collision":
			this.uiCollision = obj.obj;
			break;
		}
	}

	protected override void InitializeAfterSetupGameObjectList()
	{
		// Relies on both bannerGrid and scrollView having been bound by SetupByGameObjectData
		// before this runs.
		this.scrollControl = new UIScrollBannerControl(this.bannerGrid.gameObject, this.scrollView.gameObject);
	}

	public void Setup()
	{
		this.uiCollision.SetActive(true);
		this.CreateBanners();
	}

	private void CreateBanners()
	{
		int apparentBannerIndex = this.GetApparentBannerIndex();
		// The fill delegate and the index of the banner to bring into view are both handed to the
		// scroll controller's UpdateBanner coroutine, which supplies the grid transform the
		// banners are parented to.
		base.StartCoroutine(this.scrollControl.UpdateBanner(delegate(Transform gridTransform)
		{
			GameObject getPrefab = ArenaRankingRewardBannerComponent.GetPrefab;
			for (int i = 0; i < G.arenaRankDataHolder.Count; i++)
			{
				GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(getPrefab);
				gameObject.transform.SetParentAndReset(gridTransform);
				gameObject.name = "banner_" + i.ToString("000");
				ArenaRankingRewardBannerComponent arenaRankingRewardBannerComponent = gameObject.AddComponent<ArenaRankingRewardBannerComponent>();
				arenaRankingRewardBannerComponent.Setup(G.arenaRankDataHolder[i]);
			}
		}, apparentBannerIndex));
	}

	private int GetApparentBannerIndex()
	{
		// Finds the table row whose rank_id equals the player's arena rank; with no match the last
		// row is used, e.g. 8 rows and no match give index 7, and an empty table gives -1.
		int index = G.arenaRankDataHolder.FindIndex((LANRIVEX.Tables.ArenaRankData data) => data.rank_id == G.UserInfo.ArenaRank);
		if (index == -1)
		{
			index = G.arenaRankDataHolder.Count - 1;
		}
		return index;
	}

	public void Open()
	{
		this.uiCollision.SetActive(true);
		this.anim[ArenaRankingRewardComponent.eANIMATION.OPEN].Play();
	}

	private void Close()
	{
		Art_UIPlayTweensExtensions.Play(this.anim[ArenaRankingRewardComponent.eANIMATION.CLOSE], delegate
		{
			this.uiCollision.SetActive(false);
			this.OnClose();
		});
	}

	private void PushClose()
	{
		G.audioManager.PlaySE(1001, eSOUNDPRIORITY.SYSTEM_SE);
		this.Close();
	}
}
