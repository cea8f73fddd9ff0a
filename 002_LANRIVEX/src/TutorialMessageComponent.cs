/*
 * Places a tutorial message box at the top or bottom anchor and forwards text and tween calls to
 * the TutorialMessageLabelComponent it adds to "list0". SetMessagePos reparents list0 under node1
 * or node2 and zeroes its local position, so the box sits exactly on that anchor.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LANRIVEX;
using Debugger = UnityEngine.Debug;

public class TutorialMessageComponent : GameObjectListComponentBase
{
	public enum eMessagePos : byte
	{
		TOP = 0,
		BOTTOM,
	}
	private Dictionary<eMessagePos, Transform> MessagePos = new Dictionary<eMessagePos, Transform>();

	private Transform PosTransform;
	private TutorialMessageLabelComponent LabelComponent;

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void SetupByGameObjectData (GameObjectData obj)
	{
		base.SetupByGameObjectData (obj);
		switch(obj.name) {
		case "list0":
			// list0 serves both as the label holder and as the transform that is moved between
			// anchors.
			LabelComponent = obj.obj.AddComponent<TutorialMessageLabelComponent>();
			PosTransform = obj.obj.transform;
			break;
		case "node1":
			MessagePos.Add(eMessagePos.TOP, obj.obj.transform);
			break;
		case "node2":
			MessagePos.Add(eMessagePos.BOTTOM, obj.obj.transform);
			break;
		}
	}

	public void SetMessagePos(eMessagePos pos)
	{
		// An unregistered position leaves the box where it is.
		if (!MessagePos.ContainsKey(pos)) {
			return;
		}
		// Setting parent keeps the world position, so the local position must be reset afterwards
		// to snap onto the anchor.
		this.PosTransform.parent = MessagePos[pos];
		PosTransform.localPosition = Vector3.zero;
	}

	public void SetMessage(string text, bool triangle = true)
	{
		this.LabelComponent.SetMessage(text, triangle);
	}

	public void SetMessage(uint id, bool triangle = true)
	{
		this.LabelComponent.SetMessage(id, triangle);
	}

	public void PlayTween(TutorialMessageLabelComponent.eAnimationType type, Action action = null)
	{
		this.LabelComponent.PlayTween(type, action);
	}
}
