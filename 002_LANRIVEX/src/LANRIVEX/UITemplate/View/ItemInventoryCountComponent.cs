/*
 * Shows the item inventory's current count and its limit in two labels.
 */
namespace LANRIVEX.UITemplate.View
{
    [UnityEngine.AddComponentMenu("UITemplates/View/ItemInventoryCountComponent")]
    public class ItemInventoryCountComponent : UnityEngine.MonoBehaviour
    {
        private ItemInventoryCountComponentData componentData;
        
        [UnityEngine.SerializeField]
        private UILabel currentInventoryCount;

        [UnityEngine.SerializeField]
        private UILabel maxInventoryCount;

        public void Initialize(ItemInventoryCountComponentData data)
        {
            // The labels from the data object replace the serialized ones, so after Initialize the
            // labels held in data are the ones that get updated.
            componentData = data;

            currentInventoryCount = componentData.currentInventoryCount;
            maxInventoryCount = componentData.maxInventoryCount;
        }

        public void UpdateCurrentInventoryCount()
        {
            // Reads the live inventory count and the user's item limit: 48 of 100 shows "48" and
            // "100".
            SetData(G.ItemInventory.Inventory.Count, G.UserInfo.ItemLimits.Item);
        }

        public void SetData(int count, int limit)
        {
            currentInventoryCount.text = count.ToString();
            maxInventoryCount.text = limit.ToString();
        }

        [System.Serializable]
        public class ItemInventoryCountComponentData : Interface.IUIViewComponentData
        {
            public UILabel currentInventoryCount;
            public UILabel maxInventoryCount;

            public bool IsReady
            {
                // Ready only when both labels are assigned.
                get { return currentInventoryCount != null && maxInventoryCount != null; }
            }
        }
    }
}
