using System;
using System.Collections.Generic;
using LANRIVEX.Api;
using LANRIVEX.Tables;
using LANRIVEX.Task;

/// <summary>
/// WebRequestManager のゲーム側：URL のルート、エラー表、エラーダイアログ、タイトルへの遷移、
/// ミッション達成の通知。The last three need the game's tasks; the API layer alone (no
/// G.taskScheduler) skips them.
/// </summary>
public static partial class WebRequestManager
{
	static partial void GetWebApiUrl(ref string url)
	{
		url = G.WebApiUrl;
	}

	static partial void GetErrorConfig(ref Dictionary<ApiErrorConfig.eSCREENID, List<ApiErrorConfig>> holder)
	{
		holder = G.apiErrorConfigHolder;
	}

	static partial void ShowErrorDialog(uint messageId, Action onClose, ref bool shown)
	{
		// The dialog is CommonUITask's (TitleTask adds it with the strings); without it the error
		// goes straight on to the caller.
		if (G.taskScheduler == null || !G.taskScheduler.IsTask(TaskType.CommonUI))
		{
			return;
		}
		G.ShowSystemMessage(LANRIVEX.Tables.String.ConvertString(messageId), onClose);
		shown = true;
	}

	static partial void GotoTitle()
	{
		if (G.taskScheduler != null && !LoadTaskManager.IsLoading())
		{
			LoadTaskManager.GotoTitle();
		}
	}

	static partial void OnNotifications(Notifications notifications)
	{
		if (G.taskScheduler == null)
		{
			return;
		}
		G.taskScheduler.SendMessage(LANRIVEX.Task.TaskType.MissionClearTask, LANRIVEX.Task.MissionClearTask.MessageID_AddClearedMissionIdsForNotification, notifications);
	}
}
