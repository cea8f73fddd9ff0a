/*
 * Builds the event stage list panel. The base class reports each named prefab child, and the
 * matching fields are bound as it does. Setup then fills an area banner and a scrolling column of
 * stage banners from the area's event stages. Banner rows are made on first need, reused on every
 * refresh, and cleared rather than destroyed when a list is shorter. The scroll stops at the first
 * uncleared stage. Setup has to come after the child binding, because it uses the area banner,
 * background sprite and banner control made there.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QuestStageSelectEventComponent : QuestStageListBaseComponent
{
	public static string PrefabPath
	{
		get
		{
			return "UI/Common/Component/pre_Pnl_Quest_StageSelect_Event";
		}
	}

	/// <summary>
	/// Creates the area banner under node0 and returns its object through the group id.
	/// </summary>
	private UIManager uiManager = new UIManager();
	private QuestAreaEventBannerComponent areaBanner;
	private UI2DSprite bgSprite;
	private Dictionary<eANIMATION, Art_UIPlayTweens> anim = new Dictionary<eANIMATION, Art_UIPlayTweens>();
	private GameObject bannerPrefab;

	/// <summary>
	/// Holds the stage banners, indexed by list position. The pool only grows, and banners past the
	/// current list length are cleared.
	/// </summary>
	private List<QuestStageBannerComponent> banners = new List<QuestStageBannerComponent>();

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
		// Each case binds one named child, and any other child is left alone. A second tween0 or
		// tween1 would make Dictionary.Add throw.
		switch (obj.name)
		{
		case "text0":
			obj.obj.GetComponent<UILabel>().text = LANRIVEX.Tables.String.ConvertString(86559u);
			break;
		case "node0":
			// Existing children are destroyed first, so only the newly added area banner sits
			// under node0.
			obj.obj.DestroyAllChildren();
			var uiGroupId = this.uiManager.addGroup(QuestAreaEventBannerComponent.PrefabPath, obj.obj.transform, string.Empty);
			this.areaBanner = this.uiManager.getGameObject(uiGroupId).AddComponent<QuestAreaEventBannerComponent>();
			break;
		case "sprite0":
			this.bgSprite = obj.obj.GetComponent<UI2DSprite>();
			break;
		case "list1":
			obj.obj.SetActive(false);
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
		// The banner prefab is loaded on first use and kept for every later banner.
		if (this.bannerPrefab == null)
		{
			this.bannerPrefab = QuestStageBannerComponent.LoadBannerPrefab();
		}

		var go = GameObject.Instantiate(this.bannerPrefab);
		var component = go.AddComponent<QuestStageBannerComponent>();
		// Every banner reports taps back through this component, so a tapped stage reaches
		// OnSelectedStage.
		component.OnSelectBanner = this.selectedStage;
		component.OnOpenReward = this.stageReward;
		component.OnOpenNormList = this.openNorm;
		return component;
	}

	public void Setup(QuestListController.AreaInfo areaInfo, bool isNavigation)
	{
		this.areaBanner.Setup(areaInfo, false);
		// The coroutine first waits for the end of the frame. Because of that, isNavigation, which
		// is assigned just below, is already set when BannerRefresh reads it.
		this.StartCoroutine(this.FirstUpdateBanner(areaInfo.EventStages));
		this.isNavigation = isNavigation;

		this.bgSprite.sprite2D = G.dataloadManager.LoadAsAreaImage(areaInfo.Master.area_model_id);
	}

	public void Open(Action onTweenEnd)
	{
		// Throws KeyNotFoundException if no tween0 child was bound.
		this.anim[eANIMATION.OPEN].Play(onTweenEnd);
	}

	public void Close(Action onTweenEnd)
	{
		this.anim[eANIMATION.CLOSE].Play(onTweenEnd);
	}

	public void SwitchList(List<QuestListController.StageInfo> activeStageList)
	{
		// Unlike the first update, this does not wait a frame. The scroll index is worked out from
		// the list before the refresh runs.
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
		// uncleared one. The flag is written onto the StageInfo objects held in the list itself.
		var isNextSearch = false;
		for (int i = 0 ; i < activeStageList.Count ; ++i)
		{
			QuestStageBannerComponent bannerComponent;
			// A position that already has a pooled banner reuses it. Past that point, a new banner
			// is generated and parented under the grid root.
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
			if (!isNextSearch && activeStageList[i].Master.stage_difficulty == LANRIVEX.Tables.eSTAGE_DIFFICULTY.NORMAL && !activeStageList[i].IsLock && activeStageList[i].status != eSTAGE_USERSTATUS.CLEARED)
			{
				activeStageList[i].IsNext = true;
				isNextSearch = true;
			}

			// セットアップ
			bannerComponent.Setup(activeStageList[i], false, this.isNavigation);
		}

		// Example: with 5 pooled banners and 3 stages, banners 3 and 4 are cleared but stay in the
		// pool for a later, longer list.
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
		// Returns the index of the first stage that is not CLEARED, or Count when every stage is
		// cleared or the list is empty. For CLEARED, CLEARED, other, CLEARED it returns 2.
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

	/// <summary>
	/// Keys for the open and close tweens bound from tween0 and tween1.
	/// </summary>
	private enum eANIMATION : byte
	{
		OPEN,
		CLOSE
	}
}
