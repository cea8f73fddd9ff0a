/*
 * Sets up an item list panel from four inspector-filled data blocks: the icon scroll view, the
 * sort popup button, the item count display and the tab view. Initialize treats each block the
 * same way. It skips blocks that are null or not IsReady. Otherwise it attaches the matching
 * component to this GameObject if none is referenced yet, then passes the block to that
 * component's Initialize.
 */
using LANRIVEX.UITemplate.View;

namespace LANRIVEX.UITemplate.Panel
{
    [UnityEngine.AddComponentMenu("UITemplates/Panel/ItemListPanel")]
    public class UITemplateItemListPanelComponent : UnityEngine.MonoBehaviour
    {
        #region publicプロパティ

        [UnityEngine.Header("-- アイテムスクロールビュー")]
        [UnityEngine.SerializeField]
        public UIScrollViewComponent.UIScrollViewComponentData iconScrollViewData;

        [UnityEngine.Header("-- アイテムのソートボタン")]
        [UnityEngine.SerializeField]
        public UISortPopupButtonComponent.UIScrollPopupButtonComponentData sortPopupButtonData;

        [UnityEngine.Header("-- 所持数の表示")]
        [UnityEngine.SerializeField]
        public ItemInventoryCountComponent.ItemInventoryCountComponentData itemCountData;

        [UnityEngine.Header("-- アイテム一覧のタブ")]
        [UnityEngine.SerializeField]
        [UnityEngine.Tooltip("アイテム一覧のタブ(0: 全部, 1: ナイト, 2:ヒーラー ,3:ハンター)")]
        public UITabViewCoponent.UITabViewCoponentData sortTabComponentData;

        /// <summary>
        /// References to the components Initialize adds; Unity still serializes them although they
        /// are hidden, and a non-null reference is reused instead of adding another component.
        /// </summary>
        [UnityEngine.HideInInspector]
        public UIScrollViewComponent scrollViewComponent;

        [UnityEngine.HideInInspector]
        public UISortPopupButtonComponent sortPopupButton;

        [UnityEngine.HideInInspector]
        public ItemInventoryCountComponent inventoryCount;

        [UnityEngine.HideInInspector]
        public UITabViewCoponent sortTabViewComponent;

        #endregion

        #region publicメソッド

        public void Initialize()
        {
            // A missing or incomplete block leaves its component untouched, so the field may stay
            // null; with only itemCountData ready, for example, only inventoryCount is set.
            if (iconScrollViewData != null && iconScrollViewData.IsReady)
            {
                // Checking the field first means a second Initialize call re-initializes the
                // existing component rather than adding a duplicate.
                if (this.scrollViewComponent == null)
                {
                    this.scrollViewComponent = this.gameObject.AddComponent<UIScrollViewComponent>();
                }
                this.scrollViewComponent.Initialize(iconScrollViewData);
            }
            if (sortPopupButtonData != null && sortPopupButtonData.IsReady)
            {
                if (this.sortPopupButton == null)
                {
                    this.sortPopupButton = this.gameObject.AddComponent<UISortPopupButtonComponent>();
                }
                this.sortPopupButton.Initialize(sortPopupButtonData);
            }
            if (itemCountData != null && itemCountData.IsReady)
            {
                if (this.inventoryCount == null)
                {
                    this.inventoryCount = this.gameObject.AddComponent<ItemInventoryCountComponent>();
                }
                this.inventoryCount.Initialize(itemCountData);
            }
            if (sortTabComponentData != null && sortTabComponentData.IsReady)
            {
                if (this.sortTabViewComponent == null)
                {
                    this.sortTabViewComponent = this.gameObject.AddComponent<UITabViewCoponent>();
                }
                // The tab view is the only one whose Initialize takes a second argument, and null
                // is passed for it here.
                this.sortTabViewComponent.Initialize(sortTabComponentData, null);
            }
        }

        #endregion
    }
}
