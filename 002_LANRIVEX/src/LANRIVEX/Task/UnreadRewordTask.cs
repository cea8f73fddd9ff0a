/*
 * Wraps a BattleResultController for a stage result that was not shown. OnAddTask flags the three
 * inventories for refresh and builds the controller, OnLateUpdate drives it until done and then
 * requests the quest task load once, and OnRelease cleans it up.
 */
using LANRIVEX.Controller;
using LANRIVEX.Tables;

namespace LANRIVEX.Task
{
	/// <summary>
	/// 結果画面を見ずに終わったステージの報酬を見せ、ロビーへ戻るタスク。
	/// 報酬はサーバーで付与済みなので、インベントリは次に開くときに取り直させる。
	/// </summary>
	public class UnreadRewordTask : TaskBase
	{
		public class EntryArgs
		{
			public EntryArgs(ResultData result, ushort masterStageId, bool isWin)
			{
				Result = result;
				MasterStageId = masterStageId;
				IsWin = isWin;
			}

			public ResultData Result { get; private set; }
			public ushort MasterStageId { get; private set; }
			public bool IsWin { get; private set; }
		}

		EntryArgs args;
		BattleResultController resultControl;
		bool isGoingToLobby;

		public UnreadRewordTask(EntryArgs args)
			: base(TaskType.UnreadRewordTask)
		{
			this.args = args;
		}

		public override void OnAddTask()
		{
			base.OnAddTask();
			G.ItemInventory.IsUpdate = true;
			G.StackedItemInventory.IsUpdate = true;
			G.JewelInventory.IsUpdate = true;
			resultControl = new BattleResultController(args.Result, StageData.Get(args.MasterStageId), args.IsWin);
		}

		public override void OnLateUpdate()
		{
			base.OnLateUpdate();
			if (resultControl == null || isGoingToLobby)
			{
				return;
			}
			resultControl.OnLateUpdate();
			if (resultControl.IsDone)
			{
				// Set before requesting the load, so the controller is not updated again and the
				// load is not requested twice.
				isGoingToLobby = true;
				LoadTaskManager.Load(new LoadTask.LoadSetting(this, G.taskScheduler.GetQuestTask(new QuestTask.EntryArgs())));
			}
		}

		public override void OnRelease()
		{
			// Still null when the task is released before OnAddTask ran.
			if (resultControl != null)
			{
				resultControl.Cleanup();
			}
			base.OnRelease();
		}
	}
}
