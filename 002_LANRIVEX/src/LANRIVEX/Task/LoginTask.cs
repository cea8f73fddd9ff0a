/*
 * Runs the startup that follows login. It adds a startup bundle task, and once that task is
 * initialized it starts the bundle download and the tips display. When the download finishes it
 * picks the next screen from the entry arguments. With no arguments, or with all four pending
 * items empty, it goes to the quest screen. A boss or arena rejoin first chains area info, stage
 * list and mission list requests and then loads the rejoined stage. Otherwise it loads an unread
 * battle or arena reward screen. Releasing this task also releases the startup bundle task.
 */
namespace LANRIVEX.Task
{
	using LANRIVEX.Tables;
	using Enum = System.Enum;
	using Object = UnityEngine.Object;

	public class LoginTask : TaskBase
	{
		/// <summary>
		/// Carries what login found pending. The constructor defaults to stage id 0, a loss, and no
		/// rejoin info.
		/// </summary>
		public class EntryArgs
		{
			public EntryArgs(ResultData unreadReward, ArenaResultData unreadArenaReward, ushort master_stage_id = 0, bool win = false, Api.BattleStartBoss rejoin = null, Api.QueueInfo arena = null)
			{
				UnreadReward = unreadReward;
				ArenaUnreadReward = unreadArenaReward;
				MasterStageId = master_stage_id;
				IsWin = win;
				RejoinInfo = rejoin;
				ArenaRejoinInfo = arena;
			}

			public ResultData UnreadReward { get; private set; }
			public ArenaResultData ArenaUnreadReward { get; private set; }
			public ushort MasterStageId { get; private set; }
			public bool IsWin { get; private set; }
			public Api.BattleStartBoss RejoinInfo { get; private set; }
			public Api.QueueInfo ArenaRejoinInfo { get; private set; }
		}

		public LoginTask() : base(TaskType.LoginTask)
		{
		}

		public LoginTask(EntryArgs args) : base(TaskType.LoginTask)
		{
			this.args = args;
		}

		private StartupBundleTask startupBundleTask;
		private EntryArgs args;

		public override void OnAddTask()
		{
			TriLogger.Log("======= LoginTask OnAddTask()");

			AddStartupBundleTask();
		}

		private void AddStartupBundleTask()
		{
			// The two callbacks passed here drive the rest of this task: one runs on
			// initialization, the other on download completion.
			StartupBundleTask.Setting setting = new StartupBundleTask.Setting(OnStartupBundleInitialized, OnStartupBundleDownloadComplete);
			startupBundleTask = new StartupBundleTask(setting);

			G.taskScheduler.AddTask(startupBundleTask, 50);
		}

		private void OnStartupBundleInitialized()
		{
			LoadTaskManager.FadeIn();

			G.taskScheduler.PostMessage(TaskType.StartupBundleTask, StartupBundleTask.MessageID_StartDownload);
			G.taskScheduler.PostMessage(TaskType.StartupBundleTask, StartupBundleTask.MessageID_ShowTips);
		}

		/// <summary>
		/// Last step of the rejoin chain, reached only when RejoinInfo or ArenaRejoinInfo is set.
		/// An arena rejoin is taken before a boss rejoin when both are set, and the new stage task
		/// is stored in G.g_stageTask before loading.
		/// </summary>
		private void ApiMissionListComplete()
		{
			if (args.ArenaRejoinInfo != null)
			{
				G.g_stageTask = new ArenaTask(
					(ushort)args.ArenaRejoinInfo.MasterArenaId,
					false,
					new StageChangeArgs(args.ArenaRejoinInfo, true)
					);

				// For arenas the master arena id also serves as the stage id given to the load.
				ushort stageId = (ushort)args.ArenaRejoinInfo.MasterArenaId;
				LoadTaskManager.Load(new LoadTask.LoadSetting(this, G.g_stageTask, stageId, Tables.Tips.eSTAGESTATE.DOWNLOAD_DIR));
			}
			else
			{
				// The boss stage is found through the rejoin's master stage id. Its boss_stage_id
				// both builds the task and is passed as the load's stage id.
				StageData stageData = StageData.Get((ushort)args.RejoinInfo.MasterStageId);

				G.g_stageTask = new BossTask(
					stageData.boss_stage_id,
					false,
					new StageChangeArgs(args.RejoinInfo, true)
					);

				LoadTaskManager.Load(new LoadTask.LoadSetting(this, G.g_stageTask, stageData.boss_stage_id, Tables.Tips.eSTAGESTATE.DOWNLOAD_DIR));
			}
		}

		private void ApiStageListComplete()
		{
			new RequestNormMissionList(ApiErrorConfig.eSCREENID.UNSUPPORTED, ApiMissionListComplete);
		}

		private void ApiAreaInfoComplete()
		{
			new RequestStageList(ApiErrorConfig.eSCREENID.UNSUPPORTED, ApiStageListComplete);
		}

		private void OnStartupBundleDownloadComplete()
		{
			// Branch order matters: rejoin is checked before unread rewards. A login with both
			// goes to the rejoin, and this task does not show the rewards.
			if (args == null || (args.RejoinInfo == null && args.UnreadReward == null && args.ArenaRejoinInfo == null && args.ArenaUnreadReward == null))
			{
				G.taskScheduler.GotoQuestTask(this, new QuestTask.EntryArgs());
			}
			else if (args.RejoinInfo != null || args.ArenaRejoinInfo != null)
			{
				G.BlockListModel.UpdateBlockingUsers();
				// Each request's completion callback sends the next request (area info, then stage
				// list, then mission list), ending in ApiMissionListComplete.
				new RequestAreaInfo(ApiErrorConfig.eSCREENID.UNSUPPORTED, ApiAreaInfoComplete);
			}
			else if (args.UnreadReward != null)
			{
				// Passes the stage id and win flag stored in the entry arguments on to the reward
				// screen.
				LoadTaskManager.Load(new LoadTask.LoadSetting(this, new UnreadRewordTask(new UnreadRewordTask.EntryArgs(args.UnreadReward, args.MasterStageId, args.IsWin))));
			}
			else if (args.ArenaUnreadReward != null)
			{
				LoadTaskManager.Load(new LoadTask.LoadSetting(this, new ArenaUnreadRewordTask(new ArenaUnreadRewordTask.EntryArgs(args.ArenaUnreadReward))));
			}
		}

		public override void OnRelease()
		{
			// Releases the bundle task created in OnAddTask before the base release runs.
			G.taskScheduler.ReleaseTask(startupBundleTask);

			base.OnRelease();
		}

		public override void OnLateUpdate()
		{
		}

		public override object HandleMessage(Message message)
		{
			return null;
		}
	}
}
