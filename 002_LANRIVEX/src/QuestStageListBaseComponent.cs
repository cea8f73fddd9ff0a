/*
 * Base for quest stage lists with difficulty tabs. AddTab appends to three parallel lists at once
 * (tab control, alert objects, difficulties), so one index names the same tab in each. Difficulty
 * lookups use FindIndex on that list, and a tab switch maps the index back to its difficulty
 * before raising OnSelectTab.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class QuestStageListBaseComponent : GameObjectListComponentBase {
    protected UIScrollBannerControl bannerControl;
    protected UITabControl tabControl = new UITabControl();
    private List<GameObject> tabAlertObjects = new List<GameObject>();
    private List<LANRIVEX.Tables.eSTAGE_DIFFICULTY> tabType = new List<LANRIVEX.Tables.eSTAGE_DIFFICULTY>();

    /// <summary>
    /// タブ切り替わりイベント
    /// </summary>
    public Action<LANRIVEX.Tables.eSTAGE_DIFFICULTY> OnSelectTab;

    /// <summary>
    /// ステージランキング/クリア時の報酬
    /// </summary>
    public System.Action<LANRIVEX.Tables.StageData> OnOpenStageReward;

    /// <summary>
    /// 経験値推奨等
    /// </summary>
    public System.Action<QuestListController.StageInfo> OnOpenNorm;

    protected void stageReward(LANRIVEX.Tables.StageData stage) {
        if (this.OnOpenStageReward != null)
            this.OnOpenStageReward(stage);
    }
    protected void openNorm(QuestListController.StageInfo stage) {
        if (this.OnOpenNorm != null)
            this.OnOpenNorm(stage);
    }

    protected void AddTab(LANRIVEX.Tables.eSTAGE_DIFFICULTY difficulty, GameObject tabObj, GameObject tabAlert) {
        this.tabControl.AddTab(tabObj, this.onSwtichTab);
        this.tabAlertObjects.Add(tabAlert);
        this.tabType.Add(difficulty);
    }

    /// <summary>
    /// This overload takes the alert object from the tab's own list under the name "unlock0".
    /// </summary>
    protected void AddTab(LANRIVEX.Tables.eSTAGE_DIFFICULTY difficulty, Art_GameObjectList objlist) {
        this.tabControl.AddTab(objlist.gameObject, this.onSwtichTab);
        this.tabAlertObjects.Add(objlist.FindByName("unlock0"));
        this.tabType.Add(difficulty);
    }

    /// <summary>
    /// An unregistered difficulty yields -1, which is passed to the tab control unchecked.
    /// </summary>
    protected void SetDefaultTab(LANRIVEX.Tables.eSTAGE_DIFFICULTY difficulty){
        int defaultIndex = this.tabType.FindIndex(dif => dif == difficulty);
        tabControl.SetDefaultTab(defaultIndex);
    }

    /// <summary>
    /// Unknown difficulties are ignored; locking disables the tab and shows its alert object, and
    /// unlocking does the reverse.
    /// </summary>
    protected void LockTab(LANRIVEX.Tables.eSTAGE_DIFFICULTY difficulty, bool isLock){
        int index = this.tabType.FindIndex(dif => dif == difficulty);
        if(index != -1){
            this.tabControl.SetEnable(index, !isLock);
            this.tabAlertObjects[index].SetActive(isLock);
        }
    }

    private void onSwtichTab(int index) {
        if (this.OnSelectTab != null)
            this.OnSelectTab(this.tabType[index]);
    }
}
