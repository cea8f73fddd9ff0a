/*
 * Runs the arena lobby menus. It opens the arena top screen after fetching the schedule and the
 * player's history, and from there branches into ranking, record, reward, store, free matching,
 * joining by room code, and room creation. Most screens add a panel through uiManager, wire button
 * callbacks, and reassign OnPushBack and CloseActiveUI, so that a back press and CloseArenaMenu
 * act on whichever screen is current. Each server call builds an Api object, registers success and
 * error callbacks with Initialize, and hands it to WebRequestManager; queue responses overwrite
 * activeQueueInfo, which the next screen reads. While players wait, the nested
 * PollingArenaRoomMember repeats queue queries and reports each reply back, and the controller
 * then restarts polling, moves to another screen, or starts the arena through GotoArenaTask.
 */
using LANRIVEX.Task;
using LANRIVEX.Api;
using LANRIVEX.Tables;
using LANRIVEX.Units;

namespace LANRIVEX.Controller
{
    /// <summary>
    /// Call Initialize before opening any screen. Many panel-building methods return early while
    /// uiManager is null, and the schedule-change hook is only installed there.
    /// </summary>
    public class ArenaSelectController
    {
        /// <summary>
        /// The two dialog sub-controllers, the schedule controller and the ranking store are
        /// created once per controller, so their state lasts across repeated openings of the arena
        /// menu.
        /// </summary>
        public ArenaSelectController()
        {
            equipmentSetControl = new QuestEquipmentSetController();
            normDialogControl = new QuestNormDialogController();
            scheduleControl = new ArenaScheduleController();

            rankData = new ArenaRankingData();
        }

        /// <summary>
        /// Holds the near, current-top and previous-top ranking lists that the three ranking
        /// requests fill and that ShowRankingTop and the tab handler read.
        /// </summary>
        private ArenaRankingData rankData;
        /// <summary>
        /// Shared error callback for all three ranking requests. A failure stops the request chain,
        /// because the next request is only started from the previous success callback. Closing
        /// hides the loading indicator and removes the ranking panel if one exists.
        /// </summary>
        void OnErrorRanking(ApiBase api, ApiErrorConfig.eACTION reaction)
        {
            CloseArenaRanking();
        }

        void RequestNear(System.Action OnComplete)
        {
            var request = new RankingArenaRateNearRankersRequest();
            // These two limits are fixed values sent with the request, while the top-ranker
            // requests take their limit from config.
            request.UpperLimit = 10;
            request.LowerLimit = 3;

            var api = new ApiRankingArenaRateNearRankers(request);
            api.Initialize(ApiErrorConfig.eSCREENID.ARENA,
                data =>
                {
                    // The response is filed under NearRankers before OnComplete runs, so the next
                    // request in the chain starts only after this list is stored.
                    rankData.OnCompleteApiResponse(eRankingData.NearRankers, data);

                    if (OnComplete != null)
                        OnComplete();
                }, OnErrorRanking);

            WebRequestManager.WebRequest(api);
        }

        void RequestTopRankersCurrent(System.Action OnComplete)
        {
            var request = new RankingArenaRateTopRankersCurrentRequest();
            // The limit comes from the PVP_RANKING_MAX config parameter, with 1 passed as the
            // second argument to Param.
            request.Limit = G.configParamHolder.Param<int>((uint)Config.ParamId.PVP_RANKING_MAX,1);

            var api = new ApiRankingArenaRateTopRankersCurrent(request);
            api.Initialize(ApiErrorConfig.eSCREENID.ARENA,
                data =>
                {
                    rankData.OnCompleteApiResponse(eRankingData.TopRankersCurrent, data);

                    if (OnComplete != null)
                        OnComplete();
                }, OnErrorRanking);

            WebRequestManager.WebRequest(api);
        }

        void RequestTopRankersPrevious(System.Action OnComplete)
        {
            var request = new RankingArenaRateTopRankersPreviousRequest();
            // Uses the same config limit as the current top list, so both top tabs show lists of
            // the same size.
            request.Limit = G.configParamHolder.Param<int>((uint)Config.ParamId.PVP_RANKING_MAX,1);

            var api = new ApiRankingArenaRateTopRankersPrevious(request);
            api.Initialize(ApiErrorConfig.eSCREENID.ARENA,
                data =>
                {
                    rankData.OnCompleteApiResponse(eRankingData.TopRankersPrevious, data);

                    if (OnComplete != null)
                        OnComplete();
                }, OnErrorRanking);

            WebRequestManager.WebRequest(api);
        }

        /// <summary>
        /// Runs the three ranking requests one after another: near, then current top, then previous
        /// top. Each request starts inside the previous one's success callback, so OnComplete fires
        /// only once all three lists have succeeded. If any request fails, OnErrorRanking runs
        /// instead and OnComplete is never called.
        /// </summary>
        void GetArenaRankingData(System.Action OnComplete)
        {
            RequestNear(() =>
            {
                RequestTopRankersCurrent(() =>
                {
                    RequestTopRankersPrevious(() =>
                    {
                        if (OnComplete != null)
                            OnComplete();
                    });
                });
            });
        }

        /// <summary>
        /// Has two paths. If the ranking panel exists, it plays the close animation, then hides the
        /// loading indicator, removes the panel and clears both fields so the next opening builds a
        /// fresh panel. If no panel was built, as when a request fails before ShowRankingTop, it
        /// only hides the loading indicator.
        /// </summary>
        void CloseArenaRanking()
        {
            if (arenaRankingComponent != null)
            {
                arenaRankingComponent.Play(ArenaRankingComponent.eAnimation.CLOSE, () =>
                {
                    // A loadingUI of 0 is treated as holding no indicator, so Hide is skipped.
                    if (loadingUI != 0)
                        LoadingUITask.Hide(loadingUI);

                    uiManager.remove(pnlArenaRanking);
                    pnlArenaRanking = 0;
                    arenaRankingComponent = null;
                });
            }
            else
            {
                if (loadingUI != 0)
                    LoadingUITask.Hide(loadingUI);
            }
        }

        /// <summary>
        /// Builds the ranking panel once all three lists are loaded. It attaches the component,
        /// hands it rankData, wires the tab and close buttons, and hides the loading indicator
        /// shown by OpenArenaRanking when the open animation ends.
        /// </summary>
        void ShowRankingTop()
        {
            pnlArenaRanking = uiManager.addPanel("UI/Common/Component/pre_Pnl_Arena_Ranking");
            // addPanel returning 0 is treated as a load failure here and in the other panel
            // builders.
            if (pnlArenaRanking == 0)
            {
                TriLogger.LogW("pre_Pnl_Arena_Ranking none");
                return;
            }
            arenaRankingComponent = uiManager.getGameObject(pnlArenaRanking).AddComponent<ArenaRankingComponent>();
            if (arenaRankingComponent == null)
            {
                TriLogger.LogW("arenaRankingComponent none");
                return;
            }

            arenaRankingComponent.Setup(rankData);

            // Each tab maps to one list in rankData. The list's nullable start and end times go to
            // the scroll list with its rankers, so switching tabs only redraws from the lists
            // already fetched and sends no request.
            arenaRankingComponent.PushTab = tab =>
            {
                switch (tab)
                {
                case ArenaRankingComponent.eTab.Near:
                    arenaRankingComponent.UpdateScrollList(rankData.near.StartAtNullable,
                                                           rankData.near.EndAtNullable,
                                                           rankData.near.Rankers);
                    break;

                case ArenaRankingComponent.eTab.Current:
                    arenaRankingComponent.UpdateScrollList(rankData.topCurrent.StartAtNullable,
                                                           rankData.topCurrent.EndAtNullable,
                                                           rankData.topCurrent.Rankers);
                    break;

                case ArenaRankingComponent.eTab.Previous:
                    arenaRankingComponent.UpdateScrollList(rankData.topPrevious.StartAtNullable,
                                                           rankData.topPrevious.EndAtNullable,
                                                           rankData.topPrevious.Rankers);
                    break;
                }
            };

            // The close button uses the same path as a failed request, so closing by the user and
            // by error tear down the panel the same way.
            arenaRankingComponent.PushClose = CloseArenaRanking;
            arenaRankingComponent.Play(ArenaRankingComponent.eAnimation.OPEN, () =>
            {
                LoadingUITask.Hide(loadingUI);
            });
        }

        /// <summary>
        /// The loading handle is kept in loadingUI so that either the open animation callback or
        /// CloseArenaRanking can hide it later. The panel is created only after all ranking data
        /// has arrived.
        /// </summary>
        void OpenArenaRanking()
        {
            loadingUI = LoadingUITask.Show();

            GetArenaRankingData(() =>
            {
                ShowRankingTop();
            });
        }

        /// <summary>
        /// Panel handle for the ranking screen; 0 means no panel. It is cleared together with
        /// arenaRankingComponent when the panel closes.
        /// </summary>
        ushort pnlArenaRanking;
        ArenaRankingComponent arenaRankingComponent;

        /// <summary>
        /// Handle returned by LoadingUITask.Show for the ranking flow and passed back to
        /// LoadingUITask.Hide.
        /// </summary>
        byte loadingUI;

        UIManager uiManager;
        /// <summary>
        /// Back handler for the screen on top. Each screen reassigns it when it opens, so PushBack
        /// always routes to the current one. While the arena top is shown it is null, and back is
        /// handled by BackEvent instead.
        /// </summary>
        System.Action OnPushBack;
        /// <summary>
        /// Closes whatever screen is current and then runs the given callback. Each main screen
        /// replaces it when opening, and CloseArenaMenu calls it to leave the arena menu from
        /// anywhere.
        /// </summary>
        System.Action<System.Action> CloseActiveUI;

        ArenaTopComponent arenaTopComponent;
        /// <summary>
        /// Each ushort field of this kind is the uiManager handle of the panel that carries the
        /// component beside it, and it is passed to RemoveUI when that screen goes away.
        /// </summary>
        ushort matchingTop;
        ArenaMatchingTopComponent matchingTopComponent;
        ushort matchingWaiting;
        ArenaMatchingWaitingComponent matchingWaitingComponent;
        ushort rankingReward;
        ArenaRankingRewardComponent rankingRewardComponent;
        QuestEquipmentSetController equipmentSetControl;
        QuestNormDialogController normDialogControl;
        /// <summary>
        /// Latest queue state from the server. Queue, find, join, ready, state-change and polling
        /// responses each overwrite it, and later screens read it for the members, the auto-lock
        /// time and the room code.
        /// </summary>
        LANRIVEX.Api.QueueInfo activeQueueInfo;

