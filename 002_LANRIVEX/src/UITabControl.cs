/*
 * Keeps a row of toggle tabs exclusive. Each tab's index is set by the order it was added, and tab
 * pushes go through onPushTab to the switch callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UITabControl
{
	private List<TabItem> Tabs = new List<TabItem>();
	private int activeIndex;

	public UITabControl()
	{
	}

	public void AddTab(GameObject tabObject, Action<int> switchTab)
	{
		var tab = new TabItem(this.Tabs.Count, tabObject, this.onPushTab);
		tab.OnSwitchTab = switchTab;
		this.Tabs.Add(tab);
	}

	public void SetDefaultTab(int index)
	{
		// activeIndex is set before the toggles change, so any onChange they raise hits an early
		// return in onPushTab and no switch callback fires.
		this.activeIndex = index;
		for (var i = 0 ; i < this.Tabs.Count ; ++i)
		{
			var flag = index == i;
			if (this.Tabs[i].toggle.value != flag) this.Tabs[i].toggle.value = flag;
		}
	}

	private void onPushTab(TabItem tab)
	{
		// Pushing the active tab cannot untoggle it. A toggle turned off on a tab that is not
		// active is ignored.
		if (this.activeIndex == tab.tabIndex)
		{
			// 変更の必要なし
			if (!tab.toggle.value) tab.toggle.value = true;
			return;
		}

		if (!tab.toggle.value && this.activeIndex != tab.tabIndex)
		{
			return;
		}

		// 選択されたTabを保持
		var index = tab.tabIndex;
		for (var i = 0; i < this.Tabs.Count; i++)
		{
			if (index != i) this.Tabs[i].toggle.value = false;
		}

		this.activeIndex = index;
		if (tab.OnSwitchTab != null) tab.OnSwitchTab(this.activeIndex);
	}

	public void SetEnable(int index, bool isEnabled)
	{
		this.Tabs[index].button.isEnabled = isEnabled;
	}

	public bool IsEnable(int index)
	{
		return this.Tabs[index].button.isEnabled;
	}

	public void SetDisable(int index)
	{
		this.Tabs[index].button.gameObject.SetActive(false);
	}

	private class TabItem
	{
		public int tabIndex;
		public UIButton button;
		public UIToggle toggle;
		public Action<int> OnSwitchTab{ get; set; }

		public TabItem(int index, GameObject tabObject, Action<TabItem> onTap)
		{
			this.tabIndex = index;
			this.button = tabObject.GetComponent<UIButton>();
			this.toggle = tabObject.GetComponent<UIToggle>();
			// Group 0 leaves NGUI's own toggle grouping off, so only this class keeps the tabs
			// exclusive.
			this.toggle.group = 0;
			EventDelegate.Add(this.toggle.onChange, () => onTap(this));
		}
	}
}
