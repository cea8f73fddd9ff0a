using System;
using System.Collections.Generic;
using System.Linq;
using LANRIVEX.Api;
using Message = LANRIVEX.Api.Message;
using LANRIVEX.Task;
using LANRIVEX.Tables;
using System.Text;

/// <summary>
/// Drives the gift inbox: fetches messages, reports whether the medal box and the unread alert
/// should show, and sends claim requests one batch at a time.
/// </summary>
public class ServiceMessageController
{
	/// <summary>
	/// Wraps one inventory-messages request; the constructor sends it at once and exactly one of
	/// the two callbacks fires.
	/// </summary>
	class ServiceMessageTransition
	{
		Action<List<Message>> onComplete;
		Action onError;

		public ServiceMessageTransition(ApiErrorConfig.eSCREENID screenId, Action<List<Message>> complete, Action error)
		{
			this.onComplete = complete;
			this.onError = error;

			var api = new ApiInventoryMessages();
			api.Initialize(screenId, OnInventoryMessagesComplete, OnInventoryMessagesError);

			WebRequestManager.WebRequest(api);
		}

		void OnInventoryMessagesComplete(ApiBase data)
		{
			var castData = (ApiInventoryMessages)data;
			onComplete.Invoke(castData.ApiResponse.Value.Messages);
		}

		void OnInventoryMessagesError(ApiBase api, ApiErrorConfig.eACTION reaction)
		{
			onError.Invoke();
		}
	}

	/// <summary>
	/// Wraps one claim request for a batch of message ids and applies granted items locally before
	/// reporting back.
	/// </summary>
	class RequestMessageReceive
	{
		Action<List<MessageReceive>> onComplete;
		Action onError;

		public RequestMessageReceive(List<ulong> targetItemIds, Action<List<MessageReceive>> complete, Action error)
		{
			this.onComplete = complete;
			this.onError = error;

			var request = new MessageReceiveRequest();
			request.MessageIds = targetItemIds;
			var apiMessageReceive = new ApiMessageReceive(request);
			apiMessageReceive.Initialize(ApiErrorConfig.eSCREENID.OPTION_MESSAGE, OnApiMessageReceiveComplete, OnApiMessageReceiveError);

			WebRequestManager.WebRequest(apiMessageReceive);
		}

		void OnApiMessageReceiveComplete(ApiBase api)
		{
			var castApi = (ApiMessageReceive)api;
			// Results are converted before local items are added, so the dialog sees every result,
			// including the failed ones.
			var receiveMessages = castApi.ApiResponse.Value.Messages.Select(message => new MessageReceive(message)).ToList();
			foreach (MessageReceivedResult item in castApi.ApiResponse.Value.Messages)
			{
				// Only results with no error text are added locally; failed results are reported
				// to the dialog but grant nothing.
				if (string.IsNullOrEmpty(item.Error))
				{
					G.UserInfo.AddItem(item.AbstractItem);
				}
			}
			onComplete.Invoke(receiveMessages);
		}

		void OnApiMessageReceiveError(ApiBase api, ApiErrorConfig.eACTION reaction)
		{
			onError.Invoke();
		}
	}

	const string pnlMessagePath = "UI/Common/Component/Pre_Pnl_Menu_message";
	const string lastOpenDateRecordKeyword = "ServiceMessageDate";

	UIManager uiManager;
	ServiceMessageComponent messageComponent;
	ServiceMessageTransition transition;
	RequestMessageReceive receiveRequest;
	List<Message> serviceMessages;

	// @event [引数]メダルBOX表示有無
	public Action<bool, bool> OnMessageReceiveComplete;
	/// <summary>
	/// Set by Open so that the next completed fetch shows the panel; a fetch from any other path
	/// only refreshes it.
	/// </summary>
	bool reserveOpen;

	public ServiceMessageController() {}

	public void MakeUI()
	{
		uiManager = new UIManager();
		var pnlMessage = uiManager.addPanel(pnlMessagePath);
		messageComponent = uiManager.getTransform(pnlMessage).gameObject.AddComponent<ServiceMessageComponent>();
		messageComponent.OnRequestReceiveMessages = RequestReceiveMessages;
	}	

