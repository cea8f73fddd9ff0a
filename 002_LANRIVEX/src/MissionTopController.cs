/*
 * Drives the mission top screen. UpdateMissionList sorts server missions into a two-level map of
 * tab and reward filter, orders each list, flags missions whose prerequisite is unmet, counts
 * badges and hands the current tab and filter list to the banner UI. Tab switches and filter
 * toggles redraw from that map. A tab is reported as viewed to the server when the player leaves
 * it or closes the screen. Banners created through Generate trigger content jumps or reward
 * claims. Claims run capacity checks, then call the reward API, show the reward panel and ask
 * QuestTask to refresh the list.
 */
using LANRIVEX;
using LANRIVEX.Api;
using LANRIVEX.Tables;
using LANRIVEX.Task;
using System;
using System.Collections.Generic;
using UnityEngine;

public class MissionTopController : MissionTopComponent.IBannerGenerator
{
    private const string topPrefabName = "UI/Common/Component/pre_Pnl_Mission_Top";
    private const string bannerPrefabName = "UI/Common/Component/pre_Grp_missionBanner";
    private const string rewardResultPrefabName = "UI/Common/Component/pre_Pnl_Mission_Reward";

    /// <summary>
    /// HIDDEN is listed in ListupMissionTypes, so it gets empty lists and a zero badge.
    /// MissionToTab never returns it.
    /// </summary>
    public enum eTAB : int
    {
        HIDDEN = 0,
        EVENT,
        NORMAL,
        DAILY,
        DAILY_COMP,
    }

    public enum eFILTER
    {
        NONE = 0,
        UNACHIEVED,
        RECEIVED,
    }

    UIManager uiManager;
    ushort pnlMissionTopId;
    MissionTopComponent topComponent;
    GameObject bannerPrefab;
    ushort pnlMissionRewardId;
    MissionRewardComponent rewardComponent;
    LoadingUIControl loadingUI;

    eTAB currentMissionType = eTAB.NORMAL;
    /// <summary>
    /// Only ever toggles between UNACHIEVED and RECEIVED. NONE has no entry in the map, so using it
    /// would throw.
    /// </summary>
    eFILTER currentFilter = eFILTER.UNACHIEVED;
    /// <summary>
    /// Empty until UpdateMissionList runs. SwitchTab, Close, SetViewed and activeMissionList index
    /// it directly and throw KeyNotFoundException if called first.
    /// </summary>
    Dictionary<eTAB, Dictionary<eFILTER, List<ActiveMasterMission>>> missionList = new Dictionary<eTAB, Dictionary<eFILTER, List<ActiveMasterMission>>>();

    public static Array ListupMissionTypes { get { return Enum.GetValues(typeof(eTAB)); } }

    public void OnInitialize()
    {
        uiManager = new UIManager();
        pnlMissionTopId = uiManager.addPanel(topPrefabName);

        topComponent = uiManager.getTransform(pnlMissionTopId).gameObject.AddComponent<MissionTopComponent>();
        topComponent.OnClickMissionTab = () => { SwitchTab(eTAB.NORMAL); };
        topComponent.OnClickEventTab = () => { SwitchTab(eTAB.EVENT); };
        topComponent.OnClickDailyTab = () => { SwitchTab(eTAB.DAILY); };
        topComponent.OnClickDailyCompTab = () => { SwitchTab(eTAB.DAILY_COMP); };
        topComponent.OnClickAcceptFilter = OnClickAcceptFilter;
        topComponent.SetGenerator(this);

        pnlMissionRewardId = uiManager.addPanel(rewardResultPrefabName);
        rewardComponent = uiManager.getTransform(pnlMissionRewardId).gameObject.AddComponent<MissionRewardComponent>();

        // LoadingUIControl holds the handle returned by LoadingUITask.Show, so show and hide calls
        // stay paired.
        loadingUI = new LoadingUIControl(topComponent.transform);
        SetLoadingActive(false);

        uiManager.setActive(pnlMissionTopId, false);
        uiManager.setActive(pnlMissionRewardId, false);
    }

