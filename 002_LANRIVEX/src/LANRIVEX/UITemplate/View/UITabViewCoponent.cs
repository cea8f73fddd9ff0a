/*
 * Registers a list of UIToggle tabs with a UITabControl and passes a tab's index to
 * OnEnableTabDelegate when that tab is switched on. SetEnableTabs locks or unlocks all the tabs
 * through their colliders.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LANRIVEX.UITemplate.Interface;

namespace LANRIVEX.UITemplate.View
{  
  [AddComponentMenu("UITemplates/View/UITabViewCoponent")]
  public class UITabViewCoponent : MonoBehaviour {
    [Serializable]
    public class UITabViewCoponentData : IUIViewComponentData {
      public List<UIToggle> tabComponents = new List<UIToggle>();
      public bool IsReady{get{return true;}}
    }
    [SerializeField]
    UITabViewCoponentData componentData;
    UITabControl tabs = new UITabControl();
    public Action<int> OnEnableTabDelegate;

    public void Initialize(Action<int> onEnableTabDelegate) {
      if (componentData != null) {
        Initialize(componentData, onEnableTabDelegate);
      } else {
        TriLogger.LogError("componentData is null !");
      }
    }
    /// <summary>
    /// A null data keeps the serialized componentData, but the delegate is always replaced, even by
    /// null.
    /// </summary>
    public void Initialize(UITabViewCoponentData data, Action<int> onEnableTabDelegate = null) {
      if (data != null) {
        componentData = data;
      }
      OnEnableTabDelegate = onEnableTabDelegate;
      for (int i = 0; i < componentData.tabComponents.Count; i++) {
        SetUpToggleButton(componentData.tabComponents[i], i);
      }
    }

    void SetUpToggleButton(UIToggle toggle, int type) {
      // The callback ignores its argument and uses the captured list index. UIToggle.current is
      // the toggle raising the change event, so its value says whether that tab turned on; turning
      // a tab off reports nothing.
      tabs.AddTab(toggle.gameObject, (index) =>{
        OnChangeTabState(UIToggle.current.value, type);
      });
    }
    
    public void SetEnableTabs(bool isEnable) {
      foreach (UIToggle tab in componentData.tabComponents) {
        tab.GetComponent<Collider>().enabled = isEnable;
      }
    }
    
    public void OnChangeTabState(bool enable, int type) {
      if (enable && OnEnableTabDelegate != null) {
        OnEnableTabDelegate(type);
      }
    }
  }
}
