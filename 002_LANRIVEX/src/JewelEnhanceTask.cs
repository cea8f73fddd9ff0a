/*
 * Runs the jewel equip and enhance screen as a scheduled task, with an optional base item that
 * decides where the screen opens. The constructor and OnRelease bracket the task's life by raising
 * and lowering the use count of both icon pools. LoadTaskData refreshes the jewel inventory before
 * anything is shown. OnAddTask sets up the lower menu, header and footer, and routes the header's
 * back button to Back. OnInitialize then builds the JewelTaskController and opens it once its
 * whole initialization chain has finished.
 */
using LANRIVEX;
using LANRIVEX.Api;
using LANRIVEX.Task;
using UnityEngine;
using LANRIVEX.Tables;

public class JewelEnhanceTask : TaskBase
{
	enum eTYPE : byte
	{
		BaseItem = 0, 			// base(土台)アイテム
		EnhanceJewel = 1,		// 宝石
		MultipleSell = 2,		// 複数選択
	};

	JewelTaskController controller;
	ItemInfo defaultItem;

	public JewelEnhanceTask() 
		: this(null)
	{
	}

	/// <summary>
	/// A null baseItem, which the parameterless constructor passes, makes the controller open on
	/// base item selection instead of on the top screen.
	/// </summary>
	public JewelEnhanceTask( ItemInfo baseItem )
		: base (TaskType.JewelEnhancementTask)
	{
		defaultItem = baseItem;
		// Each pool counts its activation requests, so these +1 calls are matched by the two false
		// calls in OnRelease. A pool task that does not exist at this point ignores the call.
		JewelIconPoolTask.ActivateIconPool (true);
		EquipIconPoolTask.ActivateIconPool (true);

		controller = new JewelTaskController();
	}

	/// <summary>
	/// タスク追加時
	/// </summary>
	public override void OnAddTask()
	{
		base.OnAddTask();

		//強化用に必要だっていうから
		G.taskScheduler.SendMessage(TaskType.BaseMenuTask, (ushort)BaseMenuTask.eMessage.UseLowerMenu, null);

		//キャラリストで戻った時用に、下メニュー、ヘッダフッダを切り替えます
		G.taskScheduler.SendMessage(TaskType.BaseMenuTask, (ushort)BaseMenuTask.eMessage.ShowHeader,true);

		//デフォルトで「キャラクター」ボタンを光らせる
		G.taskScheduler.SendMessage(TaskType.BaseMenuTask, (ushort)BaseMenuTask.eMessage.BaseFooterButtonRedraw, null);
		//ヘッダにGenericHeaderを使う奴
		G.taskScheduler.PostMessage(TaskType.Scene, ItemEnhanceMenuTask.MessageID_DispBackSideButton, null);
		HeaderFooterTask.SetTask (new HeaderFooterTask.HeaderFooterSetting ( this, true, true, Back ) );
	}

	public override void OnInitialize()
	{
		base.OnInitialize();

		FeatureGuideTask.CheckAndOpenFeatureGuide (FeatureGuideTask.eGUIDEID.JEWEL_EQUIPMENT_AND_ENHANCE);

		// Open waits for this callback because the controller's sub-screens initialize one after
		// another, and opening before the last one is ready would touch screens that are not yet
		// built.
		controller.Initialize (() => {
			controller.Open (defaultItem);
		});
	}

	/// <summary>
	/// タスク削除時
	/// </summary>
	public override void OnRelease()
	{
		base.OnRelease();

		//データのキャッシュがあればクリアしてね
		//なければ何もしないでいい
		controller.cleanUp();

		EquipIconPoolTask.ActivateIconPool(false);
		JewelIconPoolTask.ActivateIconPool(false);
	}



	/// <summary>
	/// タスクの独自データ読込: 宝石はロビーのチャット接続でしか取られないので、画面の前に取る
	/// </summary>
	public override System.Collections.IEnumerator LoadTaskData()
	{
		yield return G.dataloadManager.StartCoroutine(base.LoadTaskData());

		bool isLoaded = false;
		// The callback sets isLoaded whatever the response holds, and the loop below yields one
		// frame at a time until it does.
		G.JewelInventory.UpdateInventory((jewels, response) => { isLoaded = true; });
		while (!isLoaded)
		{
			yield return null;
		}
	}

	public override void LoadBackground()
	{
		//どこのフォルダに飛ぶか直接指定あるのみ
		G.taskScheduler.SendMessage(TaskType.Background, (ushort)BackgroundTask.eMessage.GuiTypeChange, (int)BackgroundTask.eGuiType.Adv);
	}

	//戻る
	void Back()
	{
		// This runs whatever back action the controller set during its most recent screen change.
		controller.Back();
	}
}
