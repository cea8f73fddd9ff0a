/*
 * Four class filter toggles (all, knight, healer, hunter) assigned in the inspector are registered
 * with a UITabControl in Awake. Each tab callback reads UIToggle.current.value, so OnSelectedTab
 * fires with the tab's class only when a toggle turns on, with eCLASS.NONE meaning all classes.
 * SetEnableTabs switches all four toggles on or off together.
 */
using LANRIVEX;
using LANRIVEX.Tables;
using System;
using UniLinq;
using UnityEngine;

/// <summary>
/// ソートリストクラスのタブ
/// </summary>
public class SortItemListClassTabComponent : MonoBehaviour
{
    [SerializeField]
    private UIToggle allClassTab;

    [SerializeField]
    private UIToggle knightTab;

    [SerializeField]
    private UIToggle healerTab;

    [SerializeField]
    private UIToggle hunterTab;


    public event Action<eCLASS> OnSelectedTab;

    private UITabControl tabs = new UITabControl();


    void Awake()
    {
        tabs.AddTab(allClassTab.gameObject, (index) => { SerectTab(UIToggle.current.value, eCLASS.NONE); });

        tabs.AddTab(knightTab.gameObject, (index) => { SerectTab(UIToggle.current.value, eCLASS.KNIGHT); });

        tabs.AddTab(healerTab.gameObject, (index) => { SerectTab(UIToggle.current.value, eCLASS.HEALER); });

        tabs.AddTab(hunterTab.gameObject, (index) => { SerectTab(UIToggle.current.value, eCLASS.HUNTER); });
    }

    /// <summary>
    /// タブを変更した時の処理
    /// </summary>
    private void SerectTab(bool isSelect, eCLASS type)
    {
        // A toggle turning off, or an event with no subscribers, raises nothing.
        if (isSelect && this.OnSelectedTab != null) { this.OnSelectedTab(type); }
    }

    public void SetEnableTabs(bool isEnable)
    {
        this.allClassTab.enabled = isEnable;
        this.knightTab.enabled = isEnable;
        this.healerTab.enabled = isEnable;
        this.hunterTab.enabled = isEnable;
    }
}
