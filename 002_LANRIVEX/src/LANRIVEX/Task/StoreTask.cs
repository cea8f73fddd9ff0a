/*
 * Startup store task built on StoreControlTask. On being added it also adds a StoreControlTask if
 * none exists, and on release it releases that task too. It intercepts the special store message:
 * it refreshes the lineup first, then opens a tab-less store. Every other message falls through to
 * the inherited handling.
 */
namespace LANRIVEX.Task
{
	/// <summary>
	/// 起動時に置かれるストアの常駐タスク。魔石不足などのダイアログから単独のストア(タブ無し)を開く。
	/// ロビーのストア操作を受ける StoreControlTask も一緒に置く。
	/// </summary>
	public class StoreTask : StoreControlTask
	{
		/// <summary>The gacha screen sends the number (10004); StoreTask takes it before StoreControlTask's OpenRevenge.</summary>
		public const ushort MessageID_OpenSpecialStore = 10004;

		public StoreTask()
			: base(TaskType.StoreTask)
		{
		}

		public override void OnAddTask()
		{
			base.OnAddTask();
			// Prevents a second StoreControlTask, since type lookups would find only one of them.
			if (!G.taskScheduler.IsTask(TaskType.StoreControlTask))
			{
				G.taskScheduler.AddTask(new StoreControlTask(), 99);
			}
		}

		public override void OnRelease()
		{
			TaskBase controlTask = G.taskScheduler.GetTask(TaskType.StoreControlTask);
			if (controlTask != null)
			{
				G.taskScheduler.ReleaseTask(controlTask);
			}
			base.OnRelease();
		}

		/// <summary>
		/// 単独のストアはラインナップを取り直してから開く。
		/// </summary>
		public override object HandleMessage(Message message)
		{
			if (message.ID == MessageID_OpenSpecialStore)
			{
				// The param must be a CommonSpecialStoreData; any other object makes this cast
				// throw.
				CommonSpecialStoreData data = (CommonSpecialStoreData)message.param;
				// The UI is made and opened only after the lineup refresh has finished, so the
				// store shows fresh items.
				UpdateLineup(() =>
				{
					MakeUI();
					controller.OpenSpecialStore(data.Type, data.OnClose);
				});
				return null;
			}
			return base.HandleMessage(message);
		}
	}
}