        /// <summary>
        /// Built after the history request finishes, from the active arena's order number and
        /// arenaHistory, and shown by the record screen.
        /// </summary>
        ArenaRecord arenaRecordData;
        /// <summary>
        /// The current member poller. Every Start... method assigns a new one, and Clear stops its
        /// coroutine and detaches its callbacks.
        /// </summary>
        PollingArenaRoomMember pollingMember;
        ArenaScheduleController scheduleControl;
        System.Collections.Generic.List<LANRIVEX.Api.ArenaHistory> arenaHistory;
        private ArenaTotalMvp arenaTotalMvp;

        /// <summary>
        /// Null when the schedule reports no active arena; otherwise the active arena's master
        /// data. It is read fresh on every access.
        /// </summary>
        Tables.ArenaData activeArenaData
        {
            get
            {
                return (scheduleControl.ActiveArenaInfo.Exists)
                         ? scheduleControl.ActiveArenaInfo.arenaData
                         : null;
            }
        }
        /// <summary>
        /// Set right after ArenaListUpdateAndOpenArenaTop starts its requests, before they finish,
        /// so a second call during loading returns early. CloseArenaMenu clears it only after the
        /// close animation ends.
        /// </summary>
        public bool IsOpend { get; private set; }

        ushort arenaStageID
        {
            get
            {
                // Falls back to 0 when no arena is active. This value is sent as the master arena
                // id in queue requests.
                return (activeArenaData == null) ? (ushort)0 : activeArenaData.boss_stage_id;
            }
        }

        /// <summary>
        /// Created in OpenArenaTop and disposed in CloseArenaTopComponent, so it exists only while
        /// the arena top screen is the current screen.
        /// </summary>
        BackKeyEventCallback BackEvent;

        /// <summary>
        /// Static, so it is shared by all instances. CreateArenaTop rebuilds it, and OpenArenaTop
        /// calls CreateArenaTop only while arenaTopComponent is null, so the value reflects the
        /// active arena at the time the top panel was first built.
        /// </summary>
        public static QuestListController.ArenaStageInfo arenaStageInfo;
        /// <summary>
        /// Set by the entry buttons: false for a real entry, true for a mock entry. It is sent as
        /// Custom in the queue, find and join requests and passed to the panels that show the arena
        /// title.
        /// </summary>
        private bool IsArenaMockBattle;

        /// <summary>
        /// Clears the component references so the next OpenArenaTop builds a new top panel, and
        /// hooks the schedule-change notification. It returns true in every case.
        /// </summary>
        public bool Initialize(UIManager manager)
        {
            uiManager = manager;
            OnPushBack = null;

            arenaTopComponent = null;
            matchingTopComponent = null;
            matchingWaitingComponent = null;
            rankingRewardComponent = null;

            scheduleControl.OnChangeArenaSchedule = OnChangeArenaSchedule;

            return true;
        }

        public void OnRelease()
        {
            Clean();
        }

        /// <summary>
        /// Stops any polling coroutine, releases the leader model shown on the top screen, and
        /// releases both sub-controllers. Panels stay in uiManager.
        /// </summary>
        private void Clean()
        {
            if (pollingMember != null)
            {
                pollingMember.Clear();
            }

            if (arenaTopComponent != null)
            {
                arenaTopComponent.UnsetMyCharacterModel();
            }

            normDialogControl.OnRelease();
            equipmentSetControl.OnRelease();
        }

        /// <summary>
        /// The null check lets close-animation callbacks call this even when no manager was set.
        /// </summary>
        void RemoveUI(ushort uiid)
        {
            if (uiManager == null)
                return;

            uiManager.remove(uiid);
        }

        /// <summary>
        /// Called from outside for a back press. It does nothing while OnPushBack is null, which is
        /// the case on the arena top screen.
        /// </summary>
        public void PushBack()
        {
            if (OnPushBack != null)
                OnPushBack();
        }

        public void OnLateUpdate()
        {
            // Forwards the per-frame tick to the schedule controller; this class has no per-frame
            // work of its own.
            scheduleControl.OnLateUpdate();
        }

        /// <summary>
        /// Sends the lock state to QuestTask: true when the arena menu opens and false once
        /// CloseArenaMenu has finished closing.
        /// </summary>
        private void SetLobbyItemLock(bool isLock)
        {
            G.taskScheduler.SendMessage(TaskType.QuestTask, QuestTask.MessageID_SetLobbyItemLock, isLock);
        }

        /// <summary>
        /// Switches the mini chat to arena mode when a room detail screen opens. Leaving or
        /// dismissing the room switches it back to the default mode.
        /// </summary>
        private void SetActiveArenaLobbyBattleChat(bool isActive)
        {
            if (isActive)
            {
                G.taskScheduler.SendMessage(TaskType.ChatTask, (ushort)ChatTask.MessageID.MINI_CHAT_BUSINESS_ARENA, null);
            }
            else
            {
                G.taskScheduler.SendMessage(TaskType.ChatTask, (ushort)ChatTask.MessageID.MINI_CHAT_DEFAULT, null);
            }
        }

        private void OnChangeArenaSchedule()
        {
            if (arenaTopComponent != null)
            {
            }
        }

        /// <summary>
        /// Refreshes the arena schedule only while the menu is closed, with no completion callback.
        /// </summary>
        public void RequestArenaList()
        {
            if (IsOpend)
                return;

            scheduleControl.UpdateArenaList();
        }

        /// <summary>
        /// Opening sequence: lock lobby items, show loading, refresh the schedule, fetch history,
        /// build the record from the active order number and history, hide loading, then open the
        /// top screen. History failures do not stop the sequence, because UpdateArenaHistory calls
        /// its callback on error too.
        /// </summary>
        public void ArenaListUpdateAndOpenArenaTop(System.Action onTweenEnd)
        {
            if (IsOpend)
                return;

            SetLobbyItemLock(true);

            // This loading handle is local, so only the nested callback below can hide it.
            var loadingFlag = LoadingUITask.Show();
            scheduleControl.UpdateArenaList(() =>
            {
                UpdateArenaHistory(() =>
                {
                    arenaRecordData = new ArenaRecord(scheduleControl.ActiveArenaInfo.ActiveOrderNumber, arenaHistory);
                    LoadingUITask.Hide(loadingFlag);

                    OpenArenaTop(onTweenEnd);
                });
            });

            // Set synchronously while the requests are still running, which is what blocks
            // re-entry during loading.
            IsOpend = true;
        }

        /// <summary>
        /// onFinished runs on both success and error, so callers continue either way. On error the
        /// history becomes an empty list.
        /// </summary>
        public void UpdateArenaHistory(System.Action onFinished)
        {
            var api = new ApiArenaHistory();

            api.Initialize(ApiErrorConfig.eSCREENID.ARENA,
                data =>
                {
                    ApiArenaHistoryComplete(data);
                    if (onFinished != null)
                        onFinished();
                },
                (data, action) =>
                {
                    ApiArenaHistoryError(data, action);
                    if (onFinished != null)
                        onFinished();
                });
            WebRequestManager.WebRequest(api);
        }

        /// <summary>
        /// Stores both the history list and the total MVP from the response. The error path
        /// replaces only arenaHistory, so arenaTotalMvp keeps its previous value.
        /// </summary>
        private void ApiArenaHistoryComplete(ApiBase data)
        {
            var resultParam = (data as ApiArenaHistory);
            arenaHistory = resultParam.ApiResponse.Value.ArenaHistories;
            arenaTotalMvp = resultParam.ApiResponse.Value.ArenaTotalMvp;
        }

        private void ApiArenaHistoryError(ApiBase data, ApiErrorConfig.eACTION selecedAction)
        {
            // エラーを返さず空を返す
            arenaHistory = new System.Collections.Generic.List<LANRIVEX.Api.ArenaHistory>();
        }

        /// <summary>
        /// Overload with no callback. It is passed where a plain action is needed, such as the
        /// store dialog's callback, and it is used to return from sub-screens.
        /// </summary>
        void OpenArenaTop()
        {
            OpenArenaTop(null);
        }

        /// <summary>
        /// Builds the top panel and initializes the sub-controllers only on first use; later calls
        /// reuse the panel. Setup runs every time so the displayed values are refreshed. The leader
        /// model is hidden while the open tween plays and shown after onTweenEnd, and CloseActiveUI
        /// is pointed back at the top screen.
        /// </summary>
        void OpenArenaTop(System.Action onTweenEnd)
        {
            if (arenaTopComponent == null)
            {
                equipmentSetControl.OnInitialize();
                normDialogControl.OnInitialize();
                CreateArenaTop();
            }

            Setup();

            BackEvent = new BackKeyEventCallback(OnReceivedBackEvent);
            // Chat is hidden on the top screen; CreateArenaEntry shows it again after its open
            // tween.
            ShowChatUI(false);

            // OnPushBack is cleared because back on this screen goes through BackEvent to the
            // escape dialog instead.
            OnPushBack = null;
            G.taskScheduler.PostMessage(TaskType.HeaderFooterTask, (ushort)HeaderFooterTask.MessageId.WINDOW_BASE_SYNC_BUTTON, false);
            // Locks the footer to the arena top button while this screen is open.
            G.taskScheduler.PostMessage(TaskType.HeaderFooterTask, HeaderFooterTask.MessageID_LockFooterButton, HeaderFooterTask.FooterButtonType.ArenaTop);
            arenaTopComponent.ShowPlayerModel(false);
            arenaTopComponent.PlayTween(ArenaTopComponent.eAnimationType.OPEN, () =>
                                        {
                                            if (onTweenEnd != null)
                                                onTweenEnd();
                                            arenaTopComponent.ShowPlayerModel(true);
                                        });

            CloseActiveUI = (onCloseEnd) =>
            {
                CloseArenaTopComponent(onCloseEnd);
            };
        }

        /// <summary>
        /// Does nothing when the menu is not open. It closes the current screen through
        /// CloseActiveUI, and only after that close finishes does it unlock lobby items and clear
        /// IsOpend, so a reopen cannot begin midway through the close.
        /// </summary>
        public void CloseArenaMenu()
        {
            if (!IsOpend)
                return;

            CloseActiveUI(() =>
                          {
                              SetLobbyItemLock(false);
                              IsOpend = false;
                          });
        }

        /// <summary>
        /// Disposes the back-key hook before the close tween starts. The panel is not removed, so
        /// the next OpenArenaTop reuses arenaTopComponent.
        /// </summary>
        void CloseArenaTopComponent(System.Action onClose)
        {
            if (BackEvent != null)
            {
                BackEvent.Dispose();
                BackEvent = null;
            }

            arenaTopComponent.PlayTween(ArenaTopComponent.eAnimationType.CLOSE, () =>
                                        {
                                            if (onClose != null)
                                                onClose();
                                        });
        }

