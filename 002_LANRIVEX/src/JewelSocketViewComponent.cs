/*
 * Shows up to six jewel sockets for an item and reports socket taps. Icons are collected by slot
 * index into socketIcons, from children named "Btn_Skt_1" to "Btn_Skt_6" and from the list set in
 * the Inspector. InitializeAfterSetupGameObjectList then gives every collected icon a tap handler
 * that forwards the jewel and the index to OnTapSlot and OnTapSlotToIndex. UpdateSocketView puts
 * the item's attached jewels first and its master-defined jewels after them, and shows a cover
 * over sockets 5 and 6 when a master jewel is missing. A hidden cover button can be laid over the
 * sockets with SetCoverButtonEnable.
 */
using System;
using System.Collections.Generic;
using UniLinq;

/**
 * @brief          付与した宝石欄のビュー
 *                 このコンポーネント自身はアニメーションを含まない。
 *                 含む場合はInspectorからアニメーションを付与するのが望ましい。
 */
public class JewelSocketViewComponent : GameObjectListComponentBase
{
    /// <summary>
    /// Assigned in the Inspector; an entry's position in this list becomes its slot index in Awake.
    /// </summary>
    [UnityEngine.SerializeField]
     private List<JewelSocketIconComponent> socketIconList = new List<JewelSocketIconComponent>();
     /// <summary>
     /// Maps slot index (0 to 5) to its icon; registering the same index again replaces the icon.
     /// </summary>
     private Dictionary<int, JewelSocketIconComponent> socketIcons = new Dictionary<int,JewelSocketIconComponent>();

     // マスター値の宝石格納場所のカバー用
     private UISprite socket5CoverSprite;
     private UISprite socket6CoverSprite;

     private UIButton slotCoverButton;

     // 以下Action郡
     private Action OnTapSlotCoverButton;

     // 計算を行わない
     public Action<JewelInfo> OnTapSlot; 
     // 付与時にIndex座標を渡す
     public Action<int> OnTapSlotToIndex;

     public static string PrefabPath
     {
          get { return "UI/Common/Component/pre_Grp_GemSocket"; }
     }
     /// <summary>
     /// Loads the prefab from Resources again on every access.
     /// </summary>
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
     public static JewelSocketViewComponent InstantiateComponent(UnityEngine.GameObject parent)
     {
          UnityEngine.GameObject obj = NGUITools.AddChild(parent, JewelSocketViewComponent.Prefab);
          JewelSocketViewComponent component = obj.GetComponent<JewelSocketViewComponent>();
          if (component == null)
          {
               component = obj.AddComponent<JewelSocketViewComponent>();
          }

          return component;
     }

     protected override void SetupByGameObjectData(GameObjectData obj)
     {
          base.SetupByGameObjectData(obj);

          switch (obj.name)
          {
          // A child named "Btn_Skt_N" goes into slot N-1, so "Btn_Skt_1" is slot 0.
          case "Btn_Skt_1":
               SetupJewelSocketIconComponent(0, obj.obj);
               break;

          case "Btn_Skt_2":
               SetupJewelSocketIconComponent(1, obj.obj);
               break;

          case "Btn_Skt_3":
               SetupJewelSocketIconComponent(2, obj.obj);
               break;

          case "Btn_Skt_4":
               SetupJewelSocketIconComponent(3, obj.obj);
               break;

          case "Btn_Skt_5":
               SetupJewelSocketIconComponent(4, obj.obj);
               break;

          case "Btn_Skt_6":
               SetupJewelSocketIconComponent(5, obj.obj);
               break;

          case "Spr_5_cover":
               socket5CoverSprite = obj.obj.GetComponent<UISprite>();
               break;

          case "Spr_6_cover":
               socket6CoverSprite = obj.obj.GetComponent<UISprite>();
               break;

          case "button0":
               slotCoverButton = obj.GetComponent<UIButton>();
               // The click handler is attached once here, while the action it calls is swapped
               // later. The button starts hidden until SetCoverButtonEnable shows it.
               EventDelegate.Add(slotCoverButton.onClick, PushOverwrapButton);
               slotCoverButton.gameObject.SetActive(false);
               break;
          }
     }

