/*
 * Shows the item currently equipped in one region slot, together with a scrollable, sortable list
 * of candidates to replace it. Awake builds the list and the sort popup from named children.
 * SetData then refills the list, moves the remove button below the last row and decides whether
 * that button may show. Picking a list item or pressing the remove button posts a message to the
 * character equip task.
 */
using UnityEngine;
using UniLinq;
using System.Collections.Generic;

public class CharacterEquipSelectEquipChangeComponent : GameObjectListComponentBase
{
	public enum eAnimationType : int
	{
		Open,
		Close,
	}

	private ItemOutlineBannerComponent currentItemBanner;
	private ItemInfoScrollViewComponent itemInfoScrollView;

	private UIButton removeCurrentEquipmentButton;

	private Collider backscreenCollider;

	private	UIGrid	uigrid;
	private	UIScrollView	scrollView;

	private ItemInventorySortButton inventorySortButton;

	private Dictionary<eAnimationType, Art_UIPlayTweens> animations = new Dictionary<eAnimationType, Art_UIPlayTweens>();

	protected override void Awake()
	{
		base.Awake();
		// Runs in Awake because SetData relies on the itemInfoScrollView created here.
		SetupScrollView();
	}

	// Use this for initialization
	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);

		switch (obj.name)
		{
		case "tween0":
			animations[eAnimationType.Open] = obj.obj.GetComponent<Art_UIPlayTweens>();
			animations[eAnimationType.Open].AttachTweenObserver();
			break;
		case "tween1":
			animations[eAnimationType.Close] = obj.obj.GetComponent<Art_UIPlayTweens>();
			animations[eAnimationType.Close].AttachTweenObserver();
			break;
		case "btn_item_now":
			this.currentItemBanner = ItemOutlineBannerComponent.InstantiateComponent(obj.obj);
			break;
		case "button1":
			this.removeCurrentEquipmentButton = obj.obj.GetComponent<UIButton>();
			EventDelegate.Add(removeCurrentEquipmentButton.onClick, OnRemoveEquipmentBanner);
			// SE
			SoundTriggerComponent.AddSoundComponent(removeCurrentEquipmentButton, SoundTriggerComponent.eSoundType.SE_PUSH);
			break;
		case "text0":
			obj.GetComponent<UILabel>().text = G.stringsParamHolder.Param<string>(105555u, 1);
			break;
		case "collision":
			this.backscreenCollider = obj.GetComponent<Collider>();
			break;
		}
	}

	public void SetupScrollView()
	{
		Art_GameObjectList artGameObjectList = GetComponent<Art_GameObjectList>();

		var uiPopupList = artGameObjectList.FindByName("popuplist").GetComponent<UIPopupList>();
		this.scrollView = artGameObjectList.FindByName("itemList_scrollView").GetComponent<UIScrollView>();
		this.uigrid = artGameObjectList.FindByName("grp_item_List").GetComponent<UIGrid>();
		// Reuses a sort button already on the popup list, so a second one is not added.
		inventorySortButton = uiPopupList.GetComponent<ItemInventorySortButton>();
		if (inventorySortButton == null)
		{
			inventorySortButton = uiPopupList.gameObject.AddComponent<ItemInventorySortButton>();
		}

		this.itemInfoScrollView = scrollView.gameObject.AddComponent<ItemInfoScrollViewComponent>();
		// OnItemBannerFromList is handed to the list as its item callback.
		itemInfoScrollView.Initialize(scrollView, uigrid, OnItemBannerFromList);

		var useSortType = new List<ItemInventorySortButton.eItemSortOrderType>() // 古い順に戻しちゃいけないところを全部書いて戻せるようにしておくリスト
		{
			ItemInventorySortButton.eItemSortOrderType.NewItemPriority,
			ItemInventorySortButton.eItemSortOrderType.RarityPriority,
			ItemInventorySortButton.eItemSortOrderType.WeaponPriority,
			ItemInventorySortButton.eItemSortOrderType.ItemLevelPriority,
			ItemInventorySortButton.eItemSortOrderType.AttackPriority,
			ItemInventorySortButton.eItemSortOrderType.HP,
			ItemInventorySortButton.eItemSortOrderType.MP,
			ItemInventorySortButton.eItemSortOrderType.NewItemPriority,
			ItemInventorySortButton.eItemSortOrderType.NewItemPriority,
		};

		// The popup title sprite is looked up through CurrentGameObjectList, while the other
		// children above come from the Art_GameObjectList component.
		inventorySortButton.Initialize(uiPopupList, CurrentGameObjectList.FindByName("popup_title").GetComponent<UISprite>(), uigrid, useSortType);
	}

	#region イベント
	public void PlayAnimation(eAnimationType type, System.Action onComplete = null)
	{
		if (animations.ContainsKey(type))
		{
			Art_UIPlayTweensExtensions.Play(animations[type], (System.Action)delegate()
			{
				// Once either tween ends, the back-screen collider is left active after Open and
				// inactive after Close. An unknown type plays nothing and skips onComplete.
				this.backscreenCollider.gameObject.SetActive(type == eAnimationType.Open);
				if (onComplete != null)
				{
					onComplete();
				}
			});
		}
	}
	#endregion
	public void SetData(ItemInfo current, LANRIVEX.Utils.Equipment.RegionSlot regionSlot, List<ItemInfo> listItems)
	{
		currentItemBanner.SetData(current);

		// Clears before adding, so rows from a previously shown slot never remain.
		itemInfoScrollView.Clear();
		itemInfoScrollView.AddItems(listItems);

		{
			var position = removeCurrentEquipmentButton.transform.localPosition;
			// Places the button one row below the last list row. For example, with 5 items,
			// cellHeight 120 and grid y -40, posY is -(5*120) + (-40) = -640.
			var posY = -(listItems.Count * this.uigrid.cellHeight) + this.uigrid.transform.localPosition.y;
			removeCurrentEquipmentButton.transform.localPosition = new Vector3(position.x, posY, position.z);
		}
		// The button shows only when something is equipped and the region/slot pair is not listed
		// in CharacterUtil.EquipmentMustRegionSlot.
		removeCurrentEquipmentButton.gameObject.SetActive(current != null &&
			// 装備を外せない場所じゃない、なら
			!CharacterUtil.EquipmentMustRegionSlot.Any(item => item.Region == regionSlot.Region && item.Slot == regionSlot.Slot));
	}

	#region イベント メソッド
	public void OnItemBannerFromList(ItemInfo item)
	{
		// The chosen item travels as the message payload.
		G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.CharacterEquipTask, LANRIVEX.Task.CharacterEquipTask.MessageID_EquipChangeConfirm, item);
	}

	public void OnRemoveEquipmentBanner()
	{
		// Removal posts with a null payload, so no item is attached to the message.
		G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.CharacterEquipTask, LANRIVEX.Task.CharacterEquipTask.MessageID_RemoveEquip, null);
	}
	#endregion

}
