/*
 * Sets up an ending panel whose button forwards clicks to PushAction and which plays an open or
 * close tween by type. Opening turns a collision object on before the tween starts; closing turns
 * it off only when the close tween ends, and then runs the caller's callback.
 */
using System;
using System.Collections.Generic;
using LANRIVEX;
using UnityEngine;
using Debugger = UnityEngine.Debug;

public class PnlTitleEndComponent : GameObjectListComponentBase
{
	public enum eAnimationType : byte
	{
		OPEN = 0,
		CLOSE,
	}
	/// <summary>
	/// Filled from "tween0" and "tween1"; Dictionary.Add throws if the same role is added twice.
	/// </summary>
	private Dictionary<eAnimationType, Art_UIPlayTweens> tweens = new Dictionary<eAnimationType, Art_UIPlayTweens>();

	private GameObject collision;
	public Action PushAction;
	private UIButton openSiteButton;
	protected override void Awake()
	{
		base.Awake();
	}

	protected override void SetupByGameObjectData (GameObjectData obj)
	{
		base.SetupByGameObjectData (obj);
		switch(obj.name) {
		case "button0":
			openSiteButton = obj.obj.GetComponent<UIButton>();
			EventDelegate.Add(openSiteButton.onClick, OnPushButton);
			break;
		case "collision":
			collision = obj.obj; break;
		case "tween0":
			tweens.Add(eAnimationType.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "tween1":
			tweens.Add(eAnimationType.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
			break;
		}
	}

	private void OnPushButton()
	{
		if (this.PushAction != null) {
			this.PushAction();
		}
	}

	public void PlayTween(eAnimationType type, Action action = null)
	{
		// A type with no registered tween returns at once and the callback is never called.
		if (!tweens.ContainsKey(type)) {
			return;
		}

		if(type == eAnimationType.OPEN) {
			this.collision.SetActive(true);
		}

		// This callback runs when the tween ends, so the collision object stays on for the whole
		// close animation.
		tweens[type].Play(()=>{
			if(type == eAnimationType.CLOSE) {
				collision.SetActive(false);
			}
			if(action != null) {
				action();
			}
		});
	}
}