        /// <summary>
        /// A back press on the arena top opens the game escape dialog and returns true to the
        /// callback's caller.
        /// </summary>
        bool OnReceivedBackEvent()
        {
            CommonUITask.ShowGameEscapeDialog();
            return true;
        }

        /// <summary>
        /// Snapshots the active arena into arenaStageInfo before building the top panel. No 0 check
        /// is made on the panel id here.
        /// </summary>
        void CreateArenaTop()
        {
            if (uiManager == null)
                return;

            arenaStageInfo = new QuestListController.ArenaStageInfo(activeArenaData);

            ushort uiid = uiManager.addPanel("UI/Common/Component/pre_Pnl_Arena_Top");
            arenaTopComponent = uiManager.getGameObject(uiid).AddComponent<ArenaTopComponent>();
        }

        /// <summary>
        /// Fills the top panel with the leader character, the schedule, the PvP point count, play
        /// count and player stats, then wires every button. The leader is the cached character
        /// whose class code equals leaderJobCode. The title uses the active arena when one exists
        /// and the nearest upcoming one otherwise.
        /// </summary>
        void Setup()
        {
            var leaderModel = G.cachedObjectManager.MyCharacters.Find(tmp => tmp.Param.ClassCode == G.UserInfo.leaderJobCode);
            arenaTopComponent.SetMyCharacterModel(leaderModel, scheduleControl.ActiveArenaInfo.IsOpenDoor);

            arenaTopComponent.SetNextArena(scheduleControl.ActiveArenaInfo);
            arenaTopComponent.SetArenaPoint(G.StackedItemInventory.GetCount(Constants.STACKED_ITEM_MASTER_ID_STORE_POINT_PVP));
            arenaTopComponent.SetActiveEntry(scheduleControl.CanArenaEntry);
            arenaTopComponent.SetActiveArenaMockBattle(scheduleControl.IsOpenMockBattle);
            arenaTopComponent.SetNextTimeZone(scheduleControl.ActiveArenaInfo, scheduleControl.NearestArenaInfo);
            arenaTopComponent.SetPlayCount(scheduleControl.RemainderPlayCount);
            arenaTopComponent.SetPlayerDetail(G.UserInfo.username,
                                              G.UserInfo.CalculateTotalBattlePower(),
                                              G.UserInfo.level,
                                              G.UserInfo.ArenaRate,
                                              G.UserInfo.ArenaRanking,
                                              G.UserInfo.ArenaRank);

            if (scheduleControl.ActiveArenaInfo.Exists)
                arenaTopComponent.SetArenaTitle(scheduleControl.ActiveArenaInfo);
            else
                arenaTopComponent.SetArenaTitle(scheduleControl.NearestArenaInfo);
            arenaTopComponent.UpdateNextOpenTime(scheduleControl.ActiveArenaInfo);
            arenaTopComponent.pushEntry = OpenArenaEntry;
            arenaTopComponent.pushDetail = PushArenaDetail;
            arenaTopComponent.pushStore = PushStore;
            arenaTopComponent.pushNorma = OpenNorma;
            arenaTopComponent.SetRecordAction(PushArenaRecord);
            arenaTopComponent.PushMockBattle = OpenArenaMockEntry;
            arenaTopComponent.pushRanking = () => OpenArenaRanking();
            arenaTopComponent.SetActiveRanking(true);
        }

        /// <summary>
        /// Checks soldier, priest and mage in that order and returns the first class whose battle
        /// power with the recommended equipment differs from its battle power with current
        /// equipment by more than the PVP_RECOMMENT_MARGIN config value. It returns NONE when all
        /// three are within the margin.
        /// </summary>
        private eCLASS CheckAreneBattleStatus()
        {
            var targetClassList = new System.Collections.Generic.List<eCLASS>();
            targetClassList.Add(eCLASS.PLAYER_SOLDIER);
            targetClassList.Add(eCLASS.PLAYER_PRIEST);
            targetClassList.Add(eCLASS.PLAYER_MAGE);

            foreach (var classcode in targetClassList)
            {
                var userStatus = G.UserInfo.CharacterBattleStatus(classcode);
                var recommendEquipInfo = CharacterUtil.GetRecommendEquipment(classcode);
                var equipInfo = G.charactersEquipmentInfo.Find(chara => chara.ClassCode == (byte)classcode);

                var recommendStatus = userStatus + recommendEquipInfo.GetTotalStatus();
                var equipStatus = userStatus + equipInfo.GetTotalStatus();

                var result = recommendStatus.TotalBattlePower;
                var now = equipStatus.TotalBattlePower;
                // Both values are widened to long before subtracting, so the difference can be
                // negative before Abs. With a recommended power of 12000, a current power of 11000
                // and a margin of 500, calc is 1000 and the class is returned; with a margin of
                // 1000 it passes, because the test is strictly greater.
                var calc = (uint)System.Math.Abs((long)result - (long)now);
                var reference = G.configParamHolder.Param<uint>((uint)Config.ParamId.PVP_RECOMMENT_MARGIN);

                if (reference < calc)
                {
                    return classcode;
                }
            }

            return eCLASS.NONE;
        }

        /// <summary>
        /// Returns false after showing the arena status dialog for the first class that failed the
        /// check, with the role warning text; the caller then aborts entry.
        /// </summary>
        private bool IsAreneEntry()
        {
            var result = CheckAreneBattleStatus();
            if (result != eCLASS.NONE)
            {                
                CommonUITask.ShowArenaStatusDialog((G.taskScheduler.GetTask(TaskType.QuestTask) as QuestTask), result, Tables.String.ConvertString((uint)Config.CommonText.ARENA_ROLE_NG_MESSAGE));
                return false;
            }

            return true;
        }

        /// <summary>
        /// The sound plays before the equipment check, so it is heard even when entry is refused. A
        /// real entry also goes through the point-warning check before the top screen closes and
        /// the matching top opens.
        /// </summary>
        void OpenArenaEntry()
        {
            G.audioManager.PlaySE(SESetting.SE_DECIDEMIDDLE, eSOUNDPRIORITY.SYSTEM_SE);

            if (!IsAreneEntry())
                return;

            IsArenaMockBattle = false;
            CheckAndOpenArenaPointWarning(() =>
            {
                CloseArenaTopComponent(null);
                CreateArenaEntry();
            });
        }

        /// <summary>
        /// A mock entry skips the point-warning check that a real entry goes through, and closes
        /// the top screen directly.
        /// </summary>
        void OpenArenaMockEntry()
        {
            G.audioManager.PlaySE(SESetting.SE_DECIDEMIDDLE, eSOUNDPRIORITY.SYSTEM_SE);

            if (!IsAreneEntry())
                return;

            IsArenaMockBattle = true;
            CloseArenaTopComponent(null);
            CreateArenaEntry();
        }

        /// <summary>
        /// Asks the inventory whether the PvP store point is in overflow against the item's
        /// caution_cost. If it is, a back/OK dialog appears and only OK continues with onNext. Back
        /// passes null, so the player stays on the arena top. Otherwise onNext runs at once.
        /// </summary>
        void CheckAndOpenArenaPointWarning(System.Action onNext)
        {
            var pointItem = EtcItemData.Get(EtcItemData.StorePoint.IdForPvp);
            if (G.StackedItemInventory.IsItemOverflow(EtcItemData.StorePoint.IdForPvp, pointItem.caution_cost))
            {
                CommonUITask.ShowBackOkDialog(Tables.String.ConvertString((uint)Config.CommonText.ARENA_POINT_ENTRY_WARNING_MESSAGE), null, onNext);
            }
            else
            {
                onNext();
            }
        }

        /// <summary>
        /// Does nothing when neither an active nor an upcoming arena exists. Otherwise it opens the
        /// detail web view, taking the URL from the active arena when there is one and from the
        /// nearest arena otherwise.
        /// </summary>
        public void PushArenaDetail()
        {
            if (!scheduleControl.ActiveArenaInfo.Exists && !scheduleControl.NearestArenaInfo.Exists)
                return;

            G.audioManager.PlaySE(SESetting.SE_DECIDEMIDDLE, eSOUNDPRIORITY.SYSTEM_SE);

            // 現在開催中のアリーナ情報があるならURLに使用（一時対応）
            if (scheduleControl.ActiveArenaInfo.Exists)
                CommonUITask.OpenWebViewDialog(eWEBVIEW_MODE.Arena, null, scheduleControl.ActiveArenaInfo.MasterInfo.DetailUrl);
            else
                CommonUITask.OpenWebViewDialog(eWEBVIEW_MODE.Arena, null, scheduleControl.NearestArenaInfo.MasterInfo.DetailUrl);
        }

        /// <summary>
        /// Closes the top screen first and opens the arena store only after the tween ends, passing
        /// OpenArenaTop as the store dialog's callback.
        /// </summary>
        public void PushStore()
        {
            G.audioManager.PlaySE(SESetting.SE_DECIDEMIDDLE, eSOUNDPRIORITY.SYSTEM_SE);

            CloseArenaTopComponent(() =>
            {
                CommonUITask.PopupSpecialStoreDialog(eSTORE_TYPE.ARENA, OpenArenaTop);
            });
        }

        /// <summary>
        /// Opens the record screen only after the top screen's close tween ends.
        /// </summary>
        void PushArenaRecord()
        {
            G.audioManager.PlaySE(SESetting.SE_DECIDEMIDDLE, eSOUNDPRIORITY.SYSTEM_SE);

            CloseArenaTopComponent(() =>
            {
                OpenArenaRecord();
            });
        }

        /// <summary>
        /// Where cancelling the waiting screen leads: CloseFreeMatching for free matching,
        /// EntryRoomDetailForMember for a joined member, and OnWaitMatchingBackToRoomCreate for a
        /// room owner.
        /// </summary>
        System.Action WaitMatchingOnBack;

        ushort arenaRecordUIID;
        ArenaRecordComponent arenaRecord;

        /// <summary>
        /// The guard on arenaRecord prevents a second record panel. The record shows the data built
        /// at menu open together with the total MVP. Both the close button and back go to
        /// CloseArenaRecord, and the rank-reward button opens the reward popup.
        /// </summary>
        void OpenArenaRecord()
        {
            if (arenaRecord != null)
                return;

            if (uiManager == null)
                return;

            arenaRecordUIID = uiManager.addPanel("UI/Common/Component/pre_Pnl_Arena_Record");
            arenaRecord = uiManager.getGameObject(arenaRecordUIID).AddComponent<ArenaRecordComponent>();
            arenaRecord.Setup(arenaRecordData, arenaTotalMvp);
            arenaRecord.Open();

            arenaRecord.OnPushClose = CloseArenaRecord;
            arenaRecord.OnOpenRankReward = PopupRankReward;

            OnPushBack = CloseArenaRecord;
            CloseActiveUI = (onCloseEnd) =>
            {
                arenaRecord.Close(() =>
                {
                    RemoveUI(arenaRecordUIID);

                    if (onCloseEnd != null)
                        onCloseEnd();
                });
            };
        }

