/*
 * Runs the character edit screen as a task. LoadTaskData switches the shared character display to
 * the edit layer and creates and sets up the edit controller for the starting class. OnInitialize
 * shows the header and footer and opens the controller, and the back button returns to the
 * equipment task.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LANRIVEX;
using LANRIVEX.Controller;
using LANRIVEX.Tables;

namespace LANRIVEX.Task
{
	public class CharacterEditTask : TaskBase
	{

		private CharacterEditController controller;
		private eCLASS defaultClass;

		public CharacterEditTask(eCLASS defaultClass) : base(TaskType.CharacterEditTask)
		{
			this.defaultClass = defaultClass;
		}

		public override void OnInitialize()
		{
			base.OnInitialize();
			G.taskScheduler.PostMessage(TaskType.Scene, ItemEnhanceMenuTask.MessageID_DispBackSideButton, null);
			HeaderFooterTask.SetTask(new HeaderFooterTask.HeaderFooterSetting(this, true, true, OnClickBackButton));

			// controller is created in LoadTaskData, so that must have run before this.
			controller.Open();
		}
		public override void OnRelease()
		{
			base.OnRelease();
			controller.OnFinalize();
		}
		public override void OnLateUpdate()
		{
			// Guarded because controller exists only after LoadTaskData has created it.
			if (controller != null)
				controller.OnLateUpdate();
		}
			
		public override object HandleMessage (Message message)
		{
			// Every message is ignored.
			return null;
		}
		
		///////////////////////////////////////////
		// データロード.

		/// <summary>
		/// タスクの独自データ読込.
		/// 実装クラス固有の 設定/ローカルデータ/通信 などの
		/// 読込もこのコルーチンの中で行う. 
		/// </summary>
		public override IEnumerator LoadTaskData()
		{
			// 基底クラスのデータ読込.
			yield return G.dataloadManager.StartCoroutine(base.LoadTaskData());

			// ここから独自データの読込を記述.
			G.taskScheduler.SendMessage (TaskType.CommonUI, CommonUITask.MessageID_ChangeCharacter, CommonUITask.eCHARACTER_LAYER.EDIT);

			controller = new CharacterEditController();
			controller.Initialize();
			controller.Setup(defaultClass);

		}

		void OnClickBackButton()
		{
			// Passes the class that is active in the editor, so the equipment screen opens on the
			// class last chosen here; the load skips the fade-out.
			var taskNext = new CharacterEquipTask(controller.ActiveClassCode);
			LoadTask.LoadSetting loadSetting = new LoadTask.LoadSetting (this, taskNext);
			loadSetting.isFadeOut = false;
			LoadTaskManager.Load (loadSetting);
		}
	}
}
