/*
 * Presents quest area selection as three switchable panels (main scenario, event, revenge) and
 * reports the area the player picks through OnSelectArea. OnInitialize must run first: it loads
 * the panels, attaches their components and registers them in areaSelectSwitcher under their list
 * type. The Open* entry points store the category-keyed area lists and call Setup, which feeds the
 * chosen category's panel. The tab callbacks then route through ChangeCategory, which swaps panels
 * with a close-then-open tween and records the choice as the default quest category.
 */
using UnityEngine;
using System.Collections.Generic;
using LANRIVEX.Tables;
using System;
using LANRIVEX.Task;

public class QuestAreaSelectController : QuestListController.IStageSelectController
{
	/// <summary>
	/// Owns every panel loaded here; OnRelease cleans them all up through it.
	/// </summary>
	private UIManager m_UIManager;

	private ushort m_PnlQuestAreaSelect;
	private ushort m_PnlQuestAreaSelectForEvent;
	private ushort m_PnlQuestAreaSelectForRevenge;
	public enum eAREALISTTYPE
	{
		NORMAL = 1,
		EVENT = 2,
		REVENGE = 3,
	}
	/// <summary>
	/// Maps each list type to its panel so Open and Close can be called without branching on the
	/// category.
	/// </summary>
	Dictionary<eAREALISTTYPE, QuestAreaSelectSwitchInterface> areaSelectSwitcher = new Dictionary<eAREALISTTYPE, QuestAreaSelectSwitchInterface>();
	/// <summary>
	/// Type of the panel currently shown; ChangeCategory reads it to decide which panel to close
	/// before opening the new one.
	/// </summary>
	eAREALISTTYPE activeCategory = eAREALISTTYPE.NORMAL;

	public Action<QuestListController.AreaInfo> OnSelectArea;

	private QuestAreaSelectMainScenarioComponent areaListComponent;
	private QuestAreaSelectEventComponent areaEventListComponent;
	private QuestAreaSelectRevengeComponent areaRevengeListComponent;

	/// <summary>
	/// True for room search and room create, false for free play; only the main scenario panel
	/// receives it.
	/// </summary>
	private bool isForceList;

	/// <summary>
	/// Area lists keyed by table category. ChangeCategory reads NORMAL and EVENT for the main
	/// panel, SPECIAL for the event panel and REVENGE for the revenge panel.
	/// </summary>
	Dictionary<AreaData.eCATEGORY, List<QuestListController.AreaInfo>> areaInfoList;


	/// <summary>
	/// 選択する
	/// </summary>
	void selectArea(QuestListController.AreaInfo info)
	{
		// The confirm sound plays even when info is null or nobody is subscribed.
		PlaySE(SoundSE.ID.System_Enter);
		if (OnSelectArea != null && info != null)
		{
			OnSelectArea(info);
		}
	}

	#region ステージ一覧-初期化
	/// <summary>
	/// 初期化
	/// </summary>
	public void OnInitialize()
	{
		m_UIManager = new UIManager();

		m_PnlQuestAreaSelect = m_UIManager.addPanel("UI/Common/Component/pre_Pnl_Quest_AreaSelect_MainScenario");
		// A handle of 0 means the panel failed to load; setup stops here, and no later panel is
		// loaded or registered.
		if (m_PnlQuestAreaSelect == 0)
		{
			TriLogger.Log("pre_Pnl_Quest_AreaSelect_MainScenario load error");
			return;
		}
		areaListComponent = m_UIManager.getTransform(m_PnlQuestAreaSelect).gameObject.AddComponent<QuestAreaSelectMainScenarioComponent>();
		areaListComponent.OnSelectedArea = selectArea;
		areaListComponent.PushTab = (tab) =>
		{
			switch (tab)
			{
				case QuestAreaSelectMainScenarioComponent.eTab.Event:
					ChangeCategory(eAREALISTTYPE.EVENT, null);
					break;
				case QuestAreaSelectMainScenarioComponent.eTab.Revenge:
					// Switching to revenge may first show the revenge boss feature guide; the
					// category changes only once that guide's close callback runs.
					CheckRevengeBossFeatureGuide(() =>
					{
						ChangeCategory(eAREALISTTYPE.REVENGE, null);
					});
					break;
			}
		};

		m_PnlQuestAreaSelectForEvent = m_UIManager.addPanel("UI/Common/Component/pre_Pnl_Quest_AreaSelect_Event");
		if (m_PnlQuestAreaSelectForEvent == 0)
		{
			TriLogger.Log("pre_Pnl_Quest_AreaSelect_Event load error");
			return;
		}
		areaEventListComponent = m_UIManager.getTransform(m_PnlQuestAreaSelectForEvent).gameObject.AddComponent<QuestAreaSelectEventComponent>();
		areaEventListComponent.OnSelectedArea = selectArea;
		areaEventListComponent.PushTab = (tab) =>
		{
			switch (tab)
			{
				case QuestAreaSelectEventComponent.eTab.Scenario:
					ChangeCategory(eAREALISTTYPE.NORMAL, null);
					break;
				case QuestAreaSelectEventComponent.eTab.Revenge:
					CheckRevengeBossFeatureGuide(() =>
					{
						ChangeCategory(eAREALISTTYPE.REVENGE, null);
					});
					break;
			}
		};

		m_PnlQuestAreaSelectForRevenge = m_UIManager.addPanel("UI/Common/Component/pre_Pnl_Quest_AreaSelect_Revenge");
		if (m_PnlQuestAreaSelectForRevenge == 0)
		{
			TriLogger.Log("pre_Pnl_Quest_AreaSelect_Revenge load error");
			return;
		}
		areaRevengeListComponent = m_UIManager.getTransform(m_PnlQuestAreaSelectForRevenge).gameObject.AddComponent<QuestAreaSelectRevengeComponent>();
		areaRevengeListComponent.OnSelectedArea = selectArea;
		areaRevengeListComponent.PushTab = (tab) =>
		{
			switch (tab)
			{
				case QuestAreaSelectRevengeComponent.eTab.Scenario:
					ChangeCategory(eAREALISTTYPE.NORMAL, null);
					break;
				case QuestAreaSelectRevengeComponent.eTab.Event:
					ChangeCategory(eAREALISTTYPE.EVENT, null);
					break;
			}
		};

		// Registered only after all three panels load, so the switcher lookups in ChangeCategory
		// and Close depend on a full OnInitialize.
		areaSelectSwitcher.Add(eAREALISTTYPE.NORMAL, areaListComponent);
		areaSelectSwitcher.Add(eAREALISTTYPE.EVENT, areaEventListComponent);
		areaSelectSwitcher.Add(eAREALISTTYPE.REVENGE, areaRevengeListComponent);
	}

