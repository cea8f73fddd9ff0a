/*
 * Makes the child "button0" forward taps to an action given through SetAction; taps before that do
 * nothing. After setup, the button also gets a back-key component if a quest or character-menu
 * task is running.
 */
using System;
using LANRIVEX;
using UnityEngine;
using Debugger = UnityEngine.Debug;

public class TutorialTapAllComponent : GameObjectListComponentBase
{
	private Action action;
	private GameObject backKeyObject;
	
	protected override void Awake()
	{
		base.Awake();
	}
	
	protected override void SetupByGameObjectData (GameObjectData obj)
	{
		base.SetupByGameObjectData (obj);
		switch(obj.name) {
		case "button0":
			EventDelegate.Add(obj.obj.GetComponent<UIButton>().onClick, OnTapAll);
			this.backKeyObject = obj.obj;
			break;
		}
	}

	/// <summary>
	/// Runs once after all children are set up, so backKeyObject is already assigned when button0
	/// exists.
	/// </summary>
	protected override void InitializeAfterSetupGameObjectList()
	{
		if(G.taskScheduler.IsTask(LANRIVEX.Task.TaskType.QuestTask) || G.taskScheduler.IsTask(LANRIVEX.Task.TaskType.CharacterMenuTask)) {
			AddBackKeyComponent();
		}
	}
	
	private void OnTapAll()
	{
		if(action != null) {
			action();
		}
	}
	public void SetAction(Action action)
	{
		this.action = action;
	}
	private void AddBackKeyComponent()
	{
		backKeyObject.AddComponent<UIBackKeyEventComponent>();
	}
}
