/*
 * A skip panel in which both the full-screen button and the skip button call the same OnPushAction
 * callback. Open and close tweens are stored by type so that PlayTween can run them.
 */
using System;
using System.Collections.Generic;

public class PnlSkipComponent : GameObjectListComponentBase
{
	public enum eAnimationType : byte
	{
		OPEN,
		CLOSE
	}

	public Action OnPushAction;

	/// <summary>
	/// Each tween child name must appear once, because Dictionary.Add throws on a repeated key.
	/// </summary>
	private Dictionary<eAnimationType, Art_UIPlayTweens> Tweens = new Dictionary<eAnimationType, Art_UIPlayTweens>();

	private UIButton ScreenButton;

	private UIButton SkipButton;

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);
		string name = obj.name;
		if (name != null)
		{
			switch (name)
			{
			case "button0":
				ScreenButton = obj.obj.GetComponent<UIButton>();
				EventDelegate.Add(ScreenButton.onClick, OnPushButton);
				break;
			case "button1":
				SkipButton = obj.obj.GetComponent<UIButton>();
				EventDelegate.Add(SkipButton.onClick, OnPushButton);
				break;
			case "tween0":
				Tweens.Add(eAnimationType.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
				break;
			case "tween1":
				Tweens.Add(eAnimationType.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
				break;
			}
		}
	}

	private void OnPushButton()
	{
		if (OnPushAction != null)
		{
			OnPushAction();
		}
	}

	public void SetActiveSkipButton(bool flag)
	{
		if (!(SkipButton == null))
		{
			SkipButton.gameObject.SetActive(flag);
		}
	}

	/// <summary>
	/// If no tween is bound for the type, nothing plays and the callback is never invoked.
	/// </summary>
	public void PlayTween(eAnimationType type, Action action = null)
	{
		if (Tweens.ContainsKey(type))
		{
			Tweens[type].Play(action);
		}
	}
}