    public void OnRelease()
    {
        uiManager.cleanUp();
        if (bannerPrefab != null)
        {
            bannerPrefab = null;
        }

        if (loadingUI != null)
        {
            loadingUI.OnRelease();
            loadingUI = null;
        }
    }

    public void SetLoadingActive(bool isLock)
    {
        loadingUI.SetActive(isLock);
    }

    /// <summary>
    /// Marks the tab being left as viewed before switching, so its unviewed missions are reported
    /// even if the player never closes the screen.
    /// </summary>
    void SwitchTab(eTAB type)
    {
        G.audioManager.PlaySE(1002, eSOUNDPRIORITY.SYSTEM_SE);
        SetViewed(currentMissionType);
        currentMissionType = type;
        topComponent.SwitchMissionTab(type);
        topComponent.UpdateBanner(activeMissionList);
    }

    /// <summary>
    /// Sets Viewed locally on every mission in the tab's current filter list, but sends only those
    /// that were not viewed yet. Nothing is sent when none are new. The local flag is set before
    /// the server replies.
    /// </summary>
    void SetViewed(eTAB type)
    {
        var viewIds = new List<int>();

        var originalList = missionList[type][currentFilter];
        foreach (var data in originalList)
        {
            if (!data.Viewed)
            {
                viewIds.Add(data.Id);
            }
            // 表示したとする
            data.Viewed = true;
        }

        if (viewIds.Count != 0)
        {
            RequestMissionView(type, viewIds);
        }
    }


    void RequestMissionView(eTAB type, List<int> ids)
    {
        var request = new MissionViewRequest();
        request.MissionIds = ids;

        var api = new ApiMissionView(request);
        api.Initialize(MissionTypeToApiScreenId(type), ApiMissionViewComplete, ApiMissionReceiveRewardError);
        WebRequestManager.WebRequest(api);
    }

    void ApiMissionViewComplete(ApiBase data)
    {
        // とくになにもしない
    }

    void ApiMissionViewError(ApiBase data, LANRIVEX.Tables.ApiErrorConfig.eACTION selecedAction)
    {
        // とくになにもしない
    }

    void OnClickAcceptFilter()
    {
        G.audioManager.PlaySE(1002, eSOUNDPRIORITY.SYSTEM_SE);
        // A two-state toggle. Each click flips between unachieved and received, then redraws
        // banners for the current tab.
        currentFilter = (currentFilter == eFILTER.UNACHIEVED) ? eFILTER.RECEIVED : eFILTER.UNACHIEVED;
        topComponent.UpdateAcceptFilter(currentFilter);
        topComponent.UpdateBanner(activeMissionList);
    }


    /// <summary>
    /// The list the banners show. It depends on both currentMissionType and currentFilter, so it
    /// must be read again after either changes.
    /// </summary>
    List<ActiveMasterMission> activeMissionList { get { return missionList[currentMissionType][currentFilter]; } }

    /// <summary>
    /// Only these two filters get lists. eFILTER.NONE is deliberately absent.
    /// </summary>
    static eFILTER[] fliters = new eFILTER[] { eFILTER.RECEIVED, eFILTER.UNACHIEVED };


    /// <summary>
    /// Rebuilds the map with an empty list for every tab and filter pair, so later lookups by the
    /// known tabs and filters always succeed.
    /// </summary>
    void ClearMissionList()
    {
        missionList.Clear();
        foreach (eTAB type in ListupMissionTypes)
        {
            var filterMap = new Dictionary<eFILTER, List<ActiveMasterMission>>();
            foreach (eFILTER filter in fliters)
            {
                filterMap.Add(filter, new List<ActiveMasterMission>());
            }
            missionList.Add(type, filterMap);
        }
    }

