/*
 * Drives the quest-selection screens of the lobby: it builds per-category area and stage summaries
 * from the user's active areas, then moves between screen controllers one at a time. Each `Open…`
 * method builds a controller and passes it to `SwitchActiveControl`. That method waits for the
 * current controller's close animation to finish, releases it, records the new controller and its
 * back action, and then wires the new controller's callbacks to the next `Open…` step. Shared
 * state is `activeController`, `onBackToMenu`, `onClosed`, `IsOpen` and the lobby lock. Once
 * `Open` or a shortcut has called `Setup`, the flow ends in `BackToQuestTop`, in `Exit`, or in a
 * battle start message sent to the quest task. The nested `AreaInfo`, `StageInfo` and `NormInfo`
 * types turn master tables and user progress into lock, progress and mission-clear flags.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using LANRIVEX.Api;
using LANRIVEX.Tables;
using LANRIVEX.Task;
using UnityEngine;

/// <summary>
/// クエスト一覧ＵＩ全体を管理する
/// </summary>
public class QuestListController
{
    /// <summary>
    /// クエストステージ選択コントローラーのインターフェース
    /// </summary>
    public interface IStageSelectController
    {
        /// <summary>
        /// Starts the controller's close animation and invokes `onTweenEnd` when it ends;
        /// `CloseActiveControl` relies on that callback to release the controller and continue the
        /// switch, and `BattleStartForFreeMatching` passes null here.
        /// </summary>
        void Close(Action onTweenEnd);
        /// <summary>
        /// Called after `Close` finishes, from `CloseActiveControl`, or directly by this class's
        /// own `OnRelease`.
        /// </summary>
        void OnRelease();
    }

    /// <summary>
    /// マッチング種別
    /// </summary>
    public enum eMATCHINGTYPE : byte
    {
        /// <summary>
        /// `SINGLE` takes the solo path: stage select, then start check, then the single-player
        /// detail screen. The other two values go through `OpenPortal` to the multi-owner detail
        /// screen.
        /// </summary>
        SINGLE = 0,             // ソロプレイ
        PUBLIC,                 // 部屋作成して公開
        INVITE_ONLY,            // 部屋作成し招待制
    };

    /// <summary>
    /// 進行状態
    /// </summary>
    public enum ePROGRESS_STATE : byte
    {
        /// <summary>
        /// Computed per difficulty by `AreaInfo.SetupStatus`. `LOCKED` is the starting value and is
        /// kept when no unlocked stage exists for that difficulty.
        /// </summary>
        LOCKED = 0,     // クリア不可能
        NORMAL,         // クリア可能
        CLEARED,        // クリア済み
    };

    /// <summary>
    /// エリア情報リスト
    /// </summary>
    private Dictionary<LANRIVEX.Tables.AreaData.eCATEGORY, List<AreaInfo>> normalAreaInfoList = new Dictionary<LANRIVEX.Tables.AreaData.eCATEGORY,List<AreaInfo>>();
    /// <summary>
    /// Built by `UpdateAreaInfo`, which gives every `AreaData.eCATEGORY` value a list, so indexing
    /// by category is always valid. The normal dictionary holds `AreaInfo` objects and this one
    /// holds `MultiAreaInfo` objects, which keep only installed boss stages. As a result, an area
    /// can appear in the normal lists but be missing from the multi ones.
    /// </summary>
    private Dictionary<LANRIVEX.Tables.AreaData.eCATEGORY, List<AreaInfo>> multiAreaInfoList = new Dictionary<LANRIVEX.Tables.AreaData.eCATEGORY, List<AreaInfo>>();

    /// <summary>
    /// ステージリストコントローラー
    /// </summary>
    IStageSelectController activeController;   // アクティブなコントローラー

    /// <summary>
    /// 閉じるアニメーション再生中かどうか
    /// </summary>
    private bool isPlayingCloseAnimation;

    /// <summary>
    /// 最後に取得したStageList取得時間
    /// </summary>
    private DateTime lastListUpdateTime = DateTime.MinValue;

    /// <summary>
    /// 同期に使うタイマー 1分
    /// </summary>
    private static int ListCheckMinute = 1;

    /// <summary>
    /// 戻るボタンが押された
    /// </summary>
    private Action onBackToMenu;

    /// <summary>
    /// 終了が押された
    /// </summary>
    private Action onClosed;

    /// <summary>
    /// 削除リクエスト
    /// </summary>
    public bool RequestRemove
    {
        // Set to true by `BackToQuestTop`, `OnRelease` and `BattleStartForFreeMatching`, and reset
        // to false by `Setup`, so an owner can poll it to know when this controller should be
        // discarded.
        get;
        private set;
    }

    /// <summary>
    /// オープン中かどうか
    /// </summary>
    bool IsOpen
    {
        // Set by `Setup` and cleared on close. `BackToQuestTop` uses it so that closing chat and
        // unlocking the lobby happen only once per open.
        get;
        set;
    }

    /// <summary>
    /// デフォルトアクション 押した時無反応
    /// </summary>
    public Action TutorialCallback = NullCallback;
    /// <summary>
    /// Default tutorial callback, so controllers can invoke `TutorialCallback` without a null
    /// check; a tutorial launcher's callback stays in place until another launcher replaces it.
    /// </summary>
    static void NullCallback() { }

    /// <summary>
    /// ロビー操作ロック フリープレイ開始時にロック
    /// </summary>
    public bool IsLock
    {
         // Mirrors the last value sent to the quest task by `SetLobbyItemLock`: true on every open
         // and shortcut path, false only when `BackToQuestTop` finishes while `IsOpen` is true.
         get;
        private set;
    }
    /// <summary>
    /// Notifies the quest task first and then records the value, so `IsLock` reflects what was last
    /// sent.
    /// </summary>
    private void SetLobbyItemLock(bool isLock)
    {
        G.taskScheduler.SendMessage(LANRIVEX.Task.TaskType.QuestTask, LANRIVEX.Task.QuestTask.MessageID_SetLobbyItemLock, isLock);
        IsLock = isLock;
    }

    /// <summary>
    /// オープン
    /// </summary>
    /// <param name="_onClosed">終了時コールバック</param>
    void Setup(Action _onClosed)
    {
        // Replaces any earlier close callback and rebuilds both area dictionaries from current
        // user data, so every open reflects the latest unlocks and clears.
        onClosed = _onClosed;
        RequestRemove = false;
        IsOpen = true;
        UpdateAreaInfo();
    }

    /// <summary>
    /// Collects the completion callbacks waiting for the current stage-list request; both the
    /// success and the error handlers fire it once and then clear it.
    /// </summary>
    private event Action onListUpdateFinished;

    public void RequestStageList(Action onComplete)
    {
        // Refreshes at most once per `ListCheckMinute`. For example, if the last request began at
        // T and `Now` is T+30s, then T+1m < T+30s is false, so `onComplete` runs at once without a
        // request. At T+90s a new request is started. With the initial `DateTime.MinValue`, the
        // first call requests unless `Now` is within a minute of that minimum.
        if (lastListUpdateTime.AddMinutes(ListCheckMinute) < G.gameDateTime.Now)
        {
            // The timestamp is taken when the request starts, not when it ends, so calls made
            // during the request fall into the else branch and complete immediately.
            lastListUpdateTime = G.gameDateTime.Now;
            // The callback is queued even when a request is already pending, so it runs when that
            // pending request finishes.
            onListUpdateFinished += onComplete;
            // Only one requester exists at a time; `listRequester` is cleared in both result
            // handlers before the queued callbacks run.
            if (listRequester == null)
            {
                var loadingId = LoadingUITask.Show();
                // Both result handlers do the same work: hide the loading indicator, drop the
                // requester and flush the queued callbacks. Callers therefore continue whether the
                // request succeeded or failed.
                listRequester = new RequestStageList(LANRIVEX.Tables.ApiErrorConfig.eSCREENID.LOBBY, () =>
                {
                    LoadingUITask.Hide(loadingId);

                    listRequester = null;
                    // The event is nulled after invoking, so each queued callback runs once per
                    // request.
                    if (onListUpdateFinished != null)
                    {
                        onListUpdateFinished();
                        onListUpdateFinished = null;
                    }
                }, data =>
                {
                    LoadingUITask.Hide(loadingId);

                    listRequester = null;
                    if (onListUpdateFinished != null)
                    {
                        onListUpdateFinished();
                        onListUpdateFinished = null;
                    }
                });
            }
        }
        else
        {
            //1分以内なら更新しない
            onComplete();
        }
    }

    /// <summary>
    /// Non-null while a stage-list request is pending; set and cleared only inside
    /// `RequestStageList`.
    /// </summary>
    RequestStageList listRequester;

    /// <summary>
    /// オープン リスト情報取得後にPLAYSTYLE選択画面
    /// </summary>
    public void Open(Action onTweenEnd, Action _onClosed)
    {
        // The setup, play-style screen and lobby lock run only after the stage list is refreshed
        // or skipped. If the refresh is skipped, they run synchronously inside this call.
        RequestStageList(() =>
        {
            Setup(_onClosed);                   //情報セットアップ
            OpenPlayStyle(onTweenEnd);            //オープン処理
            SetLobbyItemLock(true);
        });
    }

    /// <summary>
    /// 戻る
    /// </summary>
    public void OnBack()
    {
        // Runs the back action registered for the current screen by `SwitchActiveControl`.
        onBackToMenu();
    }

    /// <summary>
    /// コントローラー終了
    /// </summary>
    public void OnFinish()
    {
        // Forgets the active controller without closing or releasing it.
        activeController = null;
    }

    /// <summary>
    /// リリース
    /// </summary>
    public void OnRelease()
    {
        //未解放時のために初期化
        onClosed = () => { };
        // Acts only while a controller is active. The caller's close callback has just been
        // replaced with a no-op, so releasing marks the controller for removal and closes it
        // without notifying the original owner. Unlike `BackToQuestTop`, it sends no chat or
        // lobby-unlock message.
        if (activeController != null)
        {
            activeController.OnRelease();
            activeController = null;
            onBackToMenu = null;
            RequestRemove = true;
            if (onClosed != null) onClosed();
            IsOpen = false; //クローズ完了
        }
    }

    #region Tutorial launcher

    /// <summary>
    /// フリープレイ開始  AreaSelectForFree -> PlayForTutorial -> x
    /// </summary>
    /// <param name="tutorialCallback">チュートリアルの完了コールバック</param>
    public void OnPushFreePlayForTutorial(Action tutorialCallback)
    {
        // Each tutorial launcher stores the tutorial's callback first, so the screen opened next
        // receives it through `TutorialCallback`. None of the tutorial launchers call `Setup`.
        TutorialCallback = tutorialCallback;
        OpenFreePlayAreaSelect(QuestAreaSelectController.eAREALISTTYPE.NORMAL);
        SetLobbyItemLock(true);
    }

    /// <summary>
    /// フリープレイ エリア選択  EnterElementAreaForTutorial -> StageSelectForFree -> ElementStart
    /// </summary>
    /// <param name="area">エリア情報</param>
    /// <param name="tutorialCallback">チュートリアルの完了コールバック</param>
    public void OnPushAreaSelectForTutorial(LANRIVEX.Tables.AreaData area, Action tutorialCallback)
    {
        TutorialCallback = tutorialCallback;
        AreaInfo areaInfo = new AreaInfo(area);
        // Builds a fresh `AreaInfo` from the master data instead of looking it up in the cached
        // lists, then opens solo stage select at the area's first available difficulty.
        OpenStageSelectForOwner(eMATCHINGTYPE.SINGLE, areaInfo, areaInfo.GetFirstDifficulty());
        SetLobbyItemLock(true);
    }

    /// <summary>
    /// フリープレイ開始希望選択  StageDetailForSingle -> StageStartScenario -> FreeStart
    /// </summary>
    /// <param name="stage">開始予定のステージデータ</param>
    /// <param name="tutorialCallback">チュートリアルの完了コールバック</param>
    public void OnPushStageSelectForTutorial(LANRIVEX.Tables.StageData stage, Action tutorialCallback)
    {
        TutorialCallback = tutorialCallback;
        StageInfo stageInfo = new StageInfo(stage);
        // Skips area and stage select and opens the solo detail screen. The detail screen's back
        // action returns to solo stage select for the stage's area and difficulty.
        OpenStageDetailForSingle(new AreaInfo(AreaData.Get(stage.area_id)), stageInfo);
        SetLobbyItemLock(true);
    }

    /// <summary>
    /// フリープレイ開始  StageStartScenario -> FreeStart -> x
    /// </summary>
    /// <param name="stage">開始予定のステージデータ</param>
    public void OnPushStartForTutorial(LANRIVEX.Tables.StageData stage)
    {
        // Starts the scenario-then-battle sequence directly; it does nothing while
        // `LoadTaskManager.IsLoading()` is true.
        PlayStageStartScenario(stage);
        SetLobbyItemLock(true);
    }

    #endregion

    #region Shortcutters

    /// <summary>
    /// すぐ遊ぶよりステージ選択へ移動
    /// </summary>
    /// <param name="stage">遷移先ステージ</param>
    public void StageSelectForShortcut(StageData stage, Action _onClosed)
    {
        // Shortcuts call `Setup` directly without `RequestStageList`, so they open immediately
        // from current user data with no list refresh.
        Setup(_onClosed);
        StageInfo stageInfo = new StageInfo(stage);
        OpenStageDetailForSingle(new AreaInfo(AreaData.Get(stage.area_id)), stageInfo);
        SetLobbyItemLock(true);
    }

    /// <summary>
    /// マルチ公開範囲選択へ
    /// </summary>
    public void OpenMultiRangeSelectForShortcut(System.Action _onClosed)
    {
        Setup(_onClosed);
        OpenMultiRangeSelect();
        SetLobbyItemLock(true);      
    }

    /// <summary>
    /// 部屋検索メニューへ
    /// </summary>
    /// <param name="_onClosed"></param>
    public void OpenFindRoomForShortcut(System.Action _onClosed)
    {
        Setup(_onClosed);
        OpenFindRoom();
        SetLobbyItemLock(true);
    }

    /// <summary>
    /// 部屋番号入力へ
    /// </summary>
    public void JoinRoomForShortcut(string roomCode, System.Action _onClosed)
    {
        Setup(_onClosed);
        // The feed result screen's back and error paths lead to `BackToQuestTop`, which closes the
        // whole quest UI instead of returning to the play-style screen.
        SearchedRoomFromFeed(roomCode, BackToQuestTop);
        SetLobbyItemLock(true);
    }

    #endregion

    #region Area Info Setup

    /// <summary>
    /// エリア情報ソート
    /// </summary>
    private int AreaInfoSort(AreaInfo a, AreaInfo b)
    {
        // Compares b to a, so lists sort by descending `sortOrder`; for example, areas with orders
        // 1, 5 and 3 end up as 5, 3, 1.
        return b.Master.sortOrder.CompareTo(a.Master.sortOrder);
    }

    /// <summary>
    /// エリア情報リスト更新
    /// </summary>
    private void UpdateAreaInfo()
    {
        // Clearing and re-adding every category key keeps a list present for each enum value,
        // which `SetNextArea` relies on when it indexes `NORMAL` directly.
        normalAreaInfoList.Clear();
        multiAreaInfoList.Clear();
        foreach (LANRIVEX.Tables.AreaData.eCATEGORY category in Enum.GetValues(typeof(LANRIVEX.Tables.AreaData.eCATEGORY)))
        {
            normalAreaInfoList.Add(category, new List<AreaInfo>());
            multiAreaInfoList.Add(category, new List<AreaInfo>());
        }

        // Areas come only from the user's active area ids; each id produces one normal and one
        // multi entry, and an entry with no stages is dropped by `AddAreaInfo`.
        foreach (var areaId in G.UserInfo.ActiveAreas.Keys)
        {
            var area = AreaData.Get(areaId);
            AddAreaInfo(normalAreaInfoList, new AreaInfo(area));
            AddAreaInfo(multiAreaInfoList, new MultiAreaInfo(area));
        }

        // Sorting must precede `SetNextArea`, whose selection loop depends on the descending order
        // to stop replacing once a match is found.
        SortAreaInfo(normalAreaInfoList);
        SortAreaInfo(multiAreaInfoList);
        SetNextArea(normalAreaInfoList);
        SetNextArea(multiAreaInfoList);
    }

    /// <summary>
    /// エリア情報追加 ステージが無いエリアは追加しない
    /// </summary>
    private void AddAreaInfo(Dictionary<LANRIVEX.Tables.AreaData.eCATEGORY, List<AreaInfo>> areaInfoList, AreaInfo info)
    {
        // An area with no stages for any difficulty is left out of its list. This happens often
        // for `MultiAreaInfo`, which keeps only installed boss stages.
        if (info.Stages.Count == 0)
        {
            return;
        }

        List<AreaInfo> list = null;
        // Fallback for a category key missing from the dictionary; in the shown flow
        // `UpdateAreaInfo` has already added every category.
        if (!areaInfoList.TryGetValue(info.Master.areaCategory, out list))
        {
            areaInfoList.Add(info.Master.areaCategory, new List<AreaInfo>());
            areaInfoList.TryGetValue(info.Master.areaCategory, out list);
        }
        list.Add(info);
    }

    /// <summary>
    /// カテゴリーごとにエリア情報をソート
    /// </summary>
    private void SortAreaInfo(Dictionary<LANRIVEX.Tables.AreaData.eCATEGORY, List<AreaInfo>> areaInfoList)
    {
        foreach (var pair in areaInfoList)
        {
            pair.Value.Sort(AreaInfoSort);
        }
    }

    /// <summary>
    /// 次に遊ぶ通常エリアにNEWフラグを立てる
    /// </summary>
    private void SetNextArea(Dictionary<LANRIVEX.Tables.AreaData.eCATEGORY, List<AreaInfo>> areaInfoList)
    {
        AreaInfo nextArea = null;
        // Only `NORMAL` category areas can receive the NEW mark; event and revenge areas are never
        // considered.
        foreach (var info in areaInfoList[LANRIVEX.Tables.AreaData.eCATEGORY.NORMAL])
        {
            // Because the list is sorted by descending `sortOrder`, the first qualifying area wins
            // and later, lower-ordered ones cannot replace it. For example, with orders 5 (EASY
            // cleared), 3 (EASY `NORMAL`) and 1 (EASY `NORMAL`), area 3 is marked. Areas with an
            // equal order do not replace an earlier pick.
            if (nextArea == null || nextArea.Master.sortOrder < info.Master.sortOrder)
            {
                // Qualifies only non-training areas whose EASY difficulty is playable but not
                // cleared. `State` holds every difficulty, so the EASY lookup always has a key.
                if (!info.IsTraining && info.State[eSTAGE_DIFFICULTY.EASY] == ePROGRESS_STATE.NORMAL)
                {
                    nextArea = info;
                }
            }
        }

        if (nextArea != null)
        {
            nextArea.IsNext = true;
        }
    }

    #endregion

    #region Find Managers

    /// <summary>
    /// エリア情報取得
    /// </summary>
    /// <param name="isMulti">マルチか</param>
    /// <param name="areaId">エリアID</param>
    /// <returns>エリア情報</returns>
    private AreaInfo FindAreaInfo(bool isMulti, byte areaId)
    {
        // Searches every category list of the chosen dictionary and returns the first area with
        // the id. It returns null when the area was never added, for example an area with no
        // installed boss stage in the multi lists.
        Dictionary<LANRIVEX.Tables.AreaData.eCATEGORY, List<AreaInfo>> areaInfo = isMulti? multiAreaInfoList : normalAreaInfoList;
        foreach (var list in areaInfo.Values)
        {
            var findInfo = list.Find((info) => { return info.Master.areaId == areaId; });
            if (findInfo != null)
            {
                return findInfo;
            }
        }
        return null;
    }

    /// <summary>
    /// ステージ情報取得
    /// </summary>
    /// <param name="isMulti">マルチか</param>
    /// <param name="stageId">ステージID</param>
    /// <returns>ステージ情報</returns>
    private StageInfo FindStageInfo(bool isMulti, ushort stageId)
    {
        // The stage's area id comes from the master table, so the search needs only the stage id.
        // It returns null when that area, or the stage within it, is absent from the cached lists.
        var stage = StageData.Get(stageId);
        var area = FindAreaInfo(isMulti, stage.area_id);
        if (area == null) return null;
        return area.FindStageInfo(stageId);
    }

    #endregion

    #region quest select manager:enroll here to use them

    /// <summary>
    /// 新しいコントローラーをアクティブにする
    /// </summary>
    /// <param name="newControl">入れ替える新しいコントローラー</param>
    private void SwitchActiveControl(IStageSelectController newControl, Action onActivateControl,Action backToMenu)
    {
        // The new controller and its back action are recorded only after the old one has closed
        // and been released, and `onActivateControl` runs last. If a close animation is already
        // running, `CloseActiveControl` ignores the request and this switch never happens.
        CloseActiveControl(() =>
        {
            // Setting these before `onActivateControl` means the activation code can already read
            // the new `onBackToMenu`; `SearchedRoomFromFeed` relies on this.
            activeController = newControl;
            onBackToMenu = backToMenu;

            // 新しいコントローラーを表示
            onActivateControl();
        });
    }

    /// <summary>
    /// アクティブなコントローラーを閉じる
    /// </summary>
    /// <param name="onControlClosed">閉じ終わった時のコールバック</param>
    private void CloseActiveControl(Action onControlClosed)
    {
        if (activeController != null)
        {
            // The flag blocks a second close of the same controller while its animation is
            // running.
            if (!isPlayingCloseAnimation)
            {
                isPlayingCloseAnimation = true;

                // アニメーション終了時に新しいコントローラーを表示するよう、コントローラーにコールバックを送る
                activeController.Close(() =>
                {
                    // 古いコントローラーの後始末
                    isPlayingCloseAnimation = false;
                    // At this point `activeController` still refers to the controller being
                    // closed, because callers assign the new one only inside `onControlClosed`.
                    // Swapping these two lines would release the new controller instead.
                    activeController.OnRelease();

                    onControlClosed();
                });
            }
        }
        else
        {
            // With no active controller, the continuation runs synchronously.
            onControlClosed();
        }
    }

    /// <summary>
    /// クエスト選択画面に戻る
    /// </summary>
    private void BackToQuestTop()
    {
        // Closes the active screen and then tears down the session. `onClosed` is invoked at most
        // once because it is nulled after use. The chat close and lobby unlock are guarded by
        // `IsOpen`, so a repeated call does not resend them.
        CloseActiveControl(() =>
        {
            activeController = null;
            onBackToMenu = null;
            RequestRemove = true;

            if (onClosed != null)
            {
                onClosed();
                onClosed = null;
            }

            if (IsOpen)
            {
                G.taskScheduler.SendMessage(LANRIVEX.Task.TaskType.ChatTask, LANRIVEX.Task.TaskMessage.CLOSE_CHAT, null);
                SetLobbyItemLock(false);
                IsOpen = false; //クローズ完了
            }
        });
    }

    /// <summary>
    /// クエスト選択画面終了　終了コールバックは発火しない
    /// </summary>
    private void Exit()
    {
        // Clearing the callback first makes the shared teardown in `BackToQuestTop` skip the
        // owner's close notification.
        onClosed = null;
        BackToQuestTop();
    }

    /// <summary>
    /// Play方法指定画面を表示
    /// </summary>
    private void OpenPlayStyle(Action onTweenEnd)
    {
        // A new controller instance is created on every visit; callbacks are wired inside the
        // activation lambda, so they exist only once the previous screen has closed.
        var controller = new QuestPlayStyleController();
        SwitchActiveControl(controller, () =>
        {
            controller.OnInitialize();
            // Free play opens at the quest task's default category, while multi room creation
            // first goes through the open-range select screen.
            controller.OnCreateForFreePlay = () => OpenFreePlayAreaSelect(LANRIVEX.Task.QuestTask.DefaultSelectedQuestCategory());
            controller.OnCreateForMultiRoom = () => OpenMultiRangeSelect();
            controller.OnFindRoom = OpenFindRoom;
            controller.OnInputRoomCode = OpenRoomCodeInput;
            ActivateChat(true);

            controller.Open(onTweenEnd);
        },() => { BackToQuestTop(); });
    }

    #region free

    /// <summary>
    /// フリープレイ用エリア選択へ移動
    /// </summary>
    private void OpenFreePlayAreaSelect(QuestAreaSelectController.eAREALISTTYPE activeCategory)
    {
        var controller = new QuestAreaSelectController();
        SwitchActiveControl(controller, () =>
        {
            controller.OnInitialize();
            // Solo area select leads to owner stage select with `SINGLE` matching, starting at the
            // area's first available difficulty.
            controller.OnSelectArea = (info) => OpenStageSelectForOwner(eMATCHINGTYPE.SINGLE, info, info.GetFirstDifficulty());
            ActivateChat(false);

            controller.OpenForFreePlay(normalAreaInfoList, activeCategory, TutorialCallback);
        },()=>{OpenPlayStyle(null);});
    }

    #endregion

    #region multi

    /// <summary>
    /// マルチ公開範囲選択へ変更
    /// </summary>
    private void OpenMultiRangeSelect()
    {
        var controller = new QuestMultiOpenRangeController();
        SwitchActiveControl(controller, () =>
        {
            controller.OnInitialize();
            // The chosen matching type (public or invite-only) is carried through area select and
            // stage select into `CheckRoomCreate` and `OpenPortal`.
            controller.OnSelectOrder = (matchingType) => OpenMultiPlayAreaSelectForOwner(matchingType, LANRIVEX.Task.QuestTask.DefaultSelectedQuestCategory());
            controller.OnCancel = () => OpenPlayStyle(null);
            controller.Open();
        }, () => { OpenPlayStyle(null); });
    }

    /// <summary>
    /// マルチ用エリア選択へ移動
    /// </summary>
    /// <param name="activeCategory">アクティブにしておくカテゴリー</param>
    private void OpenMultiPlayAreaSelectForOwner(eMATCHINGTYPE matchingType, QuestAreaSelectController.eAREALISTTYPE activeCategory)
    {
        var controller = new QuestAreaSelectController();
        SwitchActiveControl(controller, () =>
        {
            controller.OnInitialize();
            // Owner area select for multi uses `multiAreaInfoList`, so only areas with installed
            // boss stages are offered.
            controller.OnSelectArea = (info) => OpenStageSelectForOwner(matchingType, info, info.GetFirstDifficulty());
            ActivateChat(false);

            controller.OpenForRoomCreate(multiAreaInfoList, activeCategory, TutorialCallback);
        }, ()=>{OpenMultiRangeSelect();});
    }

    /// <summary>
    /// ステージ選択へ移動
    /// </summary>
    /// <param name="area">遷移元エリア</param>
    private void OpenStageSelectForOwner(eMATCHINGTYPE matchingType, AreaInfo area, LANRIVEX.Tables.eSTAGE_DIFFICULTY firstDifficulty)
    {
        var controller = new QuestStageSelectController();
        SwitchActiveControl(controller, () =>
        {
            // HACK : こうしないとポータルでエラーが起こった時キャンセルするところがない
            activeController = controller;
            controller.OnInitialize();
            controller.OnSeletedStage = (stage) => CheckRoomCreate(matchingType, area, stage);
            ActivateChat(false);

            // The last argument tells the stage-select controller whether this is solo play.
            controller.Open(area, firstDifficulty, TutorialCallback, matchingType == eMATCHINGTYPE.SINGLE);
        }, () =>
        {
            // Back returns to whichever area-select screen led here. The area's own category is
            // restored as the active tab, and the matching type is kept for multi.
            if (matchingType == eMATCHINGTYPE.SINGLE)
                OpenFreePlayAreaSelect(area.AreaListCategory);
            else
                OpenMultiPlayAreaSelectForOwner(matchingType, area.AreaListCategory);
        });
    }
    #endregion

    #region find

    /// <summary>
    /// 部屋検索メニューへ移動
    /// </summary>
    private void OpenFindRoom()
    {
        var controller = new QuestRoomSearchMenuController();
        SwitchActiveControl(controller, () =>
        {
            controller.OnInitialize();
            controller.OnSearchFromAllRoom = () => OpenRoomSelect();
            // Searching by stage goes through member area select and member stage select before
            // the room list, which is then filtered by that stage.
            controller.OnSearchFromStageId = () => OpenMultiPlayAreaSelectForMember(LANRIVEX.Task.QuestTask.DefaultSelectedQuestCategory());
            controller.OnSearchRouletteMatching = () => OpenRouletteMatching();
            ActivateChat(true);

            controller.Open(TutorialCallback);
        }, ()=>{OpenPlayStyle(null);});
    }

    private void CancelRouletteMatching()
    {
        // Cancelling roulette matching sends a give-up request, and both the success and error
        // handlers return to the play-style screen.
        LANRIVEX.Api.ApiBattleGiveUpZako rest = new LANRIVEX.Api.ApiBattleGiveUpZako();
        rest.Initialize(LANRIVEX.Tables.ApiErrorConfig.eSCREENID.QUEST_SELECT_PLAYSTYLE
            , (data) => OpenPlayStyle(null)
            , (data, action) => OpenPlayStyle(null));
        WebRequestManager.WebRequest(rest);
    }

    private void OpenRouletteMatching()
    {
        // The matching screen is switched in only after the feature guide check finishes. Its back
        // action and its cancel button both cancel through the server request.
        FeatureGuideTask.CheckAndOpenFeatureGuide(FeatureGuideTask.eGUIDEID.ROULETTE_MATCHING, () =>
        {

            var controller = new QuestRouletteMatchingController();
            SwitchActiveControl(controller, () =>
            {
                controller.OnCancelButton = () => CancelRouletteMatching();

                controller.Open();
            }, () => CancelRouletteMatching());
        });
    }

    /// <summary>
    /// マルチ用エリア選択へ変更
    /// </summary>
    private void OpenMultiPlayAreaSelectForMember(QuestAreaSelectController.eAREALISTTYPE activeCategory)
    {
        var controller = new QuestAreaSelectController();
        SwitchActiveControl(controller, () =>
        {
            controller.OnInitialize();
            controller.OnSelectArea = (info) => OpenStageSelectForMember(info, info.GetFirstDifficulty());
            ActivateChat(false);

            controller.OpenForRoomSearch(multiAreaInfoList, activeCategory, TutorialCallback);
        }, () => OpenFindRoom());
    }

    /// <summary>
    /// ステージ選択へ移動
    /// </summary>
    /// <param name="area">遷移元エリア</param>
    /// <param name="difficulty">難易度</param>
    private void OpenStageSelectForMember(AreaInfo area, LANRIVEX.Tables.eSTAGE_DIFFICULTY difficulty)
    {
        var controller = new QuestStageSelectController();
        SwitchActiveControl(controller, () =>
        {
            // HACK : こうしないとポータルでエラーが起こった時キャンセルするところがない
            activeController = controller;
            controller.OnInitialize();
            // Member stage select leads to the room list for the chosen stage. The area and stage
            // are kept so that the room list's back action can return here.
            controller.OnSeletedStage = (stage) => OpenRoomSelect(area, stage);
            ActivateChat(false);

            controller.Open(area, difficulty, TutorialCallback, false);
        }, () => OpenMultiPlayAreaSelectForMember(area.AreaListCategory));
    }
    private void OpenRoomCodeInput()
    {
        var controller = new QuestRoomCodeInputController();
        SwitchActiveControl(controller, () =>
        {
            controller.OnInitialize();
            // A chosen room first passes the start check. On success it joins, and on cancel or
            // join error it reopens a fresh room-code input screen.
            controller.OnRoomSelected = (selectedRoom) => CheckRoomJoin(selectedRoom,
                () => JoinRoom(selectedRoom, OpenRoomCodeInput),
                OpenRoomCodeInput);
            // Room lookups always use the multi lists, so a room whose stage is not among the
            // user's installed boss stages yields a null `StageInfo`.
            controller.FindStageInfo = (stageId) => FindStageInfo(true, stageId);
            ActivateChat(true);

            controller.Open();
        }, () => controller.OnBackToMenu(() => OpenPlayStyle(null)));
    }
    #endregion

    #region room

    /// <summary>
    /// ルーム選択へ移動
    /// </summary>
    private void OpenRoomSelect()
    {
        // With no area or stage, the room list shows all rooms, and back leads to the find-room
        // menu.
        OpenRoomSelect(null,null);
    }

    private void OpenRoomSelect(AreaInfo area, StageInfo stage)
    {
        var controller = new QuestRoomSelectController();
        SwitchActiveControl(controller, () =>
        {
            activeController = controller;
            controller.OnInitialize();
            controller.OnSeletedRoom = (room) => CheckRoomJoin(room,
                () => JoinRoom(room, ()=>OpenRoomSelect(area,stage)),
                ()=>OpenRoomSelect(area,stage));
            controller.GetStageInfo = (id) => FindStageInfo(true, id);
            ActivateChat(false);

            controller.Open(stage, TutorialCallback);
        }, () => 
        {
            // Back returns to member stage select only when both area and stage were supplied;
            // otherwise it returns to the find-room menu.
            if (area != null && stage != null)
            {
                OpenStageSelectForMember(area, stage.Master.stage_difficulty);
            }
            else
            {
                OpenFindRoom();
            }
        });
    }

    private void CheckRoomJoin(LANRIVEX.Api.Room room, Action onNext, Action onBack)
    {
        var controller = new QuestStartCheckController();
        SwitchActiveControl(controller, () =>
        {
            controller.OnCancel = onBack;
            controller.OnComplete = onNext;
            // The room's master stage id is narrowed to `ushort` for the master table lookup.
            var masterStage = StageData.Get((ushort)room.MasterStageId);
            controller.StartForMember(LANRIVEX.Tables.ApiErrorConfig.eSCREENID.PARTYMATCHING_STAGESELECT,masterStage);
        }, ()=>onBack());
    }

    /// <summary>
    /// ルームへ加入
    /// </summary>
    /// <param name="room">選択したルーム情報</param>
    private void JoinRoom(LANRIVEX.Api.Room room, Action onBack)
    {
        var controller = new QuestRoomJoinController();
        SwitchActiveControl(controller, () =>
        {
            controller.OnError = onBack;
            // A successful join opens the member detail screen for the room returned by the join.
            controller.OnJoinSuccessful = (selectedRoom) => OpenStageDetailForMember(selectedRoom);
            // If the battle has already started, the member battle start message is sent with the
            // room originally selected, not a room returned by the join.
            controller.OnJustBattleStarted = () => BattleStartForPortalMatchingFromMember(room);

            LANRIVEX.Tables.ApiErrorConfig.eSCREENID screen = LANRIVEX.Tables.ApiErrorConfig.eSCREENID.PARTYFIND_BREAKIN_ROOMSELECT;
            controller.Start(screen, room);
        }, ()=>onBack());
    }

    /// <summary>
    /// フィードから遷移
    /// </summary>
    /// <param name="roomCode">ルームコード</param>
    /// <param name="onClosed">戻った</param>
    private void SearchedRoomFromFeed(string roomCode, Action onClosed)
    {
        var controller = new QuestSearchedRoomResultController();
        SwitchActiveControl(controller, () =>
        {
            controller.OnInitialize();
            // `onBackToMenu` is read here after `SwitchActiveControl` has set it to this screen's
            // back action, so the controller's back button calls `onClosed`.
            controller.OnBack = onBackToMenu;
            // Unlike the room-code path, a cancel or join error here calls `onClosed`, which is
            // `BackToQuestTop` when reached from the room-join shortcut.
            controller.OnRoomSelected = (room) => CheckRoomJoin(room, () => JoinRoomFromFeed(room, onClosed), onClosed);
            controller.FindStageInfo = (stageId) => FindStageInfo(true, stageId);
            controller.Start(roomCode);
        }, ()=>onClosed());
    }

    /// <summary>
    /// ルームへ加入
    /// </summary>
    /// <param name="room">加入予定のルーム</param>
    /// <param name="onClosed">戻った時</param>
    private void JoinRoomFromFeed(LANRIVEX.Api.Room room, Action onClosed)
    {
        var controller = new QuestRoomJoinController();
        SwitchActiveControl(controller, () =>
        {
            controller.OnError = onClosed;
            controller.OnJoinSuccessful = (selectedRoom) => OpenStageDetailForMember(selectedRoom);
            controller.OnJustBattleStarted = () => BattleStartForPortalMatchingFromMember(room);

            LANRIVEX.Tables.ApiErrorConfig.eSCREENID screen = LANRIVEX.Tables.ApiErrorConfig.eSCREENID.PARTYFIND_BREAKIN_ROOMSELECT;
            controller.Start(screen, room);
        }, ()=>onClosed());
    }
    #endregion

    #region detail

    /// <summary>
    /// ステージ開始前チェック
    /// </summary>
    /// <param name="matchingType">マッチングの種類</param>
    /// <param name="area">エリア情報</param>
    /// <param name="stage">ステージ情報</param>
    private void CheckRoomCreate(eMATCHINGTYPE matchingType,AreaInfo area,StageInfo stage)
    {
        var controller = new QuestStartCheckController();
        SwitchActiveControl(controller, () =>
         {
             // Cancel and back both return to owner stage select at the chosen stage's difficulty,
             // with the matching type kept.
             controller.OnCancel = () => OpenStageSelectForOwner(matchingType, area, stage.Master.stage_difficulty);
             if (matchingType == eMATCHINGTYPE.SINGLE)
             {
                 controller.OnComplete = () => OpenStageDetailForSingle(area, stage);
             }
             else
             {
                 controller.OnComplete = () => OpenPortal(matchingType, area, stage);
             }

             // The screen id passed to the check depends only on the matching type:
             // `FREEMATCHING_STAGESELECT` for solo and `PARTYMATCHING_STAGESELECT` otherwise.
             LANRIVEX.Tables.ApiErrorConfig.eSCREENID screen = matchingType == eMATCHINGTYPE.SINGLE ?
                 LANRIVEX.Tables.ApiErrorConfig.eSCREENID.FREEMATCHING_STAGESELECT :
                 LANRIVEX.Tables.ApiErrorConfig.eSCREENID.PARTYMATCHING_STAGESELECT;
             controller.StartForOwner(screen, stage.Master);
        }, ()=>OpenStageSelectForOwner(matchingType,area,stage.Master.stage_difficulty));
    }

    /// <summary>
    /// ポータル開催画面へ移動
    /// </summary>
    /// <param name="area">遷移元エリア</param>
    /// <param name="stage">開催予定のステージ情報</param>
    private void OpenPortal(eMATCHINGTYPE matchingType, AreaInfo area, StageInfo stage)
    {
        var controller = new QuestOpenPortalController();
        SwitchActiveControl(controller, ()=>
        {
            // The portal step returns a battle start info, which the owner detail screen needs.
            // Cancel and back return to owner stage select.
            controller.OnNext = (battleStartInfo) => OpenStageDetailForOwner(battleStartInfo, area, stage);
            controller.OnCancel = () => OpenStageSelectForOwner(matchingType, area, stage.Master.stage_difficulty);

            controller.Open(stage.Master.boss_stage_id, matchingType);
        }, ()=>OpenStageSelectForOwner(matchingType, area, stage.Master.stage_difficulty));
    }

    /// <summary>
    /// ひとり用ステージ詳細へ移動
    /// </summary>
    /// <param name="area">遷移元エリア</param>
    /// <param name="stage">ステージ情報</param>
    private void OpenStageDetailForSingle(AreaInfo area, StageInfo stage)
    {
        var controller = new QuestStageDetailForSingleController();
        SwitchActiveControl(controller, () =>
         {
             controller.OnInitialize();
             // Starting the stage runs the optional start scenario and then the free-matching
             // battle start.
             controller.OnStageStart = () => PlayStageStartScenario(stage.Master);
             ActivateChat(true);

             controller.Open(stage, TutorialCallback);
         }, ()=>OpenStageSelectForOwner(eMATCHINGTYPE.SINGLE,area,stage.Master.stage_difficulty));
    }

    /// <summary>
    /// 部屋設定開催者向け詳細へ移動
    /// </summary>
    /// <param name="multiRoomInfo">ルーム情報</param>
    /// <param name="area">遷移元エリア</param>
    /// <param name="stage">遷移先ステージ</param>
    private void OpenStageDetailForOwner(BattleStartInfo multiRoomInfo, AreaInfo area, StageInfo stage)
    {
        // Chat is told to hide its controller and switch to the battle tab before the screen
        // switch starts. The member detail path sends the same pair of messages.
        G.taskScheduler.SendMessage(LANRIVEX.Task.TaskType.ChatTask, LANRIVEX.Task.TaskMessage.HIDE_CONTROLLER, null);
        G.taskScheduler.SendMessage(LANRIVEX.Task.TaskType.ChatTask, LANRIVEX.Task.ChatTask.MessageID_ChangeChatTab, LANRIVEX.Task.eCHAT_MESSAGE_TYPE.BATTLE);

        var controller = new QuestStageDetailForMultiOwnerController();
        SwitchActiveControl(controller, ()=>
        {
            controller.OnInitialize();
            ActivateChat(true);

            // Without battle start info the owner screen leaves the multi room and returns to the
            // lobby, and the error is logged. The back button does the same.
            if (multiRoomInfo == null)
            {
                controller.ExitMultiRoom(CloseToLobbyTop);
                TriLogger.LogError("MultiStageDetailUI : BattleStartInfo not found");
            }
            else
            {
                controller.OnGotoLobby = CloseToLobbyTop;
                controller.OnStageStart = () => BattleStartForPortalMatchingFromOwner(multiRoomInfo);

                controller.Open(multiRoomInfo, stage, TutorialCallback);
            }
        }, ()=>controller.ExitMultiRoom(CloseToLobbyTop));
    }

    /// <summary>
    /// 部屋設定加入者向け詳細へ移動
    /// </summary>
    /// <param name="joinRoom">加入中ルーム情報</param>
    private void OpenStageDetailForMember(LANRIVEX.Api.Room joinRoom)
    {
        G.taskScheduler.SendMessage(LANRIVEX.Task.TaskType.ChatTask, LANRIVEX.Task.TaskMessage.HIDE_CONTROLLER, null);
        G.taskScheduler.SendMessage(LANRIVEX.Task.TaskType.ChatTask, LANRIVEX.Task.ChatTask.MessageID_ChangeChatTab, LANRIVEX.Task.eCHAT_MESSAGE_TYPE.BATTLE);

        var controller = new QuestStageDetailForMultiMemberController();
        SwitchActiveControl(controller, ()=>
        {
            controller.OnInitialize();
            ActivateChat(true);

            if (joinRoom == null)
            {
                controller.ExitMultiRoom(CloseToLobbyTop);
                TriLogger.LogError("MultiStageDetailUI : Room not found");
            }
            else
            {
                // The stage info comes from the multi lists and may be null when the room's stage
                // is not among them; it is passed to `Open` unchecked.
                var stageInfo = FindStageInfo(true, (ushort)joinRoom.MasterStageId);
                controller.OnGotoLobby = CloseToLobbyTop;
                controller.OnBatterStart = () => BattleStartForPortalMatchingFromMember(joinRoom);

                controller.Open(joinRoom, stageInfo, TutorialCallback);
            }
        }, () => controller.ExitMultiRoom(CloseToLobbyTop));
    }

    /// <summary>
    /// 一般ロビーに戻る
    /// </summary>
    public void CloseToLobbyTop()
    {
        // Sends `CLOSE_TUTORIAL` to the chat task, then tears down with the owner's close
        // callback.
        G.taskScheduler.SendMessage(LANRIVEX.Task.TaskType.ChatTask, LANRIVEX.Task.TaskMessage.CLOSE_TUTORIAL, null);
        BackToQuestTop();
    }

    /// <summary>
    /// メニュー外へ移動
    /// </summary>
    public void CloseToOtherUI()
    {
        // Sends the same `CLOSE_TUTORIAL` message, but tears down through `Exit`, so the owner's
        // close callback is not invoked.
        G.taskScheduler.SendMessage(LANRIVEX.Task.TaskType.ChatTask, LANRIVEX.Task.TaskMessage.CLOSE_TUTORIAL, null);
        Exit();
    }
    #endregion
    #endregion

    #region Start Controllers

    /// <summary>
    /// プレイを開始する(シナリオ再生→バトル開始)
    /// </summary>
    /// <param name="stage"></param>
    void PlayStageStartScenario(StageData stage)
    {
        // While a load is in progress, the request is dropped without any callback.
        if (!LoadTaskManager.IsLoading())
        {
            PlayStartScenario(stage, BattleStartForFreeMatching);
        }
    }

    /// <summary>
    /// 開始準備
    /// </summary>
    private void BattleStartForFreeMatching(StageData stage, bool isScenarioPlaying)
    {
        // The quest task receives a different message id depending on whether a scenario has just
        // been played, with the stage's `boss_stage_id` as payload.
        var id = isScenarioPlaying?QuestTask.MessageID_StageStartForScenarioToFreeMatching : QuestTask.MessageID_StageStartForFreeMatching;
        G.taskScheduler.SendMessage(LANRIVEX.Task.TaskType.QuestTask, id, stage.boss_stage_id);

        // Passing null means nothing runs after the close animation, so the controller is not
        // released through `CloseActiveControl`. `RequestRemove` signals the owner instead.
        activeController.Close(null);
        RequestRemove = true;
    }

    /// <summary>
    /// 開催者のポータル開始バトル
    /// </summary>
    private void BattleStartForPortalMatchingFromOwner(BattleStartInfo battleStartInfo)
    {
        G.taskScheduler.SendMessage(LANRIVEX.Task.TaskType.QuestTask, QuestTask.MessageID_StageStartForPortalMatchingFromOwner, battleStartInfo);
    }

    /// <summary>
    /// 加入者のポータル開始バトル
    /// </summary>
    private void BattleStartForPortalMatchingFromMember(LANRIVEX.Api.Room joinedRoom)
    {
        G.taskScheduler.SendMessage(LANRIVEX.Task.TaskType.QuestTask, QuestTask.MessageID_StageStartForPortalMatchingFromMember, joinedRoom);
    }

    /// <summary>
    /// チャット送信有効・無効を設定する
    /// </summary>
    private void ActivateChat(bool isActive)
    {
        G.taskScheduler.SendMessage(LANRIVEX.Task.TaskType.ChatTask, LANRIVEX.Task.ChatTask.MessageID_SetActiveChat, isActive);
        G.taskScheduler.SendMessage(LANRIVEX.Task.TaskType.ChatTask, LANRIVEX.Task.ChatTask.MessageID_SetActiveChatLog, isActive);
    }

    public void PlayStartScenario(StageData stage, Action<StageData,bool> onComplete)
    {
        // The scenario lookup gets the stage id and whether the user's status for it is `NEW`.
        // Indexing `ActiveStages` requires the stage to be present in it.
        var scenarioId = ScenarioTiming.GetScenarioIdForStageStart(stage.boss_stage_id, G.UserInfo.ActiveStages[stage.boss_stage_id] == eSTAGE_USERSTATUS.NEW);
        // A scenario id of 0 means no start scenario, and the completion runs synchronously with
        // `isScenarioPlaying` false.
        if (scenarioId != 0)
        {
            // The coroutine runs on `G.dataloadManager`, a Unity `MonoBehaviour`, because this
            // class cannot start coroutines itself.
            G.dataloadManager.StartCoroutine(StageStartScenarioProgress(stage, scenarioId, onComplete));
        }
        else
        {
            onComplete(stage,false);
        }
    }

    /// <summary>
    /// シナリオ再生
    /// </summary>
    /// <param name="stage">バトルシーンに渡す情報</param>
    /// <param name="scenarioId">シナリオＩＤ</param>
    IEnumerator StageStartScenarioProgress(StageData stage, ushort scenarioId, Action<StageData, bool> onComplete)
    {
        // Waits for the fade-out and scenario playback to finish before reporting completion with
        // `isScenarioPlaying` true.
        yield return G.dataloadManager.StartCoroutine(ScenarioTask.FadeOutToPlayScenario(ScenarioTask.eSCENARIO_TYPE.STAGE_START, scenarioId,
                                                                                stage.boss_stage_id, Tips.eSTAGESTATE.START, true));

        onComplete(stage,true);
        yield break;
    }
    #endregion

    #region Adjust Type
    /// <summary>
    /// ノルマ情報
    /// </summary>
    public class NormInfo
    {
        /// <summary>
        /// ノルマ情報
        /// </summary>
        public NormInfo(ushort id ,Mission data)
        {
            this.id = id;
            Master = data;

            // Matches the master mission to the user's active norm mission by id. When none is
            // found, `ActiveMission` stays null, a warning is logged and `IsCleared` is false.
            ActiveMission = G.UserInfo.ActiveNormMissions.Find((item) => { return item.Id == id; });
            if (ActiveMission == null)
            {
                TriLogger.LogW("norm mission not found in ActiveNormMissions : " + data.title + "(" + id + ")");
            }
        }

        /// <summary>
        /// ID
        /// </summary>
        public ushort id
        {
            get;
            private set;
        }
        /// <summary>
        /// マスターノルマ情報
        /// </summary>
        public Mission Master
        {
            get;
            private set;
        }
        /// <summary>
        /// クリアしているかどうか
        /// </summary>
        public bool IsCleared
        {
            get
            {
                // Cleared only when an active mission exists and reports `Completed`; a missing
                // active record counts as not cleared.
                return ActiveMission != null && ActiveMission.Completed;
            }
        }
        /// <summary>
        /// user needs to check selected missions result for gained item
        /// </summary>
        public ActiveMasterMission ActiveMission
        {
            get;
            private set;
        }
    }

    /// <summary>
    /// ステージ情報
    /// </summary>
    public class StageInfo
    {
        /// <summary>
        /// ステージ情報
        /// </summary>
        public StageInfo(StageData data)
        {
            Master = data;
            // A stage is locked exactly when its `boss_stage_id` is absent from the user's active
            // stages.
            IsLock = !G.UserInfo.ActiveStages.ContainsKey(Master.boss_stage_id);
            SetupNormInfo(data.boss_stage_id);

            this.IsNext = false;
        }

        /// <summary>
        /// ステージ状態
        /// </summary>
        public eSTAGE_USERSTATUS status
        {
            get
            {
                // Locked stages report `NOT_CLEARD` without touching `ActiveStages`, which would
                // have no entry for them.
                return IsLock ? eSTAGE_USERSTATUS.NOT_CLEARD : G.UserInfo.ActiveStages[Master.boss_stage_id];
            }
        }

        /// <summary>
        /// ステージ情報
        /// </summary>
        public StageData Master
        {
            get;
            private set;
        }
        /// <summary>
        /// ノルマ情報
        /// </summary>
        public List<NormInfo> NormMissions
        {
            get;
            private set;
        }
        /// <summary>
        /// ロックしているかどうか
        /// </summary>
        public bool IsLock
        {
            get;
            private set;
        }

        /// <summary>
        /// クリアしているノルマの数
        /// </summary>
        public int ClearedNormMissionCount
        {
            get;
            private set;
        }

        /// <summary>
        /// ステージ表示が次の小エリア、NEWフラグ
        /// </summary>
        public bool IsNext
        {
            get;
            set;
        }

        /// <summary>
        /// ノルマ情報セットアップ
        /// </summary>
        /// <param name="stageId"></param>
        private void SetupNormInfo(ushort stageId)
        {
            // Rebuilds the list and count from scratch by scanning every mission in
            // `G.missionDataHolder`.
            ClearedNormMissionCount = 0;
            NormMissions = new List<NormInfo>();
            foreach (var mission in G.missionDataHolder)
            {
                var data = mission.Value;

                // Only `NORM` type missions whose `clear_stage_id` equals this stage's boss stage
                // id are included. For example, three such missions with one completed give a
                // count of 1.
                if (data.clear_stage_id == stageId && data.mission_type == Mission.eTYPE.NORM)
                {
                    var norm = new NormInfo(mission.Key,mission.Value);
                    this.NormMissions.Add(norm);
                    if (norm.IsCleared)
                    {
                        ClearedNormMissionCount++;
                    }
                }
            }
        }

        /// <summary>
        /// ステージの消費アイテムを持っているか返す
        /// </summary>
        public bool IsItemConsumeStage
        {
            get
            {
                // Both item properties check `ActiveStageInfos` first, so stages without an entry
                // report no consumption (false, or 0).
                if(!G.UserInfo.ActiveStageInfos.ContainsKey(this.Master.boss_stage_id))
                {
                    return false;
                }       

                return G.UserInfo.ActiveStageInfos[this.Master.boss_stage_id].PlayLimit.ConsumptionItemNullable != null;
            }
        }

        /// <summary>
        /// ステージの消費アイテム数を返す
        /// </summary>
        public int ConsumeItemCount
        {
            get
            {
                if(!G.UserInfo.ActiveStageInfos.ContainsKey(this.Master.boss_stage_id))
                {
                    return 0;
                }

                // A stage entry whose `ConsumptionItemNullable` is null also yields 0.
                var item = G.UserInfo.ActiveStageInfos[this.Master.boss_stage_id].PlayLimit.ConsumptionItemNullable;
                if(item == null)
                {
                    return 0;
                }

                return item.Count;
            }
        }
    }

    /// <summary>
    /// ステージ情報
    /// </summary>
    public class ArenaStageInfo
    {
        /// <summary>
        /// ステージ情報
        /// </summary>
        public ArenaStageInfo(ArenaData data)
        {
            Master = data;
            // A null `ArenaData` makes the stage locked with an empty mission list.
            // `ClearedNormMissionCount` then keeps its default of 0.
            IsLock = Master == null;
            if(!IsLock) SetupNormInfo(data.boss_stage_id);
            else NormMissions = new List<NormInfo>();
        }

        /// <summary>
        /// ステージ情報
        /// </summary>
        public ArenaData Master
        {
            get;
            private set;
        }
        /// <summary>
        /// ノルマ情報
        /// </summary>
        public List<NormInfo> NormMissions
        {
            get;
            private set;
        }
        /// <summary>
        /// ロックしているかどうか
        /// </summary>
        public bool IsLock
        {
            get;
            private set;
        }

        /// <summary>
        /// クリアしているノルマの数
        /// </summary>
        public int ClearedNormMissionCount
        {
            get;
            private set;
        }

        /// <summary>
        /// ノルマ情報セットアップ
        /// </summary>
        /// <param name="stageId"></param>
        private void SetupNormInfo(ushort stageId)
        {
            ClearedNormMissionCount = 0;
            NormMissions = new List<NormInfo>();
            foreach (var mission in G.missionDataHolder)
            {
                var data = mission.Value;

                // Uses the arena fields `clear_arena_stage_id` and `ARENA_NORM`, unlike
                // `StageInfo`, which filters on `clear_stage_id` and `NORM`.
                if (data.clear_arena_stage_id == stageId && data.mission_type == Mission.eTYPE.ARENA_NORM)
                {
                    var norm = new NormInfo(mission.Key,mission.Value);
                    NormMissions.Add(norm);
                    if (norm.IsCleared)
                    {
                        ClearedNormMissionCount++;
                    }
                }
            }
        }
    }

    /// <summary>
    /// エリア情報
    /// </summary>
    public class AreaInfo
    {
        public AreaInfo(AreaData area)
        {
            Master = area;
            // Order matters: `SetupBoss` and `SetupStatus` both read `Stages`, so `SetupStageInfo`
            // must run first. Because it is virtual, a subclass override runs here before the
            // subclass constructor body.
            SetupStageInfo(Master.areaId);
            SetupBoss(Master.areaId);
            SetupStatus(Master.areaId);
        }
		
		/// <summary>
		/// エリア情報
		/// </summary>
		public AreaData Master
		{
			get;
			private set;
		}

		/// <summary>
		/// トレーニング用エリアかどうか
		/// </summary>
		public bool IsTraining
		{
			get;
			private set;
		}

		/// <summary>
		/// ボスのモデルIDがシルエットかどうか
		/// </summary>
		public bool IsBossToSilhouette
		{
			get;
			private set;
		}

        /// <summary>
        /// ステージ表示が次の小エリア、NEWフラグ
        /// </summary>
        public bool IsNext
        {
            get;
            set;
        }

        /// <summary>
        /// ボスのモデルID
        /// </summary>
        public uint bossModelId
        {
            get;
            private set;
        }

        /// <summary>
        /// 進行状態
        /// </summary>
        public Dictionary<eSTAGE_DIFFICULTY, ePROGRESS_STATE> State
        {
            get;
            private set;
        }

        /// <summary>
        /// この小エリアに属するステージ情報
        /// </summary>
        public Dictionary<eSTAGE_DIFFICULTY, List<StageInfo>> Stages
        {
            get;
            protected set;
        }

        /// <summary>
        /// この小エリアに属するステージ情報
        /// </summary>
        public List<StageInfo> EventStages
        { 
            get
            {
                // Concatenates the EASY, NORMAL and HARD lists in that order, skipping missing
                // ones. Each list keeps its descending `sort_order`, and other difficulties are
                // not included.
                eSTAGE_DIFFICULTY[] tikan = new eSTAGE_DIFFICULTY[]{ eSTAGE_DIFFICULTY.EASY, eSTAGE_DIFFICULTY.NORMAL, eSTAGE_DIFFICULTY.HARD};

                var stages = new List<StageInfo>();
                for (int i = 0; i < tikan.Length; i++)
                {
                    if (Stages.ContainsKey(tikan[i])) stages.AddRange(Stages[tikan[i]]);
                }
                return stages;
            }
        }

        /// <summary>
        /// ステージ情報ソート
        /// </summary>
        protected int StageInfoSort(StageInfo a,StageInfo b)
        {
            // Compares b to a, giving descending `sort_order` within each difficulty list.
            return b.Master.sort_order.CompareTo(a.Master.sort_order);
        }

        /// <summary>
        /// 小エリアに属するステージリスト情報　セットアップ
        /// </summary>
        protected virtual void SetupStageInfo(byte areaId)
        {
            // Groups every master stage of this area by difficulty, creating a list on first use;
            // locked stages are included and flagged through `StageInfo.IsLock`.
            Stages = new Dictionary<eSTAGE_DIFFICULTY, List<StageInfo>>();
            foreach (var stage in G.stageDataHolder)
            {
                var data = stage.Value;
                if (data.area_id == areaId)
                {
                    List<StageInfo> info;
                    if (!Stages.TryGetValue(data.stage_difficulty, out info))
                    {
                        Stages.Add(data.stage_difficulty, new List<StageInfo>());
                        Stages.TryGetValue(data.stage_difficulty, out info);
                    }
                    info.Add(new StageInfo(data));
                }
            }

            foreach (var list in Stages.Values)
            {
                list.Sort(StageInfoSort);
            }

        }

        /// <summary>
        /// ボス情報セットアップ
        /// </summary>
        private void SetupBoss(byte areaId)
        {
            bossModelId = 0;
            IsBossToSilhouette = true;

            // Only EASY stages decide the boss display. With no EASY list, or no training or boss
            // stage in it, the model id stays 0 and the boss stays a silhouette.
            if (Stages.ContainsKey(LANRIVEX.Tables.eSTAGE_DIFFICULTY.EASY))
            {
                foreach (var stage in Stages[LANRIVEX.Tables.eSTAGE_DIFFICULTY.EASY])
                {
                    var data = stage.Master;
                    // The first training or boss stage in the sorted EASY list decides the result.
                    // A training stage marks the area as training and shows no silhouette.
                    if (data.stage_type == eSTAGETYPE.TRAINING)
                    {
                        IsTraining = true;
                        bossModelId = 0;
                        IsBossToSilhouette = false;
                        break;
                    }
                    else if (data.IsBossStage)
                    {
                        // A boss stage sets the model id, and the silhouette follows the stage's
                        // lock, so a locked boss stays hidden.
                        bossModelId = data.model_npc_id;
                        IsBossToSilhouette = stage.IsLock;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 状態情報セットアップ
        /// </summary>
        private void SetupStatus(byte areaId)
        {
            State = new Dictionary<eSTAGE_DIFFICULTY, ePROGRESS_STATE>();
            // Every difficulty enum value gets an entry, even ones with no stages, so lookups such
            // as `State[eSTAGE_DIFFICULTY.EASY]` always find a key.
            foreach (eSTAGE_DIFFICULTY difficulty in Enum.GetValues(typeof(eSTAGE_DIFFICULTY)))
            {
                List<StageInfo> stageInfo;

                // Locked stages are skipped. For example, stages [boss unlocked and cleared,
                // non-boss unlocked] give CLEARED, because the non-boss branch never downgrades
                // CLEARED. [non-boss unlocked, boss unlocked not cleared] gives NORMAL. All stages
                // locked leaves LOCKED.
                ePROGRESS_STATE progress = ePROGRESS_STATE.LOCKED;
                if (Stages.TryGetValue(difficulty, out stageInfo))
                {
                    foreach (var stage in stageInfo)
                    {
                        if (!stage.IsLock)
                        {
                            // An unlocked boss stage sets the state from its own status and
                            // overwrites what earlier stages set, which is why the existing
                            // comment says the boss alone decides.
                            if (stage.Master.IsBossStage)
                            {
                                // ボスだけで判定
                                progress = GetProgressStateFromBoss(stage.status);
                            }
                            else if (progress != ePROGRESS_STATE.CLEARED)
                            {
                                progress = ePROGRESS_STATE.NORMAL;
                            }
                        }
                    }
                }
                State.Add(difficulty, progress);
            }
        }

        /// <summary>
        /// ボスの状態から進行状態を返す
        /// </summary>
        private ePROGRESS_STATE GetProgressStateFromBoss(eSTAGE_USERSTATUS userStatus)
        {
            // Only a `CLEARED` user status maps to CLEARED; every other status of an unlocked boss
            // counts as playable.
            return userStatus == eSTAGE_USERSTATUS.CLEARED ? ePROGRESS_STATE.CLEARED : ePROGRESS_STATE.NORMAL;
        }

        /// <summary>
        /// ステージ情報を取得
        /// </summary>
        /// <param name="stageId">ステージID</param>
        /// <returns>ステージ情報</returns>
        public StageInfo FindStageInfo(ushort stageId)
        {
            foreach (var list in Stages.Values)
            {
                // Returns the first stage across the difficulty lists whose boss stage id matches,
                // or null when the area does not contain it.
                var findInfo = list.Find((info)=>{return info.Master.boss_stage_id == stageId;});
                if (findInfo != null)
                {
                    return findInfo;
                }
            }
            return null;
        }


        /// <summary>
        /// 最初に選択する難易度
        /// </summary>
        public eSTAGE_DIFFICULTY GetFirstDifficulty()
        {
            eSTAGE_DIFFICULTY difficulty = LANRIVEX.Task.QuestTask.DefaultSelectedDifficulty(Master.areaId);

            // The quest task's default difficulty is kept when this area has stages for it.
            // Otherwise the first of EASY, NORMAL or HARD that exists is used, and if none exists
            // the default is returned unchanged.
            if (!Stages.ContainsKey(difficulty))
            {
                eSTAGE_DIFFICULTY[] tikan = new eSTAGE_DIFFICULTY[]{ eSTAGE_DIFFICULTY.EASY, eSTAGE_DIFFICULTY.NORMAL, eSTAGE_DIFFICULTY.HARD};

                foreach (var d in tikan)
                {
                    if (Stages.ContainsKey(d))
                    {
                        difficulty = d;
                        break;
                    }
                }
            }
            return difficulty;
        }

        /// <summary>
        /// エリアリストカテゴリー
        /// </summary>
        public QuestAreaSelectController.eAREALISTTYPE AreaListCategory
        {
            get
            {
                // Maps the area's master category to the area-select tab; any other category,
                // including NONE, falls back to the NORMAL tab.
                if (Master.areaCategory == LANRIVEX.Tables.AreaData.eCATEGORY.NORMAL)
                {
                    return QuestAreaSelectController.eAREALISTTYPE.NORMAL;
                    
                }
                else if (Master.areaCategory == LANRIVEX.Tables.AreaData.eCATEGORY.EVENT)
                {
                    return QuestAreaSelectController.eAREALISTTYPE.EVENT;
                    
                }
                else if (Master.areaCategory == LANRIVEX.Tables.AreaData.eCATEGORY.REVENGE)
                {
                    return QuestAreaSelectController.eAREALISTTYPE.REVENGE;
                    
                }

                return QuestAreaSelectController.eAREALISTTYPE.NORMAL;
            }
        }

        /// <summary>
        /// リベンジエリアの属性
        /// </summary>
        public LANRIVEX.Tables.eSUBATTRIBUTE RevengeAreaElement
        {
            get
            {
                // NORMAL and NONE category areas never have a revenge element. For other
                // categories the element comes from `area_type_show`, and non-revenge types give
                // NONE.
                if ((Master.areaCategory == LANRIVEX.Tables.AreaData.eCATEGORY.NORMAL) ||
                    (Master.areaCategory == LANRIVEX.Tables.AreaData.eCATEGORY.NONE))
                {
                    return LANRIVEX.Tables.eSUBATTRIBUTE.NONE;
                }

                switch (Master.area_type_show)
                {
                    case LANRIVEX.Tables.AreaData.eAreaType.REVENGE_NONE:
                        return LANRIVEX.Tables.eSUBATTRIBUTE.NONE;
                    case LANRIVEX.Tables.AreaData.eAreaType.REVENGE_FIRE:
                        return LANRIVEX.Tables.eSUBATTRIBUTE.FIRE;
                    case LANRIVEX.Tables.AreaData.eAreaType.REVENGE_WATER:
                        return LANRIVEX.Tables.eSUBATTRIBUTE.WATER;
                    case LANRIVEX.Tables.AreaData.eAreaType.REVENGE_TREE:
                        return LANRIVEX.Tables.eSUBATTRIBUTE.TREE;
                    case LANRIVEX.Tables.AreaData.eAreaType.REVENGE_LIGHT:
                        return LANRIVEX.Tables.eSUBATTRIBUTE.LIGHT;
                    case LANRIVEX.Tables.AreaData.eAreaType.REVENGE_DARK:
                        return LANRIVEX.Tables.eSUBATTRIBUTE.DARK;
                    default:
                        return LANRIVEX.Tables.eSUBATTRIBUTE.NONE;
                }
            }
        }

        /// <summary>
        /// リベンジバッジテクスチャ
        /// </summary>
        public Texture RevengeBadgeTexture
        {
            get
            {
                // Only the six revenge area types set a store-point item id; any other type leaves
                // it at 0, and the property returns null.
                uint storePointItemId = 0;
                switch (Master.area_type_show)
                {
                    case LANRIVEX.Tables.AreaData.eAreaType.REVENGE_NONE:
                        storePointItemId = Constants.STACKED_ITEM_MASTER_ID_STORE_POINT_REVENGE_NONE;
                        break;
                    case LANRIVEX.Tables.AreaData.eAreaType.REVENGE_FIRE:
                        storePointItemId = Constants.STACKED_ITEM_MASTER_ID_STORE_POINT_REVENGE_FIRE;
                        break;
                    case LANRIVEX.Tables.AreaData.eAreaType.REVENGE_WATER:
                        storePointItemId = Constants.STACKED_ITEM_MASTER_ID_STORE_POINT_REVENGE_WATER;
                        break;
                    case LANRIVEX.Tables.AreaData.eAreaType.REVENGE_TREE:
                        storePointItemId = Constants.STACKED_ITEM_MASTER_ID_STORE_POINT_REVENGE_TREE;
                        break;
                    case LANRIVEX.Tables.AreaData.eAreaType.REVENGE_LIGHT:
                        storePointItemId = Constants.STACKED_ITEM_MASTER_ID_STORE_POINT_REVENGE_LIGHT;
                        break;
                    case LANRIVEX.Tables.AreaData.eAreaType.REVENGE_DARK:
                        storePointItemId = Constants.STACKED_ITEM_MASTER_ID_STORE_POINT_REVENGE_DARK;
                        break;
                    default:
                        break;
                }

                if (storePointItemId == 0) return null; return storePointItemId.GetItemTexture();
            }
        }

        /// <summary>
        /// エリア報酬率を表示する横バナースプライト名
        /// </summary>
        public string BannerCategorySpriteName
        {
            get
            {
                // Areas with type NONE get an empty sprite name, so no banner is shown.
                if (Master.area_type_show == LANRIVEX.Tables.AreaData.eAreaType.NONE)
                {
                    return string.Empty;
                }

                byte areaTypeId = (byte)Master.area_type_show;
                // Every type numerically between `REVENGE_NONE` and `REVENGE_DARK` shares the
                // `REVENGE_NONE` banner. For example, `REVENGE_FIRE` yields the same sprite name
                // as `REVENGE_NONE`. The check relies on the revenge members being contiguous in
                // that range.
                if ((byte)LANRIVEX.Tables.AreaData.eAreaType.REVENGE_NONE <= (byte)Master.area_type_show && (byte)Master.area_type_show <= (byte)LANRIVEX.Tables.AreaData.eAreaType.REVENGE_DARK)
                {
                    // 属性リベンジエリア専用のバナーがないので共通バナーを使用する
                    areaTypeId = (byte)LANRIVEX.Tables.AreaData.eAreaType.REVENGE_NONE;
                }

                // The sprite name ends in the area type's numeric byte value, not its enum name.
                return "txt_areaRewardCategory_" + areaTypeId;
            }
        }
    }

    /// <summary>
    /// マルチ用エリア情報
    /// </summary>
    public class MultiAreaInfo : AreaInfo
    {
        /// <summary>
        /// All behaviour comes from the base constructor, which calls the `SetupStageInfo` override
        /// below before `SetupBoss` and `SetupStatus`.
        /// </summary>
        public MultiAreaInfo(AreaData area) : base(area)
        {
        }

        /// <summary>
        /// 小エリアに属するステージリスト情報　セットアップ
        /// </summary>
        protected override void SetupStageInfo(byte areaId)
        {
            Stages = new Dictionary<eSTAGE_DIFFICULTY, List<StageInfo>>();
            foreach (var stage in G.stageDataHolder)
            {
                var data = stage.Value;
                if (data.area_id != areaId)
                    continue;

                // Only boss stages are kept. The checks that follow also drop stages missing from
                // the user's active stages or marked `NO_INSTALL`, so every kept `StageInfo` is
                // unlocked.
                if (!data.IsBossStage)
                    continue;

                // 未インストールクエスト非表示対応
                // 存在チェック
                if (!G.UserInfo.ActiveStages.ContainsKey(data.boss_stage_id))
                    continue;
                // 未インストールチェック
                if(G.UserInfo.ActiveStages[data.boss_stage_id] == eSTAGE_USERSTATUS.NO_INSTALL)
                    continue;

                List<StageInfo> info;
                if (!Stages.TryGetValue(data.stage_difficulty, out info))
                {
                    Stages.Add(data.stage_difficulty, new List<StageInfo>());
                    Stages.TryGetValue(data.stage_difficulty, out info);
                }
                info.Add(new StageInfo(data));
            }

            foreach (var list in Stages.Values)
            {
                list.Sort(StageInfoSort);
            }
        }
    }
    #endregion

    #region Const&Value
    /// <summary>
    /// ルーム作成モード
    /// </summary>
    private enum eROOMCREATEMODE : byte
    {
        /// <summary>
        /// Byte-backed values; implicit numbering gives `FREE` 1 and `MULTIPLAY` 2.
        /// </summary>
        NONE = 0,
        FREE,       // フリーマッチング
        MULTIPLAY,  // マルチマッチング
    };

    #endregion
}
