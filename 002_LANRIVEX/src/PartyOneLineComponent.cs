/*
 * Fills one row of a room member list: name, ready state, owner mark, face icon and total power.
 * SetupByGameObjectData binds the children by name, builds the face icon, and wires the row's
 * trigger to the PushTrigger callback. Setup(RoomMember, ...) works out the power to show and
 * forwards to the full Setup. Clear hides the row, and Setup shows it again.
 */
using System;
using LANRIVEX.Api;
using UnityEngine;

public class PartyOneLineComponent : GameObjectListComponentBase
{
	private UILabel nameLabel;

	private GameObject readyIcon;

	private GameObject ownerIcon;

	private UISprite bgSprite;

	private UITotalPowerLabel totalPowerLabel;

	private UITotalPowerLabel totalPowerSyncLabel;

	private FaceIconComponent faceIconComponent;

	private GameObject detailIcon;

	public Action PushTrigger;

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		UIEventTrigger component;
		base.SetupByGameObjectData(obj);
		string name = obj.name;
		if (name != null)
		{
			switch (name)
			{
			case "text0":
				nameLabel = obj.obj.GetComponent<UILabel>();
				break;
			case "icon0":
				readyIcon = obj.obj;
				break;
			case "icon1":
				ownerIcon = obj.obj;
				break;
			case "icon2":
				bgSprite = obj.obj.GetComponent<UISprite>();
				break;
			case "icon3":
				detailIcon = obj.obj;
				break;
			case "node0":
				AttachFaceIcon(obj.obj);
				break;
			case "trigger0":
				component = obj.obj.GetComponent<UIEventTrigger>();
				EventDelegate.Add(component.onClick, OnPushTrigger);
				break;
			case "list0":
				totalPowerLabel = new UITotalPowerLabel(obj.obj.GetComponent<Art_GameObjectList>(), obj.obj, "text0", "text1");
				break;
			case "list1":
				totalPowerSyncLabel = new UITotalPowerLabel(obj.obj.GetComponent<Art_GameObjectList>(), obj.obj, "text0", "text1");
				break;
			}
		}
	}

	/// <summary>
	/// Removes whatever sits under the node, then adds a fresh face icon instance.
	/// faceIconComponent exists only once a "node0" child has been processed.
	/// </summary>
	private void AttachFaceIcon(GameObject faceIconRoot)
	{
		faceIconRoot.DestroyAllChildren();
		GameObject prefab = FaceIconComponent.GetPrefab();
		GameObject gameObject = UnityEngine.Object.Instantiate(prefab);
		gameObject.transform.SetParentAndReset(faceIconRoot.transform);
		faceIconComponent = gameObject.AddComponent<FaceIconComponent>();
	}

	private void OnPushTrigger()
	{
		if (PushTrigger != null)
		{
			PushTrigger();
		}
	}

	public void Setup(RoomMember member, bool isRoomOwner, uint stageSyncTotalPower)
	{
		// A synced member's power is capped at the stage value. For example, 12000 with a cap of
		// 9000 shows 9000, while 8000 stays 8000. Unsynced members show their raw power.
		uint totalPower = (uint)member.TotalPower;
		if (member.Sync && stageSyncTotalPower < totalPower)
		{
			totalPower = stageSyncTotalPower;
		}
		// isMyself is true when the member's friend code matches the local user's.
		Setup(member.Name, member.Ready, isRoomOwner, (uint)member.Leader.HairCode, (uint)member.Leader.FaceCode, totalPower, member.FriendCode == G.UserInfo.FriendCode, member.Sync);
	}

	/// <summary>
	/// Activates the row first, since Clear deactivates it. The detail icon is hidden for the local
	/// player, and exactly one of the two power labels is shown.
	/// </summary>
	public void Setup(string name, bool isReady, bool isOwner, uint hairId, uint faceId, uint totalPower, bool isMyself, bool isSyncTotalPower)
	{
		base.gameObject.SetActive(value: true);
		nameLabel.text = name;
		SwitchReady(isReady);
		ownerIcon.SetActive(isOwner);
		faceIconComponent.UpdateIcon(hairId, faceId);
		detailIcon.SetActive(!isMyself);
		if (isSyncTotalPower)
		{
			totalPowerLabel.Hide();
			totalPowerSyncLabel.Setup(totalPower);
		}
		else
		{
			totalPowerLabel.Setup(totalPower);
			totalPowerSyncLabel.Hide();
		}
	}

	public void SwitchReady(bool isReady)
	{
		readyIcon.SetActive(isReady);
		bgSprite.spriteName = (isReady ? "bg_boxPlayerStatus_ready" : "bg_boxPlayerStatus_normal");
	}

	public void Clear()
	{
		base.gameObject.SetActive(value: false);
	}
}
