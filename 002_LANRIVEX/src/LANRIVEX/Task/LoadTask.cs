/*
 * Runs screen switches as coroutines on the data load manager. The running one is stored in
 * m_loadRoutine, which makes IsLoading true and rejects further Load calls. GotoTitle can stop a
 * running load and replace it. LoadSetting picks the loading screen and its content, and
 * TipsControl cycles the tips while the standard screen is shown. FadeIn is public so a stage task
 * can close the screen itself, and StageResultExtensions maps a stage result to the tips shown on
 * the way back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX.Tables;

namespace LANRIVEX.Task
{
    /// <summary>
    /// 画面 (タスク) の切り替え
    /// A load fades the screen out (loading screen with tips, or the home loading screen), releases
    /// the current task, loads the background and the data of the next task (OnLoadingLateUpdate
    /// runs every frame meanwhile) and adds it. Loads without a stage fade in again once the next
    /// task is initialized; a stage task fades in itself when its field is ready.
    /// </summary>
    public class LoadTask : TaskBase
    {
        /// <summary>ロード画面 (Tips・ステージ進行)</summary>
        public const string LOADING_PANEL_PATH = "UI/Common/Component/pre_Pnl_Loading";

        /// <summary>ホームへ戻る時のロード画面</summary>
        public const string HOME_LOADING_PANEL_PATH = "UI/Common/Component/pre_Pnl_HomeLoading";

        /// <summary>
        /// GameMainObject が常駐タスクに付ける優先度。タイトルへ戻っても解放しない
        /// </summary>
        public const int RESIDENT_PRIORITY = 99;

        /// <summary>
        /// 切り替えの設定
        /// </summary>
        public class LoadSetting
        {
            /// <summary>
            /// currentTask may be null, in which case nothing is released. LoadProcess calls
            /// nextTask directly, so it must be set for Load.
            /// </summary>
            public TaskBase currentTask;
            public TaskBase nextTask;

            /// <summary>ロード先のステージ (0: ステージなし)</summary>
            public ushort stageId;

            /// <summary>ロード画面にステージの進行を出す</summary>
            public bool isShowProgress;

            /// <summary>ロード画面に Tips を出す</summary>
            public bool isShowTips = true;

            /// <summary>
            /// Chooses which set of tips SetTips loads; NONE by default.
            /// </summary>
            public Tips.eSTAGESTATE tipsState = Tips.eSTAGESTATE.NONE;

            /// <summary>ロード画面でフェードアウトする</summary>
            public bool isFadeOut = true;

            /// <summary>isFadeOut でない時、ホーム用のロード画面でフェードアウトする</summary>
            public bool isFadeOutForHome;

            public LoadSetting(TaskBase currentTask, TaskBase nextTask)
            {
                this.currentTask = currentTask;
                this.nextTask = nextTask;
            }

            public LoadSetting(TaskBase currentTask, TaskBase nextTask, bool isShowTips)
                : this(currentTask, nextTask)
            {
                this.isShowTips = isShowTips;
            }

            /// <summary>
            /// Same as the five-argument form with the stage progress shown.
            /// </summary>
            public LoadSetting(TaskBase currentTask, TaskBase nextTask, ushort stageId, Tips.eSTAGESTATE tipsState)
                : this(currentTask, nextTask, stageId, true, tipsState)
            {
            }

            /// <summary>
            /// Tips and fade-out keep their defaults (both true).
            /// </summary>
            public LoadSetting(TaskBase currentTask, TaskBase nextTask, ushort stageId, bool isShowProgress, Tips.eSTAGESTATE tipsState)
                : this(currentTask, nextTask)
            {
                this.stageId = stageId;
                this.isShowProgress = isShowProgress;
                this.tipsState = tipsState;
            }
        }

        /// <summary>
        /// ロード画面の Tips 送り
        /// Shows the tips of the chosen state in turn, each for TIPS_INTERVAL seconds or until
        /// RequestNext is set.
        /// </summary>
        public class TipsControl
        {
            /// <summary>
            /// Seconds each tip stays before the next one.
            /// </summary>
            public const float TIPS_INTERVAL = 5.0f;

            /// <summary>次の Tips を出す要求 (タップ)</summary>
            public bool RequestNext { get; set; }

            private Action<string> m_updateTips;
            private List<string> m_tips = new List<string>();
            private int m_index;
            private float m_elapsed;

            public TipsControl(Action<string> updateTips)
            {
                m_updateTips = updateTips;
            }

            /// <summary>起動時 (タイトル) の Tips にする</summary>
            public void SetTitleTips()
            {
                SetTips(Tips.eSTAGESTATE.START);
            }

            public void SetTips(Tips.eSTAGESTATE state)
            {
                // The index is reset to -1 so Next moves it to 0 and shows the first tip at once.
                m_tips = Tips.GetTexts(state);
                m_index = -1;
                Next();
            }

            public void Update()
            {
                // With no tips the timer does not run and nothing is shown.
                if (m_tips.Count == 0)
                {
                    return;
                }
                m_elapsed += Time.deltaTime;
                // The elapsed time accumulates per frame and moves on after 5 seconds, or at once
                // when a tap sets RequestNext.
                if (RequestNext || m_elapsed >= TIPS_INTERVAL)
                {
                    Next();
                }
            }

            private void Next()
            {
                RequestNext = false;
                m_elapsed = 0.0f;
                if (m_tips.Count == 0)
                {
                    return;
                }
                // Wraps around; with 3 tips, index 2 goes back to 0.
                m_index = (m_index + 1) % m_tips.Count;
                m_updateTips(m_tips[m_index]);
            }
        }

        private UIManager uiManager;
        private LoadingComponent loadingComponent;
        private HomeLoadingComponent homeLoadingComponent;
        private TipsControl tipsControl;

        /// <summary>The running load or return to the title (null when none).</summary>
        private IEnumerator m_loadRoutine;

        /// <summary>The task whose data is being loaded; it gets OnLoadingLateUpdate.</summary>
        private TaskBase m_loadingTask;

        /// <summary>
        /// Records which screen is up, so FadeIn closes the matching panel and tips tick only on
        /// the standard one.
        /// </summary>
        private bool m_isHomeLoadingScreen;
        /// <summary>
        /// Set while the closing coroutine runs, so FadeIn does not start a second one.
        /// </summary>
        private bool m_isFadingIn;

        /// <summary>ロード画面を表示中か</summary>
        public bool IsShowLoadingScreen { get; private set; }

        /// <summary>切り替え中か</summary>
        public bool IsLoading
        {
            get { return m_loadRoutine != null; }
        }

        public LoadTask() : base(TaskType.LoadTask)
        {
        }

        public override void OnAddTask()
        {
            uiManager = new UIManager();

            // A panel ID of 0 is treated as not loaded. The component then stays null, and the
            // fade routines skip the animation.
            ushort loadingPanelId = uiManager.addPanel(LOADING_PANEL_PATH);
            if (loadingPanelId != 0)
            {
                loadingComponent = uiManager.getGameObject(loadingPanelId).AddComponent<LoadingComponent>();
                tipsControl = new TipsControl(loadingComponent.UpdateTips);
                // Both panels stay hidden until a fade-out shows one.
                uiManager.setActive(loadingPanelId, false);
            }

            ushort homeLoadingPanelId = uiManager.addPanel(HOME_LOADING_PANEL_PATH);
            if (homeLoadingPanelId != 0)
            {
                homeLoadingComponent = uiManager.getGameObject(homeLoadingPanelId).AddComponent<HomeLoadingComponent>();
                uiManager.setActive(homeLoadingPanelId, false);
            }
        }

        public override void OnRelease()
        {
            uiManager.cleanUp();
            base.OnRelease();
        }

        public override void OnLateUpdate()
        {
            // Forwards the per-frame hook to the task whose data LoadProcess is loading.
            if (m_loadingTask != null)
            {
                m_loadingTask.OnLoadingLateUpdate();
            }
            // Tips advance only while the standard loading screen is shown.
            if (IsShowLoadingScreen && !m_isHomeLoadingScreen && tipsControl != null)
            {
                tipsControl.Update();
            }
        }

        /// <summary>
        /// 切り替えを始める。切り替え中の要求は受け付けない
        /// </summary>
        public void Load(LoadSetting setting)
        {
            // A request made during a switch is dropped with a warning, not queued.
            if (IsLoading)
            {
                TriLogger.LogWarning("LoadTask.Load : already loading, " + setting.nextTask + " is not loaded");
                return;
            }
            // The routine is stored before starting so IsLoading is already true and GotoTitle can
            // stop it.
            m_loadRoutine = LoadProcess(setting);
            G.dataloadManager.StartCoroutine(m_loadRoutine);
        }

        /// <summary>
        /// タイトルへ戻る。常駐タスクとロード表示以外のタスクを解放して TitleTask を追加する
        /// </summary>
        public void GotoTitle()
        {
            // Stopping the load skips the rest of LoadProcess, so the task whose data was being
            // loaded is unloaded here instead.
            if (m_loadRoutine != null)
            {
                G.dataloadManager.StopCoroutine(m_loadRoutine);
            }
            if (m_loadingTask != null)
            {
                m_loadingTask.UnloadTaskData();
                m_loadingTask = null;
            }
            m_loadRoutine = GotoTitleProcess();
            G.dataloadManager.StartCoroutine(m_loadRoutine);
        }

        /// <summary>
        /// ロード画面を閉じる (表示していなければすぐに onComplete)
        /// </summary>
        public void FadeIn(Action onComplete)
        {
            // If no loading screen is up, or a fade-in is already running, the callback runs
            // immediately. During a fade-in this is before the screen is gone.
            if (!IsShowLoadingScreen || m_isFadingIn)
            {
                if (onComplete != null)
                {
                    onComplete();
                }
                return;
            }
            G.dataloadManager.StartCoroutine(FadeInProcess(onComplete));
        }

        /// <summary>
        /// ロード画面でフェードアウトする (タスクの切り替えを伴わないもの)
        /// </summary>
        public IEnumerator FadeOut(ushort stageId, bool isShowProgress, Tips.eSTAGESTATE tipsState)
        {
            // No tasks are involved, so only the fade-out part runs.
            LoadSetting setting = new LoadSetting(null, null, stageId, isShowProgress, tipsState);
            return FadeOutProcess(setting);
        }

        private IEnumerator LoadProcess(LoadSetting setting)
        {
            // isFadeOut wins over isFadeOutForHome. With both false, the switch happens without a
            // loading screen.
            if (setting.isFadeOut)
            {
                yield return G.dataloadManager.StartCoroutine(FadeOutProcess(setting));
            }
            else if (setting.isFadeOutForHome)
            {
                yield return G.dataloadManager.StartCoroutine(FadeOutForHomeProcess());
            }

            // The current task is released from the scheduler before its data is unloaded.
            if (setting.currentTask != null)
            {
                G.taskScheduler.ReleaseTask(setting.currentTask);
                setting.currentTask.UnloadTaskData();
            }

            TaskBase nextTask = setting.nextTask;
            // The background is loaded before the task data.
            nextTask.LoadBackground();

            // Set only during LoadTaskData, so OnLateUpdate forwards the hook just for that
            // period.
            m_loadingTask = nextTask;
            yield return G.dataloadManager.StartCoroutine(nextTask.LoadTaskData());
            m_loadingTask = null;

            // The task is added only after its data has loaded.
            G.taskScheduler.AddTask(nextTask);

            // For a stage load the screen stays up, and the stage task calls FadeIn when its field
            // is ready.
            if (setting.stageId == 0)
            {
                // OnInitialize runs at the next Update.
                yield return null;
                FadeIn(null);
            }
            // Cleared at the end, so for stage loads IsLoading is false while the loading screen
            // is still shown.
            m_loadRoutine = null;
        }

        private IEnumerator GotoTitleProcess()
        {
            // Standard screen with no tips and no stage progress.
            LoadSetting setting = new LoadSetting(null, null, false);
            yield return G.dataloadManager.StartCoroutine(FadeOutProcess(setting));

            foreach (KeyValuePair<TaskBase, int> pair in G.taskScheduler.GetTasks())
            {
                TaskBase task = pair.Key;
                // Keeps this task, the loading UI task and any task with priority 99 or above. For
                // example, a task at priority 99 survives, while one at 98 is released.
                if (task == this || task.taskType == TaskType.LoadingUITask || pair.Value >= RESIDENT_PRIORITY)
                {
                    continue;
                }
                G.taskScheduler.ReleaseTask(task);
                task.UnloadTaskData();
            }

            // Reset runs after the tasks are released and before TitleTask is added.
            GameMainObject.GetInstance().ResetForGotoTitle();

            // TitleTask fades in when its UI is made.
            G.taskScheduler.AddTask(new TitleTask());
            m_loadRoutine = null;
        }

        private IEnumerator FadeOutProcess(LoadSetting setting)
        {
            // The flag is set even without a component, so a later FadeIn still runs and clears
            // it.
            IsShowLoadingScreen = true;
            m_isHomeLoadingScreen = false;
            if (loadingComponent == null)
            {
                yield break;
            }
            loadingComponent.gameObject.SetActive(true);
            // Tips are set up before Open so the first tip is visible while the screen opens.
            loadingComponent.ShowLoadingItems(setting.isShowTips);
            loadingComponent.ShowAndSetupProgress(setting.isShowProgress, setting.stageId);
            if (setting.isShowTips)
            {
                // SetTips shows the first tip immediately, and Update moves on from there.
                tipsControl.SetTips(setting.tipsState);
            }
            yield return G.dataloadManager.StartCoroutine(loadingComponent.Open());
        }

        private IEnumerator FadeOutForHomeProcess()
        {
            IsShowLoadingScreen = true;
            m_isHomeLoadingScreen = true;
            if (homeLoadingComponent == null)
            {
                yield break;
            }
            homeLoadingComponent.gameObject.SetActive(true);
            yield return G.dataloadManager.StartCoroutine(homeLoadingComponent.Open());
        }

        private IEnumerator FadeInProcess(Action onComplete)
        {
            m_isFadingIn = true;
            if (m_isHomeLoadingScreen)
            {
                if (homeLoadingComponent != null)
                {
                    yield return G.dataloadManager.StartCoroutine(homeLoadingComponent.Close());
                    homeLoadingComponent.gameObject.SetActive(false);
                }
            }
            else if (loadingComponent != null)
            {
                yield return G.dataloadManager.StartCoroutine(loadingComponent.Close());
                loadingComponent.gameObject.SetActive(false);
            }
            // Both flags are cleared only after the closing animation ends.
            IsShowLoadingScreen = false;
            m_isFadingIn = false;

            if (onComplete != null)
            {
                onComplete();
            }
        }
    }

    public static class StageResultExtensions
    {
        /// <summary>ステージ結果から、ロビーへ戻る時の Tips の種類</summary>
        public static Tips.eSTAGESTATE ToTipsStageState(this eSTAGERESULT result)
        {
            // Any result other than WIN or LOSE maps to NONE.
            switch (result)
            {
                case eSTAGERESULT.WIN:
                    return Tips.eSTAGESTATE.WIN;
                case eSTAGERESULT.LOSE:
                    return Tips.eSTAGESTATE.LOSE;
                default:
                    return Tips.eSTAGESTATE.NONE;
            }
        }
    }
}
