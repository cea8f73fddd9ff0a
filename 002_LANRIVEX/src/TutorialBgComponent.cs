/*
 * Holds a tutorial background's open and close tweens, registered from children "tween0" and
 * "tween1", and plays one by type, handing the optional callback to the tween.
 */
using System;
using System.Collections.Generic;
using LANRIVEX;
using Debugger = UnityEngine.Debug;

public class TutorialBgComponent : GameObjectListComponentBase
{
	public enum eAnimationType : byte
	{
		OPEN = 0,
		CLOSE,
	}
	private Dictionary<eAnimationType, Art_UIPlayTweens> Tweens = new Dictionary<eAnimationType, Art_UIPlayTweens>();

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void SetupByGameObjectData (GameObjectData obj)
	{
		base.SetupByGameObjectData (obj);
		switch(obj.name) {
		case "tween0":
			Tweens.Add(eAnimationType.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "tween1":
			Tweens.Add(eAnimationType.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
			break;
		}
	}

	public void PlayTween(eAnimationType type, Action action = null)
	{
		// An unregistered type returns without playing anything or calling action.
		if (!Tweens.ContainsKey(type)) {
			return;
		}

		Tweens[type].Play(action);
	}
}
