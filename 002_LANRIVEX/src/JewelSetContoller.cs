/*
 * Drives the jewel set screen for one base item and the gem-change panel that equips a jewel into
 * it. Initialize creates the panels and wires their events either to local handlers or to three
 * public actions the owner must assign before those events fire. Open must follow Initialize and
 * shows the jewels that are not equipped. The equip path runs PopupEquipment, then the panel's OK,
 * then JewelEquipment. From there it goes through AttachJewelEquipmentItemApi and
 * RequestApiItemEquipJewel. On success, the response updates both inventories before the finish
 * callback refreshes the screen.
 */
using LANRIVEX;
using LANRIVEX.Api;
using LANRIVEX.Tables;
using System;
using System.Collections.Generic;
using UniLinq;
using UnityEngine;

public class JewelSetContoller
{
	public Action<JewelInfo, Action<JewelInfo>> OnPopupEnhance;
	public Action<JewelInfo> OnPopupJewelSellConfirm;

	public Action<int> OnTapJewelSlotToIndex;

	UIManager uiManager;
	JewelSetComponent jewelSet;
	Pnl_GemSetEffectOutlineComponent setEffectOutlinePanel;
	Pnl_GemChangeComponent gemChangePanel;

	ItemInfo selectedItem;

	public void Initialize(Action onComplete)
	{
		uiManager = new UIManager();

		jewelSet = JewelSetComponent.AddPanel (uiManager);

		gemChangePanel = Pnl_GemChangeComponent.AddPanel (uiManager);
		setEffectOutlinePanel = Pnl_GemSetEffectOutlineComponent.AddPanel (uiManager);

		jewelSet.Initialize (onComplete);
		// The series arrives as an enum and is cast to byte to look up its combo effect data.
		jewelSet.OnJewelTypeInfo = (series) => {
			setEffectOutlinePanel.Open(G.JewelInventory.Util.GetComboEffectData((byte)series));
		};
		jewelSet.OnPopupEnhance = jewel =>
		{
			// OnEnhancedEnd is passed along so that, once enhancement finishes, this screen
			// redraws the icon of the enhanced jewel.
			OnPopupEnhance.Invoke(jewel, OnEnhancedEnd);
		};
		jewelSet.OnSell = jewel =>
		{
			OnPopupJewelSellConfirm.Invoke(jewel);
		};
		jewelSet.OnEquipment = jewel =>
		{
			PopupEquipment(jewel);
		};
		jewelSet.OnTapJewelSlotToIndex = index => {
			OnTapJewelSlotToIndex.Invoke(index);
		};
		// A change of sort type or page clears the jewel detail and rebuilds the list from the
		// inventory.
		jewelSet.OnChangeSortType = () =>
		{
			ResetInventoryAndDetail();
		};
		jewelSet.OnChangePage = () =>
		{
			ResetInventoryAndDetail();
		};

		gemChangePanel.OnOK = jewel =>
		{
			JewelEquipment(jewel);
		};
	}

	public void Cleanup()
	{
		uiManager.cleanUp();
	}

	//外部コール用
	public void Open(ItemInfo baseItem, LANRIVEX.Tables.Jewel.eSeries initialSeries)
	{
		selectedItem = baseItem;
		// selectedItem is kept so that the gem-change panel and the equip request later use this
		// same base item.
		jewelSet.Open (baseItem, initialSeries, GetDisplayJewelList());
	}

	public void Close()
	{
		jewelSet.Close ();
	}

	/// <summary>
	/// 装備中ではない宝石のリスト
	/// 
	/// Model=>View
	/// </summary>
	/// <returns>The display jewel list.</returns>
	List<JewelInfo> GetDisplayJewelList()
	{
		// Equipped jewels are filtered out, so the list shows only loose jewels that can be
		// equipped or sold.
		return G.JewelInventory.Inventory.Where ((data) => {
			return !data.IsEquip;
		}).ToList ();
	}

	/// <summary>
	/// インベントリの更新
	/// 
	/// Model=>View
	/// </summary>
	void RefreshInventoryList()
	{
		jewelSet.UpdateItemList (GetDisplayJewelList());
	}

	/// <summary>
	/// 売却完了の通知
	/// </summary>
	public void OnSellComplete()
	{
		ResetInventoryAndDetail ();
	}

	/// <summary>
	/// 宝石の詳細とインベントリのリセット
	/// </summary>
	void ResetInventoryAndDetail()
	{
		jewelSet.ResetJewelDetail ();
		RefreshInventoryList ();
	}

	void OnEnhancedEnd(JewelInfo after)
	{
		jewelSet.UpdateIcon (after);
	}
		
