/*
 * Holds the scroll view's grid, view, scroll bar and collider in one serializable data block;
 * Initialize stores the block, and Reposition uses it to return the list to its start.
 */
using System;
using UnityEngine;
using LANRIVEX.UITemplate.Interface;

namespace LANRIVEX.UITemplate.View
{
    [UnityEngine.AddComponentMenu("UITemplates/View/UIScrollViewComponent")]
    public class UIScrollViewComponent : UnityEngine.MonoBehaviour
    {
        [UnityEngine.SerializeField]
        public UIScrollViewComponentData componentData;

        [Serializable]
        public class UIScrollViewComponentData : IUIViewComponentData
        {
            public UIGrid itemIconGrid;

            public UIScrollView itemScrollView;

            public UIScrollBar itemScrollBar;

            public Collider scrollCollider;

            public bool IsReady
            {
                get
                {
                    // Ready only when all four references are set;
                    // UITemplateItemListPanelComponent skips the block otherwise.
                    return itemIconGrid != null && itemScrollView != null && itemScrollBar != null && scrollCollider != null;
                }
            }
        }

        public void Initialize(UIScrollViewComponentData data)
        { 
            componentData = data;
        }

        public void Reposition()
        { 
            // Requires componentData with its references set: the view is reset first, then the
            // grid lays out its children, and the scroll bar is set to 0.
            componentData.itemIconGrid.enabled = true;
            componentData.itemScrollView.SetDragAmount(0, 0, true);
            componentData.itemScrollView.ResetPosition();
            componentData.itemIconGrid.Reposition();
            componentData.itemScrollBar.value = 0f;
        }
    }

}