        /// <summary>
        /// Clears arenaRecord and its handle after removal, so the record can open again, then
        /// returns to the arena top.
        /// </summary>
        void CloseArenaRecord()
        {
            G.audioManager.PlaySE(SESetting.SE_CANCEL, eSOUNDPRIORITY.SYSTEM_SE);

            arenaRecord.Close(() =>
            {
                RemoveUI(arenaRecordUIID);
                arenaRecord = null;
                arenaRecordUIID = 0;

                OpenArenaTop();
            });
        }

        /// <summary>
        /// Single-instance popup. Its OnClose removes the panel and resets both fields so it can
        /// reopen. It does not change OnPushBack or CloseActiveUI, so back still acts on the record
        /// screen beneath it.
        /// </summary>
        void PopupRankReward()
        {
            if (rankingRewardComponent != null)
                return;

            if (uiManager == null)
                return;

            rankingReward = uiManager.addPanel(ArenaRankingRewardComponent.PrefabPath);
            rankingRewardComponent = uiManager.getGameObject(rankingReward).AddComponent<ArenaRankingRewardComponent>();
            rankingRewardComponent.Setup();
            rankingRewardComponent.Open();
            rankingRewardComponent.OnClose = () =>
            {
                RemoveUI(rankingReward);
                rankingRewardComponent = null;
                rankingReward = 0;
            };
        }

        /// <summary>
        /// Matching top screen with free, room-code and create-room buttons. Back returns to the
        /// arena top. Chat is shown only once the open tween finishes.
        /// </summary>
        void CreateArenaEntry()
        {
            if (uiManager == null)
                return;

            matchingTop = uiManager.addPanel("UI/Common/Component/pre_Pnl_Arena_MatchingTop");
            matchingTopComponent = uiManager.getGameObject(matchingTop).AddComponent<ArenaMatchingTopComponent>();
            matchingTopComponent.PushFree = PushFree;
            matchingTopComponent.PushPartyCode = PushPartyCode;
            matchingTopComponent.PushCreateParty = PushCreateParty;

            OnPushBack = CloseArenaEntry;

            G.taskScheduler.PostMessage(TaskType.HeaderFooterTask, (ushort)HeaderFooterTask.MessageId.WINDOW_BASE_SYNC_BUTTON, true);
            matchingTopComponent.PlayTween(ArenaMatchingTopComponent.eAnimationType.OPEN, () => ShowChatUI(true));

            CloseActiveUI = (onCloseEnd) =>
            {
                matchingTopComponent.PlayTween(ArenaMatchingTopComponent.eAnimationType.CLOSE, () =>
                {
                    RemoveUI(matchingTop);

                    if (onCloseEnd != null)
                        onCloseEnd();
                });
            };
        }

        /// <summary>
        /// Common return path from every matching flow. It resets the footer and locks it to the
        /// arena top button again before rebuilding the matching top, undoing the all-button lock
        /// the matching screens apply.
        /// </summary>
        void OpenArenaEntryFromMatching()
        {
            G.taskScheduler.SendMessage(TaskType.HeaderFooterTask,
                                        (ushort)HeaderFooterTask.MessageId.FOOTER_BUTTON,
                                        null);
            G.taskScheduler.SendMessage(TaskType.HeaderFooterTask,
                                        HeaderFooterTask.MessageID_LockFooterButton,
                                        HeaderFooterTask.FooterButtonType.ArenaTop);
            CreateArenaEntry();
        }

        /// <summary>
        /// Back from the matching top removes its panel and reopens the arena top.
        /// </summary>
        void CloseArenaEntry()
        {
            matchingTopComponent.PlayTween(ArenaMatchingTopComponent.eAnimationType.CLOSE, () =>
            {
                RemoveUI(matchingTop);
                OpenArenaTop();
            });
        }

        /// <summary>
        /// The close tween and the next flow start together; the matching top panel is removed only
        /// when its tween ends.
        /// </summary>
        void PushFree()
        {
            matchingTopComponent.PlayTween(ArenaMatchingTopComponent.eAnimationType.CLOSE, () =>
            {
                RemoveUI(matchingTop);
            });

            OpenFreeMatching();
        }

        void PushPartyCode()
        {
            matchingTopComponent.PlayTween(ArenaMatchingTopComponent.eAnimationType.CLOSE, () =>
            {
                RemoveUI(matchingTop);
            });

            OpenRoomCodeInput();
        }

        void PushCreateParty()
        {
            matchingTopComponent.PlayTween(ArenaMatchingTopComponent.eAnimationType.CLOSE, () =>
            {
                RemoveUI(matchingTop);
            });

            OpenRoomCreate();
        }

        /// <summary>
        /// Locks all footer buttons, then queues for free matching on the active arena's stage id.
        /// Only on success does it open the waiting screen as room owner, with CloseFreeMatching as
        /// the back target.
        /// </summary>
        void OpenFreeMatching()
        {
            G.taskScheduler.PostMessage(TaskType.HeaderFooterTask, HeaderFooterTask.MessageID_LockFooterButtonAll, null);

            RequestApiArenaQueue(LANRIVEX.Api.Arena.MatchingType.Free,
                                 arenaStageID,
                                 () =>
                                 {
                                     OpenWaitMatching(true,
                                                      CloseFreeMatching,
                                                      IsArenaMockBattle);
                                 });
        }

        /// <summary>
        /// Returns to the matching top and sends the dequeue at the same time; the UI does not wait
        /// for the dequeue result.
        /// </summary>
        void CloseFreeMatching()
        {
            OpenArenaEntryFromMatching();

            RequestApiArenaDequeue();
        }

        /// <summary>
        /// Sends the matching type, arena id and mock flag. On error QuestTask is told to show the
        /// lobby top, whatever action was chosen.
        /// </summary>
        void RequestApiArenaQueue(LANRIVEX.Api.Arena.MatchingType type, int masterAreaId, System.Action onComplete)
        {
            var request = new ArenaQueueRequest();

            request.Type = type;
            request.MasterArenaId = masterAreaId;
            request.Custom = IsArenaMockBattle; // モックアリーナのときはモックの相手しかマッチングしない

            var api = new ApiArenaQueue(request);
            api.Initialize(
                ApiErrorConfig.eSCREENID.ARENA_QUEUE_REQUEST,
                data => ApiArenaQueueComplete(data, onComplete),
                (data, selectedAction) => ApiArenaQueueError(data, selectedAction)
            );
            WebRequestManager.WebRequest(api);
        }

        /// <summary>
        /// Stores the new queue before calling onComplete, so the screen opened next reads this
        /// queue.
        /// </summary>
        void ApiArenaQueueComplete(ApiBase data, System.Action onComplete)
        {
            var resultParam = (data as ApiArenaQueue);
            activeQueueInfo = resultParam.ApiResponse.Value.QueueInfo;
            onComplete();
        }

        void ApiArenaQueueError(ApiBase data, ApiErrorConfig.eACTION selecedAction)
        {
            G.taskScheduler.SendMessage(TaskType.QuestTask, QuestTask.MessageID_ShowLobbyTop, null);
        }

        /// <summary>
        /// Both result handlers are empty, so the result of the dequeue is not used.
        /// </summary>
        void RequestApiArenaDequeue()
        {
            var api = new ApiArenaDequeue();

            api.Initialize(
                ApiErrorConfig.eSCREENID.ARENA,
                data => ApiArenaDequeueComplete(data),
                (data, selectedAction) => ApiArenaDequeueError(data, selectedAction)
                );
            WebRequestManager.WebRequest(api);
        }

        void ApiArenaDequeueComplete(ApiBase data)
        {
        }

        void ApiArenaDequeueError(ApiBase data, ApiErrorConfig.eACTION selecedAction)
        {
        }

        ushort matchingFound;
        ushort roomCodeInput;
        QuestRoomCodeInputComponent roomCodeInputComponent;
        ArenaMatchingFoundComponent matchingFoundComponent;
        /// <summary>
        /// Loading handle for the join request. It is hidden on join error, or in
        /// EntryRoomDetailForMember, which also resets it to 0.
        /// </summary>
        byte loadingUIFlag;
        /// <summary>
        /// Waiting screen shared by free matching, room owners and joined members. The countdown
        /// targets the queue's AutoLockInAt. If the queue is already locked in, the member reveal
        /// starts at once; otherwise a poller starts, sending area-match requests only for the
        /// owner. Only the owner gets a back button; other members get empty handlers, so back does
        /// nothing.
        /// </summary>
        void OpenWaitMatching(bool isRoomOwner, System.Action onBack, bool isMockBattleMode)
        {
            if (uiManager == null)
                return;

            WaitMatchingOnBack = onBack;
            matchingWaiting = uiManager.addPanel("UI/Common/Component/pre_Pnl_Arena_MatchingWaiting");
            matchingWaitingComponent = uiManager.getGameObject(matchingWaiting).AddComponent<ArenaMatchingWaitingComponent>();
            matchingWaitingComponent.SetArenaTitle(activeArenaData, isMockBattleMode);
            matchingWaitingComponent.SetNormaAction(() => OpenNorma());

            matchingWaitingComponent.ChangeMode(ArenaMatchingWaitingComponent.eMODE.WAITING);
            matchingWaitingComponent.SetActiveMembers(0);

            // AutoLockInAt is a Unix time and is converted before display.
            matchingWaitingComponent.UpdateFinishTime(DateTimeExtensions.UnixTimeToDateTime(activeQueueInfo.AutoLockInAt));

            // プレイヤー情報
            var leaderModel = G.cachedObjectManager.MyCharacters.Find(tmp => tmp.Param.ClassCode == G.UserInfo.leaderJobCode);
            matchingWaitingComponent.SetPlayerDetail(leaderModel.HairId,
                                                     leaderModel.FaceId,
                                                     G.UserInfo.CalculateTotalBattlePower(),
                                                     G.UserInfo.ArenaRank);
            matchingWaitingComponent.StatCountDown();

            // A locked-in queue already has its team assembled, so the screen goes straight to the
            // member reveal without polling.
            if (activeQueueInfo.LockedIn)
            {
                OpenPartyMembers(activeQueueInfo.Members, activeQueueInfo.Others);
            }
            else
            {
                StartArenaWaitMatching(isRoomOwner);
            }

            matchingWaitingComponent.ShowBackButton(isRoomOwner);
            if (isRoomOwner)
            {
                matchingWaitingComponent.PushBack = CancelWaitMatching;
                OnPushBack = CancelWaitMatching;
            }
            else
            {
                matchingWaitingComponent.PushBack = () => { };
                OnPushBack = () => { };
            }
            matchingWaitingComponent.PlayTween(ArenaMatchingWaitingComponent.eAnimationType.OPEN);

            CloseActiveUI = (onCloseEnd) =>
            {
                matchingWaitingComponent.PlayTween(ArenaMatchingWaitingComponent.eAnimationType.CLOSE, () =>
                {
                    RemoveUI(matchingWaiting);

                    if (onCloseEnd != null)
                        onCloseEnd();
                });
            };
        }

