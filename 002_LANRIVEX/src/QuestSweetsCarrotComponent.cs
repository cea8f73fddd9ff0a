/*
 * Fills a notice panel from EpisodeData: an optional pickup item icon, a balloon message, and a
 * top node and a bottom node of which at most one is shown. Setup redraws only when the episode id
 * changes, and then SetTopNode or SetBottomNode chooses the node.
 */
using UnityEngine;
using System;

public class QuestSweetsCarrotComponent : GameObjectListComponentBase
{
	private UIManager uiManager = new UIManager();
	private GameObject iconNode;
	private ItemIconComponent itemIconComponent;
	public UIWidget widget;
	private UILabel messageLabel;
	private GameObject topNode;
	private GameObject bottomNode;
	/// <summary>
	/// This starts at 0, so a first Setup with an episode_id of 0 is skipped as well.
	/// </summary>
	private ushort currentEpisodeId = 0; //同じ予告を変更しないよう

	protected override void Awake()
	{
		base.Awake();
		this.widget = this.gameObject.GetComponent<UIWidget>();
	}

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		switch (obj.name)
		{
			case "node0":
				iconNode = obj.obj;
				var uiGroupId = this.uiManager.addGroup("UI/Common/Component/pre_Btn_ItemIcon_Equip", obj.obj.transform, string.Empty);
				this.itemIconComponent = this.uiManager.getGameObject(uiGroupId).AddComponent<ItemIconComponent>();
				break;
			case "text0":
				messageLabel = obj.obj.GetComponent<UILabel>();
				break;
			case "node1":
				topNode = obj.obj;
				break;
			case "node2":
				bottomNode = obj.obj;
				break;
		}
	}

	public void Setup(LANRIVEX.Tables.EpisodeData data)
	{
		// A repeated id returns early, so a node shown by SetTopNode or SetBottomNode stays as it
		// was.
		if (currentEpisodeId == data.episode_id) return; //同じ予告を変更しないよう
		currentEpisodeId = data.episode_id;

		// A pickup_item_id of 0 hides the icon node instead of initialising the icon.
		if (data.pickup_item_id != 0)
		{
			iconNode.SetActive(true);
			this.itemIconComponent.Initialize(data.pickup_item_id);
		}
		else
		{
			iconNode.SetActive(false);
		}
		messageLabel.text = LANRIVEX.Tables.String.ConvertString(data.balloon_message_id);

		topNode.SetActive(false);
		bottomNode.SetActive(false);
	}

	public void SetTopNode()
	{
		topNode.SetActive(true);
		bottomNode.SetActive(false);
	}

	public void SetBottomNode()
	{
		topNode.SetActive(false);
		bottomNode.SetActive(true);
	}
}