     /**
      * @brief 保持している宝石スロットのタップイベントを設定する
      */
     protected override void InitializeAfterSetupGameObjectList()
     {
          // Only icons already in socketIcons at this point get a tap handler.
          SetupTapSocketEvent();
     }

     protected override void Awake()
     {
          base.Awake();

          if (socketIconList.Count > 0)
          {
               for (int i = 0; i < socketIconList.Count; i++)
               {
                    if (socketIconList[i] != null)
                    {
                         // An icon from the Inspector list replaces any icon already registered
                         // under the same index by a named child.
                         SetupJewelSocketIconComponent(i, socketIconList[i].gameObject);
                    }
               }
          }
     }

     /**
      * @brief 宝石スロットのコンポーネント取得し各ディクショナリへ保存する
      * @param index どのスロットかのインデックス番号
      */
     private void SetupJewelSocketIconComponent(int index, UnityEngine.GameObject obj)
     {
          // Adds the icon component when the object lacks one, so every registered slot has one.
          JewelSocketIconComponent component = obj.GetComponent<JewelSocketIconComponent>();
          if (component == null)
          {
               component = obj.AddComponent<JewelSocketIconComponent>();
          }

          if (socketIcons.ContainsKey(index))
          {
               socketIcons[index] = component;
          }
          else
          {
               socketIcons.Add(index, component);
          }
     }

     /**
     * @brief 宝石スロットのタップイベントを設定する
     */
     private void SetupTapSocketEvent()
     {
          foreach (var item in socketIcons)
          {
               // Copies the key into a local so each handler reports its own slot index.
               var index = item.Key;
               item.Value.OnTapSocketIcon =
                    (jewel) =>
                    {
                         // OnTapSlot receives the jewel first, then OnTapSlotToIndex receives the
                         // index.
                         PushSlot(jewel);
                         PushSlotToIndex(index);
                    };
          }
     }

     /**
      * @brief ボタンアクションの有効無効を変更する
      * @param isEnable 無効にする場合はfalseを入力
      */
     public void SetButtonsEnable(bool isEnable)
     {
          foreach(var item in socketIcons)
          {
               item.Value.SetButtonEnable(isEnable);
          }
     }

     /**
      * @brief Overwrapしているボタンの有効無効を変更する
      * @param isEnable 無効にする場合はfalseを入力
      * @param onPush 処理を登録する場合は入力
      */
     public void SetCoverButtonEnable(bool isEnable, Action onPush)
     {
          // Shows or hides the cover and replaces any earlier callback. Passing null makes a tap
          // play no sound and call nothing.
          slotCoverButton.gameObject.SetActive(isEnable);
          OnTapSlotCoverButton = onPush;
     }

     /**
      * @brief   現在選択されている宝石スロットのインデックスを返す
      * @return  選択されているスロットのインデックス
      *          選択されているスロットがない場合は-1
      */
     public int GetActiveSocketIndex()
     {
          // Returns the key of the first icon with an active toggle, in dictionary enumeration
          // order; with no active icon, or no icons at all, the result is -1.
          foreach(var item in socketIcons)
          {
               if(item.Value.IsToggleActive)
               {
                    return item.Key;
               }
          }

          return -1;
     }

     /**
      * @brief 宝石を付与する
      * @param info 情報
      */
     public void UpdateSocketView(ItemInfo info)
     {
          // Looks up each attached jewel id in the player's jewel inventory, keeping the order of
          // the ids.
          List<JewelInfo> jewelList = info.JewelIds.Select(id => G.JewelInventory.Inventory.GetItemInfoById(id)).ToList();
          
          // The icons are taken in the dictionary's enumeration order, and that order serves as
          // the socket position below.
          var icons = 
               (from item in socketIcons
               select item.Value).ToArray();

          JewelInfo[] old = jewelList.ToArray();

          // Socket numbers start at 1. Example: with 3 attached jewels and 2 master jewels, the
          // attached ones go to icons 0, 1, 2 as numbers 1, 2, 3, and the master ones go to icons
          // 3 and 4 as numbers 4 and 5.
          int socketNum=0;

          for(var i = 0; i < old.Length; i++)
          {
               socketNum = i + 1;
               icons[i].SetData(socketNum, old[i]);
          }

          // Attached plus master jewels must not exceed the number of icons, or icons[...] goes
          // out of range. The first master jewel controls the socket-5 cover and the second
          // controls the socket-6 cover, whatever their actual position. Example: with 4 attached
          // jewels, they land in icons 4 and 5.
          for (int i = 0; i < info.MasterJewelIds.Count; i++)
          {
               socketNum += 1;
               JewelInfo jewel = (info == null) ? null : G.JewelInventory.Util.GetRamdomJewelInfo(info.MasterJewelIds[i]);
               icons[old.Length + i].SetData(socketNum, jewel);

               if (i == 0)
               {
                    socket5CoverSprite.gameObject.SetActive(jewel == null);
               }
               else if (i == 1)
               {
                    socket6CoverSprite.gameObject.SetActive(jewel == null);
               }
          }
     }