        /// <summary>
        /// Stops polling before the close tween so no reply arrives midway through the transition,
        /// then removes the panel and runs the back target stored in WaitMatchingOnBack.
        /// </summary>
        void CancelWaitMatching()
        {
            pollingMember.Clear();

            matchingWaitingComponent.PlayTween(ArenaMatchingWaitingComponent.eAnimationType.CLOSE, () =>
                                               {
                                                   RemoveUI(matchingWaiting);
                                                   WaitMatchingOnBack();
                                               });
        }

        /// <summary>
        /// A polling error on the waiting screen sends the player back to the arena top, not to the
        /// matching top.
        /// </summary>
        void OnPollingErrorForMatchingWaiting()
        {
            pollingMember.Clear();

            matchingWaitingComponent.PlayTween(ArenaMatchingWaitingComponent.eAnimationType.CLOSE, () =>
                                               {
                                                   RemoveUI(matchingWaiting);
                                                   OpenArenaTop();
                                               });
        }

        /// <summary>
        /// With isAreaMatch true, the poller starts with a stage-1 match request and can move up
        /// through the stages. With false, it only queries the matching state.
        /// </summary>
        void StartArenaWaitMatching(bool isAreaMatch)
        {
            pollingMember = new PollingArenaRoomMember(isAreaMatch,
                                                       matchingWaitingComponent,
                                                       activeQueueInfo,
                                                       UpdateFreeMatchingMember,
                                                       OnPollingErrorForMatchingWaiting);
        }

        /// <summary>
        /// Handles each poll reply on the waiting screen. It first refreshes the member count and
        /// countdown, then branches. Locked in leads to the member reveal. Joinable leads to
        /// CancelWaitMatching, which leaves through WaitMatchingOnBack. Anything else restarts
        /// polling for the next cycle.
        /// </summary>
        void UpdateFreeMatchingMember(LANRIVEX.Api.QueueInfo queueInfo)
        {
            activeQueueInfo = queueInfo;

            matchingWaitingComponent.SetActiveMembers(activeQueueInfo.TotalMember);
            matchingWaitingComponent.UpdateFinishTime(DateTimeExtensions.UnixTimeToDateTime(activeQueueInfo.AutoLockInAt));

            // 他のメンバーが揃ったのでアリーナ開始
            if (activeQueueInfo.LockedIn)
            {
                OpenPartyMembers(activeQueueInfo.Members, activeQueueInfo.Others);
            }
            // 募集中止
            else if (activeQueueInfo.Joinable)
            {
                CancelWaitMatching();
            }
            // 募集中
            else
            {
                pollingMember.Restart();
            }
        }

        /// <summary>
        /// Merges own-team members for display. team ends up as the Team of the last entry in
        /// members. Others are added only when their FriendCode is not yet listed and their Team
        /// matches. For members A and B on team 2 and others B(2), C(2) and D(1), the result is A,
        /// B, C. With members empty, team stays 0.
        /// </summary>
        void OpenPartyMembers(System.Collections.Generic.List<LANRIVEX.Api.ArenaMember> members, System.Collections.Generic.List<LANRIVEX.Api.ArenaMember> others)
        {
            var tmpMembers = new System.Collections.Generic.List<LANRIVEX.Api.ArenaMember>();
            var team = 0;

            foreach (var member in members)
            {
                team = member.Team;
                tmpMembers.Add(member);
            }

            foreach (var member in others)
            {
                // すでにリストに入っている
                if (tmpMembers.Exists(tmp => (tmp.FriendCode == member.FriendCode)))
                    continue;

                // 同じチームのデータではない
                if (member.Team != team)
                    continue;

                tmpMembers.Add(member);
            }

            matchingWaitingComponent.StartCoroutine(WaitingStartingMember(tmpMembers));
        }

        /// <summary>
        /// Coroutine for the final reveal. It disables back, plays the member close tween, swaps in
        /// the members, plays the open tween, waits three seconds and starts the arena. Each tween
        /// is awaited by checking a flag its callback sets once per frame.
        /// </summary>
        System.Collections.IEnumerator WaitingStartingMember(System.Collections.Generic.List<LANRIVEX.Api.ArenaMember> members)
        {
            matchingWaitingComponent.SetActiveBackButton(false);
            // Stops the header and footer from following the window base during the reveal.
            G.taskScheduler.PostMessage(TaskType.HeaderFooterTask, (ushort)HeaderFooterTask.MessageId.WINDOW_BASE_SYNC_BUTTON, false);
            matchingWaitingComponent.ChangeMode(ArenaMatchingWaitingComponent.eMODE.START);

            bool tweenEnd = false;

            // 閉じアニメ
            matchingWaitingComponent.PlayTween(ArenaMatchingWaitingComponent.eAnimationType.CLOSE_MEMBER, () => { tweenEnd = true; });
            while (!tweenEnd)
                yield return null;

            matchingWaitingComponent.SetMatchingMembersInfo(members);

            tweenEnd = false;

            // 開くアニメ
            matchingWaitingComponent.PlayTween(ArenaMatchingWaitingComponent.eAnimationType.OPEN_MEMBER, () => { tweenEnd = true; });
            while (!tweenEnd)
                yield return null;

            // 最後の一人が来てからカウントダウンまでの余韻時間
            yield return new UnityEngine.WaitForSeconds(3.0f);

            GotoArenaTask();
        }

        /// <summary>
        /// Adds both the code-input panel and the match-found panel up front, so a successful
        /// lookup only has to tween the found dialog open. Either load failure logs and returns.
        /// Back closes the input and returns to the matching top.
        /// </summary>
        void OpenRoomCodeInput()
        {
            if (uiManager == null)
                return;

            roomCodeInput = uiManager.addPanel("UI/Common/Component/pre_Pnl_RoomcodeDialog");
            if (roomCodeInput == 0)
            {
                TriLogger.Log("pre_Pnl_RoomcodeDialog load error");
                return;
            }
            var roomCodeInputTransform = uiManager.getTransform(roomCodeInput);
            roomCodeInputComponent = roomCodeInputTransform.gameObject.AddComponent<QuestRoomCodeInputComponent>();
            roomCodeInputComponent.OnOk = OnCheckRoomCode;

            matchingFound = uiManager.addPanel("UI/Common/Component/pre_Pnl_Arena_MatchingFound");
            if (matchingFound == 0)
            {
                TriLogger.Log("pre_Pnl_Arena_MatchingFound load error");
                return;
            }
            var matchingFoundTransform = uiManager.getTransform(matchingFound);
            matchingFoundComponent = matchingFoundTransform.gameObject.AddComponent<ArenaMatchingFoundComponent>();
            matchingFoundComponent.PushDecide = OnJoinRequest;
            matchingFoundComponent.PushCancel = CloseMatchingFound;

            roomCodeInputComponent.Setup(true);
            roomCodeInputComponent.Open();

            OnPushBack = CloseRoomCodeInput;
            CloseActiveUI = (onCloseEnd) =>
            {
                roomCodeInputComponent.Close(() =>
                {
                    RemoveUI(matchingFound);
                    RemoveUI(roomCodeInput);

                    if (onCloseEnd != null)
                        onCloseEnd();
                });
            };
        }

        /// <summary>
        /// Removes both panels, since they were added together, and rebuilds the matching top.
        /// </summary>
        void CloseRoomCodeInput()
        {
            roomCodeInputComponent.Close(() =>
                                         {
                                             RemoveUI(matchingFound);
                                             RemoveUI(roomCodeInput);
                                             CreateArenaEntry();
                                         });
        }

        /// <summary>
        /// Hides the found dialog but keeps its panel, and reopens the code input so another code
        /// can be entered. Back and CloseActiveUI are restored to the input-screen behaviour.
        /// </summary>
        void CloseMatchingFound()
        {
            OnPushBack = CloseRoomCodeInput;
            matchingFoundComponent.PlayTween(ArenaMatchingFoundComponent.eAnimationType.CLOSE);
            roomCodeInputComponent.Open();

            CloseActiveUI = (onCloseEnd) =>
            {
                roomCodeInputComponent.Close(() =>
                {
                    RemoveUI(matchingFound);
                    RemoveUI(roomCodeInput);

                    if (onCloseEnd != null)
                        onCloseEnd();
                });
            };
        }

        /// <summary>
        /// Looks up the entered code. On success it closes the input, stores the found queue, and
        /// opens the found dialog with back set to CloseMatchingFound. The error handler does
        /// nothing, so on failure the input stays open.
        /// </summary>
        void OnCheckRoomCode(string roomCode)
        {
            G.audioManager.PlaySE(SESetting.SE_DECIDEMIDDLE, eSOUNDPRIORITY.SYSTEM_SE);

            RequestArenaFindQueue(roomCode,
                                  (responseInfo) =>
                                  {
                                      roomCodeInputComponent.Close(null);
                                      activeQueueInfo = responseInfo;

                                      OnPushBack = CloseMatchingFound;
                                      matchingFoundComponent.Setup(activeQueueInfo, activeArenaData);
                                      matchingFoundComponent.PlayTween(ArenaMatchingFoundComponent.eAnimationType.OPEN);

                                      CloseActiveUI = (onCloseEnd) =>
                                          {
                                              matchingFoundComponent.PlayTween(ArenaMatchingFoundComponent.eAnimationType.CLOSE, () =>
                                                                               {
                                                                                   RemoveUI(matchingFound);
                                                                                   RemoveUI(roomCodeInput);

                                                                                   if (onCloseEnd != null)
                                                                                       onCloseEnd();
                                                                               });
                                          };
                                  });
        }

