using System.Collections;
using System.Collections.Generic;
using LANRIVEX.Task;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class TaskTests : System.IDisposable
{
    /// <summary>The other tests start without the scheduler and tasks these leave in G.</summary>
    public void Dispose()
    {
        EngineLoop.Reset();
        G.taskScheduler = null;
    }

    static void Frames(int n)
    {
        for (int i = 0; i < n; i++)
            EngineLoop.Step();
    }

    /// <summary>The scene Host builds: the UI root and the object carrying GameMainObject.</summary>
    static void StartGame()
    {
        EngineLoop.Reset();
        new GameObject(UIManager.UI_ROOT_NAME);
        new GameObject("GameMainObject").AddComponent<GameMainObject>();
    }

    /// <summary>Drives the scheduler as GameMainObject does, without the game's start.</summary>
    class SchedulerDriver : MonoBehaviour
    {
        void Update() { G.taskScheduler.Update(); }
        void LateUpdate() { G.taskScheduler.LateUpdate(); }
    }

    /// <summary>A scheduler driven each frame, its StartupTask (which starts the title) released.</summary>
    static void StartScheduler()
    {
        EngineLoop.Reset();
        new GameObject(UIManager.UI_ROOT_NAME);
        new TaskScheduler(false);
        G.taskScheduler.ReleaseTask(G.taskScheduler.GetTask(TaskType.StartupTask));
        new GameObject("Driver").AddComponent<SchedulerDriver>();
    }

    [Fact]
    public void GameMainObject_StartupTaskHandsOverToTitleAndLoadingUI()
    {
        StartGame();

        // Start makes the scheduler, which adds StartupTask; its OnInitialize at the first Update
        // adds the title and the loading UI, and its first LateUpdate releases it.
        Frames(1);
        Assert.True(G.taskScheduler.IsTask(TaskType.TitleTask));
        Assert.True(G.taskScheduler.IsTask(TaskType.LoadingUITask));
        Assert.False(G.taskScheduler.IsTask(TaskType.StartupTask));
    }

    [Fact]
    public void SendMessageReplies_PostMessageArrivesAtTheNextUpdate()
    {
        StartScheduler();
        // The resident task GameMainObject.Start adds; the web layer sends it the cleared missions.
        G.taskScheduler.AddTask(new MissionClearTask(), 99);
        Frames(1);

        // SendMessage hands back what the handler returns: here the task's live list.
        List<ushort> cleared = (List<ushort>)G.taskScheduler.SendMessage(TaskType.MissionClearTask, MissionClearTask.MessageID_GetClearedMissionIds);
        Assert.Empty(cleared);

        G.taskScheduler.PostMessage(TaskType.MissionClearTask, MissionClearTask.MessageID_AddClearedMissionId, (ushort)12);
        Assert.Empty(cleared);
        Frames(1);
        Assert.Equal(new List<ushort> { 12 }, cleared);

        // What the lobby reports as shown is cleared the same way, a frame after it is posted.
        G.taskScheduler.PostMessage(TaskType.MissionClearTask, MissionClearTask.MessageID_ResetClearedMissionIds);
        Assert.Single(cleared);
        Frames(1);
        Assert.Empty(cleared);
    }

    /// <summary>A task that records what the scheduler and the loader call on it.</summary>
    class RecordingTask : TaskBase
    {
        public List<string> Calls = new List<string>();
        public int LoadingFrames;
        public bool IsDataLoaded;

        public RecordingTask(TaskType type) : base(type) { }

        public override void OnAddTask() { Calls.Add("add"); }
        public override void OnInitialize() { Calls.Add("init"); }
        public override void OnRelease() { Calls.Add("release"); }
        public override void OnLoadingLateUpdate() { LoadingFrames++; }

        public override IEnumerator LoadTaskData()
        {
            Calls.Add("load");
            for (int i = 0; i < 3; i++)
                yield return null;
            IsDataLoaded = true;
        }
    }


    [Fact]
    public void LoadTask_ReleasesTheCurrentTaskAndAddsTheNextOnceItsDataIsLoaded()
    {
        StartScheduler();
        RecordingTask current = new RecordingTask(TaskType.GachaTask);
        G.taskScheduler.AddTask(current);
        Frames(1);

        RecordingTask next = new RecordingTask(TaskType.CompanyTask);
        LoadTask.LoadSetting setting = new LoadTask.LoadSetting(current, next);
        setting.isFadeOut = false;
        LoadTaskManager.Load(setting);
        Assert.True(LoadTaskManager.IsLoading());

        Frames(2);
        Assert.Equal(new[] { "add", "init", "release" }, current.Calls);
        Assert.False(G.taskScheduler.IsTask(TaskType.CompanyTask));

        Frames(10);
        Assert.True(next.IsDataLoaded);
        Assert.True(next.LoadingFrames > 0);
        Assert.Equal(new[] { "load", "add", "init" }, next.Calls);
        Assert.Same(next, G.taskScheduler.GetTask(TaskType.CompanyTask));
        Assert.False(G.taskScheduler.IsTask(TaskType.GachaTask));
        Assert.False(LoadTaskManager.IsLoading());
    }
}
