/*
 * Builds three stage-list panels (main scenario, event and revenge) through one UIManager and
 * points their callbacks at this controller. Open picks one panel from the area's category and
 * stores the area, which Close and switchTab read later, so OnInitialize and then Open must come
 * first. Selecting a stage, a reward or a norm plays a sound and then forwards to OnSeletedStage
 * or to one of the two dialog controllers. OnRelease releases both dialogs and cleans up the
 * UIManager, which owns all three panels.
 */
using System;
using UnityEngine;

public class QuestStageSelectController : QuestListController.IStageSelectController
{
    private UIManager m_UIManager;
    private ushort m_PnlQuestStageSelect;
    private QuestStageSelectMainScenarioComponent stageListComponent;
    private ushort m_PnlQuestEventStageSelect;
    private QuestStageSelectEventComponent stageListEventComponent;
    private ushort m_PnlQuestRevengeStageSelect;
    private QuestStageSelectRevengeComponent stageListRevengeComponent;

    /// <summary>
    /// Both dialog controllers exist from construction, but OnInitialize only sets them up after
    /// all three panels have loaded.
    /// </summary>
    private QuestRewardDialogController rewardDialogControl = new QuestRewardDialogController();
    private QuestNormDialogController normDialogControl = new QuestNormDialogController();

    /// <summary>
    /// Optional listener; when it is null, selectedStage only plays the sound.
    /// </summary>
    public Action<QuestListController.StageInfo> OnSeletedStage;

    /// <summary>
    /// Set by Open and dereferenced without a check by Close and switchTab, so both require a prior
    /// Open.
    /// </summary>
    private QuestListController.AreaInfo areaInfo;

    public QuestStageSelectController()
    {
    }

    private void selectedStage(QuestListController.StageInfo stage)
    {
        PlaySE(1000);
        if (OnSeletedStage != null)
        {
            OnSeletedStage.Invoke(stage);
        }
    }

    public void OnInitialize()
    {
        m_UIManager = new UIManager();
        // addPanel returns 0 on a load failure. Each failure logs and returns, which leaves the
        // later panels and both dialog controllers uninitialized.
        m_PnlQuestStageSelect = m_UIManager.addPanel(QuestStageSelectMainScenarioComponent.PrefabPath);
        if (m_PnlQuestStageSelect == 0)
        {
            TriLogger.Log("pre_Pnl_Quest_StageSelect_MainScenario load error");
            return;
        }

        var transToWorkOn = m_UIManager.getTransform(m_PnlQuestStageSelect);
        stageListComponent = transToWorkOn.gameObject.AddComponent<QuestStageSelectMainScenarioComponent>();
        // Only the main-scenario panel gets the tab callback, because switchTab swaps lists on
        // stageListComponent alone.
        stageListComponent.OnSelectTab = switchTab;
        stageListComponent.OnSelectedStage = selectedStage;
        stageListComponent.OnOpenStageReward = openStageReward;
        stageListComponent.OnOpenNorm = openStageNorm;

        m_PnlQuestEventStageSelect = m_UIManager.addPanel(QuestStageSelectEventComponent.PrefabPath);
        if (m_PnlQuestEventStageSelect == 0)
        {
            TriLogger.Log("pre_Pnl_Quest_StageSelect_Event load error");
            return;
        }

        var transToWorkEvent = m_UIManager.getTransform(m_PnlQuestEventStageSelect);
        stageListEventComponent = transToWorkEvent.gameObject.AddComponent<QuestStageSelectEventComponent>();
        stageListEventComponent.OnSelectedStage = selectedStage;
        stageListEventComponent.OnOpenStageReward = openStageReward;
        stageListEventComponent.OnOpenNorm = openStageNorm;

        m_PnlQuestRevengeStageSelect = m_UIManager.addPanel(QuestStageSelectRevengeComponent.PrefabPath);
        if (m_PnlQuestRevengeStageSelect == 0)
        {
            TriLogger.Log("pre_Pnl_Quest_StageSelect_Revenge load error");
            return;
        }

        var transToWorkRevenge = m_UIManager.getTransform(m_PnlQuestRevengeStageSelect);
        stageListRevengeComponent = transToWorkRevenge.gameObject.AddComponent<QuestStageSelectRevengeComponent>();
        stageListRevengeComponent.OnSelectedStage = selectedStage;
        stageListRevengeComponent.OnOpenStageReward = openStageReward;
        stageListRevengeComponent.OnOpenNorm = openStageNorm;

        rewardDialogControl.OnInitialize();
        normDialogControl.OnInitialize();
    }

