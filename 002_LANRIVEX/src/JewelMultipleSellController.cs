/*
 * Manages a jewel list where the user toggles jewels for sale. The selection lives in
 * selectedSellJewels and is pushed to the panel after every toggle, page change or clear. A filter
 * change drops the whole selection. Confirming hands the list to OnSellConfirm. OnSellComplete
 * clears the selection and refreshes the panel with the jewels that are not equipped.
 */
using System;
using System.Collections.Generic;
using LANRIVEX.Tables;
using LANRIVEX.Task;

public class JewelMultipleSellController
{
	private UIManager uiManager = new UIManager();
	Pnl_GemListComponent jewelList;
	List<JewelInfo> selectedSellJewels = new List<JewelInfo>();

	public Action<List<JewelInfo>> OnSellConfirm;

	public void Initialize (Action onComplete)
	{
		this.uiManager = new UIManager();
		this.jewelList = Pnl_GemListComponent.AddPanel(this.uiManager);
		this.jewelList.Initialize(this.OnSelectJewel, onComplete);
		this.jewelList.OnUnSelectedAll = OnUnSelectedAll;
		this.jewelList.OnSellConfirm = PushSellConfirm;
		// Page changes re-apply selection marks so newly shown icons match the kept list.
		this.jewelList.OnPageChange = this.RefreshJewelSelectedStatus;
		this.jewelList.OnChangeFilter = this.OnChangeFilter;
	}

	public void Cleanup () {
		this.uiManager.cleanUp();
	}

	public void Open () {
		this.selectedSellJewels.Clear();
		this.jewelList.Open(G.JewelInventory.Inventory);
	}

	public void Close () {
		this.jewelList.Close();
	}

	List<JewelInfo> GetListItems () {
		List<JewelInfo> list = new List<JewelInfo>();

		G.JewelInventory.Inventory.ForEach( (jewel) => {
			if(!jewel.IsEquip) {
				list.Add(jewel);
			}
		});
		return list;
	}

	void OnSelectJewel (JewelInfo jewel) {
		if(jewel == null)
			return;

		// Membership is tested by Id, so a jewel that is already selected is removed and any other
		// is added.
		if(this.selectedSellJewels.Exists( data => data.Id == jewel.Id ))
		{
			this.selectedSellJewels.Remove(jewel);
		}
		else
		{
			this.selectedSellJewels.Add(jewel);
		}
		this.RefreshJewelSelectedStatus();
	}

	void OnUnSelectedAll () {
		this.selectedSellJewels.Clear();
		this.RefreshJewelSelectedStatus();
	}

	void RefreshJewelSelectedStatus () {
		this.jewelList.RefreshJewelSelectedStatus( selectedSellJewels );
	}

	void PushSellConfirm () {
		// Hands over the same list instance that holds the selection.
		this.OnSellConfirm(selectedSellJewels);
	}

	public void OnSellComplete () {
		this.selectedSellJewels.Clear();
		this.RefreshJewelSelectedStatus();
		this.jewelList.UpdateUI(this.GetListItems ());
	}

	void OnChangeFilter()
	{
		// Changing the filter clears the selection.
		this.OnUnSelectedAll();
	}
}