        void RequestArenaFindQueue(string roomCode, System.Action<LANRIVEX.Api.QueueInfo> onComplete)
        {
            var request = new ArenaFindQueueRequest();

            request.QueueCode = roomCode;
            // Sends the mock flag with the lookup, so the code is looked up in the mock or real
            // arena according to the current mode.
            request.Custom = IsArenaMockBattle;

            var api = new ApiArenaFindQueue(request);
            api.Initialize(
                ApiErrorConfig.eSCREENID.ARENA_FINDROOM,
                data =>
                {
                    ArenaFindQueueRequestComplete(data, onComplete);
                },
                (data, selectedAction) => ArenaFindQueueRequestError(data, selectedAction)
            );
            WebRequestManager.WebRequest(api);
        }

        void ArenaFindQueueRequestComplete(ApiBase data, System.Action<LANRIVEX.Api.QueueInfo> onComplete)
        {
            var resultParam = (data as ApiArenaFindQueue);
            onComplete(resultParam.ApiResponse.Value.QueueInfo);
        }

        void ArenaFindQueueRequestError(ApiBase data, ApiErrorConfig.eACTION selecedAction)
        {
        }

        /// <summary>
        /// Joins with the code from the queue returned by the lookup, not the typed text.
        /// </summary>
        void OnJoinRequest()
        {
            G.audioManager.PlaySE(SESetting.SE_DECIDEMIDDLE, eSOUNDPRIORITY.SYSTEM_SE);

            RequestArenaJoinQueue(activeQueueInfo.Code);
        }

        /// <summary>
        /// Shows loading before the join request. It is hidden either by the error handler or after
        /// the member room screen is built.
        /// </summary>
        void RequestArenaJoinQueue(string queueCode)
        {
            loadingUIFlag = LoadingUITask.Show();

            var request = new ArenaJoinQueueRequest();

            request.QueueCode = queueCode;
            request.Custom = IsArenaMockBattle;
            TriLogger.Log("input arena roomcode : " + queueCode);

            var api = new ApiArenaJoinQueue(request);
            api.Initialize(
                ApiErrorConfig.eSCREENID.ARENA_FINDROOM,
                data => ArenaJoinQueueRequestComplete(data),
                (data, selectedAction) => ArenaJoinQueueRequestError(data, selectedAction)
            );
            WebRequestManager.WebRequest(api);
        }

        void ArenaJoinQueueRequestComplete(ApiBase data)
        {
            var resultParam = (data as ApiArenaJoinQueue);
            activeQueueInfo = resultParam.ApiResponse.Value.QueueInfo;

            OpenRoomDetailForMember();
        }

        void ArenaJoinQueueRequestError(ApiBase data, ApiErrorConfig.eACTION selecedAction)
        {
            LoadingUITask.Hide(loadingUIFlag);
        }

        /// <summary>
        /// The found dialog closes while the member room screen is built; both old panels are
        /// removed only when the tween ends.
        /// </summary>
        void OpenRoomDetailForMember()
        {
            matchingFoundComponent.PlayTween(ArenaMatchingFoundComponent.eAnimationType.CLOSE, () =>
            {
                RemoveUI(matchingFound);
                RemoveUI(roomCodeInput);
            });

            EntryRoomDetailForMember();
        }

        /// <summary>
        /// The member's own ready state. SwtichReady flips it only from the server's reply and
        /// never locally.
        /// </summary>
        bool isReady = false;
        ushort roomCreate;
        ArenaMatchingDetailComponent roomCreateComponent;
        /// <summary>
        /// Member room screen. It runs after joining and also when a member backs out of the
        /// waiting screen. It hides the join loading, puts the player in slot 0, and starts a
        /// matching-state poller. The left button exits and the right toggles ready. All footer
        /// buttons are locked and arena chat is switched on.
        /// </summary>
        void EntryRoomDetailForMember()
        {
            LoadingUITask.Hide(loadingUIFlag);
            loadingUIFlag = 0;

            if (uiManager == null)
                return;

            isReady = false;
            roomCreate = uiManager.addPanel("UI/Common/Component/pre_Pnl_Arena_MatchingDetail");
            if (roomCreate == 0)
            {
                TriLogger.Log("pre_Pnl_Arena_MatchingDetail load error");
                return;
            }

            var roomCreateTransform = uiManager.getTransform(roomCreate);
            roomCreateComponent = roomCreateTransform.gameObject.AddComponent<ArenaMatchingDetailComponent>();
            roomCreateComponent.SetupForMember(activeQueueInfo, activeArenaData, IsArenaMockBattle);

            var leaderModel = G.cachedObjectManager.MyCharacters.Find(tmp => tmp.Param.ClassCode == G.UserInfo.leaderJobCode);
            // Slot 0 shows the player's own name, the leader's hair and face, and total battle
            // power; other members arrive through polling.
            roomCreateComponent.SetupMember(0,
                                            G.UserInfo.username,
                                            false,
                                            true,
                                            leaderModel.HairId,
                                            leaderModel.FaceId,
                                            G.UserInfo.CalculateTotalBattlePower(),
                                            true);

            StartArenaPortalMatchingPollingForMember();

            roomCreateComponent.PushLeft = RoomExit;
            roomCreateComponent.PushRight = SwtichReady;
            roomCreateComponent.PushEquip = OpenEquipmentSet;
            roomCreateComponent.PushNorma = OpenNorma;
            roomCreateComponent.PushMember = OnOpenOtherProfile;
            OnPushBack = RoomExit;

            G.taskScheduler.SendMessage(TaskType.HeaderFooterTask, HeaderFooterTask.MessageID_LockFooterButtonAll, null);
            G.taskScheduler.SendMessage(TaskType.HeaderFooterTask, (ushort)HeaderFooterTask.MessageId.WINDOW_BASE_SYNC_BUTTON, false);

            SetActiveArenaLobbyBattleChat(true);

            roomCreateComponent.PlayTween(ArenaMatchingDetailComponent.eAnimationType.OPEN);

            CloseActiveUI = (onCloseEnd) =>
            {
                roomCreateComponent.PlayTween(ArenaMatchingDetailComponent.eAnimationType.CLOSE, () =>
                                              {
                                                  RemoveUI(roomCreate);

                                                  if (onCloseEnd != null)
                                                      onCloseEnd();
                                              });
            };
        }

        /// <summary>
        /// Leaving as a member: stop polling, dequeue without waiting for the reply, restore
        /// default chat, then close and return to the matching top.
        /// </summary>
        void RoomExit()
        {
            pollingMember.Clear();
            RequestApiArenaDequeue();
            SetActiveArenaLobbyBattleChat(false);

            roomCreateComponent.PlayTween(ArenaMatchingDetailComponent.eAnimationType.CLOSE, () =>
                                          {
                                              RemoveUI(roomCreate);
                                              OpenArenaEntryFromMatching();
                                          });
        }

        /// <summary>
        /// Moves a member to the waiting screen as a non-owner, with this room screen as the back
        /// target. The room panel is only tweened closed here.
        /// </summary>
        void GotoWaitMatchingForMember()
        {
            roomCreateComponent.PlayTween(ArenaMatchingDetailComponent.eAnimationType.CLOSE, () =>
                                          {
                                              OpenWaitMatching(false,
                                                               EntryRoomDetailForMember,
                                                               IsArenaMockBattle);
                                          });
        }

        /// <summary>
        /// Ignores an index past the member list and ignores the player's own entry. Otherwise it
        /// asks QuestTask to fetch and open that member's profile.
        /// </summary>
        void OnOpenOtherProfile(int index)
        {
            if (activeQueueInfo.Members.Count <= index)
                return;

            var data = activeQueueInfo.Members[index];
            if (data.FriendCode == G.UserInfo.FriendCode)
                return;

            G.audioManager.PlaySE(SESetting.SE_DECIDEMIDDLE, eSOUNDPRIORITY.JINGLE_SE);

            var questTask = G.taskScheduler.GetTask(TaskType.QuestTask) as QuestTask;
            if (questTask != null)
            {
                questTask.RequestAndOpenOtherProfile(data.FriendCode);
            }
        }

        /// <summary>
        /// A polling error on the member room screen closes it and returns to the matching top.
        /// </summary>
        void OnPollingErrorForMember()
        {
            pollingMember.Clear();

            roomCreateComponent.PlayTween(ArenaMatchingDetailComponent.eAnimationType.CLOSE, () =>
                                         {
                                             RemoveUI(roomCreate);
                                             OpenArenaEntryFromMatching();
                                         });
        }

        /// <summary>
        /// The four-argument constructor passes isAreaMatch as false, so a member only queries the
        /// matching state and never sends match requests.
        /// </summary>
        void StartArenaPortalMatchingPollingForMember()
        {
            pollingMember = new PollingArenaRoomMember(roomCreateComponent,
                                                       activeQueueInfo,
                                                       UpdatePortalMachingMembersForMember,
                                                       OnPollingErrorForMember);
        }

        /// <summary>
        /// Refreshes the member list on every reply. When recruiting has ended or the queue is
        /// locked in, the member moves to waiting and this poller is dropped without a restart; the
        /// waiting screen creates its own poller unless the queue is already locked in. Otherwise
        /// polling continues.
        /// </summary>
        void UpdatePortalMachingMembersForMember(LANRIVEX.Api.QueueInfo info)
        {
            activeQueueInfo = info;
            OpenPartyMembersForMember(activeQueueInfo.Members, activeQueueInfo.OwnerFriendCode);

            // メンバー募集が終了したのでマッチングフェーズへ遷移
            if (!activeQueueInfo.Joinable || activeQueueInfo.LockedIn)
            {
                GotoWaitMatchingForMember();
                pollingMember = null;
            }
            // 募集中
            else
            {
                pollingMember.Restart();
            }
        }

        void OpenPartyMembersForMember(System.Collections.Generic.List<LANRIVEX.Api.ArenaMember> members, string ownerCode)
        {
            roomCreateComponent.UpdateMyTeamMembers(members, ownerCode);
        }

        /// <summary>
        /// Requests the opposite of the last confirmed state. If isReady is false, true is sent,
        /// and isReady becomes whatever Ready the reply lists for this player.
        /// </summary>
        void SwtichReady()
        {
            RequestArenaReady(!isReady, (newState) => { isReady = newState; });
        }

        void RequestArenaReady(bool ready, System.Action<bool> onComplete)
        {
            var request = new ArenaReadyRequest();

            request.Ready = ready;

            var api = new ApiArenaReady(request);
            api.Initialize(ApiErrorConfig.eSCREENID.ARENA,
                data => ArenaReadyRequestComplete(data, onComplete),
                (data, selectedAction) => ArenaReadyRequestError(data, selectedAction)
                );
            WebRequestManager.WebRequest(api);
        }