    public void OnRelease()
    {
        rewardDialogControl.OnRelease();
        normDialogControl.OnRelease();

        m_UIManager.cleanUp();
    }

    /// <summary>
    /// EVENT areas go to the event panel and REVENGE areas to the revenge panel. Every other
    /// category goes to the main-scenario panel, the only one that receives firstDifficuty.
    /// </summary>
    public void Open(
        QuestListController.AreaInfo info,
        LANRIVEX.Tables.eSTAGE_DIFFICULTY firstDifficuty,
        Action onTweenEnd,
        bool isNavigation)
    {
        areaInfo = info;
        if( areaInfo.Master.areaCategory == LANRIVEX.Tables.AreaData.eCATEGORY.EVENT )
        {
            stageListEventComponent.Setup(areaInfo, isNavigation);
            stageListEventComponent.Open(onTweenEnd);
        }
        else if( areaInfo.Master.areaCategory == LANRIVEX.Tables.AreaData.eCATEGORY.REVENGE )
        {
            stageListRevengeComponent.Setup(areaInfo, isNavigation);
            stageListRevengeComponent.Open(onTweenEnd);
        }
        else
        {
            stageListComponent.Setup(areaInfo, firstDifficuty, isNavigation);
            stageListComponent.Open(onTweenEnd);
        }
    }

    /// <summary>
    /// Applies the same category test to the stored areaInfo, so it closes the panel that the last
    /// Open showed.
    /// </summary>
    public void Close(Action onTweenEnd)
    {
        if (areaInfo.Master.areaCategory == LANRIVEX.Tables.AreaData.eCATEGORY.EVENT)
        {
            stageListEventComponent.Close(onTweenEnd);
        }
        else if (areaInfo.Master.areaCategory == LANRIVEX.Tables.AreaData.eCATEGORY.REVENGE)
        {
            stageListRevengeComponent.Close(onTweenEnd);
        }
        else
        {
            stageListComponent.Close(onTweenEnd);
        }
    }

    /// <summary>
    /// The list swap is limited to main-scenario areas, but the chosen difficulty is saved as the
    /// area's default for any category.
    /// </summary>
    private void switchTab(LANRIVEX.Tables.eSTAGE_DIFFICULTY difficulty)
    {
        PlaySE(1002);

        if( areaInfo.Master.areaCategory != LANRIVEX.Tables.AreaData.eCATEGORY.EVENT && areaInfo.Master.areaCategory != LANRIVEX.Tables.AreaData.eCATEGORY.REVENGE ) {
            // Selects the stage list for the tapped difficulty from the area's Stages lookup.
            stageListComponent.SwitchList(areaInfo.Stages[difficulty]);
        }

        LANRIVEX.Task.QuestTask.SetDefaultSelectedDifficulty(areaInfo.Master.areaId, difficulty);
    }

    private void openStageReward(LANRIVEX.Tables.StageData stage)
    {
        PlaySE(1000);
        rewardDialogControl.Open(stage);
    }

    private void openStageNorm(QuestListController.StageInfo stage)
    {
        PlaySE(1000);
        normDialogControl.Open(stage);
    }

    /// <summary>
    /// Every sound here uses SYSTEM_SE priority: 1000 for stage, reward and norm taps, and 1002 for
    /// tab switches.
    /// </summary>
    private void PlaySE(ushort id)
    {
        G.audioManager.PlaySE(id, eSOUNDPRIORITY.SYSTEM_SE);
    }
}
