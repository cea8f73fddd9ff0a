/*
 * Keeps the sort-order sprite and popup list references as one serializable data block; Initialize
 * only stores the block in componentData.
 */
using LANRIVEX.UITemplate.Interface;
using UnityEngine;
using System;

namespace LANRIVEX.UITemplate.View
{
    [UnityEngine.AddComponentMenu("UITemplates/View/UISortPopupButtonComponent")]
    public class UISortPopupButtonComponent : MonoBehaviour
    {
        public UIScrollPopupButtonComponentData componentData;

        [Serializable]
        public class UIScrollPopupButtonComponentData : IUIViewComponentData
        {
            public UISprite SortOrderNameSprite;

            public UIPopupList currentSortOrderPopupList;

            public bool IsReady
            {
                get
                {
                    // Both references must be set; UITemplateItemListPanelComponent adds and
                    // initializes this component only then.
                    return SortOrderNameSprite != null && currentSortOrderPopupList != null;
                }
            }
        }

        public void Initialize(UIScrollPopupButtonComponentData data)
        { 
            componentData = data;
        }
    }
}
