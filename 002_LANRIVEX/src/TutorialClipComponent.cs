/*
 * Sets up a tutorial element that follows a target object on screen: node0's Art_FieldToScreen
 * gets the stage's main camera and the UI camera, and SetTargetObject gives it the target. Tapping
 * button0 runs the action passed to SetAction, and the button also gets a back-key component if a
 * quest or character-menu task is running after setup. Open and close tweens are played by type.
 */
using System;
using System.Collections.Generic;
using LANRIVEX;
using UnityEngine;
using Debugger = UnityEngine.Debug;

public class TutorialClipComponent : GameObjectListComponentBase
{
	public enum eAnimationType : byte
	{
		OPEN = 0,
		CLOSE,
	}
	private Dictionary<eAnimationType, Art_UIPlayTweens> Tweens = new Dictionary<eAnimationType, Art_UIPlayTweens>();

	private Action action;
	private Art_FieldToScreen fts;
	private GameObject backKeyObject;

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
		case "node0":
			fts = obj.obj.GetComponent<Art_FieldToScreen>();
			// Needs the stage task's COMMON object and a scene object named "UICamera" to exist
			// when node0 is set up.
			fts.gameCamera = G.g_stageTask.m_objs[LANRIVEX.Task.eGOBJID.COMMON].transform.Find(C.CAMERAGROUP_MAINCAMERA_PATH).GetComponent<UnityEngine.Camera>();
			fts.uiCamera = UnityEngine.GameObject.Find("UICamera").GetComponent<UnityEngine.Camera>();
			break;
		case "button0":
			EventDelegate.Add(obj.obj.GetComponent<UIButton>().onClick, OnTapButton);
			this.backKeyObject = obj.obj;
			break;
		}
	}

	protected override void InitializeAfterSetupGameObjectList()
	{
		// Checked once after setup; the back-key component is not added or removed later if the
		// running tasks change.
		if(G.taskScheduler.IsTask(LANRIVEX.Task.TaskType.QuestTask) || G.taskScheduler.IsTask(LANRIVEX.Task.TaskType.CharacterMenuTask)) {
			AddBackKeyComponent();
		}
	}

	public void PlayTween(eAnimationType type, Action action = null)
	{
		if (!Tweens.ContainsKey(type)) {
			return;
		}

		Tweens[type].Play(action);
	}

	private void OnTapButton()
	{
		// A tap before SetAction has been called does nothing.
		if(action != null) {
			action();
		}
	}
	public void SetAction(Action action)
	{
		this.action = action;
	}
	/// <summary>
	/// Needs node0 to have been set up, since fts is only assigned there.
	/// </summary>
	public void SetTargetObject(UnityEngine.GameObject target)
	{
		this.fts.targetNode = target;
	}


	private void AddBackKeyComponent()
	{
		backKeyObject.AddComponent<UIBackKeyEventComponent>();
	}
}