     /**
      * @brief 交換したときの処理
      */
     public void OnReplaceJewel(JewelInfo jewel)
     {
          // Finds the first icon showing a jewel with the same Id. If none matches, nothing
          // changes.
          JewelSocketIconComponent icon =
               (from socket in socketIcons
                select socket.Value).FirstOrDefault(socket => socket.CurrentJewelInfo != null && socket.CurrentJewelInfo.Id == jewel.Id);

          if(icon != null)
          {
               // The icon is renumbered with the jewel master's socket value instead of keeping
               // its old number.
               icon.SetData(jewel.Master.socket, jewel);
          }
     }

     /**
      * @brief 宝石トグルをアクティブにする
      * @param index 選択させたい宝石のインデックス
      */
     public void SelectSocketToggle(int index)
     {
          // An index with no icon is ignored.
          if (!socketIcons.ContainsKey(index))
          {
               return;
          }

          var icon = socketIcons[index];

          // Runs the icon's tap behaviour and then turns its toggle on; SetSocketMark only moves
          // the toggle.
          icon.OnTapButton();
          icon.SetToggleState(true, true);
     }

     /**
      * @brief 宝石のトグルを入れ替え後に選択した宝石のインデックスに合わせて
      *        トグルの位置を変更する
      * @param index 選択させたい宝石のインデックス
      */
     public void SetSocketMark(int index)
     {
          if (!socketIcons.ContainsKey(index))
          {
               return;
          }

          var icon = socketIcons[index];

          // Passes false as the second argument, unlike SelectSocketToggle, and skips OnTapButton.
          icon.SetToggleState(true, false);
     }

     /**
      * @brief 現在選択している宝石のインデックスをの宝石情報を返す
      * @param index 宝石のインデックス
      * @return  付与している宝石
      */
     public JewelInfo GetSocketJewelInfo(int index)
     {
          // Returns null for an index with no icon, as well as for an icon that holds no jewel.
          if (!socketIcons.ContainsKey(index))
          {
               return null;
          }

          var component = socketIcons[index];
          return component.CurrentJewelInfo;
     }

     /**
      * @brief 初期化
      */
     public void EmptyUI()
     {
          foreach(var item in socketIcons)
          {
               // Each icon is cleared with its dictionary key as the number, so icon 0 gets 0.
               item.Value.SetData(item.Key, null);
          }
          socket5CoverSprite.gameObject.SetActive(false);
          socket6CoverSprite.gameObject.SetActive(false);
     }

     /**
      * @brief スロットイベントに登録されている関数を呼び出す
      * @param info 付与している宝石の情報
      */
     private void PushSlot(JewelInfo info)
     {
          if (OnTapSlot != null)
          {
               OnTapSlot(info);
          }
     }

     /**
      * @brief スロットイベントに登録されている関数を呼び出す
      * @param index 宝石のインデックス
      */
     private void PushSlotToIndex(int index)
     {
          if (OnTapSlotToIndex != null)
          {
               OnTapSlotToIndex(index);
          }
     }

     /**
      * @brief スロットカバーイベントに登録されている関数を呼び出す
      */
     private void PushOverwrapButton()
     {
          // The sound effect plays only when a callback is set.
          if (OnTapSlotCoverButton != null)
          {
               // SEの再生
               G.audioManager.PlaySE(AudioCueSheet_SE001.SE1002, eSOUNDPRIORITY.SYSTEM_SE);
               // コールバック
               OnTapSlotCoverButton();
          }
     }
}