    /// <summary>
    /// A mission is dropped if it has no tab, is not valid, or its tab is absent from the map. The
    /// rest go under RECEIVED when their reward is taken, otherwise under UNACHIEVED. Unachieved
    /// lists put CLEARED missions first, then order by id. Example: id 5 not cleared, 3 cleared and
    /// 8 cleared sort as 3, 8, 5. Ends by unlocking the reward buttons that
    /// RequestMissionReceiveReward locked.
    /// </summary>
    public void UpdateMissionList(List<ActiveMasterMission> originalList)
    {
        ClearMissionList();
        foreach (var data in originalList)
        {
            Dictionary<eFILTER, List<ActiveMasterMission>> filterMap = null;
            var missionType = MissionToTab(data.Master);

            if (!missionType.HasValue || !data.IsValid || !missionList.TryGetValue(missionType.Value, out filterMap))
            {
                continue;
            }

            List<ActiveMasterMission> missions = null;
            var filter = data.RewardReceived ? eFILTER.RECEIVED : eFILTER.UNACHIEVED;
            if (!filterMap.TryGetValue(filter, out missions))
            {
                continue;
            }

            missions.Add(data);
        }

        // 受取済みはID順
        // 未受取はAchieved＆ID

        foreach (var filterMap in missionList.Values)
        {
            foreach (var kv in filterMap)
            {
                if (kv.Key == eFILTER.RECEIVED)
                {
                    kv.Value.Sort(SortById);
                }
                else
                {
                    kv.Value.Sort(UnachievedSort);
                }
            }
        }

        HideBeforeMissionUnacceptedMission();
        topComponent.Setup(currentMissionType, GetBadgeCounts(), currentFilter, activeMissionList);
        topComponent.SetLockRewardGetButton(false);
    }

    /// <summary>
    /// Groups by mission_type_for_tab. Daily missions go to DAILY_COMP when daily_comp_target is
    /// set or clear_type is 27. Other types return null and are skipped.
    /// </summary>
    eTAB? MissionToTab(Mission data)
    {
        switch (data.mission_type_for_tab)
        {
            case Mission.eTYPE.NORMAL: return eTAB.NORMAL;
            case Mission.eTYPE.EVENT: return eTAB.EVENT;
            case Mission.eTYPE.DAILY:
                if (data.daily_comp_target || data.clear_type == 27)
                {
                    return eTAB.DAILY_COMP;
                }
                else
                {
                    return eTAB.DAILY;
                }

            default: break;
        }

        return null;
    }


    /// <summary>
    /// Looks only at normal unachieved missions. One with a nonzero condition_mission_id is flagged
    /// while no mission with that id is in the normal RECEIVED list. Example: condition 12 with
    /// mission 12 not yet received gives true, and once 12 is received it gives false.
    /// </summary>
    private void HideBeforeMissionUnacceptedMission()
    {
        var searchMissionList = missionList[eTAB.NORMAL][eFILTER.UNACHIEVED];
        var unachievedMissionList = missionList[eTAB.NORMAL][eFILTER.RECEIVED];

        searchMissionList.ForEach(searchItem =>
        {
            var nextMissionID = searchItem.Master.condition_mission_id;
            if (0 != nextMissionID && !unachievedMissionList.Exists(item => item.Id == nextMissionID))
            {
                searchItem.IsConditionMissionInprogress = true;
            }
            else
            {
                searchItem.IsConditionMissionInprogress = false;
            }
        });
    }

    /// <summary>
    /// A badge counts missions that are CLEARED but still in the UNACHIEVED list, meaning a reward
    /// is waiting to be taken. Every tab, HIDDEN included, gets an entry.
    /// </summary>
    Dictionary<eTAB, int> GetBadgeCounts()
    {
        var result = new Dictionary<eTAB, int>();
        foreach (eTAB tab in ListupMissionTypes)
        {
            var badge = 0;
            Dictionary<eFILTER, List<ActiveMasterMission>> filterMap;
            if (missionList.TryGetValue(tab, out filterMap))
            {
                filterMap[eFILTER.UNACHIEVED].ForEach(item =>
                {
                    if (item.Status == ActiveMasterMission.eSTATUS.CLEARED)
                    {
                        badge++;
                    }
                });
            }
            result.Add(tab, badge);
        }
        return result;
    }

    /// <summary>
    /// Orders by ascending id. Equal ids compare as greater, so the method never returns zero.
    /// </summary>
    int SortById(ActiveMasterMission x, ActiveMasterMission y)
    {
        return x.Id >= y.Id ? 1 : -1;
    }

    int UnachievedSort(ActiveMasterMission x, ActiveMasterMission y)
    {
        if (x.Status == y.Status)
        {
            return SortById(x, y);
        }
        else
        {
            return x.Status == ActiveMasterMission.eSTATUS.CLEARED ? -1 : 1;
        }
    }



