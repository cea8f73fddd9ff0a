/*
 * Runs as a task that shows a finished arena result through ArenaBattleResultController and then
 * loads the quest task with the arena link. OnAddTask creates the controller, OnLateUpdate drives
 * it each frame until it reports done, and OnRelease cleans it up.
 */
using LANRIVEX.Tables;

namespace LANRIVEX.Task
{
	/// <summary>
	/// 結果画面を見ずに終わったアリーナの結果と報酬を見せ、アリーナ画面(ロビー)へ戻るタスク。
	/// 報酬はサーバーで付与済みなので、インベントリは次に開くときに取り直させる。
	/// </summary>
	public class ArenaUnreadRewordTask : TaskBase
	{
		public class EntryArgs
		{
			public EntryArgs(ArenaResultData data)
			{
				Data = data;
			}

			public ArenaResultData Data { get; private set; }
		}

		EntryArgs args;
		ArenaBattleResultController resultControl;
		bool isGoingToLobby;

		public ArenaUnreadRewordTask(EntryArgs args)
			: base(TaskType.ArenaUnreadRewordTask)
		{
			this.args = args;
		}

		public override void OnAddTask()
		{
			base.OnAddTask();
			G.ItemInventory.IsUpdate = true;
			G.StackedItemInventory.IsUpdate = true;
			G.JewelInventory.IsUpdate = true;
			resultControl = new ArenaBattleResultController(new UIArenaBattleResultData(args.Data));
		}

		public override void OnLateUpdate()
		{
			base.OnLateUpdate();
			// The flag stops controller updates once the load has been requested, so the quest
			// task is requested only once.
			if (resultControl == null || isGoingToLobby)
			{
				return;
			}
			resultControl.OnLateUpdate();
			if (resultControl.IsDone)
			{
				isGoingToLobby = true;
				LoadTaskManager.Load(new LoadTask.LoadSetting(this, new QuestTask(new QuestTask.EntryArgs(Mission.eLINK.FROM_ARENA))));
			}
		}

		public override void OnRelease()
		{
			if (resultControl != null)
			{
				// The controller is null here only if OnAddTask never ran.
				resultControl.Cleanup();
			}
			base.OnRelease();
		}
	}
}
