/*
 * Shows one package item as a banner: an item icon plus one of four label layouts.
 * SetupByGameObjectData builds a normal layout from list0 and three stamp stone layouts from list1
 * to list3, each with its own set of label names, and wires the touch button. Setup stores the
 * item, fills the icon from whichever of Item, Stack or Jewel is set, and picks a layout. The
 * choice depends on whether the item is a stone-type stack and on its BasicCount and BonusCount. A
 * press sends the stored item to OnPushBanner, and LoadPrefab supplies the prefab that callers
 * instantiate for each banner.
 */
using System;
using UnityEngine;
using LANRIVEX;

/// <summary>
/// ストアのパッケージ内アイテム.
/// </summary>
public class StoreInPackageBannerComponent : GameObjectListComponentBase
{
    /// <summary>
    /// 通常タイプ.
    /// </summary>
    private class UINormal
    {
        /// <summary>ルート.</summary>
        private GameObject root;
        /// <summary>名称+数.</summary>
        private UILabel nameAndCountLabel;

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="objList">オブジェクトリスト.</param>
        public UINormal(Art_GameObjectList objList)
        {
            // The root is the list's own object, so SetActive shows or hides this whole layout.
            this.root = objList.gameObject;
            this.nameAndCountLabel = objList.FindByName("text0").GetComponent<UILabel>();
        }

        /// <summary>
        /// セットアップ.
        /// </summary>
        /// <param name="itemName">アイテム名.</param>
        /// <param name="itemCount">アイテム数.</param>
        public void Setup(string itemName, uint itemCount)
        {
            // Looks up the number color from the art parameters by name. The color, the item name
            // and the grouped count are then placed into a string-table format.
            string colorCode = G.ArtParams.FindOtherColorData("STORE_NUMBER").ToNGUILabelColorCode;
            this.nameAndCountLabel.text = LANRIVEX.Tables.String.Format(393848, new object[] { colorCode, itemName, itemCount.ToString("#,0") });
        }

        /// <summary>
        /// アクティブ状態の設定.
        /// </summary>
        /// <param name="isActive">アクティブ状態.</param>
        public void SetActive(bool isActive)
        {
            this.root.SetActive(isActive);
        }
    }

    /// <summary>
    /// スタンプ石の種類.
    /// </summary>
    private class UIStone
    {
        /// <summary>ルート.</summary>
        private GameObject root;
        /// <summary>名称.</summary>
        private UILabel nameLabel;
        /// <summary>有償数.</summary>
        private UILabel chargedCountLabel;
        /// <summary>無償数.</summary>
        private UILabel freeCountLabel;
        /// <summary>分配日数.</summary>
        private UILabel distributionDayCountLabel;

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="objList">オブジェクトリスト.</param>
        public UIStone(Art_GameObjectList objList, string nameCode, string chargedCode, string freeCode, string distributionCode)
        {
            // An empty code means this layout has no such label. GetLabel then returns null, and
            // SetLabel skips null labels, so the same Setup works for every stone layout.
            this.root = objList.gameObject;
            this.nameLabel = this.GetLabel(objList, nameCode);
            this.chargedCountLabel = this.GetLabel(objList, chargedCode);
            this.freeCountLabel = this.GetLabel(objList, freeCode);
            this.distributionDayCountLabel = this.GetLabel(objList, distributionCode);
        }

