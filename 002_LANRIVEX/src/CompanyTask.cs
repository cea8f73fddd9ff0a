/*
 * Runs the company screen as a scheduler task. On add it builds the view and sets up the header
 * and footer. On initialize it hooks the back key and opens the top panel, and on release it
 * disposes that hook and tears down the view. Other tasks ask it by message to show a friend's
 * profile, which starts a profile request and then opens a dialog.
 */
using UnityEngine;
using LANRIVEX.Task;
using Message = LANRIVEX.Task.Message;
using LANRIVEX.Api;
using UniRx;

public class CompanyTask : LANRIVEX.Task.TaskBase
{
	//タスク外からのメッセージ定義
	public const ushort MessageId_OpenFriendProfileUI = 10000;

	//DisposableなObject
	private BackKeyEventCallback BackEvent;

	//Viewのインスタンス 
	private CompanyTaskView taskView = new CompanyTaskView();
	private CompanyApi companyApi = new CompanyApi();
	private bool isRequestedtherProfile = false;

	public CompanyTask()
		: base(LANRIVEX.Task.TaskType.CompanyTask)
	{ }


	public override void OnAddTask()
	{
		base.OnAddTask();
		taskView.InitializeUI();
		HeaderFooterTask.SetTask(new HeaderFooterTask.HeaderFooterSetting(this, true, true, () =>
		{
			// The callback passed in the header settings moves to the quest task.
			G.taskScheduler.GotoQuestTask(this, null);
		}));
		//下部の選択部分を塗るタブを、
		G.taskScheduler.PostMessage(TaskType.HeaderFooterTask, HeaderFooterTask.MessageID_LockFooterButton, HeaderFooterTask.FooterButtonType.FellowTop);
		G.taskScheduler.PostMessage(TaskType.HeaderFooterTask, HeaderFooterTask.MessageID_SetEnableReturnButton, false);
	}

	public override void OnInitialize()
	{
		base.OnInitialize();
		this.BackEvent = new BackKeyEventCallback(OnReceivedBackEvent);

		this.taskView.OpenUI();
	}

	public override void OnRelease()
	{
		base.OnRelease();

		if (this.BackEvent != null)
		{
			this.BackEvent.Dispose();
			// Setting the field to null lets a second release skip the dispose.
			this.BackEvent = null;
		}

		this.taskView.OnRelease();
	}

	//他のタスクから送られてくるメッセージ対応窓口
	public override object HandleMessage(Message message)
	{
		switch (message.ID)
		{ 
			//他のタスクからcompanyの友達一覧が更新されたタイミングで送られてくる
			case MessageId_OpenFriendProfileUI:
				// Ignores the request while one is pending. The flag is cleared when the request
				// succeeds or fails.
				if (isRequestedtherProfile == true)
					break;
				
				isRequestedtherProfile = true;

				// message.param must be a Friend; any other type throws InvalidCastException here.
				var friend = (Friend)message.param;

				//API叩いて、取ってきたデータをUIのOpen判定に送る
				this.companyApi.GetUserProfile(friend,
						profile =>
						{
							isRequestedtherProfile = false;
							this.taskView.OpenOtherProfile(profile);
						},
						() => isRequestedtherProfile = false);
				break;
		}
		return null;
	}

	private bool OnReceivedBackEvent()
	{
		//アプリの終了ダイアログを表示します。
		CommonUITask.ShowGameEscapeDialog();

		//戻るキーを実行しない場合はfalseを返します。
		return true;
	}
}
