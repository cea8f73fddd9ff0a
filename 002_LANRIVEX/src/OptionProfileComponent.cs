/*
 * Runs the profile option panel. It binds the name and comment inputs, stone-count labels, a close
 * button and open/close tweens from prefab children, and each InitializeUI fills them from
 * G.UserInfo and requests the stored profile to load the comment. Submitted names and comments are
 * checked locally and, if accepted, sent to the server. oldUserName and oldUserComment hold the
 * last accepted values: they are used to skip unchanged submits and to restore a rejected field,
 * and they change only on a successful response. The close button only posts a request to the
 * option task, while Close plays the closing tween and then hides the modal background.
 */
using System.Collections.Generic;
using UnityEngine;

public class OptionProfileComponent : GameObjectListComponentBase {

	#region FIELD

	private UIInput nameInput = null;

	private UIInput commentInput = null;

	private BoxCollider modalBgCollision = null;

	private UILabel totalStoneLabel = null;

	private UILabel changedStoneLabel = null;

	private UILabel freeStoneLabel = null;

	private Dictionary<eAnimationType, Art_UIPlayTweens> m_animations = new Dictionary<eAnimationType, Art_UIPlayTweens>();

	/// <summary>
	/// Set only by OnUserProfileComplete, so it stays null until the profile request has answered.
	/// </summary>
	public Profile profile {
		get;
		private set;
	}

	private string oldUserName = string.Empty;
	private string oldUserComment = string.Empty;

	#endregion

	#region NESTED EXTENDS

	public enum eAnimationType
	{
		Open,
		Close,
	}

	public class Profile
	{
		public Profile(string playerName)
		{
			Name = playerName;
		}

		public Profile(LANRIVEX.Api.ApiUserProfile api)
		{
			Name = api.ApiResponse.Value.Name;
			Comment = api.ApiResponse.Value.Comment;
		}

		public string Name
		{
			get; private set;
		}

		public string Comment
		{
			get; private set;
		}
	}

	#endregion NESTED EXTENDS

