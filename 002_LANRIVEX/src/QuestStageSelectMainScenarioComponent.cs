/*
 * Builds the main story stage list. Named children are bound as the base class reports them, and
 * then Setup fills the boss banner, the three difficulty tabs and a scrolling column of stage
 * banners for the starting difficulty. Each tab shows its episode id and is locked according to
 * the area's progress state. SwitchList redraws the same banner pool with another list, and every
 * refresh also redraws or clears the boss banner based on the first stage shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;
using System.Linq.Expressions;

/// <summary>
/// Main story panel with EASY, NORMAL and HARD difficulty tabs and a boss banner that follows the
/// list shown.
/// </summary>
public class QuestStageSelectMainScenarioComponent : QuestStageListBaseComponent
{
	public static string PrefabPath
	{
		get
		{
			return "UI/Common/Component/pre_Pnl_Quest_StageSelect_MainScenario";
		}
	}

	private enum eANIMATION : byte
	{
		OPEN,
		CLOSE
	}

	private UIManager uiManager = new UIManager();
	private QuestMainBossComponent areaBanner;
	private UI2DSprite bgSprite;
	private Dictionary<eANIMATION, Art_UIPlayTweens> anim = new Dictionary<eANIMATION, Art_UIPlayTweens>();
	private GameObject bannerPrefab;

	private List<QuestStageBannerComponent> banners = new List<QuestStageBannerComponent>();
	/// <summary>
	/// Holds the episode-number label of each difficulty tab. It is filled once in
	/// InitializeAfterSetupGameObjectList and read by SetupTabs.
	/// </summary>
	private Dictionary<LANRIVEX.Tables.eSTAGE_DIFFICULTY, UILabel> episodenoLabels = new Dictionary<LANRIVEX.Tables.eSTAGE_DIFFICULTY, UILabel>();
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
		switch (obj.name)
		{
		case "text0":
			obj.obj.GetComponent<UILabel>().text = LANRIVEX.Tables.String.ConvertString(86557u);
			break;
		case "node0":
			obj.obj.DestroyAllChildren();
			// node0 is emptied first so that it ends up holding only the new boss banner.
			var uiGroupId = this.uiManager.addGroup(QuestMainBossComponent.PrefabPath, obj.obj.transform, string.Empty);
			this.areaBanner = this.uiManager.getGameObject(uiGroupId).AddComponent<QuestMainBossComponent>();
			break;
		case "sprite0":
			this.bgSprite = obj.obj.GetComponent<UI2DSprite>();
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

		// Tab order sets the tab index: EASY is 0, NORMAL is 1 and HARD is 2.
		this.AddTab(LANRIVEX.Tables.eSTAGE_DIFFICULTY.EASY, list.FindByName("list1").GetComponent<Art_GameObjectList>().FindByName("list0").GetComponent<Art_GameObjectList>());
		this.AddTab(LANRIVEX.Tables.eSTAGE_DIFFICULTY.NORMAL, list.FindByName("list1").GetComponent<Art_GameObjectList>().FindByName("list1").GetComponent<Art_GameObjectList>());
		this.AddTab(LANRIVEX.Tables.eSTAGE_DIFFICULTY.HARD, list.FindByName("list1").GetComponent<Art_GameObjectList>().FindByName("list2").GetComponent<Art_GameObjectList>());

		// Each label is the text0 child inside the same tab list that AddTab received for that
		// difficulty.
		this.episodenoLabels.Add(LANRIVEX.Tables.eSTAGE_DIFFICULTY.EASY, list.FindByName("list1").GetComponent<Art_GameObjectList>().FindByName("list0").GetComponent<Art_GameObjectList>().FindByName("text0").GetComponent<UILabel>());
		this.episodenoLabels.Add(LANRIVEX.Tables.eSTAGE_DIFFICULTY.NORMAL, list.FindByName("list1").GetComponent<Art_GameObjectList>().FindByName("list1").GetComponent<Art_GameObjectList>().FindByName("text0").GetComponent<UILabel>());
		this.episodenoLabels.Add(LANRIVEX.Tables.eSTAGE_DIFFICULTY.HARD, list.FindByName("list1").GetComponent<Art_GameObjectList>().FindByName("list2").GetComponent<Art_GameObjectList>().FindByName("text0").GetComponent<UILabel>());

		// The banner control's constructor empties the grid, so no prefab rows end up in the
		// banner pool.
		this.bannerControl = new UIScrollBannerControl(list.FindByName("grid"), list.FindByName("scrollview"));
	}

	private QuestStageBannerComponent Generate()
	{
		if (this.bannerPrefab == null)
		{
			this.bannerPrefab = QuestStageBannerComponent.LoadBannerPrefab();
		}

		var go = GameObject.Instantiate(this.bannerPrefab);
		var component = go.AddComponent<QuestStageBannerComponent>();
		component.OnSelectBanner = this.selectedStage;
		component.OnOpenReward = this.stageReward;
		component.OnOpenNormList = this.openNorm;
		return component;
	}

	public void Setup(QuestListController.AreaInfo areaInfo, LANRIVEX.Tables.eSTAGE_DIFFICULTY firstDifficulty, bool isNavigation)
	{
		this.areaBanner.Setup(areaInfo, !isNavigation);
		// Tabs are labelled and locked before the banners are built. The banner coroutine waits
		// for the end of the frame, so isNavigation is set below before BannerRefresh reads it.
		this.SetupTabs(areaInfo);
		// The list for firstDifficulty is drawn first, which matches the default tab chosen next.
		this.StartCoroutine(this.FirstUpdateBanner(areaInfo.Stages[firstDifficulty]));
		this.SetDefaultTab(firstDifficulty);
		this.isNavigation = isNavigation;

		this.bgSprite.sprite2D = G.dataloadManager.LoadAsAreaImage(areaInfo.Master.area_model_id);
	}

	private void SetupTabs(QuestListController.AreaInfo areaInfo)
	{
		// 難易度ボタンのエピソードNO表示＆解放ステータスの更新
		foreach (LANRIVEX.Tables.eSTAGE_DIFFICULTY d in Enum.GetValues(typeof(LANRIVEX.Tables.eSTAGE_DIFFICULTY)))
		{
			// The loop covers every eSTAGE_DIFFICULTY value, so each value needs an entry in
			// episodenoLabels or the indexer throws. A difficulty with no episode data shows a
			// dash.
			var episodeData = LANRIVEX.Tables.EpisodeData.Get(areaInfo.Master.areaId, d);
			if (episodeData != null)
			{
				this.episodenoLabels[d].text = episodeData.episode_id.ToString();
			}
			else
			{
				this.episodenoLabels[d].text = "-";
			}
			this.LockTab(d, areaInfo.State[d] == QuestListController.ePROGRESS_STATE.LOCKED);
		}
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
		// Redraws the shared banner pool with another list, without the end-of-frame wait that the
		// first draw uses. The scroll index is taken before the refresh runs.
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
		// uncleared one. So EASY and HARD lists never receive it here. The flag is written onto
		// the StageInfo objects in the list.
		var isNextSearch = false;
		for (int i = 0 ; i < activeStageList.Count ; ++i)
		{
			QuestStageBannerComponent bannerComponent;
			// A position that already has a pooled banner reuses it, and a longer list generates
			// new banners under the grid root.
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

		// Banners past the end of the list are cleared but kept, so the pool is as large as the
		// longest list shown so far.
		if (activeStageList.Count < this.banners.Count)
		{
			for (int i = activeStageList.Count ; i < this.banners.Count ; ++i)
			{
				this.banners[i].Clear();
			}
		}

		// ボス画像部分を更新する
		if (activeStageList.Count > 0)
		{
			// The boss banner is keyed by the first stage's area and difficulty. When no episode
			// data matches, it keeps what it last showed, and an empty list clears it.
			var episodeData = LANRIVEX.Tables.EpisodeData.Get(activeStageList[0].Master.area_id, activeStageList[0].Master.stage_difficulty);
			if (episodeData != null)
			{
				this.areaBanner.Reflesh(episodeData, activeStageList);
			}
		}
		else
		{
			this.areaBanner.Clear();
		}
	}

	/**
		現在最も攻略を進めているエリア（いわゆるNEXT状態）の部分までスクロールする
	*/
	private int GetActiveBannerIndex(List<QuestListController.StageInfo> activeStageList)
	{
		// Returns the first index whose stage is not CLEARED, or Count when there is none. For
		// CLEARED, other, other it gives 1, and UpdateBanner receives that value as the scroll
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
