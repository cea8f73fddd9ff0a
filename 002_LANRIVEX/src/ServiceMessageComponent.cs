/*
 * Runs a paged message box. Setup takes the message list, and ShowMessagesOnCurrentPage rebuilds
 * the grid with up to ten rows for currentPage, enabling or disabling the paging buttons and
 * updating the page and count labels. The four navigation buttons move currentPage and then
 * redraw. Receiving is passed outward: accept-all and each row's accept button call
 * OnRequestReceiveMessages with MessageItem objects, and Setup can be called again with the new
 * list while keeping the current page. Open and Close play the tween registered for each
 * eAnimationType and switch the modal background collider.
 */
#region

using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

#endregion

/// <summary>
/// 팝업 창과 버튼들을 관리한다.
/// </summary>

public class ServiceMessageComponent : GameObjectListComponentBase
{
	private const int messagesPerpage = 10;
	/// <summary>
	/// Number of pages one skip button moves; the result is clamped to the first or last page.
	/// </summary>
	private const int intervalForFastSkipping = 10;
	private UIScrollView messageListScrollView;
	private UIButton acceptAllBtn;
	private UISprite acceptAllBtnDisable;
	private UIGrid uiGrid;
	private UIButton forwardBtn;
	private UIButton skipForwardBtn;
	private UIButton backBtn;
	private UIButton skipBackBtn;
	private UILabel currentPageNumber;
	private UILabel totalPageNumber;
	private UILabel currentMessageNumber;
	private UILabel maxMessageNumber;
	private BoxCollider modalBgCollision;
	public List<LANRIVEX.Api.Message> m_messages = new List<LANRIVEX.Api.Message>();

	private int currentPage = 0;
	private int lastPage = 0;
	GameObject _optionMessagePrefab;
	/// <summary>
	/// Holds the MessageItem objects built for the rows now shown. Accept-all sends exactly this
	/// list, so it covers only the current page.
	/// </summary>
	List<MessageItem> messagesOnCurrentpage = new List<MessageItem>();
	/// <summary>
	/// Invoked with no null check, so it must be assigned before any accept button is clicked.
	/// </summary>
	public System.Action<List<MessageItem>> OnRequestReceiveMessages;
	/// <summary>
	/// The close button invokes this directly, so it must be set before that button is used. Its
	/// setter is public, but only this class can read it.
	/// </summary>
	public System.Action OnClose { private get; set; }
	private Dictionary<eAnimationType, Art_UIPlayTweens> m_animations = new Dictionary<eAnimationType, Art_UIPlayTweens>();

	private GameObject OptionMessagePrefab
	{
		get
		{
			if (_optionMessagePrefab == null)
				_optionMessagePrefab = Resources.Load("UI/Common/Component/pre_Grp_messageBanner") as GameObject;

			return _optionMessagePrefab;
		}
	}

	public bool IsOpend { get; private set; }

