/*
 * Runs jewel enhancement. Popup opens a confirm panel with the jewel and current gold. The panel's
 * start event sends an enhance request, and the response updates gold and inventory before the
 * panel plays a success or failure result. On success, the callback stored by Popup runs once the
 * level-up animation finishes. Initialize must run before Popup.
 */
using System;
using LANRIVEX.Api;
using LANRIVEX.Tables;
using LANRIVEX.Task;
using UnityEngine;

public class JewelEnhanceController {
	UIManager uiManager;
	ConfirmJewelEnhancementPanelComponent confirmJewelEnhancePanel;
	/// <summary>
	/// Replaced on each Popup call and invoked only after a successful level-up.
	/// </summary>
	Action<JewelInfo> onUpdateJewelInfo;

	public void Initialize (Action onComplete) {
		this.uiManager = new UIManager();
		this.confirmJewelEnhancePanel = ConfirmJewelEnhancementPanelComponent.AddPanel(this.uiManager);
		this.confirmJewelEnhancePanel.OnEnhanceStart = () => {
			this.EnhanceStart();
		};
		onComplete();
	}

	public void Cleanup () {
		this.uiManager.cleanUp();
	}

	public void Popup (JewelInfo jewel, Action<JewelInfo> onUpdateJewelInfo) {
		this.onUpdateJewelInfo = onUpdateJewelInfo;
		this.OpenJewelEnhancePanel(jewel);
	}

	void OpenJewelEnhancePanel (JewelInfo jewel) {
		this.confirmJewelEnhancePanel.Open(jewel, G.UserInfo.gold);
	}

	void EnhanceStart () {
		this.EnhanceJewelApi(confirmJewelEnhancePanel.CurrentJewelInfo, (after, isSuccess) => {
			this.OnEnhanceEnd(after, isSuccess);
		}, () => {
			// On a request error only EnhanceFinish runs; OnEnhanceEnd and its result animations
			// are skipped.
			this.confirmJewelEnhancePanel.EnhanceFinish();
		});
	}

	void OnEnhanceEnd (JewelInfo after, bool isSuccess) {
		if(isSuccess)
		{
			this.confirmJewelEnhancePanel.PlayLevelUp(after, G.UserInfo.gold, () => {
				onUpdateJewelInfo(after);
			});
		}
		else
		{
			this.confirmJewelEnhancePanel.PlayFailed(after, G.UserInfo.gold);
		}
	}

	public void EnhanceJewelApi (JewelInfo info, Action<JewelInfo, bool> onComplete, Action onError) {
		
		this.ApiJewelEnhance(info.Id, (apiBase) => {
			
			this.OnCompleteEnhanceJewelApi(apiBase as ApiJewelEnhance, onComplete);
			
		}, (apiBase, errorAction) => {
			onError();
		});
	}

	public void ApiJewelEnhance (ulong jewelId, ApiCompleteCallback onComplete, ApiErrorCallback onError) {
		var request = new JewelEnhanceRequest();
		request.JewelId = jewelId;

		var webRequest = new ApiJewelEnhance(request);
		webRequest.Initialize(ApiErrorConfig.eSCREENID.JEWEL_ENHANCE, onComplete, onError);
		WebRequestManager.WebRequest(webRequest);
	}

	void OnCompleteEnhanceJewelApi (ApiJewelEnhance apiEnhance, Action<JewelInfo, bool> onComplete) {
		
		var currentInfo = G.JewelInventory.Inventory.GetItemInfoById(apiEnhance.Request.JewelId);
		// On success a copy is built one level higher, for example level 4 becomes 5; on failure
		// the stored jewel is used unchanged.
		JewelInfo info = apiEnhance.ApiResponse.Value.Result ? new JewelInfo(currentInfo, (byte)(currentInfo.Level + 1)) : currentInfo;
		
		// Gold is overwritten with the server's value whether or not the enhancement succeeded.
		G.UserInfo.gold = (uint)apiEnhance.ApiResponse.Value.Gold;
		
		if(apiEnhance.ApiResponse.Value.Result)
		{
			G.JewelInventory.Replace(info);
		}
		
		// Uses the possibly raised info, so a jewel of rarity at least JEWEL_RARITY_LL that just
		// reached max level sends a chat feed message.
		if(info.Master.rarity >= Constants.JEWEL_RARITY_LL && info.IsMaxLevel())
		{
			var feedArg = new FeedArgument(G.UserInfo.username, new JewelFeedParameters((uint)info.Master.gemId));
			G.taskScheduler.SendMessage(TaskType.ChatTask, ChatTask.MessageID_SendFeed, feedArg);
		}
		
		if(onComplete != null)
		{
			onComplete(info, apiEnhance.ApiResponse.Value.Result);
		}
	}
}
