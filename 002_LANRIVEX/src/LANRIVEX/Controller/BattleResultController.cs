/*
 * Runs the after-battle result sequence as one coroutine hosted on the tap-to-skip panel. Each
 * step adds a panel through the controller's own UIManager, opens it with the result data, waits
 * until it reports done, and then closes it before the next step begins. A win can show stage
 * clear, norm clear, free-stone mission, reward, friend request, stage open and a transition
 * choice. A loss shows stage clear and, at most, the transition choice. Taps on the skip panel go
 * to whichever step is active. The run ends by closing to the lobby, by requesting a stage start,
 * or by loading the character menu.
 */
using System.Collections;
using System.Collections.Generic;
using LANRIVEX.Api;
using LANRIVEX.Tables;
using LANRIVEX.Task;

namespace LANRIVEX.Controller
{
    public class BattleResultController
    {
        /// <summary>勝利？</summary>
        private bool IsWin { get; set; }
        /// <summary>リザルトデータ</summary>
        private UIBattleResultData	m_result;
        /// <summary>未読取の報酬画面の表示</summary>
        private bool FromUnreadReward { get; set; }

        /// <summary>
        /// Created fresh in Initialize and shared by every step; all panels this controller adds
        /// are registered here, and Cleanup hands teardown to its cleanUp.
        /// </summary>
        private UIManager m_uiManager;

        /// <summary>
        /// Step that UpdateProgress is currently waiting on; it stays null until the first step
        /// opens, so taps before then do nothing.
        /// </summary>
        private IResultProgressComponent activeComponent;

        /// <summary>
        /// Zero means addPanel did not create the skip panel.
        /// </summary>
        private ushort tapToSkipId;
        //Bottom TapToSkip
        private BattleResultTapToSkipComponent tapToSkipComponent;

        //ユーザが最後に押したボタン. とりあえず．　単独実装とします
        private eTRANSITION selectedTransition{ get; set; }
        //ユーザが選決した遷移先
        private StageData selectedStage{ get; set; }
        //controller管理下でページ遷移したときのボタンマネージャ用のUIID
        private ushort activeUIId = 0;


        /// <summary>
        /// Battle path: the result data arrives already built, and Initialize starts the sequence
        /// at once, so constructing the controller is enough to start the UI.
        /// </summary>
        public BattleResultController(UIBattleResultData uiBattleResult)
        {
            m_result = uiBattleResult;
            this.FromUnreadReward = false;
            Initialize();
        }

        //未読取の報酬画面を表示する処理がプログレスバーをスキップする
        public BattleResultController(ResultData resultData, StageData stage, bool isWin)
        {
            var result = isWin ? eSTAGERESULT.WIN : eSTAGERESULT.LOSE;
            //バトルを経由しないので，リザルトデータ内での編集処理がないとスキップ報酬が表示されない
            m_result = new UIBattleResultData(resultData, stage, null, result, false, false);
            this.FromUnreadReward = true;
            Initialize();
        }

        private void Initialize()
        {
            m_uiManager = new UIManager();
            MakeTapToSkip();
            // The sequence runs on the skip panel's component, so MakeTapToSkip has to come first;
            // all nested step coroutines are started on that same component.
            tapToSkipComponent.StartCoroutine(Progress());
        }

        public void OnLateUpdate()
        {
        }

        /// <summary>
        /// Only Close sets it to true, either directly or from the stage-start request's callback.
        /// </summary>
        public bool IsDone { get; private set; }

        public void Cleanup()
        {
            // Coroutines stop before the panels are torn down, so no step keeps polling a panel
            // that cleanUp removes.
            tapToSkipComponent.StopAllCoroutines();
            m_uiManager.cleanUp();
        }

        private void MakeTapToSkip()
        {
            tapToSkipId = m_uiManager.addPanel("UI/Battle/Component/pre_Pnl_Result_Skip");
            // On a zero id the method logs and returns without attaching the skip component.
            if (tapToSkipId == 0)
            {
                TriLogger.Log("resulttop ui error!!");
                return;
            }
            var obj = m_uiManager.getGameObject(tapToSkipId);
            tapToSkipComponent = obj.AddComponent<BattleResultTapToSkipComponent>();
            // Routes every tap on the bottom panel to OnTapToSkip.
            tapToSkipComponent.OnTap = OnTapToSkip;
        }