	public void Open()
	{
		// The flag must be set before the fetch starts, or the completion handler would refresh
		// without opening.
		reserveOpen = true;
		UpdateInventoryMessages();
		// メニューを非表示(背面UIをスキップする)
		G.taskScheduler.SendMessage(LANRIVEX.Task.TaskType.BASE_2D, (ushort)ReservedUITask.eRESERVED_TASK.USER_TOP, false);
	}

	void OnClose()
	{
		messageComponent.Close();
		// メニューを表示
		G.taskScheduler.SendMessage(LANRIVEX.Task.TaskType.BASE_2D, (ushort)ReservedUITask.eRESERVED_TASK.USER_TOP, true);
	}

	public void OnRelease()
	{
		uiManager.cleanUp();
		OnMessageReceiveComplete = null;
	}

	/// <summary>
	/// A claim is in flight while receiveRequest is set; it is cleared on both success and error,
	/// so a failed claim does not block later ones.
	/// </summary>
	bool IsReceiveLocked
	{
		get { return (receiveRequest != null); }
	}

	public void UpdateInventoryMessages()
	{
		// While a fetch is in flight, further calls are dropped rather than queued.
		if (transition != null) return;

		transition = new ServiceMessageTransition(ApiErrorConfig.eSCREENID.OPTION_MESSAGE, CompleteInventoryMessages, ErrorInventoryMessages);
	}

	void CompleteInventoryMessages(List<Message> items)
	{
		serviceMessages = items;
		// Cleared before listeners and the panel are notified, so a handler that calls
		// UpdateInventoryMessages can start a new fetch.
		transition = null;
		if (OnMessageReceiveComplete != null)
		{
			OnMessageReceiveComplete.Invoke(serviceMessages.Count != 0, IsActiveAlert());
		}
		if (reserveOpen)
		{
			messageComponent.Setup(serviceMessages);
			messageComponent.OnClose = OnClose;
			messageComponent.Open();
			// The open time is saved as a Unix time string; IsActiveAlert compares message
			// creation times against it.
			TerminalStorageParamator.Save(lastOpenDateRecordKeyword, DateTimeExtensions.DateTimeToUnixTime(G.gameDateTime.Now).ToString());
			reserveOpen = false;
		}
		else if (messageComponent.IsOpend)
		{
			messageComponent.Setup(serviceMessages);
		}
	}

	void ErrorInventoryMessages()
	{
		transition = null;
		// Clearing reserveOpen keeps a failed fetch from making a later background refresh open
		// the panel.
		reserveOpen = false;
	}

	void RequestReceiveMessages(List<MessageItem> targetMessages)
	{
		if (IsReceiveLocked) return;

		// The capacity check runs only for a single-message claim; batch claims go straight to the
		// server, and it reports any overflow per message.
		if (targetMessages.Count == 1)
		{
			var messageItem = targetMessages[0];
			if (IsLimitedError(messageItem))
			{
				var color = ColorX.RGBToHex(G.ArtParams.OtherColor.FirstOrDefault(item => item.name == "DIALOG_WARNING").color);
				var msg = "[" + color + "]" + G.stringsParamHolder.Param<string>((uint)StringsParam.eDATA.ALL_ALREADY_GOT_BELONGINGS);
				// Closing this dialog refetches the list even though no request was sent.
				CommonUITask.ShowOkDialog(string.Empty, msg, CloseMessageReceiveDialog);
				return;
			}
		}

		List<ulong> targetMessageIds = new List<ulong>();
		targetMessages.ForEach(item => targetMessageIds.Add(item.Id));
		receiveRequest = new RequestMessageReceive(targetMessageIds, CompleteReceivedMessage, ErrorReceivedMessage);
	}

	/// <summary>
	/// Returns true when claiming would overflow the target inventory. Stacked items are checked
	/// only when their table row sets message_check; any other type returns false.
	/// </summary>
	bool IsLimitedError(MessageItem messageItem)
	{
		if (messageItem.ItemType == Message.MessageItemType.Item)
		{
			return G.ItemInventory.IsItemOverflow(messageItem.Quantity);
		}
		else if (messageItem.ItemType == Message.MessageItemType.Jewel)
		{
			return G.JewelInventory.IsItemOverflow(messageItem.Quantity);
		}
		else if (messageItem.ItemType == Message.MessageItemType.StackedItem)
		{
			EtcItemData data = EtcItemData.Get(messageItem.MasterId);
			if (data.message_check)
			{
				return G.StackedItemInventory.IsItemOverflow(messageItem.MasterId, (uint)messageItem.Quantity);
			}
		}

		return false;
	}

