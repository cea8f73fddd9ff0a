/*
 * Shows an item's jewel sockets in compact form, as six sprites, and makes the whole view a
 * button. Named children "icon0" to "icon5" become slots 0 to 5. UpdateSocketView stores the item
 * and a callback, hides the view when there is no item, then lights one sprite per attached jewel
 * followed by one per master-defined jewel. Tapping the view passes the stored item to the
 * callback; the button is enabled only for items that are not materials.
 */
using System;
using System.Collections.Generic;
using UniLinq;

/**
 * @brief          宝石欄を小さく表示するビュー
 */
public class SmallJewelSocketViewComponent : GameObjectListComponentBase
{
    /// <summary>
    /// Slot index 0 to 5 mapped to the sprite showing that socket.
    /// </summary>
    private Dictionary<int, UISprite> socketIcons = new Dictionary<int,UISprite>();
    public Action<ItemInfo> OnSmallJewelSocketEvent;
    public ItemInfo currentItemInfo{ get; private set; }

    private UIButton button;

    public static string PrefabPath
	{
          get { return "UI/Common/Component/pre_Grp_gemSlotSmall"; }
	}
	public static UnityEngine.GameObject Prefab
	{
		get
		{
               return UnityEngine.Resources.Load(PrefabPath) as UnityEngine.GameObject;
		}
	}

	/**
		* @brief Factoryメソッド
		*        このクラスをコンポーネントとしてインスタンス化後、返します。
		* @param parent 生成するオブジェクトの親
		*/
	public static SmallJewelSocketViewComponent InstantiateComponent(UnityEngine.GameObject parent)
	{
          UnityEngine.GameObject obj = NGUITools.AddChild(parent, SmallJewelSocketViewComponent.Prefab);
		SmallJewelSocketViewComponent component = obj.GetComponent<SmallJewelSocketViewComponent>();
		if (component == null)
		{
               component = obj.AddComponent<SmallJewelSocketViewComponent>();
		}

		return component;
	}

     protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);

		switch (obj.name)
		{
		case "icon0":
			SetupJewelSocketIconComponent(0, obj.obj);
			break;

		case "icon1":
			SetupJewelSocketIconComponent(1, obj.obj);
			break;

		case "icon2":
			SetupJewelSocketIconComponent(2, obj.obj);
			break;

		case "icon3":
			SetupJewelSocketIconComponent(3, obj.obj);
			break;

		case "icon4":
			SetupJewelSocketIconComponent(4, obj.obj);
			break;

          case "icon5":
               SetupJewelSocketIconComponent(5, obj.obj);
               break;
		}
	}

	/**
		* @brief ボタンのタップイベントとタップ音を設定し、ボタンを無効にしておく
		*/
     protected override void Awake()
     {
          base.Awake();

          // Expects a UIButton on this same GameObject. The button stays disabled until
          // UpdateSocketView enables it.
          this.button = this.GetComponent<UIButton>();
          EventDelegate.Add(button.onClick,OnSmallJewelSocket);
          SoundTriggerComponent.AddSoundComponent(button, SoundTriggerComponent.eSoundType.SE_PUSH);
          button.isEnabled = false;
     }

	/**
			* @brief 宝石スロットのコンポーネント取得し各ディクショナリへ保存する
			* @param index どのスロットかのインデックス番号
			*/
	private void SetupJewelSocketIconComponent(int index, UnityEngine.GameObject obj)
	{
          // Uses the indexer, so setting up the same slot again replaces its sprite instead of
          // throwing.
          socketIcons[index] = obj.GetComponent<UISprite>();
	}

	/**
		* @brief 宝石を付与する
		* @param info 情報
		*/
     public void UpdateSocketView(ItemInfo info, Action<ItemInfo> onDelegate)
	{
          this.currentItemInfo = info;
          this.OnSmallJewelSocketEvent = onDelegate;
          // Resets the button and hides every sprite before the new item is applied, so nothing
          // from the previous item remains.
          button.isEnabled = false;
          // A null item hides the whole view, leaving the button disabled and all sprites off.
          this.gameObject.SetActive(currentItemInfo != null);
          foreach(var items in socketIcons)
          {
               items.Value.enabled = false;
          }

          if (currentItemInfo != null)
          {
               // Material items leave the button disabled.
               button.isEnabled = !currentItemInfo.Master.IsMaterial;
               List<JewelInfo> jewelList = info.JewelIds.Select(id => G.JewelInventory.Inventory.GetItemInfoById(id)).ToList();
      
               JewelInfo[] old = jewelList.ToArray();

               for (var i = 0; i < old.Length; i++)
               {
                    // A jewel id that resolves to null leaves its sprite hidden. Example: an
                    // attached jewel whose series is 3 uses "spr_gem_smallIcon_3".
                    socketIcons[i].enabled = (old[i] != null);
                    if (socketIcons[i].enabled)
                    {
                         socketIcons[i].spriteName = string.Format("spr_gem_smallIcon_{0}", old[i].Master.series);
                    }
               }

               for (int i = 0; i < info.MasterJewelIds.Count; i++)
               {
                    // Master jewels fill the slots after the attached ones: with 2 attached and 1
                    // master, the master jewel goes to slot 2 and uses the "Side" sprite for its
                    // series.
                    JewelInfo jewel = G.JewelInventory.Util.GetRamdomJewelInfo(info.MasterJewelIds.ToArray()[i]);
                    var index = old.Length + i;
                    socketIcons[index].enabled = (jewel != null);
                    if (socketIcons[index].enabled)
                    {
                         socketIcons[index].spriteName = string.Format("spr_gem_smallIconSide_{0}", jewel.Master.series);
                    }
               }
          }
	}
     
     private void OnSmallJewelSocket()
     {
          if (OnSmallJewelSocketEvent != null)
          {
               // Passes the item last given to UpdateSocketView, which can be null.
               OnSmallJewelSocketEvent(currentItemInfo);
          }
     }
}