        /// <summary>
        /// Finds the player's own entry by FriendCode in the returned members and reports its Ready
        /// value.
        /// </summary>
        void ArenaReadyRequestComplete(ApiBase data, System.Action<bool> onComplete)
        {
            var resultParam = (data as ApiArenaReady);
            activeQueueInfo = resultParam.ApiResponse.Value.QueueInfo;

            var myInfo = activeQueueInfo.Members.Find(itme => itme.FriendCode == G.UserInfo.FriendCode);
            onComplete(myInfo.Ready);
        }

        void ArenaReadyRequestError(ApiBase data, ApiErrorConfig.eACTION selecedAction)
        {
        }

        /// <summary>
        /// Opens the shared equipment-set dialog for the arena screen.
        /// </summary>
        void OpenEquipmentSet()
        {
            G.audioManager.PlaySE(SESetting.SE_DECIDEMIDDLE, eSOUNDPRIORITY.SYSTEM_SE);
            equipmentSetControl.Open(ApiErrorConfig.eSCREENID.ARENA);
        }

        /// <summary>
        /// Opens the norma dialog with the static arenaStageInfo snapshot.
        /// </summary>
        void OpenNorma()
        {
            G.audioManager.PlaySE(SESetting.SE_DECIDEMIDDLE, eSOUNDPRIORITY.SYSTEM_SE);
            normDialogControl.Open(arenaStageInfo);
        }

        /// <summary>
        /// Closes the matching top, queues as a portal room on the active arena's stage id, and
        /// builds the owner room only once the queue reply arrives.
        /// </summary>
        void OpenRoomCreate()
        {
            matchingTopComponent.PlayTween(ArenaMatchingTopComponent.eAnimationType.CLOSE, () =>
                                      {
                                          RemoveUI(matchingTop);
                                      });

            RequestApiArenaQueue(LANRIVEX.Api.Arena.MatchingType.Portal,
                                 arenaStageID,
                                 EntryRoomCreate);
        }

        /// <summary>
        /// Owner room screen. It runs after the queue is created, after the owner backs out of
        /// waiting, and after error recovery. It puts the owner in slot 0 and starts a
        /// matching-state poller. The left button breaks up the room and the right starts matching;
        /// back breaks up too.
        /// </summary>
        void EntryRoomCreate()
        {
            if (uiManager == null)
                return;

            G.taskScheduler.PostMessage(TaskType.HeaderFooterTask, HeaderFooterTask.MessageID_LockFooterButtonAll);

            roomCreate = uiManager.addPanel("UI/Common/Component/pre_Pnl_Arena_MatchingDetail");
            if (roomCreate == 0)
            {
                TriLogger.Log("pre_Pnl_Arena_MatchingDetail load error");
                return;
            }

            var roomCreateTransform = uiManager.getTransform(roomCreate);
            roomCreateComponent = roomCreateTransform.gameObject.AddComponent<ArenaMatchingDetailComponent>();
            roomCreateComponent.SetupForOwner(activeQueueInfo, activeArenaData, IsArenaMockBattle);

            var leaderModel = G.cachedObjectManager.MyCharacters.Find(tmp => tmp.Param.ClassCode == G.UserInfo.leaderJobCode);
            roomCreateComponent.SetupMember(0, G.UserInfo.username, false, true, leaderModel.HairId, leaderModel.FaceId, G.UserInfo.CalculateTotalBattlePower(), true);

            StartArenaPortalMatchingPolling();

            roomCreateComponent.PushLeft = RoomBreakup;
            roomCreateComponent.PushRight = RoomStart;
            roomCreateComponent.PushEquip = OpenEquipmentSet;
            roomCreateComponent.PushNorma = OpenNorma;
            roomCreateComponent.PushMember = OnOpenOtherProfile;
            OnPushBack = RoomBreakup;

            SetActiveArenaLobbyBattleChat(true);
            roomCreateComponent.PlayTween(ArenaMatchingDetailComponent.eAnimationType.OPEN);

            CloseActiveUI = (onCloseEnd) =>
            {
                roomCreateComponent.PlayTween(ArenaMatchingDetailComponent.eAnimationType.CLOSE, () =>
                {
                    RemoveUI(roomCreate);

                    if (onCloseEnd != null)
                        onCloseEnd();
                });
            };
        }

        /// <summary>
        /// Dismissing as owner: stop polling, send the dismiss, restore chat, then show the notice
        /// and close the room only after the dialog is acknowledged.
        /// </summary>
        void CloseRoomCreate()
        {
            pollingMember.Clear();
            RequestApiRoomDismiss();
            SetActiveArenaLobbyBattleChat(false);

            G.ShowCommonDialogMessage(Tables.String.ConvertString(86552u), () =>
            {
                roomCreateComponent.PlayTween(ArenaMatchingDetailComponent.eAnimationType.CLOSE, () =>
                {
                    RemoveUI(roomCreate);
                    OpenArenaEntryFromMatching();
                });
            });

        }

        /// <summary>
        /// Reopens recruiting (joinable true) on the server and rebuilds the owner room once that
        /// succeeds.
        /// </summary>
        void OnWaitMatchingBackToRoomCreate()
        {
            RequestArenaChangeQueueState(true, EntryRoomCreate);
        }

        /// <summary>
        /// Asks for confirmation first; only OK dismisses the room, and back leaves it open.
        /// </summary>
        void RoomBreakup()
        {
            CommonUITask.ShowBackOkDialog(Tables.String.ConvertString(86542u), null, () =>
                                          {
                                              CloseRoomCreate();
                                          });
        }

        /// <summary>
        /// Refuses to start while another member is not ready. With fewer members than
        /// ARENA_QUEUE_MEMBER_LIMIT it asks for confirmation before starting; a full room starts
        /// directly.
        /// </summary>
        void RoomStart()
        {
            G.audioManager.PlaySE(SESetting.SE_DECIDEMIDDLE, eSOUNDPRIORITY.SYSTEM_SE);

            if (ExistsNotReadyMember())
            {
                G.ShowCommonDialogMessage(G.stringsParamHolder.Param<string>(86539u), null);
                return;
            }

            if (activeQueueInfo.Members.Count < Constants.ARENA_QUEUE_MEMBER_LIMIT)
            {
                CommonUITask.ShowBackOkDialog(G.stringsParamHolder.Param<string>(86540u), null, () =>
                                              {
                                                  StartWaitMatchingForOwner();
                                              });
            }
            else
            {
                StartWaitMatchingForOwner();
            }
        }

