/*
 * Confirms and performs a jewel sale. Open shows the chosen jewels with current gold. When the
 * user decides, a queue is built from the optional warning dialogs followed by the final sell.
 * Each step advances the queue only through a dialog's OK or the sell's completion, so Back on a
 * warning stops the chain. The sell sends the jewel ids, stores the server's gold, removes those
 * jewels from the inventory and calls the completion given to Open.
 */
using System;
using System.Collections.Generic;
using LANRIVEX.Api;
using LANRIVEX.Tables;
using UnityEngine;

public class JewelSellConfirmController {
	private UIManager uiManager = new UIManager();
	Pnl_GemSellComponent confirmSellPanel;
	List<JewelInfo> selectedSellJewels;
	Action onSellComplete;

	public void Initialize () {
		this.uiManager = new UIManager();
		this.confirmSellPanel = Pnl_GemSellComponent.AddPanel(this.uiManager);
		this.confirmSellPanel.OnSellDecide = this.OnSellDecide;
	}

	public void Cleanup () {
		this.uiManager.cleanUp();
	}

	public void Open (List<JewelInfo> sellJewels, Action onSellComplete) {
		this.selectedSellJewels = sellJewels;
		this.onSellComplete = onSellComplete;
		this.confirmSellPanel.Open(this.selectedSellJewels, G.UserInfo.gold);
	}

	/// <summary>
	/// Holds the pending steps for one decision; each decision clears it, so a chain abandoned by
	/// Back leaves nothing behind.
	/// </summary>
	Queue<Action> sellModalActions = new Queue<Action>();

	void OnSellDecide () {
		sellModalActions.Clear();

		// If any jewel has rarity JEWEL_RARITY_R or higher, the rarity warning is queued first.
		bool hasWarning = this.selectedSellJewels.Exists( jewel => jewel.Master.rarity >= Constants.JEWEL_RARITY_R );
		uint totalSellPrice = 0;
		this.selectedSellJewels.ForEach( jewel => totalSellPrice += jewel.SellPrice() );
		// For example, gold 900 plus a sale of 200 against a maximum of 1000 gives 1100, which
		// queues the overflow warning; the sell step is always queued last.
		bool isOverflowGoldWithSelling = totalSellPrice + G.UserInfo.gold > Constants.STACKED_ITEM_MAXIMUM_GOLD;
		if(hasWarning)
		{
			sellModalActions.Enqueue(this.OpenWarningModal);
		}
		if(isOverflowGoldWithSelling)
		{
			sellModalActions.Enqueue(this.OpenOverflowGoldWarning);
		}
		sellModalActions.Enqueue(this.SellSelectedJewels);
		this.DequeueAction();
	}

	void OpenWarningModal () {
		this.ShowSellModal(LANRIVEX.Tables.String.ConvertString(394318));
	}

	void OpenOverflowGoldWarning () {
		this.ShowSellModal(LANRIVEX.Tables.String.ConvertString(394329));
	}

	void ShowSellModal (string text) {
		LANRIVEX.Task.CommonUITask.ShowBackOkDialog(text, null,
		                                                  () =>{
			this.DequeueAction();
		});
	}

	void SellSelectedJewels () {
		this.SellJewel(this.selectedSellJewels, (jewelId, before, after) => {
			if(this.onSellComplete != null)
				this.onSellComplete();

			this.DequeueAction();
		});
		// The panel closes as soon as the request is sent, without waiting for the response.
		this.confirmSellPanel.Close();
	}

	/// <summary>
	/// Does nothing once the queue is empty, so the DequeueAction after selling ends the chain.
	/// </summary>
	void DequeueAction () {
		if(sellModalActions.Count > 0) {
			var nextAction = sellModalActions.Dequeue();
			nextAction();
		}
	}

	public void SellJewel (List<JewelInfo> jewels, Action<List<ulong>, uint, uint> onComplete)
	{
		List<ulong> sellJewelIds = new List<ulong> (jewels.Count);
		jewels.ForEach ((jewel) => {
			sellJewelIds.Add (jewel.Id);
		});

		RequestApiJewelSell (sellJewelIds, (apiBase) => {
			OnCompleteEnhanceJewelApi ((ApiJewelSell)apiBase, onComplete);
		}, null);
	}

	public void RequestApiJewelSell (List<ulong> jewelIds, ApiCompleteCallback onComplete, ApiErrorCallback onError)
	{
		var req = new JewelSellRequest ();
		req.JewelIds = jewelIds;

		var webReq = new ApiJewelSell (req);
		webReq.Initialize (ApiErrorConfig.eSCREENID.JEWEL_SELL, onComplete, onError);
		WebRequestManager.WebRequest (webReq);
	}

	void OnCompleteEnhanceJewelApi (ApiJewelSell api, Action<List<ulong>, uint, uint> onComplete)
	{
		// The previous gold is kept so the callback receives both the old and the new amounts.
		var beforeGold = G.UserInfo.gold;
		G.UserInfo.gold = (uint)api.ApiResponse.Value.Gold;

		foreach(var jewel in api.Request.JewelIds) {
			G.JewelInventory.Remove(jewel);
		}

		if(onComplete != null)
		{
			onComplete(api.Request.JewelIds, beforeGold, (uint)api.ApiResponse.Value.Gold);
		}
	}
}