        IEnumerator Progress()
        {
            IsDone = false;
            // Lobby is the default, so any path that never reaches the transition choice ends in
            // Close.
            selectedTransition = eTRANSITION.LOBBY;
            tapToSkipComponent.Open();

            if (m_result.StageResult == eSTAGERESULT.WIN)
            {
                // Yielding the nested coroutine makes each step finish before the next condition
                // is checked.
                yield return tapToSkipComponent.StartCoroutine(UpdateProgress(StageClear()));

                if (m_result.Result.IsExistClearNorm)
                {
                    yield return tapToSkipComponent.StartCoroutine(UpdateProgress(NormClear()));
                }

                // Shown only when the norm missions include a free-stone mission.
                if (ResultData.FindFreeStoneGettingMission(m_result.Result.m_normMissions) != null)
                {
                    yield return tapToSkipComponent.StartCoroutine(UpdateProgress(AngelStone()));
                }

                if (m_result.Result.ExistRewardItem())
                {
                    yield return tapToSkipComponent.StartCoroutine(UpdateProgress(Reward()));
                }
                //全配置NPCの時はフレリク申請を出さない
                if (G.g_stageTask != null && G.g_stageTask.IsBoss && G.g_stageTask.m_stage.stage_type != eSTAGETYPE.TRAINING && G.g_stageTask.IsAllNpc() == false)
                {
                    yield return tapToSkipComponent.StartCoroutine(UpdateProgress(FriendRequest()));
                }

                if (IsNewStageOpen())
                {
                    yield return tapToSkipComponent.StartCoroutine(UpdateProgress(StageOpen()));
                }
                //アイテム超過がある場合はスキップのみとする．
                if (IsItemOverflowForTransition() || m_result.IsTransitionSkipBattle)
                {
                    selectedTransition = eTRANSITION.LOBBY;
                }
                else if (FromUnreadReward == false && m_result.TransitionType == eSTAGE_RESULT_TRANSITION.WIN_BY_BATTLESIDE)
                {
                    yield return tapToSkipComponent.StartCoroutine(UpdateProgress(Transition()));
                }
            }
            //LOSEの時
            else if (m_result.StageResult == eSTAGERESULT.LOSE)
            {
                yield return tapToSkipComponent.StartCoroutine(UpdateProgress(StageClear()));

                //アイテム超過がある場合はスキップのみとする．
                if (IsItemOverflowForTransition() || m_result.IsTransitionSkipBattle)
                {
                    selectedTransition = eTRANSITION.LOBBY;
                }
                else if (FromUnreadReward == false && m_result.TransitionType == eSTAGE_RESULT_TRANSITION.LOSE_BY_BATTLESIDE)
                {
                    yield return tapToSkipComponent.StartCoroutine(UpdateProgress(Transition()));
                }
            }

            //ロビー遷移 or ステージ開始 or キャラ詳細に遷移
            if (selectedTransition == eTRANSITION.LOBBY)
            {
                Close();
            }
            else if (selectedTransition == eTRANSITION.STAGESTART)
            {
                RequestStageStart(selectedStage);
            }
            else if (selectedTransition == eTRANSITION.CHARACTER)
            {
                JumpCharacterTop();
            }
        }

        public static bool IsItemOverflowForTransition()
        {
            // True when either the item inventory or the jewel inventory reports full.
            return G.ItemInventory.IsItemFull() || G.JewelInventory.IsItemFull();
        }
        //消費アイテムがあるギルドステージかどうか
        public static bool IsItemComsumeStage(ushort clearStageId)
        {
            // A zero id or an id missing from ActiveStageInfos returns false instead of failing on
            // the dictionary lookup.
            if (clearStageId == 0 || G.UserInfo.ActiveStageInfos.ContainsKey(clearStageId) == false)
            {
                return false;
            }
            return G.UserInfo.ActiveStageInfos[clearStageId].PlayLimit.ConsumptionItem != null;
        }

