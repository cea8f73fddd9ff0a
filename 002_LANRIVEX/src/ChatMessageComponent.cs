/*
 * Represents one chat bubble. It binds named child objects of its prefab to labels, sprites, click
 * triggers and tweens, then fills them from a ChatMessageData. SetupByGameObjectData, overridden
 * from the base class, does the binding by child name. SetMessage stores the data and color and
 * calls UpdateMessage, which writes the text, name, face icon, time and icon sprite. Clicks are
 * forwarded to the PushAction and PushName delegates that the owner assigns.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 個々のメッセージ用
/// </summary>
public class ChatMessageComponent : GameObjectListComponentBase
{
	// 自分のでも使ってるのでpublicにした
	public LANRIVEX.Task.ChatMessageData MessageData { get; protected set; }

	/// <summary>
	/// Assigned by SetMessage. When it is null, the background sprite keeps its prefab color.
	/// </summary>
	public ColorData BackgroundColor = null;
	/// <summary>
	/// "{0, 2}" right-aligns the hour in two characters and "{1:D2}" zero-pads the minute. For
	/// example, 9:05 today gives " 9:05 今日".
	/// </summary>
	const string TimeLabelFormat = "{0, 2}:{1:D2} {2}";
	/// <summary>
	/// Applies the same padding to month and day, so March 7 gives " 3/07".
	/// </summary>
	const string DateLabelFormat = "{0, 2}/{1:D2}";

	private FaceIconComponent faceIconComponent;
	private UISprite bgSprite;
	private UISprite chatSprite;
	private UILabel messageLabel;
	private UILabel nameLabel;
	private UILabel timeLabel;

	private GameObject wisperNode;
	private UILabel wisperNameLabel;

	private UIEventTrigger trigger;
	private UIEventTrigger nameTrigger;

	public Action PushAction;
	public Action PushName;

	private enum eAnimationType : byte
	{
		OPEN,
		CLOSE,
		DONE,
	}
	Dictionary<eAnimationType, Art_UIPlayTweens> Tweens = new Dictionary<eAnimationType, Art_UIPlayTweens>();

	protected override void Awake()
	{
		base.Awake();
		// MessageData starts null, so UpdateMessage and CheckAndUpdateIcon do nothing until
		// SetMessage runs.
		MessageData = null;
	}

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);

		switch (obj.name)
		{
			// 顔アイコン生成
			case "node0":
				// The face icon is created under node0. A prefab without node0 leaves
				// faceIconComponent null, which UpdateMessage tolerates.
				var faceIcon = NGUITools.AddChild(obj.obj, FaceIconComponent.GetPrefab());
				if (faceIcon != null)
				{
					this.faceIconComponent = faceIcon.AddComponent<FaceIconComponent>();
				}
				break;
			case "icon0": bgSprite = obj.obj.GetComponent<UISprite>(); break;
			case "icon1": chatSprite = obj.obj.GetComponent<UISprite>(); break;
			case "text0": messageLabel = obj.obj.GetComponent<UILabel>(); break;
			case "text1": nameLabel = obj.obj.GetComponent<UILabel>(); break;
			case "text2": timeLabel = obj.obj.GetComponent<UILabel>(); break;
			// Dictionary.Add throws if two children map to the same tween role.
			case "tween0": Tweens.Add(eAnimationType.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>()); break;
			case "tween1": Tweens.Add(eAnimationType.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>()); break;
			case "tween2": Tweens.Add(eAnimationType.DONE, obj.obj.GetComponent<Art_UIPlayTweens>()); break;
			case "trigger0":
				trigger = obj.obj.GetComponent<UIEventTrigger>();
				trigger.gameObject.SetActive(true);
				EventDelegate.Add(trigger.onClick, OnPushAction);
				// UIDragScrollView lets a drag that starts on the bubble scroll the containing
				// scroll view instead of stopping at the trigger.
				obj.obj.AddComponent<UIDragScrollView>();
				break;
			case "trigger1":
				nameTrigger = obj.obj.GetComponent<UIEventTrigger>();
				nameTrigger.gameObject.SetActive(true);
				EventDelegate.Add(nameTrigger.onClick, OnPushName);
				break;
			case "node1": wisperNode = obj.obj; break;
			case "text3": wisperNameLabel = obj.obj.GetComponent<UILabel>(); break;
		}
 	}

	void OnPushAction()
	{
		// The delegates are optional, so a tap with none assigned is ignored.
		if (PushAction != null)
		{
			PushAction();
		}
	}

	void OnPushName()
	{
		if (PushName != null)
		{
			PushName();
		}
	}

	// ------------------------------------------------------------------------
	// Privates
	// ------------------------------------------------------------------------

	// 表示更新
	private void UpdateMessage()
	{
		if (MessageData == null)
		{
			return;
		}

		// messageLabel, timeLabel and chatSprite are used without null checks, so the prefab needs
		// text0, text2 and icon1. text1 and node0 are optional, and bgSprite is needed only when a
		// color is given.
		this.messageLabel.text = this.MessageData.Message;

		if (nameLabel != null)
		{
			this.nameLabel.text = this.MessageData.Name;
		}

		if (this.faceIconComponent != null)
		{
			this.faceIconComponent.UpdateIcon(this.MessageData.HairCode, this.MessageData.FaceCode);
		}

		this.timeLabel.text = this.UpdateTimeMessage();

		this.CheckAndUpdateIcon();

		if (BackgroundColor != null)
		{
			this.bgSprite.color = this.BackgroundColor.color;
		}
	}

	protected void CheckAndUpdateIcon()
	{
		if (MessageData == null)
		{
			return;
		}

		// Repeats the text assignment so that this protected method also works when called without
		// UpdateMessage.
		this.messageLabel.text = this.MessageData.Message;
		this.chatSprite.spriteName = this.MessageData.IconSpriteName;

		if (string.IsNullOrEmpty(this.MessageData.IconSpriteName) == true)
		{
			// A null or empty sprite name hides the icon by scaling it to zero rather than
			// deactivating it.
			this.chatSprite.transform.localScale = Vector3.zero;
		}
		else
		{
			this.chatSprite.transform.localScale = Vector3.one;
		}
	}

	// ------------------------------------------------------------------------
	// Publics
	// ------------------------------------------------------------------------

	// ユーザー名付き
	public void SetMessage(LANRIVEX.Task.ChatMessageData message, ColorData color)
	{
		this.BackgroundColor = color;
		this.MessageData = message;
		this.UpdateMessage();
	}

	// ユーザー名なし
	public virtual void SetMessage(LANRIVEX.Task.FeedMessageData message)
	{
	}

	/// <summary>
	/// Each tween method plays the tween for its role and passes the callback on. If the prefab
	/// lacked that tween, the call returns and the callback never runs.
	/// </summary>
	public virtual void AllTweenPlay(Action action = null)
	{
		if (!Tweens.ContainsKey(eAnimationType.OPEN)) return;
		Tweens[eAnimationType.OPEN].Play(action);
	}
	public virtual void AllTweenReverse(Action action = null)
	{
		if (!Tweens.ContainsKey(eAnimationType.CLOSE)) return;
		Tweens[eAnimationType.CLOSE].Play(action);
	}
	public virtual void ImmediateRemove(Action action = null)
	{
		if (!Tweens.ContainsKey(eAnimationType.DONE)) return;
		Tweens[eAnimationType.DONE].Play(action);
	}

	protected string UpdateTimeMessage()
	{
		DateTime UpdatedAt = this.MessageData.Time.UnixTimeToDateTime();
		// Compares calendar dates with DateTime.Now. A message from today shows "今日"; otherwise
		// the date appears, so 14:30 on another day, March 7, gives "14:30  3/07".
		string dateStr = (UpdatedAt.Date == DateTime.Now.Date) ? "今日" : string.Format(DateLabelFormat, UpdatedAt.Month, UpdatedAt.Day);
		return string.Format(TimeLabelFormat, UpdatedAt.Hour, UpdatedAt.Minute, dateStr);
	}
}