	#region GAMEOBJECTLIST

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);
		// The text-only children and the "loc" and "icon" entries are matched but need no binding.
		switch (obj.name)
		{
			case "text0":
				break;
			// "button0" and "button1" carry UIInput components, and submitting either input runs
			// that input's validation handler.
			case "button0":
				nameInput = obj.obj.GetComponent<UIInput>();
				EventDelegate.Add(this.nameInput.onSubmit, new EventDelegate.Callback(this.OnSubmitNameInput));
				break;
			case "loc0":
				break;
			case "text1":
				break;
			case "button1":
				commentInput = obj.obj.GetComponent<UIInput>();
				EventDelegate.Add(this.commentInput.onSubmit, new EventDelegate.Callback(this.OnSubmitCommentInput));
				break;
			case "loc1":
				break;
			case "icon0":
				break;
			case "icon1":
				break;
			case "tween0":
				this.m_animations.Add(eAnimationType.Open, obj.obj.GetComponent<Art_UIPlayTweens>());
				break;
			case "tween1":
				this.m_animations.Add(eAnimationType.Close, obj.obj.GetComponent<Art_UIPlayTweens>());
				break;
			case "collision":
				this.modalBgCollision = obj.obj.GetComponent<BoxCollider>();
				break;
			case "button2":
				var closeButton = obj.obj.GetComponent<UIButton>();
				EventDelegate.Add(closeButton.onClick, new EventDelegate.Callback(this.OnClickCloseButton));
				closeButton.gameObject.AddComponent<UIBackKeyEventComponent>();
				break;
			case "text2":
				//所持ジュエル
				this.totalStoneLabel = obj.obj.GetComponent<UILabel>();
				break;
			case "text3":
				//有償
				this.changedStoneLabel = obj.obj.GetComponent<UILabel>();
				break;
			case "text4":
				//無償
				this.freeStoneLabel = obj.obj.GetComponent<UILabel>();
				break;
			// Static captions are filled once from the string table during setup.
			case "text5":
				obj.obj.GetComponent<UILabel>().text = LANRIVEX.Tables.String.ConvertString(347710);
				break;
			case "text6":
				obj.obj.GetComponent<UILabel>().text = LANRIVEX.Tables.String.ConvertString(413244);
				break;
			case "text7":
				obj.obj.GetComponent<UILabel>().text = LANRIVEX.Tables.String.ConvertString(413245);
				break;
		}
	}

	#endregion GAMEOBJECTLIST

	#region OVERRIDE

	/// <summary>
	/// Start prepares the fields once; Open calls InitializeUI again, so each opening reloads the
	/// values and requests the profile again.
	/// </summary>
	void Start()
	{
		this.InitializeUI();
	}

	#endregion OVERRIDE

	#region FUNCTION

	/// <summary>
	/// The no-touch flag is posted as true to the BEHIND task before the open tween starts. It is
	/// posted as false only from the tween's completion callback, so it stays set for the whole
	/// animation.
	/// </summary>
	public void Open()
	{
		// セキュリティ配慮のため
		G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.BEHIND, (ushort)ProfileTop.MessageCastOption.MESSAGE_BEHIND_CAST_NO_TOUCH, true);
		this.InitializeUI();
		this.PlayAnimation(eAnimationType.Open, () =>
		{
			// セキュリティ配慮のため
			G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.BEHIND, (ushort)ProfileTop.MessageCastOption.MESSAGE_BEHIND_CAST_NO_TOUCH, false);
		});
		NGUITools.SetActive(this.modalBgCollision.gameObject, true);
	}

	/// <summary>
	/// Text counts as blank when it is empty, equals the input's placeholder string, or contains
	/// only whitespace such as "   ".
	/// </summary>
	private bool isBlankOrSpaceOnlyText(string targetStr)
	{
		if (targetStr == string.Empty || targetStr == G.stringsParamHolder.Param<string>(85562u, 1))
		{
			return true;
		}
		string pattern = @"^\s*$";
		if (System.Text.RegularExpressions.Regex.IsMatch(targetStr, pattern))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// True for fewer than two characters, so "A" is rejected and "AB" passes.
	/// </summary>
	private bool isTooShortText(string targetStr)
	{
		return targetStr.Length < 2;
	}

	private bool isDirtyWordContainsText(string targetStr)
	{
		return G.namingDirtyWordManager.Contains(targetStr);
	}

	/**
	 * プロフィール名が入力の送信された時
	 */
	private void OnSubmitNameInput()
	{
		// Checks run in order: unchanged, blank, too short, forbidden word. A blank entry silently
		// restores the old name and placeholder; the other two rejections restore it and show the
		// error dialog. Only a name that passes every check is sent.
		if (this.oldUserName == this.nameInput.value)
		{
			return;
		}

		if (isBlankOrSpaceOnlyText(nameInput.value))
		{
			this.nameInput.value = this.oldUserName;
			this.nameInput.label.text = this.oldUserName;
			this.nameInput.defaultText = G.stringsParamHolder.Param<string>(85562u, 1);
			return;
		}

		if (isTooShortText(nameInput.value))
		{
			this.nameInput.value = this.oldUserName;
			this.nameInput.label.text = this.oldUserName;
			OpenInputErrorDialog();
			return;
		}

		if (isDirtyWordContainsText(nameInput.value))
		{
			this.nameInput.value = this.oldUserName;
			this.nameInput.label.text = this.oldUserName;
			OpenInputErrorDialog();
			return;
		}

		this.RequestUserName(this.nameInput.value);
	}

	/// <summary>
	/// Writes the name into the field before the call. The global user name, oldUserName, the
	/// header and the quest task are updated only in the success callback, which gets the name
	/// through the closure.
	/// </summary>
	private void RequestUserName(string newUserName)
	{
		var request = new LANRIVEX.Api.UserNameRequest();
		request.Name = newUserName;

		this.nameInput.value = newUserName;

		var api = new LANRIVEX.Api.ApiUserName(request);
		api.addPostData("name", request.Name);

		TriLogger.Log("name:" + request.Name);

		api.Initialize(LANRIVEX.Tables.ApiErrorConfig.eSCREENID.OPTION_PROFILE_TOP, data =>
			{
				this.OnApiUserNameComplete(data, newUserName);
			}, this.OnApiUserNameError);

		WebRequestManager.WebRequest(api);
	}

	private void OnApiUserNameComplete(LANRIVEX.Api.ApiBase data, string newName)
	{
		G.UserInfo.username = newName;
		this.oldUserName = newName;
		// The header gets the new name through PostMessage, while the quest task is notified
		// through SendMessage with no payload.
		G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.HeaderFooterTask, LANRIVEX.Task.HeaderFooterTask.MessageID_SetUserName, newName);
		G.taskScheduler.SendMessage(LANRIVEX.Task.TaskType.QuestTask, LANRIVEX.Task.QuestTask.MessageID_UpdateMyUserName, null);
	}

	private void OnApiUserNameError(LANRIVEX.Api.ApiBase api, LANRIVEX.Tables.ApiErrorConfig.eACTION reaction)
	{
	}

	/// <summary>
	/// Uses the same checks as the name, minus the length check, and the chat word list instead of
	/// the naming list. Accepted text is clamped before it is sent.
	/// </summary>
	private void OnSubmitCommentInput()
	{
		if (this.oldUserComment == this.commentInput.value)
		{
			return;
		}

		if (isBlankOrSpaceOnlyText(commentInput.value))
		{
			this.commentInput.value = this.oldUserComment;
			this.commentInput.label.text = this.oldUserComment;
			return;
		}

		if (G.chatDirtyWordManager.Contains(commentInput.value))
		{
			this.commentInput.value = this.oldUserComment;
			this.commentInput.label.text = this.oldUserComment;
			OpenInputErrorDialog();
			return;
		}

		this.RequestUserComment(ClampCommentInputToMax(this.commentInput.value));
	}

	/// <summary>
	/// Removes every newline, then keeps at most 20 characters. For example, "ab\ncd" becomes
	/// "abcd", and a 25-character text keeps its first 20.
	/// </summary>
	private string ClampCommentInputToMax(string targetString)
	{
		string newLineCutString = targetString.Replace("\n", string.Empty);
		if (newLineCutString.Length <= 20)
		{
			return newLineCutString;
		}
		return newLineCutString.Remove(20);
	}

	private void OpenInputErrorDialog()
	{
		LANRIVEX.Task.CommonUITask.ShowBackDialog(LANRIVEX.Tables.String.ConvertString(65546u));
	}

	/// <summary>
	/// The field is overwritten with the clamped text before sending, and OnApiUserCommentComplete
	/// later reads it back as the accepted comment.
	/// </summary>
	private void RequestUserComment(string newUserComment)
	{
		var request = new LANRIVEX.Api.UserCommentRequest();
		request.Comment = newUserComment;

		this.commentInput.value = newUserComment;

		var api = new LANRIVEX.Api.ApiUserComment(request);
		api.addPostData("comment", request.Comment);

		TriLogger.Log("comment:" + request.Comment);

		api.Initialize(LANRIVEX.Tables.ApiErrorConfig.eSCREENID.OPTION_PROFILE_TOP, this.OnApiUserCommentComplete, this.OnApiUserCommentError);

		WebRequestManager.WebRequest(api);
	}

	private void OnApiUserCommentComplete(LANRIVEX.Api.ApiBase data)
	{
		// Reads the field, not the request, so it depends on the value set in RequestUserComment
		// staying unchanged until the response arrives.
		G.UserInfo.usercomment = this.commentInput.value;
		this.oldUserComment = G.UserInfo.usercomment;
		G.taskScheduler.SendMessage(LANRIVEX.Task.TaskType.QuestTask, LANRIVEX.Task.QuestTask.MessageID_UpdateMyUserComment, null);
	}

	private void OnApiUserCommentError(LANRIVEX.Api.ApiBase api, LANRIVEX.Tables.ApiErrorConfig.eACTION reaction)
	{
	}

	private void RequestProfile()
	{
		var request = new LANRIVEX.Api.UserProfileRequest();
		request.FriendCode = G.UserInfo.FriendCode;

		var api = new LANRIVEX.Api.ApiUserProfile(request);
		api.Initialize(LANRIVEX.Tables.ApiErrorConfig.eSCREENID.OPTION_PROFILE_TOP, this.OnUserProfileComplete, this.OnProfileApiError);

		WebRequestManager.WebRequest(api);
	}

	/// <summary>
	/// Only the comment is taken from the server; the name keeps coming from G.UserInfo.
	/// </summary>
	private void OnUserProfileComplete(LANRIVEX.Api.ApiBase data)
	{
		this.profile = new Profile(data as LANRIVEX.Api.ApiUserProfile);
		this.oldUserComment = profile.Comment;
		G.UserInfo.usercomment = oldUserComment;
		// Unity's overloaded null check makes this false once the component has been destroyed, so
		// a late response leaves the inputs untouched.
		if(this != null && this.gameObject != null)
		{
			commentInput.value = oldUserComment;
			commentInput.label.text = oldUserComment;
		}
	}

	private void OnProfileApiError(LANRIVEX.Api.ApiBase api, LANRIVEX.Tables.ApiErrorConfig.eACTION reaction)
	{
	}

	/// <summary>
	/// Does not close the panel itself; it plays the sound and posts the close request to the
	/// option task.
	/// </summary>
	private void OnClickCloseButton()
	{
		G.audioManager.PlaySE((ushort)SE.PAGE_CLOSE, eSOUNDPRIORITY.SYSTEM_SE);
		G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.OptionTask, LANRIVEX.Task.OptionTask.MessageID_CloseProfile, null);
	}

	/// <summary>
	/// The modal background is hidden only after the close tween finishes.
	/// </summary>
	public void Close()
	{
		this.PlayAnimation(eAnimationType.Close, this.OnCloseAnimationFinished);
	}

	private void OnCloseAnimationFinished()
	{
		NGUITools.SetActive(this.modalBgCollision.gameObject, false);
	}

	/// <summary>
	/// Throws if the tween for that type was not bound during setup.
	/// </summary>
	public void PlayAnimation(eAnimationType type)
	{
		this.m_animations[type].Play();
	}

	public void PlayAnimation(eAnimationType type, System.Action onComplete)
	{
		this.m_animations[type].Play(onComplete);
	}

	/// <summary>
	/// Needs nameInput, commentInput and the three stone labels to be bound already, since each is
	/// dereferenced here.
	/// </summary>
	private void InitializeUI()
	{
		// ユーザ名系の制御
		this.nameInput.characterLimit = 8;
		this.nameInput.onReturnKey = UIInput.OnReturnKey.Default;
		this.nameInput.label.maxLineCount = 1;

		// The current name becomes the baseline that unchanged submits are compared against and
		// that rejected submits fall back to.
		this.oldUserName = G.UserInfo.username;
		this.nameInput.value = this.oldUserName;

		this.nameInput.defaultText = G.stringsParamHolder.Param<string>(85562u, 1);
		this.nameInput.label.text = this.oldUserName;

		// The profile request is asynchronous, and the comment field is filled when it completes.
		RequestProfile();

		// コメント系の制御
		this.commentInput.characterLimit = 0;
		// In NGUI a limit of 0 means no limit, so the 20-character cap is applied only on submit
		// by ClampCommentInputToMax. Pressing Return submits instead of adding a line.
		this.commentInput.label.maxLineCount = 0;
		this.commentInput.onReturnKey = UIInput.OnReturnKey.Submit;

		// Shows the total, charged and free stone counts from G.UserInfo.
		this.totalStoneLabel.text = G.UserInfo.stone.GetTotalStone().ToString();
		this.changedStoneLabel.text = G.UserInfo.stone.GetChargedStone().ToString();
		this.freeStoneLabel.text = G.UserInfo.stone.free_stone.ToString();
	}

	#endregion FUNCTION
}
