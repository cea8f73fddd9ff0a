/*
 * Shows one equipment banner: the item's name, icon, first skill and jewel sockets. Child nodes
 * are bound by name during setup. SetData then fills them, or blanks them when the item is null. A
 * tap on the banner passes the current item to the callback given to SetData, and a tap on a jewel
 * socket opens the socket detail.
 */
using UnityEngine;


public class ItemOutlineBannerComponent : GameObjectListComponentBase, IItemInfomation
{
	private UIButton bannerButton;
	private UILabel itemNameLabel;
	public ItemIconComponent itemIcon;
	private System.Action<ItemInfo> OnItemOutlineBanner;
	private LANRIVEX.Tables.Item currentItemMaster;
	private SkillDetailComponent skillDetailComponent;
	private SmallJewelSocketViewComponent smallJewelSocket;

	/// <summary>
	/// Loads the prefab from Resources on every access.
	/// </summary>
	public static GameObject Prefab
	{
		get
		{
			string kResouceUrl = "UI/Common/Component/pre_Btn_equipBanner";
			return Resources.Load(kResouceUrl) as GameObject;
		}
	}

	public static ItemOutlineBannerComponent InstantiateComponent(GameObject parent)
	{
		GameObject obj = NGUITools.AddChild(parent, Prefab);
		return obj.AddComponent<ItemOutlineBannerComponent>();
	}

	public ItemInfo currentItemInfo
	{
		get;
		private set;
	}

	// 子供のオブジェクトリストが設定されたある
	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);

		switch (obj.name)
		{
		case "button0":
			{
				bannerButton = obj.obj.GetComponent<UIButton>();
				EventDelegate.Add(bannerButton.onClick, OnItemButton);
				SoundTriggerComponent.AddSoundComponent(bannerButton, SoundTriggerComponent.eSoundType.SE_PUSH);
			}
			break;
		case "item_icon":
			{
				// The icon prefab may not already carry ItemIconComponent, so one is added if none
				// is found.
				GameObject icon = NGUITools.AddChild(obj.obj, ItemIconComponent.ItemIconPrefab);
				itemIcon = icon.GetComponent<ItemIconComponent>();
				if (itemIcon == null)
				{
					itemIcon = icon.AddComponent<ItemIconComponent>();
				}
			}
			break;
		case "item_name":
			{
				itemNameLabel = obj.obj.GetComponent<UILabel>();
			}
			break;
		case "skill_objectList2":
			skillDetailComponent = obj.obj.AddComponent<SkillDetailComponent>();
			break;
		case "node0":
			{
				smallJewelSocket = SmallJewelSocketViewComponent.InstantiateComponent(obj.obj);
			}
			break;
		}
	}

	/// <summary>
	/// 表示するアイテム情報の設定
	/// </summary>
	/// <param name="itemInfo">Item_info.</param>
	public void SetData(ItemInfo itemInfo, System.Action<ItemInfo> onItemOutlineBanner = null)
	{
		// A null item clears the banner instead of drawing it.
		if (itemInfo == null)
		{
			SetEmptyUI();
			return;
		}

		currentItemInfo = itemInfo;
		currentItemMaster = currentItemInfo.Master;

		itemNameLabel.text = currentItemMaster.name_str_id;
		itemIcon.Initialize(currentItemInfo);

		// The callback is replaced on every call; leaving it as the default null makes banner taps
		// do nothing.
		OnItemOutlineBanner = onItemOutlineBanner;
		// ビルドアップ関連
		SetSkillUI(new LANRIVEX.Tables.Skill(currentItemMaster.skill1), currentItemInfo);

		// The socket view is turned back on here because SetEmptyUI hides it.
		smallJewelSocket.gameObject.SetActive(true);
		smallJewelSocket.UpdateSocketView(itemInfo, OnJewelButton);
	}

	/// <summary>
	/// UIの各種アイテム情報を非表示にする
	/// </summary>
	private void SetEmptyUI()
	{
		currentItemInfo = null;
		// The name label takes its text from stringsParamHolder instead of an item name.
		itemNameLabel.text = G.stringsParamHolder.Param<string>(0x19C47, 1);
		smallJewelSocket.gameObject.SetActive(false);
		itemIcon.Initialize(null);

		// Clearing the callback means a tap on an empty banner invokes nothing.
		OnItemOutlineBanner = null;

		skillDetailComponent.EmptyUI();
	}

	/// <summary>
	/// ビルドアップスキルのUIを設定する
	/// </summary>		
	private void SetSkillUI(LANRIVEX.Tables.Skill skill, ItemInfo itemInfo)
	{
		skillDetailComponent.SetSkillUI(skill, itemInfo);
	}

	/// <summary>
	/// アイテムバナーボタンの押下処理
	/// </summary>
	private void OnItemButton()
	{
		if (OnItemOutlineBanner != null)
		{
			// Passes currentItemInfo as it stands at the time of the tap.
			OnItemOutlineBanner(currentItemInfo);
		}
	}

	/// <summary>
	/// ジュエルボタンの押下処理
	/// </summary>
	public void OnJewelButton(ItemInfo item)
	{
		// Sockets with no item, or with Id 0, are ignored.
		if (item != null && item.Id != 0)
		{
			LANRIVEX.Task.CommonUITask.OpenItemSocketDetail(item);	
		}
	}
}
