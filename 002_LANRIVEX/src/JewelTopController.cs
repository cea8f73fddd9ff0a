/*
 * Runs the top screen for one base item, showing its equipped jewels and forwarding sell, item
 * change, series and enhance requests to the owner's actions. Initialize builds the top panel and
 * the set effect detail panel, and it must run before Open. Choosing an equipped jewel records it
 * in selectedEquipmentedJewel. Removing that jewel asks for confirmation, charges a fee looked up
 * by rarity, and calls the release API under a loading overlay. The response's gold and item then
 * overwrite local state, and the panel is redrawn from the fresh item.
 */
using System;
using LANRIVEX;
using System.Collections.Generic;
using LANRIVEX.Api;
using LANRIVEX.Tables;
using LANRIVEX.Task;
using UnityEngine;

public class JewelTopController {
	UIManager uiManager;
	JewelEquipmentTopPanelComponent topPanel;
	Pnl_GemSetEffectDetailComponent itemSetEffectDetailPanel;

	//選択装備用
	ItemInfo selectedItem;

	//選択宝石用
	JewelInfo selectedEquipmentedJewel;

	public Action OnGotoJewelSell;
	public Action OnGotoBaseItemSelect;
	public Action<JewelInfo> OnJewelEnhance;
	public Action<LANRIVEX.Tables.Jewel.eSeries> OnJewelSet;

	/// <summary>
	/// 宝石をItemから外すのに要する費用
	/// </summary>
	Dictionary<byte, int> removeCosts = new Dictionary<byte, int>() {
		{ Constants.JEWEL_RARITY_N, Constants.JEWEL_RELEASING_COST_N },
		{ Constants.JEWEL_RARITY_HN, Constants.JEWEL_RELEASING_COST_HN },
		{ Constants.JEWEL_RARITY_R, Constants.JEWEL_RELEASING_COST_R },
		{ Constants.JEWEL_RARITY_SR, Constants.JEWEL_RELEASING_COST_SR },
		{ Constants.JEWEL_RARITY_L, Constants.JEWEL_RELEASING_COST_L },
		{ Constants.JEWEL_RARITY_LL, Constants.JEWEL_RELEASING_COST_LL },
		{ Constants.JEWEL_RARITY_UNKNOWN, Constants.JEWEL_RELEASING_COST_UNKNOWN }
	}
	;


	#region 初期化・破棄

	public void Initialize(Action onComplete)
	{
		//ビューの生成
		uiManager = new UIManager();

		// The panel is added by prefab path, and the component is attached to the instantiated
		// GameObject that the returned id resolves to.
		ushort topPanelId = uiManager.addPanel(JewelEquipmentTopPanelComponent.GetPrefabPath);
		topPanel = uiManager.getTransform(topPanelId).gameObject.AddComponent<JewelEquipmentTopPanelComponent>();

		itemSetEffectDetailPanel = Pnl_GemSetEffectDetailComponent.AddPanel(uiManager);

		//基礎初期
		topPanel.OnSelectEquipmentedJewel = OnSelectEquipmentedJewel;
		topPanel.OnJewelSell = () => { OnGotoJewelSell(); };
		topPanel.OnItemChange = () => { GotoBaseItemSelect(); };
		topPanel.OnPushSeries = (series)=>{OnJewelSet(series);};
		topPanel.OnItemDetail = () => { PopupJewelSetEffect(); };

		//即決でペタペタ貼り付けますね
		topPanel.selectedEquipmentedJewelDetail.OnPushEnhance = () => { PopupJewelEnhance(topPanel.selectedEquipmentedJewelDetail.CurrentJewelInfo);};
		// Both handlers read CurrentJewelInfo when tapped, not when wired, so they act on
		// whichever jewel the detail shows at that moment. Button1 triggers removal.
		topPanel.selectedEquipmentedJewelDetail.OnPushButton1 = () => { OpenConfirmRemoveJewelFromSelectedItem(topPanel.selectedEquipmentedJewelDetail.CurrentJewelInfo);};

		// The detail starts empty until a jewel is selected through OnSelectEquipmentedJewel.
		topPanel.selectedEquipmentedJewelDetail.SetDataForEquiped(null);

		onComplete();
	}

	public void Cleanup()
	{
		uiManager.cleanUp ();
	}


	/// <summary>
	/// Slot index 0 is selected by default. Back navigation from the set screen passes the tapped
	/// slot instead.
	/// </summary>
	public void Open(ItemInfo item, int defaultSelectedSlotIndex = 0)
	{
		selectedItem = item;

		//開く
		topPanel.Open(item, defaultSelectedSlotIndex);
	}

	public void Close()
	{
		topPanel.Close();
	}

	#endregion

	/// <summary>
	/// 宝石を強化
	/// </summary>
	/// <param name="jewel"></param>
	void PopupJewelEnhance(JewelInfo jewel)
	{
		OnJewelEnhance (jewel);
	}

	/// <summary>
	/// 宝石を強化したりした時の処理
	/// </summary>
	public void UpdateForEhnance(JewelInfo jewel)
	{
		// Redraws from selectedItem as stored and then refreshes the detail for the returned
		// jewel.
		topPanel.UpdateUI(selectedItem);
		topPanel.RefreshUI (jewel);
	}