	void CompleteReceivedMessage(List<MessageReceive> obj)
	{
		OpenMessageReceiveDialog(obj);
		receiveRequest = null;
	}

	void ErrorReceivedMessage()
	{
		receiveRequest = null;
	}

	Message GetMessage(uint id)
	{
		// Compares on the low 32 bits of the message id, because the result id passed in is a
		// uint.
		return serviceMessages.Find(item => (uint)item.Id == id);
	}

	bool IsActiveAlert()
	{
		// With no saved value the default "0" applies, so any message with a creation time above 0
		// turns the alert on.
		uint lastOpenDateTime = uint.Parse(TerminalStorageParamator.Load(lastOpenDateRecordKeyword, "0"));
		for (int i = 0; i < serviceMessages.Count; i++)
		{
			Message message = serviceMessages[i];
			if (message.CreatedAt > lastOpenDateTime)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Builds the result dialog. Known error codes only set a flag, so each warning appears at most
	/// once however many messages hit it.
	/// </summary>
	void OpenMessageReceiveDialog(List<MessageReceive> receivedMessages)
	{
		List<MessageItem> receivedMessagesForResult = new List<MessageItem>();
		bool hasExpiredItem = false;
		bool hasRejectedByTargetBoxIsFullItem = false;

		foreach (MessageReceive result in receivedMessages)
		{
			if (result.Error == "limited")
			{
				if (!hasRejectedByTargetBoxIsFullItem) hasRejectedByTargetBoxIsFullItem = true;
			}
			else if (result.Error == "expired")
			{
				if (!hasExpiredItem) hasExpiredItem = true;
			}
			else
			{
				Message referencedMessage = GetMessage(result.Id);
				// A result whose id is not in the current list is left out of the success lines.
				if (referencedMessage != null)
				{
					receivedMessagesForResult.Add(new MessageItem(referencedMessage));
				}
			}
		}

		CommonUITask.ShowOkDialog(string.Empty, MakeReceiveMessage(receivedMessagesForResult, hasExpiredItem, hasRejectedByTargetBoxIsFullItem), CloseMessageReceiveDialog);
	}

	static string MakeReceiveMessage(List<MessageItem> receivedMessagesForResult, bool hasExpiredItem, bool hasRejectedByTargetBoxIsFullItem)
	{
		StringBuilder sb = new StringBuilder();

		if (receivedMessagesForResult.Count > 0)
		{
			sb.AppendLine(G.stringsParamHolder.Param<string>((uint)StringsParam.eDATA.SUCCESS_GET_BELONGINGS));
		}

		// The blank line is always added, even when no item was received.
		sb.Append("\n");
		foreach (MessageItem receivedMessage in receivedMessagesForResult)
		{
			sb.Append(receivedMessage.ItemName); sb.Append(G.stringsParamHolder.Param<string>((uint)StringsParam.eDATA._NUMBER)); sb.Append(receivedMessage.Quantity);
			sb.Append("\n");
		}

		var warningColor = "[" + ColorX.RGBToHex(G.ArtParams.OtherColor.FirstOrDefault(item => item.name == "DIALOG_WARNING").color) + "]";
		if (hasRejectedByTargetBoxIsFullItem)
		{
			sb.Append("\n");
			// The full-inventory warning wording depends on whether anything else was received in
			// the same claim.
			if (receivedMessagesForResult.Count > 0)
			{
				sb.AppendLine(warningColor + G.stringsParamHolder.Param<string>((uint)StringsParam.eDATA.ALREADY_LIMIT_ALERT_GET_OTHER_BELONGINGS));
			}
			else
			{
				sb.AppendLine(warningColor + G.stringsParamHolder.Param<string>((uint)StringsParam.eDATA.ALL_ALREADY_GOT_BELONGINGS));
			}
		}

		if (hasExpiredItem)
		{
			sb.Append("\n");
			sb.AppendLine(warningColor + G.stringsParamHolder.Param<string>((uint)StringsParam.eDATA.PERIOD_OUT_ALERT_GET_OTHER_BELONGINGS));
		}

		return sb.ToString();
	}

	/// <summary>
	/// Refetching after the dialog closes brings the list back in step with the server once claims
	/// are done.
	/// </summary>
	void CloseMessageReceiveDialog()
	{
		UpdateInventoryMessages();
	}

}
