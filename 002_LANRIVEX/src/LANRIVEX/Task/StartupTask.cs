/*
 * Bootstrap task. When initialized it adds TitleTask and LoadingUITask to the scheduler, then
 * releases itself on its first late update. It ignores every message.
 */
namespace LANRIVEX.Task
{
    /// <summary>
    /// スタートアップタスク
    /// </summary>
    public class StartupTask : TaskBase
    {
        public StartupTask() : base(TaskType.StartupTask)
        {
        }

        public override void OnAddTask()
        {

        }

        public override void OnInitialize()
        {
            G.taskScheduler.AddTask(new TitleTask());
            G.taskScheduler.AddTask(new LoadingUITask());
        }

        public override void OnRelease()
        {
            base.OnRelease();
        }

        public override void OnLateUpdate()
        {
            G.taskScheduler.ReleaseTask(this);
        }

        public override System.Object HandleMessage(Message message)
        {
            return null;
        }

    }
}
