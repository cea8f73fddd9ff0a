/*
 * Switches between the jewel sub-screens: base item selection, the top screen, set view, multiple
 * sell, sell confirmation and the enhance popup. Each transition closes the current screen, opens
 * the next one and reassigns OnBack, so Back always undoes the last transition. selectedItem
 * follows the chosen base item and is looked up again by Id before the top or set screen reopens,
 * because API responses replace inventory entries. Initialize chains the controllers'
 * initializations and calls onComplete last. Open must run before Back, because OnBack is first
 * assigned there.
 */
using LANRIVEX;
using LANRIVEX.Api;
using LANRIVEX.Tables;
using LANRIVEX.Task;
using System;
using System.Collections.Generic;
using UnityEngine;

public class JewelTaskController {
	UIManager uiManager;
	ItemInfo selectedItem;

	//元装備選択
	JewelBaseItemSelectController baseSelect;

	//宝石強化
	JewelEnhanceController enhanceJewel;

	//複数売却
	JewelMultipleSellController sellJewel;

	//売却確認(共通)
	JewelSellConfirmController sellConfirm;

	//セットエフェクト
	JewelSetContoller setJewel;

	//トップ画面
	JewelTopController enhanceTop;


	/// <summary>
	/// 戻るの時の挙動(直接触りたくないのでここにおく)
	/// </summary>
	Action OnBack;


	public void Initialize(Action onComplete)
	{
		//ビューの生成
		uiManager = new UIManager();

		baseSelect = new JewelBaseItemSelectController();
		baseSelect.OnSelectBaseItem = GotoTop;

		enhanceTop = new JewelTopController();
		enhanceTop.OnGotoJewelSell = GotoJewelSell;
		enhanceTop.OnGotoBaseItemSelect = BackToBaseSelect;
		// The top screen hands its own UpdateForEhnance as the refresh callback. The set screen
		// hands OnEnhancedEnd. Both reach the same enhance popup.
		enhanceTop.OnJewelEnhance = jewel => { PopupEnhance (jewel, enhanceTop.UpdateForEhnance); };
		enhanceTop.OnJewelSet = GotoJewelSet;

		setJewel = new JewelSetContoller ();
		setJewel.OnPopupEnhance = PopupEnhance;
		setJewel.OnPopupJewelSellConfirm = GotoJewewSellConfirmFromSingle;
		setJewel.OnTapJewelSlotToIndex = BackToEnhanceTop;
		
		enhanceJewel = new JewelEnhanceController ();

		sellJewel = new JewelMultipleSellController ();
		sellJewel.OnSellConfirm = GotoJewewSellConfirmFromMultiple;

		sellConfirm = new JewelSellConfirmController ();

		//生成してないやつがいると怒られてしまう
		//表示だけは先に落としておいていいから、baseSelectだけ処理待ち
		baseSelect.Initialize ( () => {
			enhanceTop.Initialize ( ()=> {
				enhanceJewel.Initialize ( ()=> {
					setJewel.Initialize( ()=> {
						sellJewel.Initialize( ()=> {
							sellConfirm.Initialize();
							onComplete();
						});
					});
				});
			});
		} );

	}

	public void cleanUp()
	{
		//データのキャッシュがあればクリアしてね
		//なければ何もしないでいい
		uiManager.cleanUp();

		enhanceTop.Cleanup ();
		baseSelect.Cleanup ();
		enhanceJewel.Cleanup ();
		sellJewel.Cleanup ();
		sellConfirm.Cleanup ();
		setJewel.Cleanup ();
	}

	void RefreshBaseItem()
	{
		// A null selection stays null. Otherwise the stale object is swapped for the inventory
		// entry with the same Id.
		if (selectedItem != null) {
			selectedItem = G.ItemInventory.Inventory.Find( item => {
				return item.Id == selectedItem.Id;
			});
		}
	}

