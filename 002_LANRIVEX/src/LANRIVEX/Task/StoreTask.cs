namespace LANRIVEX.Task
{
	/// <summary>
	/// 起動時に置かれるストアの常駐タスク。ロビーのストア操作(StoreControlTask)に加えて、
	/// 魔石不足などのダイアログから単独のストア(タブ無し)を開く。
	/// </summary>
	public class StoreTask : StoreControlTask
	{
		public const ushort MessageID_OpenSpecialStore = 10010;

		public StoreTask()
			: base(TaskType.StoreTask)
		{
		}

		/// <summary>
		/// 単独のストアはラインナップを取り直してから開く。
		/// </summary>
		public override object HandleMessage(Message message)
		{
			if (message.ID == MessageID_OpenSpecialStore)
			{
				CommonSpecialStoreData data = (CommonSpecialStoreData)message.param;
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