    public void Open()
    {
        topComponent.Open();
    }

    public void Close()
    {
        topComponent.Close();
        // Reports the current tab as viewed on close, just as SwitchTab does for the tab being
        // left.
        SetViewed(currentMissionType);
    }

    /// <summary>
    /// Checks both the component and its GameObject, so a destroyed UI reads as not made.
    /// </summary>
    public bool IsUIMaked {
        get { return topComponent != null && topComponent.gameObject != null; }
    }

    public bool IsOpend
    {
        get { return topComponent.IsOpend; }
    }

    public bool IsClosed
    {
        get { return topComponent.IsClosed; }
    }


    /// <summary>
    /// The banner prefab is loaded once and cached. Each call makes a new instance and wires its
    /// click and claim callbacks to this controller.
    /// </summary>
    public MissionBannerComponent Generate()
    {
        if (bannerPrefab == null)
        {
            bannerPrefab = Resources.Load(bannerPrefabName) as GameObject;
        }
        var go = GameObject.Instantiate(bannerPrefab) as GameObject;
        var component = go.AddComponent<MissionBannerComponent>();
        component.OnClickBanner = JumpContent;
        component.OnClickRewardGet = RequestGetMissionReward;
        return component;
    }
    /// <summary>
    /// Missions with no link, or already completed, ignore the click without a sound. Otherwise the
    /// link type is passed to QuestTask as the message payload.
    /// </summary>
    void JumpContent(ActiveMasterMission clickItem)
    {
        if (clickItem.Master.link_type == Mission.eLINK_TYPE.NONE || clickItem.Completed)
        {
            return;
        }

        G.audioManager.PlaySE(1000, eSOUNDPRIORITY.SYSTEM_SE);
        G.taskScheduler.SendMessage(LANRIVEX.Task.TaskType.QuestTask, QuestTask.MessageID_JumpContentFromMission, clickItem.Master.link_type);
    }

    /// <summary>
    /// Runs a capacity check before claiming. Equipment checks whether reward_amount more items
    /// would overflow the inventory. Stacked gold lump items are converted to a gold amount and
    /// checked against the gold item, and other stacked items are checked by their own id and
    /// amount. Both stacked checks apply only when the item's mission_check is set. Any overflow
    /// shows a dialog and stops the claim, and other reward types go straight to the request.
    /// </summary>
    void RequestGetMissionReward(ActiveMasterMission clickItem)
    {
        G.audioManager.PlaySE(1000, eSOUNDPRIORITY.SYSTEM_SE);
        // 上限チェック
        if (clickItem.Master.reward_type == Mission.eREWARD_TYPE.EQUIPMENT)
        { //装備
            if (G.ItemInventory.IsItemOverflow((int)clickItem.Master.reward_amount))
            {
                var task = G.taskScheduler.GetTask(TaskType.QuestTask);
                CommonUITask.ShowItemOverflowDialog(task, null);
                return;
            }
        }
        else if (clickItem.Master.reward_type == Mission.eREWARD_TYPE.STACKED)
        {   //スタックアイテム
            if (EtcItemData.Gold.IsLumpItem(clickItem.Master.reward_item_id))
            { //ゴールドのみ
                var etcItemData = EtcItemData.Get(EtcItemData.Gold.ItemId);
                var gold = EtcItemData.Gold.LumpToGoldAmount(clickItem.Master.reward_item_id);
                if (etcItemData.mission_check && G.StackedItemInventory.IsItemOverflow(EtcItemData.Gold.ItemId, gold))
                {
                    //所持金が既定量を超えています。
                    CommonUITask.ShowBackDialog(G.stringsParamHolder.Param<string>(393723, 1));
                    return;
                }
            }
            else
            {
                var etcItemData = EtcItemData.Get(clickItem.Master.reward_item_id);
                if (etcItemData.mission_check && G.StackedItemInventory.IsItemOverflow(clickItem.Master.reward_item_id, clickItem.Master.reward_amount))
                {
                    //所持金が既定量を超えています。
                    CommonUITask.ShowBackDialog(G.stringsParamHolder.Param<string>(393723, 1));
                    return;
                }
            }
        }

        RequestMissionReceiveReward(clickItem);
    }

