/*
 * Fills one row of the message box from a MessageItem: name, quantity, expiry date, title, and an
 * icon of the kind its ItemType names. The parent list sets OnAcceptMessageItem and then calls
 * SetMessageInfo. The row's accept button is wired after the prefab list is set up, and it hands
 * the stored MessageItem back through that callback.
 */
#region

using System;
using UnityEngine;

#endregion

public class ServiceMessageListItemComponent : GameObjectListComponentBase
{
	private UILabel titleLabel;
	private UILabel quantityLabel;
	private UILabel receivableLimitLabel;
	private UILabel infoLabel;
	private Transform itemIconPosition;

	private GameObject _itemIconPrefab;
	private ItemIconComponent itemIcon;
	private GameObject _itemIconPrefabForGem;
	private JewelIconComponent itemIconJewel;
	EtcItemIconComponent itemIconOthers;

	public System.Action<MessageItem> OnAcceptMessageItem { private get; set; }

	private GameObject ItemIconPrefab
	{
		get
		{
			if (_itemIconPrefab == null)
			{
				_itemIconPrefab = Resources.Load("UI/Common/Component/pre_Btn_ItemIcon_Equip") as GameObject;
			}
			return _itemIconPrefab;
		}
	}

	GameObject ItemIconPrefabForGem
	{
		get
		{
			if (_itemIconPrefabForGem == null)
			{
				_itemIconPrefabForGem = Resources.Load("UI/Common/Component/pre_Btn_ItemIcon_Gem") as GameObject;
			}
			return _itemIconPrefabForGem;
		}
	}

	/// <summary>
	/// Unix time zero in UTC, the base for turning ExpiredAt into a date.
	/// </summary>
	static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
	public MessageItem messageItem { get; private set; }

	void onAcceptMessageItem()
	{
		// If no handler is assigned, the click does nothing.
		if (OnAcceptMessageItem != null)
		{
			OnAcceptMessageItem(messageItem);
		}
	}

	public void SetMessageInfo(MessageItem messageitem)
	{
		messageItem = messageitem;

		titleLabel.text = messageItem.ItemName;
		// The quantity sits between a prefix string and a suffix string taken from the string
		// table.
		quantityLabel.text = G.stringsParamHolder.Param<string>(393220, 1) + messageItem.Quantity + G.stringsParamHolder.Param<string>(393221, 1);
		switch (messageItem.ItemType)
		{
			case LANRIVEX.Api.Message.MessageItemType.Item:
				// Each icon kind is created only when this row has none of it yet, so repeated
				// calls do not stack icons under itemIconPosition.
				if (itemIcon == null)
				{
					var iconObject = NGUITools.AddChild(itemIconPosition.gameObject, ItemIconPrefab);
					itemIcon = iconObject.AddComponent<ItemIconComponent>();

					var itemInfo = new ItemInfo();
					itemInfo.MasterItemId = messageItem.MasterId;
					// The ItemInfo carries only the master id and an Id of 1; it is built just to
					// draw the icon.
					itemInfo.Id = 1;
					itemIcon.Initialize(itemInfo);
				}
				break;

			case LANRIVEX.Api.Message.MessageItemType.Jewel:
				if (itemIconJewel == null)
				{
					itemIconJewel = JewelIconComponent.InstantiateComponent(itemIconPosition.gameObject, true);
					// A new Jewel record gets only the master id, cast to ushort. Its Id and Sub
					// stay at their defaults when the JewelInfo is built from it.
					var jewelInfo = new LANRIVEX.Api.Jewel();
					jewelInfo.MasterJewelId = (ushort)messageItem.MasterId;
					var jewel = new JewelInfo((ulong)jewelInfo.Id, (ushort)jewelInfo.MasterJewelId, (byte)1, (byte)jewelInfo.Sub);
					itemIconJewel.Initialize(jewel);
				}
				break;
			// Every other item type is drawn as an etc item looked up by master id.
			default:
				if (itemIconOthers == null)
				{
					itemIconOthers = EtcItemIconComponent.MakeIcon(itemIconPosition.gameObject.transform);
					var etcData = EtcItemData.Get(messageItem.MasterId);
					itemIconOthers.Setup(etcData);
				}
				break;
		}

		// In a .NET custom format, '/' is the culture's date separator, so some cultures show
		// another character here.
		receivableLimitLabel.text = FromUnixTime(messageItem.ExpiredAt).ToString("yyyy/MM/dd");
		infoLabel.text = messageItem.Title;
	}

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);

		switch (obj.name)
		{
			case "node0":
				itemIconPosition = obj.obj.GetComponent<Transform>();
				break;

			case "Lbl_name":
				titleLabel = obj.obj.GetComponent<UILabel>();
				break;

			case "Lbl_count":
				quantityLabel = obj.obj.GetComponent<UILabel>();
				break;

			case "Lbl_date":
				receivableLimitLabel = obj.obj.GetComponent<UILabel>();
				break;

			case "Lbl_info":
				infoLabel = obj.obj.GetComponent<UILabel>();
				break;
		}
	}

	protected override void InitializeAfterSetupGameObjectList()
	{
		base.InitializeAfterSetupGameObjectList();
		Art_GameObjectList artGameObjectList = CurrentGameObjectList;

		// The accept button is looked up by name once the whole list is set up, not inside
		// SetupByGameObjectData.
		EventDelegate.Add(artGameObjectList.FindByName("Btn_accept").GetComponent<UIButton>().onClick, onAcceptMessageItem);
	}

	static DateTime FromUnixTime(long unixTime)
	{
		var epoch = UnixEpoch;
		// Adds the seconds to the UTC epoch and converts the result to local time. For example,
		// 86400 is midnight UTC one day after the epoch, which shows as the previous day in time
		// zones behind UTC.
		return epoch.AddSeconds(unixTime).ToLocalTime();
	}
}
