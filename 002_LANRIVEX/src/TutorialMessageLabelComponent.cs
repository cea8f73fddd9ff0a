/*
 * Holds a tutorial message's label, a triangle marker and three tweens (open, close, change) found
 * among its named children. Text can be set directly or by string-table id, and the triangle is
 * shown or hidden with each message.
 */
using System;
using System.Collections.Generic;
using LANRIVEX;
using UnityEngine;
using Debugger = UnityEngine.Debug;

public class TutorialMessageLabelComponent : GameObjectListComponentBase
{
	public enum eAnimationType : byte
	{
		OPEN = 0,
		CLOSE,
		CHANGE,
	}
	private Dictionary<eAnimationType, Art_UIPlayTweens> Tweens = new Dictionary<eAnimationType, Art_UIPlayTweens>();

	private UILabel Label;
	private GameObject MessageTriangle;

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void SetupByGameObjectData (GameObjectData obj)
	{
		base.SetupByGameObjectData (obj);
		switch(obj.name) {
		case "text":
			Label = obj.obj.GetComponent<UILabel>();
			break;
		case "tween0":
			Tweens.Add(eAnimationType.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "tween1":
			Tweens.Add(eAnimationType.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "tween2":
			Tweens.Add(eAnimationType.CHANGE, obj.obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "node0":
			this.MessageTriangle = obj.obj;
			break;
		}
	}

	public void SetMessage(string text, bool triangle)
	{
		// Both Label and MessageTriangle are used unchecked, so children "text" and "node0" must
		// have been set up before any message is set.
		this.Label.text = text;
		this.MessageTriangle.SetActive(triangle);
	}

	public void SetMessage(uint id, bool triangle)
	{
		// Looks the id up in the string table and reuses the string overload, so the triangle rule
		// is the same.
		SetMessage(LANRIVEX.Tables.String.ConvertString(id), triangle);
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
