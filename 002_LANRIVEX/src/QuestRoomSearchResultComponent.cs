/*
 * Shows a found room as a stage banner with a message and lets the player confirm or cancel it.
 * SetupByGameObjectData wires the buttons, tweens and label from named children. Setup then stores
 * the room that the decide callback passes back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX.Tables;

/// <summary>
/// 部屋探し結果
/// </summary>
public class QuestRoomSearchResultComponent : GameObjectListComponentBase
{
	enum eANIMATION
	{
		OPEN,
		CLOSE
	}

	private Dictionary<eANIMATION, Art_UIPlayTweens> anim = new Dictionary<eANIMATION, Art_UIPlayTweens>();
	private QuestStageBannerComponent stageBanner;
	private UILabel messageLabel;
	private GameObject collision;

	/// <summary>
	/// Set by Setup and passed to OnDecide. It stays null if decide is pressed before Setup.
	/// </summary>
	private LANRIVEX.Api.Room selectedRoom;

	/// <summary>
	/// 決定
	/// </summary>
	public Action<LANRIVEX.Api.Room> OnDecide;
	/// <summary>
	/// キャンセル
	/// </summary>
	public Action OnCancel;

	void onDecide()
	{
		if(OnDecide != null) {
			OnDecide(selectedRoom);
		}

	}

	void onCancel()
	{
		if(OnCancel != null) {
			OnCancel();
		}

	}


	//============================================================

	protected override void SetupByGameObjectData (GameObjectData obj)
	{
		switch (obj.name) 
		{
		case "collision":
			collision = obj.obj;
			break;

		case "node0":
			// Clears any previous children so only the one freshly instantiated banner sits under
			// this node.
			obj.obj.DestroyAllChildren();
			var bannerPrefab = (GameObject)GameObject.Instantiate(QuestStageBannerComponent.LoadBannerPrefab());
		    bannerPrefab.transform.SetParentAndReset(obj.obj.transform);
		    stageBanner = bannerPrefab.AddComponent<QuestStageBannerComponent>();
			break;

		case "text0":
			messageLabel = obj.obj.GetComponent<UILabel>();
			break;

		case "button0":
			var button0 = obj.obj.GetComponent<UIButton>();
			EventDelegate.Add(button0.onClick, onDecide);
			break;

		case "button1":
			var button1 = obj.obj.GetComponent<UIButton>();
			EventDelegate.Add(button1.onClick, onCancel);
			break;

		case "tween0":
			anim.Add(eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
			break;

		case "tween1":
			anim.Add(eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
			break;
		
		}
	}


	public void Setup(LANRIVEX.Api.Room room, QuestListController.StageInfo info)
	{
		// Requires node0 and text0 to have been set up, since stageBanner and messageLabel are
		// assigned only there.
		selectedRoom = room;
		stageBanner.Setup(info, true, false);
		messageLabel.text = G.stringsParamHolder.Param<string>(86538, 1);
	}

	public void Open(Action onTweenEnd)
	{
	    collision.SetActive(true);
		anim[eANIMATION.OPEN].Play(onTweenEnd);
	}

	/// <summary>
	/// The collision object is disabled as soon as closing starts, before the close tween plays.
	/// </summary>
	public void Close(Action onTweenEnd)
	{
	    collision.SetActive(false);
		anim[eANIMATION.CLOSE].Play(onTweenEnd);
	}
}
