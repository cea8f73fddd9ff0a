/*
 * Plays one scenario (conversation) as a scheduler task. AddScenarioTask first releases any
 * ScenarioTask already running. It then loads a new task's bundles and the data for that one
 * scenario id with the window hidden, adds the task at priority 50, and hands the task back
 * through a callback. Play shows the window and yields once per frame until the controller reports
 * it is done. FadeOutToPlayScenario wraps this between a loading-screen fade-out and fade-in,
 * while DirectPlayScenario runs it without fading. The task stays added after playback until one
 * of the release helpers, or the next AddScenarioTask, releases it through the scheduler.
 */
using System.Collections;
using System.Collections.Generic;
using LANRIVEX.Tables;

namespace LANRIVEX.Task
{
    /// <summary>
    /// ステージのシナリオ (会話) 再生タスク
    /// The static helpers add the task for one scenario, play it, and release it, behind the load
    /// screen where they say so.
    /// </summary>
    public class ScenarioTask : TaskBase
    {
        /// <summary>
        /// In the shown helpers the type is only written into the log line; it does not change what
        /// is loaded or played.
        /// </summary>
        public enum eSCENARIO_TYPE : byte
        {
            STAGE_START,
            STAGE_WIN,
        }

        /// <summary>ScenarioTask を追加する時の優先度</summary>
        public const int SCENARIO_TASK_PRIORITY = 50;

        /// <summary>
        /// Created with the task and holds the scenario data that LoadTaskData loads and
        /// UnloadTaskData frees.
        /// </summary>
        private ScenarioController scenarioController = new ScenarioController(ScenarioController.eMODE.NORMAL);
        private ushort scenarioId;

        public ScenarioTask(ushort scenarioId) : base(TaskType.ScenarioTask)
        {
            this.scenarioId = scenarioId;
        }

        public override List<string> GetRequiredBundles()
        {
            // The list from the base is extended here, and the base LoadTaskData calls this
            // override, so the controller's bundles are loaded and recorded for UnloadTaskData.
            List<string> requiredBundles = base.GetRequiredBundles();
            requiredBundles.AddRange(scenarioController.GetRequiredBundles());
            return requiredBundles;
        }

        public override IEnumerator LoadTaskData()
        {
            // The base runs first so the bundles the controller listed are loaded before its
            // LoadData starts.
            yield return G.dataloadManager.StartCoroutine(base.LoadTaskData());
            yield return G.dataloadManager.StartCoroutine(scenarioController.LoadData(new List<ushort>() { scenarioId }));
            // The window stays hidden after loading; only Play shows it.
            scenarioController.ShowWindow(false);
        }

        public override void UnloadTaskData()
        {
            // Controller data is dropped before the base releases the bundles, the reverse of the
            // load order.
            scenarioController.UnloadTaskData();
            base.UnloadTaskData();
        }

        public override void OnRelease()
        {
            scenarioController.ShowWindow(false);
            // Because release unloads the data here, a task released through the scheduler needs
            // no separate unload call.
            UnloadTaskData();
            base.OnRelease();
        }

        private IEnumerator Play()
        {
            scenarioController.ShowWindow(true);
            scenarioController.Play(scenarioId);
            // Polls once per frame, so the coroutine ends only when the controller reports IsDone.
            while (!scenarioController.IsDone)
            {
                yield return null;
            }
        }

        /// <summary>シナリオのデータを読み込んだ ScenarioTask を追加する (前のものは解放)</summary>
        private static IEnumerator AddScenarioTask(ushort scenarioId, System.Action<ScenarioTask> onAdded)
        {
            // Only one ScenarioTask is kept at a time, since the scheduler's lookup by type
            // returns a single task.
            DirectReleaseScenarioTask();
            ScenarioTask task = new ScenarioTask(scenarioId);
            yield return G.dataloadManager.StartCoroutine(task.LoadTaskData());
            // The task is added only after its data has loaded; the scheduler calls its
            // OnInitialize at the next Update.
            G.taskScheduler.AddTask(task, SCENARIO_TASK_PRIORITY);
            // A coroutine cannot return a value, so the new task is passed back through this
            // callback, which must not be null.
            onAdded(task);
        }

        /// <summary>
        /// ロード画面でフェードアウトしてからシナリオを読み込み、フェードインして再生する。再生し終わるまで待つ
        /// </summary>
        public static IEnumerator FadeOutToPlayScenario(eSCENARIO_TYPE type, ushort scenarioId, ushort stageId, Tips.eSTAGESTATE tipsState, bool isShowProgress)
        {
            TriLogger.Log("ScenarioTask.FadeOutToPlayScenario " + type + " " + scenarioId);
            yield return G.dataloadManager.StartCoroutine(LoadTaskManager.FadeOut(stageId, isShowProgress, tipsState));

            ScenarioTask task = null;
            // The lambda stores the added task in the local variable so that Play can be called on
            // it after the load.
            yield return G.dataloadManager.StartCoroutine(AddScenarioTask(scenarioId, added => task = added));

            bool isFadeIn = false;
            // FadeIn reports completion through the callback, and the loop below waits one frame
            // at a time for that flag.
            LoadTaskManager.FadeIn(() => isFadeIn = true);
            while (!isFadeIn)
            {
                yield return null;
            }
            // Playback starts only after the fade-in has finished, so the scenario is not played
            // under the loading screen.
            yield return G.dataloadManager.StartCoroutine(task.Play());
        }

        /// <summary>
        /// その場でシナリオを読み込んで再生する。再生し終わるまで待つ
        /// </summary>
        public static IEnumerator DirectPlayScenario(eSCENARIO_TYPE type, ushort scenarioId)
        {
            TriLogger.Log("ScenarioTask.DirectPlayScenario " + type + " " + scenarioId);
            ScenarioTask task = null;
            yield return G.dataloadManager.StartCoroutine(AddScenarioTask(scenarioId, added => task = added));
            yield return G.dataloadManager.StartCoroutine(task.Play());
        }

        /// <summary>
        /// ロード画面でフェードアウトして ScenarioTask を解放し、フェードインする
        /// </summary>
        public static IEnumerator FadeOutToReleaseScenarioTask(ushort stageId, Tips.eSTAGESTATE tipsState, bool isShowProgress)
        {
            // With no ScenarioTask present there is no fade at all.
            if (!G.taskScheduler.IsTask(TaskType.ScenarioTask))
            {
                yield break;
            }
            yield return G.dataloadManager.StartCoroutine(LoadTaskManager.FadeOut(stageId, isShowProgress, tipsState));
            DirectReleaseScenarioTask();

            bool isFadeIn = false;
            LoadTaskManager.FadeIn(() => isFadeIn = true);
            while (!isFadeIn)
            {
                yield return null;
            }
        }

        /// <summary>ScenarioTask をすぐに解放する</summary>
        public static void DirectReleaseScenarioTask()
        {
            // Released entries are skipped by GetTask, so a second call finds nothing and releases
            // nothing.
            TaskBase task = G.taskScheduler.GetTask(TaskType.ScenarioTask);
            if (task != null)
            {
                G.taskScheduler.ReleaseTask(task);
            }
        }
    }
}