        /// <summary>
        /// Skips the player's own entry, since the owner's ready flag is not required, and returns
        /// true at the first other member who is not ready. An empty list returns false.
        /// </summary>
        bool ExistsNotReadyMember()
        {
            for (int ii = 0; ii < activeQueueInfo.Members.Count; ii++)
            {
                var tmp = activeQueueInfo.Members[ii];
                if (tmp.FriendCode == G.UserInfo.FriendCode)
                    continue;

                if (!activeQueueInfo.Members[ii].Ready)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// A polling error on the owner room closes it and returns to the matching top.
        /// </summary>
        void OnPollingErrorForRoomCreate()
        {
            pollingMember.Clear();

            roomCreateComponent.PlayTween(ArenaMatchingDetailComponent.eAnimationType.CLOSE, () =>
                                          {
                                              RemoveUI(roomCreate);
                                              OpenArenaEntryFromMatching();
                                          });
        }

        void StartArenaPortalMatchingPolling()
        {
            pollingMember = new PollingArenaRoomMember(roomCreateComponent
                                                       , activeQueueInfo
                                                       , UpdatePortalMachingMembers
                                                       , OnPollingErrorForRoomCreate);
        }

        /// <summary>
        /// While the queue is not locked in, it refreshes the owner's member list and restarts
        /// polling. Once locked in, it goes straight to waiting without a restart, so this poller
        /// stops cycling.
        /// </summary>
        void UpdatePortalMachingMembers(LANRIVEX.Api.QueueInfo info)
        {
            activeQueueInfo = info;

            if (!info.LockedIn)
            {
                OpenPartyMembersForPortal(activeQueueInfo.Members, activeQueueInfo.OwnerFriendCode);
            }
            else
            {
                StartWaitMatchingForOwnerComplete();
                return;
            }

            pollingMember.Restart();
        }

        void OpenPartyMembersForPortal(System.Collections.Generic.List<LANRIVEX.Api.ArenaMember> members, string ownerCode)
        {
            if (roomCreateComponent != null)
            {
                roomCreateComponent.UpdateMyTeamMembers(members, ownerCode);
            }
        }

        /// <summary>
        /// Blocks repeat start taps while the close-recruiting request is running. It is cleared by
        /// the completion path and the error paths.
        /// </summary>
        bool isSendOwnerReady = false;
        /// <summary>
        /// Closes the owner room, then closes recruiting (joinable false), and opens the waiting
        /// screen only after the server confirms.
        /// </summary>
        void StartWaitMatchingForOwner()
        {
            if (isSendOwnerReady)
                return;

            isSendOwnerReady = true;

            roomCreateComponent.PlayTween(ArenaMatchingDetailComponent.eAnimationType.CLOSE, () =>
                                          {
                                              RemoveUI(roomCreate);
                                              RequestArenaChangeQueueState(false, StartWaitMatchingForOwnerComplete);
                                          });
        }

        void StartWaitMatchingForOwnerComplete()
        {
            isSendOwnerReady = false;

            OpenWaitMatching(true,
                             OnWaitMatchingBackToRoomCreate,
                             IsArenaMockBattle);
        }

        /// <summary>
        /// Sends the new joinable state; both the owner start and the return from waiting use it.
        /// </summary>
        void RequestArenaChangeQueueState(bool joinable, System.Action onComplete)
        {
            var request = new ArenaChangeQueueStateRequest();

            request.Joinable = joinable;
            var api = new LANRIVEX.Api.ApiArenaChangeQueueState(request);
            api.Initialize(ApiErrorConfig.eSCREENID.ARENA_OWNER_CHANGE_QUEUE_STATE,
                data => ApiArenaChangeQueueStateComplete(data, onComplete),
                (data, selectedAction) => ApiArenaChangeQueueStateError(data, selectedAction)
                );
            WebRequestManager.WebRequest(api);
        }

        /// <summary>
        /// Stores the new queue before onComplete, so the waiting or room screen opened next reads
        /// the updated lock time and members.
        /// </summary>
        void ApiArenaChangeQueueStateComplete(ApiBase data, System.Action onComplete)
        {
            isSendOwnerReady = false;
            var resultParam = (data as LANRIVEX.Api.ApiArenaChangeQueueState);
            activeQueueInfo = resultParam.ApiResponse.Value.QueueInfo;
            onComplete();
        }

        /// <summary>
        /// With ERROR_CODE_INVALID_API, the current matching state is fetched; success rebuilds the
        /// owner room and failure returns to the matching top. Other errors return to the matching
        /// top unless CANCEL was chosen, in which case nothing changes.
        /// </summary>
        void ApiArenaChangeQueueStateError(ApiBase data, ApiErrorConfig.eACTION selecedAction)
        {
            // 募集解除中の場合は、アリーナマッチング状態APIをリトライする
            if (data.m_errorCode == Constants.ERROR_CODE_INVALID_API)
            {
                RequestArenaMatchingState((info) =>
                {
                    EntryRoomCreate();
                    isSendOwnerReady = false;
                },
                () =>
                {
                    CreateArenaEntry();
                    isSendOwnerReady = false;
                });
                return;
            }

            // 選択したアクションがCancel以外
            if (selecedAction != ApiErrorConfig.eACTION.CANCEL)
            {
                CreateArenaEntry();
                isSendOwnerReady = false;
            }
        }

        /// <summary>
        /// Both handlers are empty, so the dismiss is sent and its result not used.
        /// </summary>
        void RequestApiRoomDismiss()
        {
            var api = new ApiArenaDismiss();

            api.Initialize(ApiErrorConfig.eSCREENID.ARENA,
                           ApiArenaDismissComplete,
                           ApiArenaDismissError
                );
            WebRequestManager.WebRequest(api);
        }

        void ApiArenaDismissComplete(ApiBase data)
        {
        }

        void ApiArenaDismissError(ApiBase data, ApiErrorConfig.eACTION selecedAction)
        {
        }

        /// <summary>
        /// Callers get the fresh queue on success and the error callback on failure, whichever
        /// error action was chosen.
        /// </summary>
        void RequestArenaMatchingState(System.Action<LANRIVEX.Api.QueueInfo> onComplete, System.Action onError)
        {
            var api = new LANRIVEX.Api.ApiArenaMatchingState();

            api.Initialize(ApiErrorConfig.eSCREENID.ARENA,
                data => ApiArenaMatchingStateComplete(data, onComplete),
                (data, selectedAction) => ApiArenaMatchingStateError(data, selectedAction, onError)
                );
            WebRequestManager.WebRequest(api);
        }

        void ApiArenaMatchingStateComplete(ApiBase data, System.Action<LANRIVEX.Api.QueueInfo> onComplete)
        {
            var resultParam = (data as LANRIVEX.Api.ApiArenaMatchingState);
            activeQueueInfo = resultParam.ApiResponse.Value.QueueInfo;
            if (onComplete != null)
                onComplete(activeQueueInfo);
        }

        void ApiArenaMatchingStateError(ApiBase data, ApiErrorConfig.eACTION selecedAction, System.Action onError)
        {
            onError();
        }

        /// <summary>
        /// Posts a request for this player's room info to StageTask and sends the arena start to
        /// QuestTask with the final queue, which carries the matched members.
        /// </summary>
        void GotoArenaTask()
        {
            G.taskScheduler.PostMessage(TaskType.StageTask, (ushort)ArenaTask.MessageId.REQUEST_MY_ROOMINFO, null);
            G.taskScheduler.SendMessage(TaskType.QuestTask, QuestTask.MessageID_ArenaStart, activeQueueInfo);
        }

        /// <summary>
        /// Each instance polls with one request per cycle. The constructor sends the first request
        /// at once. Each reply pauses polling and calls OnUpdate, and the owner must call Restart
        /// to begin the next cycle, which waits about three seconds before sending. Clear stops the
        /// cycle and detaches the callbacks, so replies that arrive later reach nothing.
        /// </summary>
        class PollingArenaRoomMember
        {
            /// <summary>
            /// The shorter constructor passes isAreaMatch as false, so this poller only queries the
            /// matching state.
            /// </summary>
            public PollingArenaRoomMember(UnityEngine.MonoBehaviour component, LANRIVEX.Api.QueueInfo info, System.Action<LANRIVEX.Api.QueueInfo> onUpdate, System.Action onError)
                : this(false, component, info, onUpdate, onError)
            {
            }

            public PollingArenaRoomMember(bool isAreaMatch, UnityEngine.MonoBehaviour component, LANRIVEX.Api.QueueInfo info, System.Action<LANRIVEX.Api.QueueInfo> onUpdate, System.Action onError)
            {
                activeQueueInfo = info;
                UsedMatchRequest = isAreaMatch;

                // Starting paused lets the first Restart, made after the first reply, begin a
                // cycle.
                IsPausePolling = true;
                this.component = component;
                OnUpdate = onUpdate;
                OnError = onError;

                if (UsedMatchRequest)
                {
                    RequestApiArenaMatch(LANRIVEX.Api.MatchStage.MatchStageType.Stage1);
                }
                else
                {
                    RequestApiArenaMatchingState();
                }
            }

            private bool IsPausePolling { get; set; }

            /// <summary>
            /// Does nothing after Clear, because component is null, or while a cycle is already
            /// running, because the pause flag is false then. This prevents two polling coroutines
            /// from running at once.
            /// </summary>
            public void Restart()
            {
                if (component != null && IsPausePolling)
                {
                    IsPausePolling = false;
                    routine = PollingMemberState();
                    component.StartCoroutine(routine);
                }
            }

            /// <summary>
            /// Stops the running coroutine if one exists and drops the component and callbacks, so
            /// a request already in flight cannot call back into the controller and Restart becomes
            /// a no-op.
            /// </summary>
            public void Clear()
            {
                if (component != null && routine != null)
                {
                    component.StopCoroutine(routine);
                }

                component = null;

                OnUpdate = null;
                OnError = null;
            }

            UnityEngine.MonoBehaviour component;
            System.Action<LANRIVEX.Api.QueueInfo> OnUpdate;
            System.Action OnError;
            System.Collections.IEnumerator routine;

            LANRIVEX.Api.QueueInfo activeQueueInfo;
            bool UsedMatchRequest;
            LANRIVEX.Api.MatchStage.MatchStageType nowMatchState;

            /// <summary>
            /// Stage1 moves to Stage2, and any other stage moves to Stage3, so once Stage3 is
            /// reached every later match request stays at Stage3.
            /// </summary>
            LANRIVEX.Api.MatchStage.MatchStageType GetNextMatchState()
            {
                if (nowMatchState == LANRIVEX.Api.MatchStage.MatchStageType.Stage1)
                    return LANRIVEX.Api.MatchStage.MatchStageType.Stage2;

                return LANRIVEX.Api.MatchStage.MatchStageType.Stage3;
            }

            void RequestApiArenaMatch(LANRIVEX.Api.MatchStage.MatchStageType stageRange)
            {
                // The stage is recorded before sending, so the next cycle moves on from the stage
                // actually requested.
                nowMatchState = stageRange;
                var request = new LANRIVEX.Api.ArenaMatchRequest();

                request.MatchStage = new MatchStage();
                request.MatchStage.Type = stageRange;

                var api = new ApiArenaMatch(request);

                api.Initialize(ApiErrorConfig.eSCREENID.ARENA,
                    data => ApiArenaMatchComplete(data),
                    (data, selectedAction) => ApiArenaMatchError(data, selectedAction)
                    );
                WebRequestManager.WebRequest(api);
            }

            void ApiArenaMatchComplete(ApiBase data)
            {
                // Every reply, success or error, sets the pause flag, which is what allows the
                // next Restart.
                IsPausePolling = true;
                var resultParam = (data as ApiArenaMatch);
                activeQueueInfo = resultParam.ApiResponse.Value.QueueInfo;

                if (OnUpdate != null)
                    OnUpdate(activeQueueInfo);
            }

            void ApiArenaMatchError(ApiBase data, ApiErrorConfig.eACTION selecedAction)
            {
                IsPausePolling = true;

                if (OnError != null)
                    OnError();
            }

            void RequestApiArenaMatchingState()
            {
                var api = new LANRIVEX.Api.ApiArenaMatchingState();

                api.Initialize(ApiErrorConfig.eSCREENID.ARENA,
                    data => ApiArenaMatchingStateComplete(data),
                    (data, selectedAction) => ApiArenaMatchingStateError(data, selectedAction)
                    );
                WebRequestManager.WebRequest(api);
            }

            void ApiArenaMatchingStateComplete(ApiBase data)
            {
                IsPausePolling = true;
                var resultParam = (data as LANRIVEX.Api.ApiArenaMatchingState);
                activeQueueInfo = resultParam.ApiResponse.Value.QueueInfo;

                if (OnUpdate != null)
                    OnUpdate(activeQueueInfo);
            }

            void ApiArenaMatchingStateError(ApiBase data, ApiErrorConfig.eACTION selecedAction)
            {
                IsPausePolling = true;

                if (OnError != null)
                    OnError();
            }

            /// <summary>
            /// Counts three seconds down using frame time, then waits while polling is paused or
            /// game time is paused, then sends one request and clears routine so a later Clear does
            /// not try to stop a finished coroutine.
            /// </summary>
            System.Collections.IEnumerator PollingMemberState()
            {
                float waitTime = 3.0f;
                while (0.0f < waitTime)
                {
                    waitTime -= UnityEngine.Time.deltaTime;
                    yield return null;
                }

                while (IsPausePolling || G.gameDateTime.IsPause)
                    yield return null;

                if (IsSendAreaMatch())
                {
                    RequestApiArenaMatch(GetNextMatchState());
                }
                else
                {
                    RequestApiArenaMatchingState();
                }
                routine = null;
            }

            /// <summary>
            /// Only an area-match poller can choose a match request. For example, with Joinable
            /// false and AutoLockInAt already past, the next cycle sends a match request at the
            /// next stage; with Joinable true it queries the matching state instead.
            /// </summary>
            bool IsSendAreaMatch()
            {
                // 募集状態の自動更新が必要ない
                if (!UsedMatchRequest)
                    return false;

                // 募集状態
                if (activeQueueInfo.Joinable)
                    return false;

                // 自動締め切り時刻を過ぎている
                if (activeQueueInfo.AutoLockInAt.UnixTimeToDateTime() < G.gameDateTime.Now)
                    return true;

                // 未割り当て
                return (activeQueueInfo.GroupId == 0);
            }
        }

        /// <summary>
        /// Shows or hides both the mini chat and its button together.
        /// </summary>
        void ShowChatUI(bool isShow)
        {
            G.taskScheduler.SendMessage(TaskType.ChatTask, (ushort)ChatTask.MessageID.MINI_CHAT_STATUS, isShow);
            G.taskScheduler.SendMessage(TaskType.ChatTask, (ushort)ChatTask.MessageID.MINI_CHAT_BUTTON, isShow);
        }
    }
}