	public void Open(ItemInfo baseItem)
	{
		selectedItem = baseItem;
		// Without a base item the screen starts on selection and Back leaves to the character
		// menu. With one it starts on the top screen and Back returns to selection.
		if (baseItem == null) {
			//元アイテム選択を開く
			baseSelect.Open();

			//キャラメニューに行ったことにします
			OnBack = GotoCharacterMenu;
		} else {
			//初期アイテムをセットして、リストへ
			selectedItem = baseItem;
			enhanceTop.Open(selectedItem);

			//アイテム選択に戻る
			OnBack = BackToBaseSelect;
		}
	}

	/// <summary>
	/// 戻るボタンを押したと思って。
	/// </summary>
	public void Back()
	{
		OnBack();
	}


	/// <summary>
	/// 元装備選択で元装備選択したよ
	/// </summary>
	/// <param name="item"></param>
	void GotoTop(ItemInfo item)
	{
		selectedItem = item;
		baseSelect.Close();

		enhanceTop.Open(selectedItem);

		//元装備選択に戻る
		OnBack = BackToBaseSelect;
	}

	void BackToBaseSelect()
	{
		// Clearing the selection here makes RefreshBaseItem a no-op until a new base item is
		// chosen.
		selectedItem = null;

		enhanceTop.Close();
		baseSelect.Open();

		//キャラメニューに戻る
		OnBack = GotoCharacterMenu;
	}


	/// <summary>
	/// //宝石セット効果を確認(↑と、ページ番号)
	/// </summary>
	/// <param name="series"></param>
	void GotoJewelSet(LANRIVEX.Tables.Jewel.eSeries series)
	{
		RefreshBaseItem ();

		enhanceTop.Close();
		setJewel.Open(selectedItem, series);

		//宝石強化一覧に戻る
		OnBack = GotoEnhanceTop;
	}

	void GotoEnhanceTop()
	{
		RefreshBaseItem ();

		setJewel.Close();
		enhanceTop.Open(selectedItem);

		//元装備選択に戻る
		OnBack = BackToBaseSelect;
	}

	/// <summary>
	/// Reached from a slot tap on the set screen. The tapped slot index becomes the top screen's
	/// initial selection.
	/// </summary>
	void BackToEnhanceTop(int defaultSelectedSlotIndex)
	{
		RefreshBaseItem ();

		setJewel.Close();
		enhanceTop.Open(selectedItem, defaultSelectedSlotIndex);

		//元装備選択に戻る
		OnBack = BackToBaseSelect;
	}
	/// <summary>
	/// 宝石売却
	/// </summary>
	void GotoJewelSell()
	{
		enhanceTop.Close ();
		sellJewel.Open ();
		OnBack = BackToEnhance;
	}

	void BackToEnhance()
	{
		RefreshBaseItem ();

		sellJewel.Close ();
		enhanceTop.Open (selectedItem);
		OnBack = BackToBaseSelect;
	}

	//強化
	void PopupEnhance(JewelInfo jewel, Action<JewelInfo> onUpdateJewelInfo)
	{
		enhanceJewel.Popup (jewel, onUpdateJewelInfo);
	}

	//キャラメニューに行ったことにする
	void GotoCharacterMenu()
	{
		baseSelect.Close ();
		// After SelectBack goes to the base menu, posting TaskFinish to the scene ends this task
		// so that control returns to the character top.
		G.taskScheduler.SendMessage (TaskType.BaseMenuTask, (ushort)CharacterListTask.eMessage.SelectBack, null);
		// BaseMenuTask はこのゲームにないので、キャラクタートップへはシーンの終了で戻る
		G.taskScheduler.PostMessage (TaskType.Scene, SceneTask.MessageID_TaskFinish, null);
	}
	
	/// <summary>
	/// The completion callback depends on the origin. A single sale refreshes the set screen, and a
	/// multiple sale refreshes the multi-sell screen.
	/// </summary>
	void GotoJewewSellConfirmFromSingle(JewelInfo sellJewel)
	{
		sellConfirm.Open (new List<JewelInfo>(){ sellJewel }, setJewel.OnSellComplete);
	}

	void GotoJewewSellConfirmFromMultiple(List<JewelInfo> sellJewels)
	{
		sellConfirm.Open (sellJewels, sellJewel.OnSellComplete);
	}

	
}