        //プレイするステージに消費アイテムがある場合は
        //その所持数を更新する
        public static void UpdateStageConsumeItems(ushort clearStageId)
        {
            if (clearStageId == 0 || G.UserInfo.ActiveStageInfos.ContainsKey(clearStageId) == false)
            {
                return;
            }

            var consumeItem = G.UserInfo.ActiveStageInfos[clearStageId].PlayLimit.ConsumptionItem;
            // Only a stacked consumption item is refreshed, by passing its single id to the
            // stacked inventory's UpdateItems.
            if (consumeItem != null && consumeItem.IsStackedItem)
            {
                var inventory = G.StackedItemInventory;
                var items = new List<int>();
                items.Add(consumeItem.Id);
                inventory.UpdateItems(items);
            }
        }


        private void RequestStageStart(StageData gotoStage)
        {
            // Boss stages report errors under BOSS_RESULT and all others under ZAKO_RESULT.
            var screenId = ApiErrorConfig.eSCREENID.ZAKO_RESULT;
            if (m_result.PlayStage.IsBossStage)
            {
                screenId = ApiErrorConfig.eSCREENID.BOSS_RESULT;
            }
            // The request object is not kept. Close runs from its response callback, so IsDone
            // waits for the response.
            var api = new RequestFreeMatchingStageStart(screenId, G.g_stageTask
               , __api =>
                {
                    Close();
                }, gotoStage);
        }


        private void JumpCharacterTop()
        {
            // Loads from the current stage task into the character menu for the user's leader job
            // code.
            LoadTaskManager.Load(new LoadTask.LoadSetting(G.g_stageTask, new CharacterMenuTask(G.UserInfo.leaderJobCode)));
        }

        private void Close()
        {
            tapToSkipComponent.Close();
            IsDone = true;
        }

        private bool IsNewStageOpen()
        {
            // Requires a win as well as a valid next stage in the result.
            return m_result.StageResult == eSTAGERESULT.WIN && m_result.IsValidNextStage();
        }

        IEnumerator UpdateProgress(IResultProgressComponent component)
        {
            // Stored before opening, so taps reach this step while it is running.
            activeComponent = component;
            activeComponent.SetCloser(activeUIId, m_uiManager);
            activeComponent.Open(m_result);

            // Checks once per frame until the component reports done.
            while (!activeComponent.IsDone)
            {
                yield return null;
            }
            activeComponent.Close();
        }

        //記録していたUIを削除する
        void RemoveBeforeUI(ushort beforeUIID)
        {
            m_uiManager.remove(beforeUIID);
        }

        IResultProgressComponent StageClear()
        {
            // Assigning activeUIId lets UpdateProgress give this panel's id to SetCloser.
            activeUIId = m_uiManager.addPanel("UI/Battle/Component/Pre_Pnl_Result_StageClear");
            if (activeUIId == 0)
            {
                TriLogger.Log("resulttop ui error!!");
                return null;
            }
            var obj = m_uiManager.getGameObject(activeUIId);

            var component = obj.AddComponent<BattleResultStageClearComponent>();
            return component;
        }


        IResultProgressComponent NormClear()
        {
            activeUIId = m_uiManager.addPanel("UI/Battle/Component/Pre_Pnl_Result_NormaClear");
            if (activeUIId == 0)
            {
                TriLogger.Log("resulttop ui error!!");
                return null;
            }
            var obj = m_uiManager.getGameObject(activeUIId);
            var component = obj.AddComponent<BattleResultNormaClearComponent>();
            return component;
        }

        IResultProgressComponent AngelStone()
        {
            activeUIId = m_uiManager.addPanel("UI/Battle/Component/Pre_Pnl_Result_AngelStoneGet");
            if (activeUIId == 0)
            {
                TriLogger.Log("resulttop ui error!!");
                return null;
            }
            var obj = m_uiManager.getGameObject(activeUIId);
            var component = obj.AddComponent<BattleResultAngelStoneGetComponent>();
            return component;
        }

