/*
 * Gives static access to one LoadTask held by G.taskScheduler. Load, GotoTitle and FadeOut get it
 * through GetLoadTask, which adds a new one at LOAD_TASK_PRIORITY when none is found. IsLoading
 * and FadeIn only look it up, so without a task IsLoading is false and FadeIn runs onComplete at
 * once.
 */
using System;
using System.Collections;
using LANRIVEX.Tables;
using LANRIVEX.Task;

/// <summary>
/// 画面切り替え (LoadTask) の窓口
/// </summary>
public static class LoadTaskManager
{
    /// <summary>LoadTask を追加する時の優先度 (TitleTask と同じ)</summary>
    public const int LOAD_TASK_PRIORITY = 50;

    private static LoadTask GetLoadTask()
    {
        // The as cast also gives null when the task under LoadTask isn't a LoadTask, and that case
        // too leads to a new one being added.
        LoadTask loadTask = G.taskScheduler.GetTask(TaskType.LoadTask) as LoadTask;
        if (loadTask == null)
        {
            loadTask = new LoadTask();
            G.taskScheduler.AddTask(loadTask, LOAD_TASK_PRIORITY);
        }
        return loadTask;
    }

    /// <summary>現在のタスクから次のタスクへ切り替える</summary>
    public static void Load(LoadTask.LoadSetting setting)
    {
        GetLoadTask().Load(setting);
    }

    /// <summary>切り替え中か</summary>
    public static bool IsLoading()
    {
        LoadTask loadTask = G.taskScheduler.GetTask(TaskType.LoadTask) as LoadTask;
        return loadTask != null && loadTask.IsLoading;
    }

    /// <summary>タイトルへ戻る</summary>
    public static void GotoTitle()
    {
        GetLoadTask().GotoTitle();
    }

    /// <summary>
    /// ロード画面でフェードアウトする (閉じるのは FadeIn)
    /// </summary>
    public static IEnumerator FadeOut(ushort stageId, bool isShowProgress, Tips.eSTAGESTATE tipsState)
    {
        return GetLoadTask().FadeOut(stageId, isShowProgress, tipsState);
    }

    /// <summary>ロード画面を閉じる</summary>
    public static void FadeIn(Action onComplete = null)
    {
        // Looks the task up without creating one, so closing never registers a new task.
        LoadTask loadTask = G.taskScheduler.GetTask(TaskType.LoadTask) as LoadTask;
        if (loadTask == null)
        {
            if (onComplete != null)
            {
                onComplete();
            }
            return;
        }
        loadTask.FadeIn(onComplete);
    }
}
