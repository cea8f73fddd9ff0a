/*
 * Builds the revenge event stage list panel. Named children are bound as the base class reports
 * them, and then Setup fills a revenge area banner, a stacked item count and a scrolling column of
 * stage banners from the area's event stages. Stage banners are pooled, reused on each refresh,
 * and cleared rather than destroyed when a list is shorter. The scroll goes to the first uncleared
 * stage. Setup relies on node0, sprite0 and list1 having been bound first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QuestStageSelectRevengeComponent : QuestStageListBaseComponent
{
	public static string PrefabPath
	{
		get
		{
			return "UI/Common/Component/pre_Pnl_Quest_StageSelect_Event";
		}
	}

	private enum eANIMATION : byte
	{
		OPEN,
		CLOSE
	}

	private UIManager uiManager = new UIManager();
	private QuestAreaRevengeBannerComponent areaBanner;
	private UI2DSprite bgSprite;
	private Dictionary<eANIMATION, Art_UIPlayTweens> anim = new Dictionary<eANIMATION, Art_UIPlayTweens>();
	private GameObject bannerPrefab;

	private List<QuestStageBannerComponent> banners = new List<QuestStageBannerComponent>();
	/// <summary>
	/// Shows the stacked item count that Setup reads.
	/// </summary>
	private UILabel wantedCountLabel;

	public Action<QuestListController.StageInfo> OnSelectedStage;
	private bool isNavigation;

	protected void selectedStage(QuestListController.StageInfo stage)
	{
		if (this.OnSelectedStage != null)
		{
			this.OnSelectedStage(stage);
		}
	}

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		// Each named child is bound once. A repeated tween0 or tween1 makes Dictionary.Add throw.
		switch (obj.name)
		{
		case "text0":
			obj.obj.GetComponent<UILabel>().text = LANRIVEX.Tables.String.ConvertString(86564u);
			break;
		case "node0":
			obj.obj.DestroyAllChildren();
			var uiGroupId = this.uiManager.addGroup(QuestAreaRevengeBannerComponent.PrefabPath, obj.obj.transform, string.Empty);
			this.areaBanner = this.uiManager.getGameObject(uiGroupId).AddComponent<QuestAreaRevengeBannerComponent>();
			break;
		case "sprite0":
			this.bgSprite = obj.obj.GetComponent<UI2DSprite>();
			break;
		case "list1":
			// list1 stays visible here, and its text0 label is taken for the count.
			this.wantedCountLabel = obj.GetComponent<Art_GameObjectList>().FindByName("text0").GetComponent<UILabel>();
			break;
		case "tween0":
			this.anim.Add(eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "tween1":
			this.anim.Add(eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
			break;
		}
	}

	protected override void InitializeAfterSetupGameObjectList()
	{
		var list = this.CurrentGameObjectList;
		this.bannerControl = new UIScrollBannerControl(list.FindByName("grid"), list.FindByName("scrollview"));
	}

	private QuestStageBannerComponent Generate()
	{
		if (this.bannerPrefab == null)
		{
			// The banner prefab is loaded once and reused for later banners.
			this.bannerPrefab = QuestStageBannerComponent.LoadBannerPrefab();
		}

		var go = GameObject.Instantiate(this.bannerPrefab);
		var component = go.AddComponent<QuestStageBannerComponent>();
		component.OnSelectBanner = this.selectedStage;
		component.OnOpenReward = this.stageReward;
		component.OnOpenNormList = this.openNorm;
		return component;
	}

	public void Setup(QuestListController.AreaInfo areaInfo, bool isNavigation)
	{
		this.areaBanner.Setup(areaInfo, false);
		// FirstUpdateBanner waits for the end of the frame before refreshing, which is why
		// isNavigation can be assigned after the coroutine starts.
		this.StartCoroutine(this.FirstUpdateBanner(areaInfo.EventStages));
		this.isNavigation = isNavigation;

		// The "#,0" format adds group separators, so 12345 shows as 12,345 using the current
		// culture's separator.
		this.wantedCountLabel.text = G.StackedItemInventory.GetCount(Constants.STACKED_ITEM_MASTER_ID_EVENT_TICKET_REVENGE_TICKET).ToString("#,0");
		this.bgSprite.sprite2D = G.dataloadManager.LoadAsAreaImage(areaInfo.Master.area_model_id);
	}

	public void Open(Action onTweenEnd)
	{
		this.anim[eANIMATION.OPEN].Play(onTweenEnd);
	}

	public void Close(Action onTweenEnd)
	{
		this.anim[eANIMATION.CLOSE].Play(onTweenEnd);
	}

	public void SwitchList(List<QuestListController.StageInfo> activeStageList)
	{
		// Unlike the first draw, this redraw starts at once, and the scroll index is computed
		// before the refresh runs.
		this.StartCoroutine(this.bannerControl.UpdateBanner(
			(tr) => {
				this.BannerRefresh(tr, activeStageList);
			},
			this.GetActiveBannerIndex(activeStageList)
			));
	}

	private IEnumerator FirstUpdateBanner(List<QuestListController.StageInfo> activeStageList)
	{
		yield return new WaitForEndOfFrame();

		// バナーの更新
		yield return this.StartCoroutine(this.bannerControl.UpdateBanner(
			(tr) => {
				this.BannerRefresh(tr, activeStageList);
			},
			this.GetActiveBannerIndex(activeStageList)
		));
	}

	private void BannerRefresh(Transform bannerRootTr, List<QuestListController.StageInfo> activeStageList)
	{
		// Each refresh gives the NEXT mark to at most one stage: the first NORMAL, unlocked,
		// uncleared one. It is written onto the list's own StageInfo objects.
		var isNextSearch = false;
		for (int i = 0 ; i < activeStageList.Count ; ++i)
		{
			var stageInfo = activeStageList[i];
			QuestStageBannerComponent bannerComponent;
			// A pooled banner is reused when one exists at this position; otherwise a new one is
			// generated under the grid root.
			if (i < this.banners.Count)
			{
				bannerComponent = this.banners[i];
			}
			else
			{
				bannerComponent = this.Generate();
				bannerComponent.transform.SetParentAndReset(bannerRootTr);
				this.banners.Add(bannerComponent);
			}

			// NEXTマーク設定
			if (!isNextSearch && stageInfo.Master.stage_difficulty == LANRIVEX.Tables.eSTAGE_DIFFICULTY.NORMAL && !stageInfo.IsLock && stageInfo.status != eSTAGE_USERSTATUS.CLEARED)
			{
				stageInfo.IsNext = true;
				isNextSearch = true;
			}

			// セットアップ
			bannerComponent.Setup(stageInfo, false, this.isNavigation);
		}

		// Example: 4 pooled banners and 1 stage clear banners 1 to 3, and they stay in the pool.
		if (activeStageList.Count < this.banners.Count)
		{
			for (int i = activeStageList.Count ; i < this.banners.Count ; ++i)
			{
				this.banners[i].Clear();
			}
		}
	}

	/**
		現在最も攻略を進めているエリア（いわゆるNEXT状態）の部分までスクロールする
	*/
	private int GetActiveBannerIndex(List<QuestListController.StageInfo> activeStageList)
	{
		// Gives the first non-CLEARED index, or the list length when all stages are cleared. For
		// CLEARED, CLEARED, CLEARED it returns 3, which UpdateBanner receives as the scroll
		// target.
		var activeIndex = 0;
		var isHitActive = false;
		for (int i = 0; i < activeStageList.Count; i++)
		{
			if (activeStageList[i].status != eSTAGE_USERSTATUS.CLEARED)
			{
				isHitActive = true;
				activeIndex = i;
				break;
			}
		}

		if (isHitActive)
		{
			// 非クリアステージが見つかった
			return activeIndex;
		}
		else
		{
			// 非クリアステージがなかった
			return activeStageList.Count;
		}
	}
}