        IResultProgressComponent Reward()
        {
            activeUIId = m_uiManager.addPanel("UI/Battle/Component/pre_Pnl_Result_Reward");
            if (activeUIId == 0)
            {
                TriLogger.Log("resulttop ui error!!");
                return null;
            }
            var obj = m_uiManager.getGameObject(activeUIId);
            var component = obj.AddComponent<BattleResultRewardComponent>();
            // The reward step gets this factory so it can create the pickup panel when it needs
            // one.
            component.Pickup = Pickup;
            return component;
        }

        IResultProgressComponent Pickup()
        {
            // A local id leaves activeUIId unchanged; this component gets its own closer below.
            var moduleUIId = m_uiManager.addPanel("UI/Battle/Component/pre_Pnl_Result_PickupItem");
            if (moduleUIId == 0)
            {
                TriLogger.Log("resulttop ui error!!");
                return null;
            }
            var obj = m_uiManager.getGameObject(moduleUIId);

            var component = obj.AddComponent<BattleResultPickupComponent>();
            component.SetCloser(moduleUIId, m_uiManager);
            return component;
        }

        IResultProgressComponent FriendRequest()
        {
            var moduleUIId = m_uiManager.addPanel("UI/Battle/Component/Pre_Pnl_Result_FriendRequest");
            if (moduleUIId == 0)
            {
                TriLogger.Log("resulttop ui error!!");
                return null;
            }
            var obj = m_uiManager.getGameObject(moduleUIId);
            var component = obj.AddComponent<BattleResultFriendRequestComponent>();
            // Left lane first, then right lane; both players go to the same component.
            component.SetPlayer(G.g_stageTask.GetPlayerFromUI(eUILANE.LEFT));
            component.SetPlayer(G.g_stageTask.GetPlayerFromUI(eUILANE.RIGHT));
            component.SetCloser(moduleUIId, m_uiManager);
            component.UpdateGuildInfo();
            return component;
        }

        IResultProgressComponent StageOpen()
        {
            var moduleUIId = m_uiManager.addPanel("UI/Battle/Component/pre_Pnl_ResultStageOpen");
            if (moduleUIId == 0)
            {
                TriLogger.Log("resulttop ui error!!");
                return null;
            }
            var obj = m_uiManager.getGameObject(moduleUIId);
            var component = obj.AddComponent<BattleResultStageOpenComponent>();
            return component;
        }

        IResultProgressComponent Transition()
        {
            var moduleUIId = m_uiManager.addPanel("UI/Global/Component/pre_Pnl_Result_Transition_Battle");
            if (moduleUIId == 0)
            {
                TriLogger.Log("resulttop ui error!!");
                return null;
            }
            var obj = m_uiManager.getGameObject(moduleUIId);
            var component = obj.AddComponent<BattleResultTransitionComponent>();

            // These callbacks only record the choice; Progress acts on selectedTransition after
            // this step reports done.
            component.OnClose = () => { selectedTransition = eTRANSITION.LOBBY; };
            component.OnSelectStage = OnSelectStage;
            component.OnGotoCharacter = () => { selectedTransition = eTRANSITION.CHARACTER; };
            component.OnMakeRoom = () => { TriLogger.LogWarning("not used"); } ;
            component.OnFindRoom = () => { TriLogger.LogWarning("not used"); };
 
            return component;
        }

        private void OnSelectStage(StageData stage)
        {
            // The stage is stored together with the flag, so the end of Progress can pass it to
            // RequestStageStart.
            selectedStage = stage;
            selectedTransition = eTRANSITION.STAGESTART;
        }

        private void OnTapToSkip()
        {
            // Before the first step has opened, taps are ignored without a sound.
            if (activeComponent != null)
            {
                G.audioManager.PlaySE(1000, eSOUNDPRIORITY.SYSTEM_SE);
                activeComponent.OnTap();
            }
        }

        /// <summary>
        /// The end of Progress checks these values to pick the final action.
        /// </summary>
        private enum eTRANSITION
        {
            LOBBY,//ステージ選択 or ロビー
            STAGESTART,//次のステージで開始
            CHARACTER,//キャラクター編成
        }
    }
}