	public enum eAnimationType
	{
		Open,
		Close,
	}

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);

		switch (obj.name)
		{
			case "Btn_acceptAll":
				acceptAllBtn = obj.obj.GetComponent<UIButton>();
				EventDelegate.Add(acceptAllBtn.onClick, OnAcceptAllButton);
				break;

			case "Btn_fore":
				forwardBtn = obj.obj.GetComponent<UIButton>();
				EventDelegate.Add(forwardBtn.onClick, OnForwardButton);
				break;

			case "Btn_foreSkip":
				skipForwardBtn = obj.obj.GetComponent<UIButton>();
				EventDelegate.Add(skipForwardBtn.onClick, OnForwardSkipButton);
				break;

			case "Btn_back":
				backBtn = obj.obj.GetComponent<UIButton>();
				EventDelegate.Add(backBtn.onClick, OnBackButton);
				break;

			case "Btn_backSkip":
				skipBackBtn = obj.obj.GetComponent<UIButton>();
				EventDelegate.Add(skipBackBtn.onClick, OnBackSkipButton);
				break;

			// The close button only calls OnClose; closing is left to that handler, which can call
			// Close.
			case "button0":
				var closeButton = obj.obj.GetComponent<UIButton>();
				EventDelegate.Add(closeButton.onClick, onClickCloseButton);
				closeButton.gameObject.AddComponent<UIBackKeyEventComponent>();
				break;

			case "Lbl_now":
				currentPageNumber = obj.obj.GetComponent<UILabel>();
				break;

			case "Lbl_all":
				totalPageNumber = obj.obj.GetComponent<UILabel>();
				break;

			// Both this entry and "grid" assign uiGrid. If both exist, the one handled last is
			// kept.
			case "scroll_view":
				messageListScrollView = obj.obj.GetComponent<UIScrollView>();
				uiGrid = obj.obj.GetComponent<UIGrid>();
				break;

			case "scroll_bar":
				break;

			case "Lbl_warning":
				var nonReceivableMessage = obj.obj.GetComponent<UILabel>();
				nonReceivableMessage.text = G.stringsParamHolder.Param<string>(85563, 1);
				break;

			case "Btn_dis_acceptAll":
				acceptAllBtnDisable = obj.obj.GetComponent<UISprite>();
				break;

			case "collision":
				modalBgCollision = obj.obj.GetComponent<BoxCollider>();
				break;

			// Dictionary.Add throws if a second tween0 or tween1 entry appears.
			case "tween0":
				m_animations.Add(eAnimationType.Open, obj.obj.GetComponent<Art_UIPlayTweens>());
				break;

			case "tween1":
				m_animations.Add(eAnimationType.Close, obj.obj.GetComponent<Art_UIPlayTweens>());
				break;

			case "grid":
				uiGrid = obj.obj.GetComponent<UIGrid>();
				break;

			case "text0":
				currentMessageNumber = obj.obj.GetComponent<UILabel>();
				break;

			case "text1":
				maxMessageNumber = obj.obj.GetComponent<UILabel>();
				break;

			case "text2":
				var title = obj.obj.GetComponent<UILabel>();
				title.text = LANRIVEX.Tables.String.ConvertString(327986);
				break;
		}
	}

	public void PlayAnimation(eAnimationType type)
	{
		// The indexer throws KeyNotFoundException when no tween of that type was registered from
		// the prefab.
		m_animations[type].Play();
	}

	public void PlayAnimation(eAnimationType type, Action onComplete)
	{
		m_animations[type].Play(onComplete);
	}

	public void Setup(List<LANRIVEX.Api.Message> messages)
	{
		m_messages = messages;

		// With no messages, accept-all is disabled, the disabled sprite is shown in its place, and
		// the header notice icon is told there is nothing to receive.
		acceptAllBtn.isEnabled = MessageCount != 0;
		G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.HeaderFooterTask, LANRIVEX.Task.HeaderFooterTask.MessageID_SetNoticeIcon, MessageCount != 0);

		acceptAllBtnDisable.gameObject.SetActive(!acceptAllBtn.isEnabled);

		// currentPage is kept, so refreshing after a receive redraws the same page, unless it now lies past the last page.
		int lastPageIndex = MessageCount != 0 ? (MessageCount - 1) / messagesPerpage : 0;
		if (currentPage > lastPageIndex)
			currentPage = lastPageIndex;
		ShowMessagesOnCurrentPage(messagesPerpage * currentPage, messagesPerpage * (currentPage + 1));
	}

	public void Open()
	{
		IsOpend = true;
		PlayAnimation(eAnimationType.Open);

		// The modal collider is switched on right away, blocking input behind the box while it is
		// open.
		NGUITools.SetActive(modalBgCollision.gameObject, true);
	}

	// 창 닫기 버튼
	void onClickCloseButton()
	{
		OnClose();
	}

	public void Close()
	{
		// IsOpend turns false at once, but the modal collider stays on until the close tween
		// finishes and calls OnCloseAnimationFinished.
		PlayAnimation(eAnimationType.Close, OnCloseAnimationFinished);

		IsOpend = false;
	}

	void OnCloseAnimationFinished()
	{
		NGUITools.SetActive(modalBgCollision.gameObject, false);
	}

	//받을 수 있는 메시지 모두 받기
	void OnAcceptAllButton()
	{
		OnRequestReceiveMessages(messagesOnCurrentpage);
	}

	private void OnAcceptMessageItem(MessageItem message)
	{
		OnRequestReceiveMessages(new List<MessageItem> { message });
	}

	#region Message Nevigation

	void OnForwardButton()
	{
		// This relies on ShowMessagesOnCurrentPage disabling the button on the last page to keep
		// currentPage in range.
		currentPage++;

		ShowMessagesOnCurrentPage(messagesPerpage * currentPage, messagesPerpage * (currentPage + 1));
	}

	void OnForwardSkipButton()
	{
		int nextPage = currentPage + intervalForFastSkipping;
		// lastPage is a count, so the last index is one less. With 25 messages lastPage is 3, and
		// a skip from page 0 is clamped to index 2.
		int lastPageIndex = lastPage - 1;
		currentPage = nextPage <= lastPageIndex ? nextPage : lastPageIndex;

		ShowMessagesOnCurrentPage(messagesPerpage * currentPage, messagesPerpage * (currentPage + 1));
	}

	void OnBackButton()
	{
		currentPage--;
		ShowMessagesOnCurrentPage(messagesPerpage * currentPage, messagesPerpage * (currentPage + 1));
	}

	void OnBackSkipButton()
	{
		int nextPage = currentPage - intervalForFastSkipping;
		// From page 12 this lands on 2; from page 5 it is clamped to 0.
		currentPage = nextPage >= 0 ? nextPage : 0;
		ShowMessagesOnCurrentPage(messagesPerpage * currentPage, messagesPerpage * (currentPage + 1));
	}

	#endregion

	int MessageCount
	{
		get { return m_messages.Count; }
	}

	/// <summary>
	/// Builds a fresh MessageItem on every call; nothing is cached.
	/// </summary>
	MessageItem Message(int index)
	{
		return new MessageItem(m_messages[index]);
	}

	void ShowMessagesOnCurrentPage(int startItem, int endItem)
	{
		// Page count is ten messages per page, the same as messagesPerpage. An empty list still
		// reports one page.
		lastPage = MessageCount != 0 ? (int)Math.Ceiling(MessageCount / 10d) : 1;

		bool isMinPage = false;
		bool isMaxPage = false;

		// Example: 25 messages on page index 2 gives a range of 20 to 30. The end is clamped to 25
		// and the page counts as the last, so both forward buttons are disabled. An empty list is
		// both the first and the last page.
		if (MessageCount <= endItem)
		{
			endItem = MessageCount;
			isMaxPage = true;
		}

		// Only page 0 has a start of 0, so only it counts as the first page.
		if (startItem <= 0)
		{
			startItem = 0;
			isMinPage = true;
		}

		forwardBtn.isEnabled = !isMaxPage;
		backBtn.isEnabled = !isMinPage;
		skipForwardBtn.isEnabled = !isMaxPage;
		skipBackBtn.isEnabled = !isMinPage;

		// The grid is rebuilt from scratch on every redraw, dropping the old rows and their
		// components.
		uiGrid.gameObject.DestroyAllChildren();

		if (messagesOnCurrentpage.Count > 0)
		{
			messagesOnCurrentpage.Clear();
		}

		for (int i = startItem; i < endItem; i++)
		{
			var messageObject = NGUITools.AddChild(uiGrid.gameObject, OptionMessagePrefab);

			MessageItem m = Message(i);

			//메시지 정보 데이터 로드
			var messageComponent = messageObject.AddComponent<ServiceMessageListItemComponent>();

			// The callback is set before SetMessageInfo fills the row, so each row passes its
			// accept click back with its own MessageItem.
			messageComponent.OnAcceptMessageItem = OnAcceptMessageItem;

			messageComponent.SetMessageInfo(m);

			messagesOnCurrentpage.Add(m);
		}

		CenterOnPageNumbring();
		RepositionButtons();
	}

	void CenterOnPageNumbring()
	{
		// After the rows change, the scroll view is dragged back to its start and the grid is laid
		// out again, so the new page begins at the top.
		uiGrid.enabled = true;
		messageListScrollView.SetDragAmount(0, 0, true);
		messageListScrollView.ResetPosition();
		uiGrid.Reposition();
	}

	void RepositionButtons()
	{
		currentPageNumber.text = (currentPage + 1).ToString(); //지금 눌려진 페이지 번호-내부에서 0부터 시작하므로 보여주는 건 +1한 값
		totalPageNumber.text = lastPage.ToString(); //총페이지 번호 

		//메세지 개수 표시 (1~200까지 존재 가능)
		currentMessageNumber.text = MessageCount.ToString();
		maxMessageNumber.text = 200.ToString();
	}
}