    /// <summary>
    /// Locks the reward buttons and stores the mission, because the completion handler reads
    /// rewardRequestMission to fill the reward panel. Only one claim is tracked at a time.
    /// </summary>
    void RequestMissionReceiveReward(ActiveMasterMission data)
    {
        topComponent.SetLockRewardGetButton(true);

        rewardRequestMission = data;
        var request = new MissionReceiveRewardRequest();
        request.MissionId = rewardRequestMission.Id;

        var api = new ApiMissionReceiveReward(request);
        api.Initialize(MissionTypeToApiScreenId(MissionToTab(rewardRequestMission.Master)), ApiMissionReceiveRewardComplete, ApiMissionReceiveRewardError);
        WebRequestManager.WebRequest(api);
    }

    /// <summary>
    /// Maps the tab to the error-screen id used by the API. Both daily tabs share one id. A null
    /// tab or HIDDEN falls through to UNSUPPORTED.
    /// </summary>
    ApiErrorConfig.eSCREENID MissionTypeToApiScreenId(eTAB? type)
    {
        if (type.HasValue)
        {
            switch (type.Value)
            {
                case eTAB.DAILY: case eTAB.DAILY_COMP: return ApiErrorConfig.eSCREENID.MISSION_DAILY;
                case eTAB.EVENT: return ApiErrorConfig.eSCREENID.MISSION_EVENT;
                case eTAB.NORMAL: return ApiErrorConfig.eSCREENID.MISSION_NORMAL;
            }
        }
        return ApiErrorConfig.eSCREENID.UNSUPPORTED;
    }

    ActiveMasterMission rewardRequestMission;

    /// <summary>
    /// Adds the granted item to the user's data before showing the panel for the stored mission.
    /// The panel's close callback triggers the refresh.
    /// </summary>
    void ApiMissionReceiveRewardComplete(ApiBase data)
    {
        var missionApi = data as ApiMissionReceiveReward;
        G.UserInfo.AddItem(missionApi.ApiResponse.Value.AbstractItem);

        rewardComponent.Setup(rewardRequestMission);
        rewardComponent.OnClose = OnReceiveRewardUIClose;
        rewardComponent.Open();
    }

    /// <summary>
    /// The refresh is requested before the stored mission is cleared. The reward panel is already
    /// closed at that point.
    /// </summary>
    void OnReceiveRewardUIClose()
    {
        G.audioManager.PlaySE(1000, eSOUNDPRIORITY.SYSTEM_SE);

        rewardComponent.Close();

        //基礎データ調整
        RequestRefreshMissionList();
        rewardRequestMission = null;
    }

    /// <summary>
    /// On failure no reward panel is shown. The list is still refreshed.
    /// </summary>
    void ApiMissionReceiveRewardError(ApiBase data, LANRIVEX.Tables.ApiErrorConfig.eACTION selecedAction)
    {
        RequestRefreshMissionList();
    }

    void RequestRefreshMissionList()
    {
        G.taskScheduler.SendMessage(LANRIVEX.Task.TaskType.QuestTask, QuestTask.MessageID_RefreshMissionList, null);
    }

    class LoadingUIControl
    {
        /// <summary>
        /// Holds the handle from LoadingUITask.Show while the loading UI is up, and null otherwise.
        /// </summary>
        byte? loadingFlag;
        public LoadingUIControl(Transform basedUI)
        {
            SetActive(false);
        }

        /// <summary>
        /// Idempotent in both directions. Showing while already shown, or hiding while hidden, does
        /// nothing, so each Show is matched by exactly one Hide.
        /// </summary>
        public void SetActive(bool isLock)
        {
            if (isLock)
            {
                if (!loadingFlag.HasValue)
                {
                    loadingFlag = LoadingUITask.Show();
                }
            }
            else
            {
                if (loadingFlag.HasValue)
                {
                    LoadingUITask.Hide(loadingFlag.Value);
                    loadingFlag = null;
                }
            }
        }

        public void OnRelease()
        {
            SetActive(false);
        }
    }
}