	/// <summary>
	/// 装備から解除する(外す)
	/// </summary>
	void OpenConfirmRemoveJewelFromSelectedItem(JewelInfo jewel)
	{
		// Free space for one jewel is checked first and ends the flow with a message. The gold
		// shortage is reported only after the price confirmation is accepted.
		int removeItemNeedsMoney = CalcRemoveJewelFromItemPrice (jewel);
		bool isEnoughGold = G.UserInfo.IsEnoughGold (removeItemNeedsMoney);
		bool hasSpace = G.JewelInventory.IsEnoughFreeSpace (1);

		//空きが無いなら溢れる前に解除できませんと怒る
		if (!hasSpace) {
			CommonUITask.ShowBackDialog (string.Empty, G.stringsParamHolder.Param<string>(394320, 1));
			return;
		}

		//OKだった時の動作は同じだが、所持金が左右して「足りない」と言われてしまうので、処理を分ける
		CommonUITask.ShowBackOkDialog(string.Empty, removeItemNeedsMoney + G.stringsParamHolder.Param<string>(394322, 1), () => {
			// The confirmation dialog closes first, and the shortage message opens in its close
			// callback.
			if(!isEnoughGold) {
				CommonUITask.CloseModalDialog(() => {
					CommonUITask.ShowBackDialog(string.Empty, G.stringsParamHolder.Param<string>(394321, 1));
				});
			}
			else if( jewel == selectedEquipmentedJewel) {
				// Removal runs only if the jewel is the very same object last chosen by
				// OnSelectEquipmentedJewel. Any other jewel just closes the dialog.
				RemoveJewelFromItem(selectedItem, jewel, () => { 
					//表示とItemInfoPnl_を更新
					selectedItem = G.ItemInventory.Inventory.Find(item => { return item.Id == selectedItem.Id; });
					topPanel.UpdateUI(selectedItem);
					// After removal the slot is empty, so the detail is cleared with null.
					topPanel.RefreshUI(null);

					CommonUITask.CloseModalDialog();
				} );
			}
			else {
				//ダイアログを閉じるだけ
				CommonUITask.CloseModalDialog();
			}
		}, true);
	}


	/// <summary>
	/// The fee is indexed directly by master rarity. For example, a rarity-R jewel costs
	/// JEWEL_RELEASING_COST_R, and a rarity missing from removeCosts throws KeyNotFoundException.
	/// </summary>
	int CalcRemoveJewelFromItemPrice(JewelInfo jewel)
	{
		return removeCosts[jewel.Master.rarity];
	}

	void OnSelectEquipmentedJewel(JewelInfo jewel)
	{
		selectedEquipmentedJewel = jewel;
		topPanel.selectedEquipmentedJewelDetail.SetDataForEquiped(jewel);
	}

	#region MessageFromTop

	void GotoJewelSell()
	{
		//メソッドだけ通せばいい。
		OnGotoJewelSell();
	}

	void GotoBaseItemSelect()
	{
		OnGotoBaseItemSelect();
	}

	//宝石セット効果詳細
	void PopupJewelSetEffect()
	{
		itemSetEffectDetailPanel.Open(selectedItem);
	}

	#endregion


	#region	宝石の取り外し
	//宝石をアイテムから外す
	public void RemoveJewelFromItem(ItemInfo targetItem, JewelInfo removeJewel, Action onComplete)
	{
		//自動消去・手動消去可
		byte loadingUI = LoadingUITask.Show();
		// The loading flag is captured so that both the success and the error callbacks hide
		// exactly this overlay.
		ApiRemoveJewelFromItem(targetItem.Id, removeJewel.Master.socket, (ApiBase api) =>
			{
				//レスポンス処理
				OnCompleteRemoveJewelFromItemApi((ApiItemReleaseJewel)api, onComplete);
				// Hide runs after the response, and onComplete with it, has been handled.
				LoadingUITask.Hide(loadingUI);
			},
			(data, reaction) =>
			{
				LoadingUITask.Hide(loadingUI);
			});
	}

	//外せよ！
	public void ApiRemoveJewelFromItem(ulong itemId, int socketNumber, ApiCompleteCallback onComplete, ApiErrorCallback onError)
	{
		ItemReleaseJewelRequest request = new ItemReleaseJewelRequest();
		request.ItemId = itemId;
		request.Socket = socketNumber;

		ApiItemReleaseJewel api = new ApiItemReleaseJewel(request);
		api.Initialize(LANRIVEX.Tables.ApiErrorConfig.eSCREENID.JEWEL_REMOVE, onComplete, onError);
		WebRequestManager.WebRequest(api);
	}


	/// <summary>
	/// 外すをOKする
	/// </summary>
	/// <param name="api"></param>
	/// <param name="onComplete"></param>
	void OnCompleteRemoveJewelFromItemApi(ApiItemReleaseJewel api, Action onComplete)
	{
		//所持金とアイテムを更新
		G.UserInfo.gold = (uint)api.ApiResponse.Value.Gold;

		// The server's copy of the item replaces the local one. This is why the remove callback
		// looks selectedItem up again by Id.
		ItemInfo updateItem = new ItemInfo (api.ApiResponse.Value.Item);
		G.ItemInventory.Replace( updateItem );

		if (onComplete != null) {
			onComplete();
		}
	}
	#endregion

}