	/// <summary>
	/// 片付ける
	/// </summary>
	public void OnRelease()
	{
		m_UIManager.cleanUp();
	}

	#endregion

	#region ステージ一覧-クエストシーン
	
	public void OpenForFreePlay(Dictionary<AreaData.eCATEGORY, List<QuestListController.AreaInfo>> list, eAREALISTTYPE activeCategory, Action onTweenEnd)
	{
		isForceList = false;
		Setup(list, activeCategory, onTweenEnd);
	}

	public void OpenForRoomSearch(Dictionary<AreaData.eCATEGORY, List<QuestListController.AreaInfo>> list, eAREALISTTYPE activeCategory, Action onTweenEnd)
	{
		isForceList = true;
		Setup(list, activeCategory, onTweenEnd);
	}

	public void OpenForRoomCreate(Dictionary<AreaData.eCATEGORY, List<QuestListController.AreaInfo>> list, eAREALISTTYPE activeCategory, Action onTweenEnd)
	{
		isForceList = true;
		Setup(list, activeCategory, onTweenEnd);
	}

	void Setup(Dictionary<AreaData.eCATEGORY, List<QuestListController.AreaInfo>> list, eAREALISTTYPE activeCategory, Action onTweenEnd)
	{
		// Event needs a SPECIAL entry and revenge a REVENGE entry in the list; without it the view
		// falls back to NORMAL.
		if((activeCategory == eAREALISTTYPE.EVENT && !list.ContainsKey(AreaData.eCATEGORY.SPECIAL))
			|| (activeCategory == eAREALISTTYPE.REVENGE && !list.ContainsKey(AreaData.eCATEGORY.REVENGE)))
		{
			activeCategory = eAREALISTTYPE.NORMAL;
		}

		// The field is set before ChangeCategory runs, so activeCategory already equals the target
		// and the panel opens directly without a close tween.
		areaInfoList = list;
		this.activeCategory = activeCategory;
		ChangeCategory(activeCategory, onTweenEnd);
	}


	public void Close(Action onTweenEnd)
	{
		// Closes only the visible panel; onTweenEnd fires when its tween finishes.
		areaSelectSwitcher[activeCategory].Close(onTweenEnd);
	}

	void ChangeCategory(eAREALISTTYPE category, Action onTweenEnd)
	{
		// The change sound also plays on the first open through Setup.
		PlaySE(SoundSE.ID.System_Change);

		if (category == eAREALISTTYPE.NORMAL)
		{
			// The main panel shows EVENT areas first, followed by NORMAL areas; both keys must be
			// present in areaInfoList.
			List<QuestListController.AreaInfo> list = new List<QuestListController.AreaInfo>();
			list.AddRange(areaInfoList[AreaData.eCATEGORY.EVENT]);
			list.AddRange(areaInfoList[AreaData.eCATEGORY.NORMAL]);

			areaListComponent.Setup(list, isForceList);
		}
		else if (category == eAREALISTTYPE.EVENT)
		{
			areaEventListComponent.Setup(areaInfoList[AreaData.eCATEGORY.SPECIAL]);
		}
		else if (category == eAREALISTTYPE.REVENGE)
		{
			areaRevengeListComponent.Setup(areaInfoList[AreaData.eCATEGORY.REVENGE]);
		}

		// For example, going from NORMAL to EVENT closes the main panel and opens the event panel
		// in the close callback; a same-category call just reopens.
		if (activeCategory == category)
		{
			areaSelectSwitcher[category].Open(onTweenEnd);
		}
		else
		{
			areaSelectSwitcher[activeCategory].Close(() =>
			{
				areaSelectSwitcher[category].Open(onTweenEnd);
			});
		}

		// Updated right away, before the close tween ends; the lambda captured category, so the
		// pending open still targets the new panel.
		activeCategory = category;
		QuestTask.SetDefaultSelectedQuestCategory(activeCategory);
	}
	#endregion

	void PlaySE(ushort id)
	{
		G.audioManager.PlaySE(id, eSOUNDPRIORITY.SYSTEM_SE);
	}

	private static void CheckRevengeBossFeatureGuide(Action onClose)
	{
		// With the feature locked, onClose runs at once and no guide is shown.
		if (G.RestrictionFeature.IsUnlockRevengeBoss) {
			FeatureGuideTask.CheckAndOpenFeatureGuide(FeatureGuideTask.eGUIDEID.REVENGE_BOSS, onClose);
		} else {
			onClose();
		}
	}
}