	/// <summary>
	/// 「装備」ボタンの処理
	/// </summary>
	/// <param name="jewel">Jewel.</param>
	void PopupEquipment(JewelInfo jewel)
	{
		SoundTriggerComponent.PlaySound(SoundTriggerComponent.eSoundType.SE_PUSH, eSOUNDPRIORITY.SYSTEM_SE);

		// The jewel is matched by Id against the current inventory. A null jewel, or one no longer
		// held, opens nothing, although the push sound has already played.
		if (jewel!=null && G.JewelInventory.Inventory.Exists (stock=>{return stock.Id == jewel.Id;})) {
			gemChangePanel.Open (selectedItem, jewel);
		}
	}

	/// <summary>
	/// 装備決定
	/// </summary>
	/// <param name="selectedInventoryJewel">Jewel.</param>
	void JewelEquipment(JewelInfo selectedInventoryJewel)
	{
		// The OK button stays disabled while the request is in flight. The finish callback
		// re-enables it and closes the panel, and it runs on error as well as on success.
		SoundTriggerComponent.PlaySound(SoundTriggerComponent.eSoundType.SE_OK, eSOUNDPRIORITY.SYSTEM_SE);

		//選んだ宝石が有効か見る
		if (selectedInventoryJewel != null && G.JewelInventory.Inventory.Any(jewel => jewel.Id == selectedInventoryJewel.Id))
		{
			//入れ替えOKボタンを押せなくする
			gemChangePanel.OkButton.isEnabled = false;

			//API飛ばして開けてもらう
			AttachJewelEquipmentItemApi(selectedItem.Id, selectedInventoryJewel, () =>
				{
					// The base item is looked up again by Id because
					// OnCompleteAttachJewelEquipmentItemApi has already replaced the inventory's
					// ItemInfo with the server's copy.
					selectedItem = G.ItemInventory.Inventory.Find(item => { return item.Id == selectedItem.Id; });

					jewelSet.UpdateBaseItem(selectedItem);
					RefreshInventoryList();

					gemChangePanel.OkButton.isEnabled = true;
					gemChangePanel.Close();
				});
		}
	}

	// jewelを選んだ装備にはめて、Apiを飛ばす
	public void AttachJewelEquipmentItemApi(ulong baseItemId, JewelInfo info, Action onFinish)
	{
		//API通信が終わったことを見て、レスポンスの処理をする
		RequestApiItemEquipJewel(baseItemId, info,
			(ApiBase api) =>
			{
				//レスポンス処理
				OnCompleteAttachJewelEquipmentItemApi(api);

				// onFinish runs on both the success and the error paths. Only success updates the
				// inventories first.
				if (onFinish != null)
				{
					onFinish();
				}
			},
			(data, reaction) =>
			{
				if (onFinish != null)
				{
					onFinish();
				}
			});
	}
	// はめよう
	public void RequestApiItemEquipJewel(ulong baseItemId, JewelInfo info, ApiCompleteCallback onComplete, ApiErrorCallback onError)
	{
		ItemEquipJewelRequest request = new ItemEquipJewelRequest();
		request.ItemId = baseItemId;
		request.JewelId = info.Id;
		// The socket comes from the inventory entry's master data, looked up by the jewel's Id.
		request.Socket = G.JewelInventory.Inventory.GetItemInfoById(info.Id).Master.socket;

		ApiItemEquipJewel api = new ApiItemEquipJewel(request);
		api.Initialize(LANRIVEX.Tables.ApiErrorConfig.eSCREENID.JEWEL_EQUIP, onComplete, onError);
		WebRequestManager.WebRequest(api);
	}

	void OnCompleteAttachJewelEquipmentItemApi(ApiBase api)
	{
		ApiItemEquipJewel __api = (ApiItemEquipJewel)api;

		//取得結果
		ItemInfo getItemInfo = new ItemInfo(__api.ApiResponse.Value.Item);

		//今から付ける奴
		JewelInfo getJewelInfo = G.JewelInventory.Inventory.GetItemInfoById(__api.Request.JewelId);
		//もともと付けていた奴
		ItemInfo existParentItem = G.ItemInventory.Inventory.GetItemInfoById(__api.Request.ItemId);
		// Finds the jewel already sitting in the same socket of the base item, which the new jewel
		// displaces.
		JewelInfo equiptedJewelInfo = existParentItem.GetJewelInfoBySocket ((byte)getJewelInfo.Master.socket);

		// A displaced jewel is only removed from the local jewel inventory. This happens before
		// the item is replaced, so the lookup above still sees the old item.
		if (equiptedJewelInfo != null) {
			//外した奴を消す (破壊せず消すだけ。素材はもうもらってないはずだから)
			G.JewelInventory.Remove (equiptedJewelInfo);
		}

		//付けたからIdを付け足して
		G.ItemInventory.AddEquipedJewelId (__api.Request.JewelId);

		//獲得物を上書き
		G.ItemInventory.Replace (getItemInfo);
		G.JewelInventory.Replace (getJewelInfo);
	}
}