        /// <summary>
        /// ラベルの取得
        /// </summary>
        /// <param name="objList">リストオブジェクト.</param>
        /// <param name="code">コード.</param>
        /// <returns>ラベル.</returns>
        private UILabel GetLabel(Art_GameObjectList objList, string code)
        {
            // Returns null both for an empty code and for a name that is not found in the list.
            if (string.IsNullOrEmpty(code))
            {
                return null;
            }
            else
            {
                GameObject obj = objList.FindByName(code);
                if (obj != null)
                {
                    return obj.GetComponent<UILabel>();
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// セットアップ.
        /// </summary>
        /// <param name="itemData">アイテムデータ.</param>
        public void Setup(LANRIVEX.Task.StoreItemData.PackageItem itemData)
        {
            string colorCode = G.ArtParams.FindOtherColorData("STORE_NUMBER").ToNGUILabelColorCode;
            // The item's name_str_id is shown as the name text.
            this.SetLabel(this.nameLabel, itemData.Stack.Master.name_str_id);
            // The charged count is shown only when positive; otherwise the label is cleared so an
            // earlier value does not remain.
            if (0 < itemData.BasicCount)
            {
                this.SetLabel(this.chargedCountLabel, LANRIVEX.Tables.String.Format(393854, new object[] { colorCode, itemData.BasicCount.ToString("#,0") }));
            }
            else
            {
                this.SetLabel(this.chargedCountLabel, string.Empty);
            }
            if (0 < itemData.BonusCount)
            {
                this.SetLabel(this.freeCountLabel, LANRIVEX.Tables.String.Format(393854, new object[] { colorCode, itemData.BonusCount.ToString("#,0") }));
            }
            else
            {
                this.SetLabel(this.freeCountLabel, string.Empty);
            }
            // The day count is shown only for more than one day. For 30 the format gets "30",
            // while 1 or 0 clears the label.
            if (1 < itemData.DevideDays)
            {
                this.SetLabel(this.distributionDayCountLabel, LANRIVEX.Tables.String.Format(393853, new object[] { colorCode, itemData.DevideDays.ToString() }));
            }
            else
            {
                this.SetLabel(this.distributionDayCountLabel, string.Empty);
            }
        }

        /// <summary>
        /// ラベルの設定.
        /// </summary>
        /// <param name="label">ラベル.</param>
        /// <param name="text">テキスト.</param>
        private void SetLabel(UILabel label, string text)
        {
            // Null labels belong to layouts that lack that field, and they are skipped.
            if (label != null) {
                label.text = text;
            }
        }

        /// <summary>
        /// アクティブ状態の設定.
        /// </summary>
        /// <param name="isActive">アクティブ状態.</param>
        public void SetActive(bool isActive)
        {
            this.root.SetActive(isActive);
        }
    }

    /// <summary>アイテムアイコン.</summary>
    private MultipleItemIconComponent itemIcon;
    /// <summary>通常タイプのUI.</summary>
    private UINormal normalUI;
    /// <summary>課金スタンプ石のみのUI</summary>
    private UIStone stoneChargedOnlyUI;
    /// <summary>課金スタンプ石+無料スタンプ石のUI.</summary>
    private UIStone stoneChargedAndFreeUI;
    /// <summary>非課金スタンプ石のUI.</summary>
    private UIStone stoneFreeOnlyUI;
    /// <summary>アイテムデータ.</summary>
    private LANRIVEX.Task.StoreItemData.PackageItem data;
    /// <summary>アイテム押下.</summary>
    public Action<LANRIVEX.Task.StoreItemData.PackageItem> OnPushBanner;

    /// <summary>
    /// ロード.
    /// </summary>
    /// <returns>プレハブ.</returns>
    public static GameObject LoadPrefab()
    {
        // Resources.Load returns null when nothing exists at the path, and the as cast gives null
        // if the asset is not a GameObject.
        return Resources.Load("UI/Common/Component/pre_Grp_store_banner_s") as GameObject;
    }

    /// <summary>
    /// バナー押下.
    /// </summary>
    private void PushBanner()
    {
        if (this.OnPushBanner != null)
        {
            this.OnPushBanner(this.data);
        }
    }

    /// <summary>
    /// ゲームオブジェクトデータをもとにセットアップ.
    /// </summary>
    /// <param name="obj">ゲームオブジェクトデータ.</param>
    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        switch (obj.name)
        {
            case "node0": // アイコン.
                {
                    // Adds the icon component at runtime and destroys the placeholder children
                    // under the icon node.
                    this.itemIcon = obj.obj.AddComponent<MultipleItemIconComponent>();
                    this.itemIcon.gameObject.DestroyAllChildren();
                }
                break;
            case "button0": // タッチボタン.
                {
                    UIButton button = obj.obj.GetComponent<UIButton>();
                    EventDelegate.Add(button.onClick, this.PushBanner);
                }
                break;
            case "list0": // 通常タイプ.
                {
                    this.normalUI = new UINormal(obj.obj.GetComponent<Art_GameObjectList>());
                }
                break;
            case "list1": // スタンプ石（課金）.
                {
                    // The charged-only layout has a name label and a charged label, with no free
                    // or day labels.
                    this.stoneChargedOnlyUI = new UIStone(obj.obj.GetComponent<Art_GameObjectList>(), "text0", "text1", string.Empty, string.Empty);
                }
                break;
            case "list2": // スタンプ石（課金、非課金）.
                {
                    // The charged-and-free layout adds a free label in text2 and has no day label.
                    this.stoneChargedAndFreeUI = new UIStone(obj.obj.GetComponent<Art_GameObjectList>(), "text0", "text1", "text2", string.Empty);
                }
                break;
            case "list3": // スタンプ石（非課金）.
                {
                    // The free-only layout has no charged label, and text1 and text2 serve as its
                    // free and day labels.
                    this.stoneFreeOnlyUI = new UIStone(obj.obj.GetComponent<Art_GameObjectList>(), "text0", string.Empty, "text1", "text2");
                }
                break;
        }
    }

    /// <summary>
    /// 設定.
    /// </summary>
    /// <param name="itemData">データ.</param>
    public void Setup(LANRIVEX.Task.StoreItemData.PackageItem itemData)
    {
        // Stored so that a later banner press can pass this item to OnPushBanner.
        this.data = itemData;
        // Clears the icon first, then sets it from the first non-null of Item, Stack and Jewel in
        // that order. If all three are null, the icon stays empty.
        this.itemIcon.Clear();
        if (itemData.Item != null)
        {
            this.itemIcon.Setup(itemData.Item);
        }
        else
        if (itemData.Stack != null)
        {
            this.itemIcon.Setup(itemData.Stack);
        }
        else if (itemData.Jewel != null)
        {
            this.itemIcon.Setup(itemData.Jewel);
        }

        // The flag is true only for a stacked item whose stacked item ID counts as a stone type;
        // every other case uses the normal layout.
        bool otherFlag = (itemData.Stack != null && EtcItemData.IsStoneType(itemData.Stack.MasterStackedItemId));
        // アイテムタイプに合わせて、切り替え
        this.normalUI.SetActive(!otherFlag);
        // For the normal layout, all three stone layouts are hidden. A Jewel's name comes from
        // Master.name, while Item and Stack use name_str_id, and BasicCount is the count in every
        // case.
        if (!otherFlag)
        {
            this.stoneChargedOnlyUI.SetActive(false);
            this.stoneChargedAndFreeUI.SetActive(false);
            this.stoneFreeOnlyUI.SetActive(false);

            if (itemData.Item != null) {
                this.normalUI.Setup(itemData.Item.Master.name_str_id, itemData.BasicCount);
            }
            else if (itemData.Stack != null) {
                this.normalUI.Setup(itemData.Stack.Master.name_str_id, itemData.BasicCount);
            }
            else if (itemData.Jewel != null) {
                this.normalUI.Setup(itemData.Jewel.Master.name, itemData.BasicCount);
            }
        }
        else
        {
            // Basic 100 with Bonus 20 uses the combined layout. Basic 100 with Bonus 0 uses the
            // charged-only layout, and Basic 0 with Bonus 50 uses the free-only layout. Basic 0
            // with Bonus 0 reaches the charged-only branch, where the charged label ends up empty.
            if (0 < itemData.BonusCount && 0 < itemData.BasicCount) {
                this.stoneChargedOnlyUI.SetActive(false);
                this.stoneFreeOnlyUI.SetActive(false);
                this.stoneChargedAndFreeUI.SetActive(true);
                this.stoneChargedAndFreeUI.Setup(itemData);
            }
            else if (itemData.BonusCount == 0) {
                this.stoneFreeOnlyUI.SetActive(false);
                this.stoneChargedAndFreeUI.SetActive(false);
                this.stoneChargedOnlyUI.SetActive(true);
                this.stoneChargedOnlyUI.Setup(itemData);
            }
            else if (itemData.BasicCount == 0) {
                this.stoneChargedAndFreeUI.SetActive(false);
                this.stoneChargedOnlyUI.SetActive(false);
                this.stoneFreeOnlyUI.SetActive(true);
                this.stoneFreeOnlyUI.Setup(itemData);
            }
        }
    }
}
