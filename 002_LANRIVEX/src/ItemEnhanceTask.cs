/*
 * Drives the item enhancement screen. A load state machine advances once per late update: it
 * fetches the inventory, builds the view and then picks the first panel. After loading, messages
 * move CurrentUIState between base selection, material selection, the animation and the result.
 * The chosen base and materials live in baseItemId and materialIds; changing the base resets the
 * materials, and each state change opens the matching panel through a subscription.
 * ConfirmAndExecEnhance may first show a warning dialog, ExecEnhance sends the API request, and
 * ResponseItemEnhance updates gold, jewels and items before opening the animation panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LANRIVEX;
using LANRIVEX.Api;
using LANRIVEX.Task;
using Message = LANRIVEX.Task.Message;
using LANRIVEX.Tables;
using UniRx;
using UnityEngine;

public class ItemEnhanceTask : TaskBase
{
	public enum UIStateType
	{
		BaseSelect = 0,
		EnhanceDetail,
		SelectMaterial,
		EnhanceAnimation,
		EnhanceResult,
	}

    public enum eLOADSTATE : byte
    {
        WAITING_REQUEST_INVENTORY = 0,	// inventory要求待機中
		WAITING_RESPONSE_INVENTORY,		// inventory応答待機中
		WAITING_HIERARCHIE,				// ヒエラルキー待機中
        WAITING_UI,						// UIロード待機中
        WAITING_ITEMLIST,				// アイテムリストロード待機中
        UPDATE_UI,						// UI更新中
        LOAD_COMPLETE,					// ロード完了。
        LOAD_ERROR,						// ロードエラー
    }

    public const ushort MessageID_SetEnhanceBase = 10030;
    public const ushort MessageID_ShowBaseSelect = 10000;
    public const ushort MessageID_OpenSelectMaterialPanel = 10001;
    public const ushort MessageID_DecisionMaterials = 10002;
    public const ushort MessageID_ConfirmAndExecEnhance = 10003;
    public const ushort MessageID_ExecEnhance = 10004;
	public const ushort MessageID_ShowResultPanel = 10005;
	public const ushort MessageID_SkipResultAnimationAndShowResultPanel = 10006;
    public const ushort MessageID_ClearMaterials = 10007;
    public const ushort MessageID_SelectAutoMaterial = 10010;
    public const ushort MessageID_SetMaterial = 10011;
    public const ushort MessageID_RemoveMaterial = 10012;

    private ItemEnhanceTaskView taskView = new ItemEnhanceTaskView();

    /// <summary>
    /// Changing the value reruns the subscription set up in InitializeBaseItemId, which reloads
    /// baseItemInfo and resets materialIds.
    /// </summary>
    public ReactiveProperty<ulong> baseItemId { get; private set; }
    /// <summary>
    /// Holds a UIStateType as an int and starts at 0, BaseSelect; assigning a value equal to the
    /// current one raises no notification.
    /// </summary>
    public ReactiveProperty<int>   CurrentUIState = new ReactiveProperty<int>();

    /// <summary>
    /// Several handlers assign a new list instead of clearing this one, so a reference taken
    /// earlier keeps the old ids.
    /// </summary>
    public List<ulong>      materialIds { get; private set; }

    public bool isExcellentLastEnhance = false;

    private ItemEnhanceTaskModel model = new ItemEnhanceTaskModel();
    /// <summary>
    /// Copy of the base item, replaced when the base changes and by the enhanced item from the
    /// response.
    /// </summary>
    private ItemInfo            baseItemInfo;
    /// <summary>
    /// The base item as it was before the last enhancement; the result panel gets it together with
    /// baseItemInfo.
    /// </summary>
    private ItemInfo            beforeItem;
    private eCLASS              activeTabCode;
    /// <summary>
    /// Value returned by LoadingUITask.Show, handed back to Hide once loading finishes.
    /// </summary>
    private byte                LoadingUIFlag = 0;

    // ロード状態
    private eLOADSTATE              loadState = eLOADSTATE.WAITING_REQUEST_INVENTORY;

    /// <summary>
    /// Passing null leaves the base id at 0, so loading ends on BaseSelect.
    /// </summary>
    public ItemEnhanceTask() : this(null)
    {
    }

    //=============================================================================
    /**
     * @brief	コンストラクタ
     */
    public ItemEnhanceTask(ItemInfo item) : base(TaskType.ItemEnhance)
    {
        // A base id of 0 makes updateUI open BaseSelect instead of sending SetEnhanceBase.
        if (item != null)
        {
            InitializeBaseItemId(item.Id);
        }
        else
        {
            InitializeBaseItemId(0);
        }

        // Turned off again in OnRelease.
        EquipIconPoolTask.ActivateIconPool(true);
    }

    private void InitializeBaseItemId(ulong itemId)
    {
        baseItemId = new ReactiveProperty<ulong>();
        materialIds = new List<ulong>();

        // Subscribing pushes the current value at once, and after that only changed values arrive.
        // Each one drops the material selection and redraws the view. baseItemInfo keeps its old
        // copy when the id is not found in the inventory.
        baseItemId.Subscribe(id =>
        {
            var item = G.ItemInventory.Inventory.GetItemInfoById(id);
            if (item != null) baseItemInfo = new ItemInfo(item);
            materialIds = new List<ulong>();
            taskView.UpdateUI(id, materialIds);
        });
        // Each state change opens the matching panel, then tells the background which one to show.
        CurrentUIState.Pairwise().Subscribe(state =>
        {
            // Pairwise emits only from the second value on, so the first call comes with the first
            // change after the initial 0.
            taskView.OpenUI(state.Current, state.Previous, baseItemId.Value, materialIds);
            if (state.Current == (int) UIStateType.EnhanceAnimation)
            {
                G.taskScheduler.SendMessage(TaskType.BATTLE, BattleTask.MessageID_LoadMypageBackground, null);
            }
            else
            {
                G.taskScheduler.SendMessage(TaskType.BATTLE, BattleTask.MessageID_LoadMypageBackground, 2);
            }
        });
        // ForceNotify runs the base subscription even when itemId equals the current value, as
        // with 0.
        baseItemId.SetValueAndForceNotify(itemId);
    }

    // 背景ロード
    public override void LoadBackground()
    {
        G.taskScheduler.SendMessage(TaskType.BATTLE, BattleTask.MessageID_LoadMypageBackground, 2);
    }

	public override void OnAddTask ()
	{
		base.OnAddTask();
        G.taskScheduler.PostMessage(TaskType.Io, IoTask.MessageID_ActivateCamera, true);
        G.taskScheduler.PostMessage(TaskType.Io, IoTask.MessageID_SetInputEvent, null);
        // The loading UI stays up until updateUI hides it with this flag.
        LoadingUIFlag = LoadingUITask.Show();
    }

	public override void OnInitialize ()
	{
		base.OnInitialize();
	}

	public override void OnRelease ()
    {
		base.OnRelease();
        // Disposing completes baseItemId and ends its subscription to the view.
        baseItemId.Dispose();
        EquipIconPoolTask.ActivateIconPool(false);
        taskView.Release();
	}

	//  更新
	public override void OnLateUpdate()
	{
		base.OnLateUpdate();
        // Advances the load state machine by at most one step per frame; once LOAD_COMPLETE is
        // reached, loadData is no longer called.
        if (loadState != eLOADSTATE.LOAD_COMPLETE && (loadData() == false))
        {
            return;
        }
	}

	// メッセージ処理
	public override object HandleMessage( Message message )
	{
		base.HandleMessage( message );

        switch (message.ID)
        {
            // ベース選択ページへ
            case MessageID_ShowBaseSelect:
                CurrentUIState.Value = (int) UIStateType.BaseSelect;
                materialIds = new List<ulong>();
                break;
            // Base設定
            case MessageID_SetEnhanceBase:
                // An id equal to the current one raises no notification, so materials are only
                // reset when the base actually changes.
                baseItemId.Value = (ulong) message.param;
                // Staying in EnhanceDetail leaves CurrentUIState unchanged, so the state
                // subscription would not reopen the panel; OpenCurrentUI redraws it directly.
                if (CurrentUIState.Value == (int) UIStateType.EnhanceDetail)
                {
                    taskView.OpenCurrentUI(CurrentUIState.Value, baseItemId.Value, materialIds);
                }
                else
                {
                    CurrentUIState.Value = (int) UIStateType.EnhanceDetail;
                }
                break;
            // エンチャント素材選択ページへ
            case MessageID_OpenSelectMaterialPanel:
                CurrentUIState.Value = (int) UIStateType.SelectMaterial;
                taskView.selectMaterialPanel.UpdateMaterials(materialIds);
                break;
            // 素材を決定してエンチャントページへ
            case MessageID_DecisionMaterials:
                CurrentUIState.Value = (int) UIStateType.EnhanceDetail;
                taskView.selectMaterialPanel.UpdateMaterials(materialIds);
                break;
            // 素材を選択
            case MessageID_SetMaterial:
                // Once Count reaches ENHANCEMENT_MATERIAL_AMOUNT_MAXIMUM, further SetMaterial
                // messages are ignored.
                if (materialIds.Count != Constants.ENHANCEMENT_MATERIAL_AMOUNT_MAXIMUM)
                {
                    materialIds.Add((ulong) message.param);
                    taskView.selectMaterialPanel.UpdateMaterials(materialIds);
                }
                break;
            //素材を外す
            case MessageID_RemoveMaterial:
                // RemoveAll drops every entry equal to the id, so an id added twice goes in one
                // step.
                materialIds.RemoveAll(item => item == (ulong)message.param);
                taskView.selectMaterialPanel.UpdateMaterials(materialIds);
                break;
            //素材を一括クリア（確認ダイアログなし）
            case MessageID_ClearMaterials:
                // A new list is assigned, so the list EnhancedUpdate already passed to
                // EnhanceComplete keeps its ids.
                materialIds = new List<ulong>();
                taskView.selectMaterialPanel.UpdateMaterials(materialIds);
                break;
            // 素材確定
            case MessageID_ConfirmAndExecEnhance:
                var baseItem = G.ItemInventory.Inventory.GetItemInfoById(baseItemId.Value);
                // Select is lazy: each model check walks materialIds again and looks up every id
                // anew.
                var enumerableMaterialItem = materialIds.Select(id => G.ItemInventory.Inventory.GetItemInfoById(id));

                //危険ポップアップがあるかチェック
                if (model.ContainsImportantToMaterial(baseItem, enumerableMaterialItem) == true)
                {
                    // ExecEnhance is posted only from the dialog's OK callback.
                    ShowWarningEnhancement(baseItem, enumerableMaterialItem);
                }
                else
                {
                    // With no warning, the request goes out through the same ExecEnhance message.
                    G.taskScheduler.PostMessage(TaskType.ItemEnhance, MessageID_ExecEnhance, null);
                }
                break;
            // エンチャントを実行
            case MessageID_ExecEnhance:
                ItemEnhance();
                break;
            // 結果画面を表示 
            case MessageID_ShowResultPanel:
                CurrentUIState.Value  = (int)UIStateType.EnhanceResult;
                // Reads beforeItem and baseItemInfo as set by ResponseItemEnhance, so the panel
                // gets the item before and after enhancement.
                taskView.resultPanel.PlayResultAnimation(beforeItem, this.baseItemInfo, isExcellentLastEnhance, EnhanceResultPanelComponent.UIStateType.LevelUpAnimation);
                break;
            // 結果画面をスキップして表示
            case MessageID_SkipResultAnimationAndShowResultPanel:
                CurrentUIState.Value  = (int) UIStateType.EnhanceResult;
                taskView.resultPanel.SkipAnimationAndShowResult(beforeItem, baseItemInfo, isExcellentLastEnhance);
                break;
            //selectMaterialPoolをソートして一番上のやつを自動で選択する
            case MessageID_SelectAutoMaterial:
                // Does nothing while no base is chosen; otherwise the recommendation replaces the
                // whole current selection.
                if (baseItemId != null && baseItemId.Value != 0)
                {
                    materialIds = model.ChoiceRecommendedMaterials(baseItemId.Value, GetitemListForRecommend());
                    taskView.selectMaterialPanel.UpdateMaterials(materialIds);
                }
                break;
        }
		return null;
	}

    // 作りたいアイテム一覧の取得
    private List<ItemInfo> GetItemListCanEnhancement()
    {
        // Collects every inventory item whose master is not a material; the result feeds the base
        // item list in the view.
        List<ItemInfo> items = G.ItemInventory.Inventory;
        List<ItemInfo> itemsNotMaterial = new List<ItemInfo>();

        for (int i = 0; i < items.Count; ++i)
        {
           ItemInfo item = items[i];

           if (item.Master.IsMaterial) continue;

           itemsNotMaterial.Add(item);
        }
        return itemsNotMaterial;
    }


    // オートエンヤンチに使用する素材アイテム一覧の取得
    private List<ItemInfo> GetitemListForRecommend()
    {
        List<ItemInfo> items                   = G.ItemInventory.Inventory;
        List<ItemInfo> euipmentForRecommendted = new List<ItemInfo>();

        for (int i = 0; i < items.Count; ++i)
        {
            ItemInfo item = items[i];

           // Candidates are all inventory items except the base itself; ChoiceRecommendedMaterials
           // filters them further.
           if (baseItemId.Value == item.Id) continue;

           euipmentForRecommendted.Add(item);
        }
        return euipmentForRecommendted;
    }

    // 危険警告を表示する
    private void ShowWarningEnhancement(ItemInfo baseItem, IEnumerable<ItemInfo> materials)
    {
        // The label has one line per warning that applies and always ends with the start prompt.
        var label = model.GetEnhanceLabelWarning(baseItem, materials);
        CommonUITask.ShowBackOkDialog(label, null, () =>
        {
            G.taskScheduler.PostMessage(TaskType.ItemEnhance, MessageID_ExecEnhance, null);
        });
    }

    // ItemEnhanceTaskを終了し、アイテム一覧などへ戻る
    public void SceneBack()
    {
        // Back steps one panel towards BaseSelect and finishes the scene from BaseSelect; in the
        // animation and result states it does nothing.
        switch (CurrentUIState.Value)
        {
            case (int)UIStateType.BaseSelect:
                G.taskScheduler.PostMessage(TaskType.Scene, SceneTask.MessageID_TaskFinish, null);
                break;
            case (int)UIStateType.EnhanceDetail:
                CurrentUIState.Value = (int)UIStateType.BaseSelect;
                break;
            case (int)UIStateType.SelectMaterial:
                CurrentUIState.Value = (int)UIStateType.EnhanceDetail;
                break;
        }
    }

    // アイテムエンチャント
    private void ItemEnhance()
    {
        // MaterialItemIds is a new list, so later edits to materialIds do not change the request.
        var request = new ItemEnhanceRequest
        {
            BaseItemId = baseItemId.Value,
            MaterialItemIds = materialIds.Select(id => id).ToList()
        };

        var api = new ApiItemEnhance(request);
        // ResponseItemEnhance and ErrorItemEnhance are the completion callbacks for this request.
        api.Initialize(LANRIVEX.Tables.ApiErrorConfig.eSCREENID.ENHANCE_MATERIALSELECT, ResponseItemEnhance, ErrorItemEnhance);

        WebRequestManager.WebRequest(api);
    }

    private void EnhancedUpdate()
    {
        // The inventory update gets the material ids before ClearMaterials swaps in an empty list;
        // reversing the two calls would pass an empty list.
        G.ItemInventory.EnhanceComplete(baseItemId.Value, materialIds);
        G.taskScheduler.SendMessage(TaskType.ItemEnhance, MessageID_ClearMaterials, null);
        // Refreshes the base list, since consumed items have left the inventory.
        taskView.mixBaseItemSelectPanel.UpdateItemList(GetItemListCanEnhancement());
    }

    // レスポンスを受信した
	public void ResponseItemEnhance( ApiBase api )
	{
        var itemEnhanceApi = (ApiItemEnhance) api;
        var request        = itemEnhanceApi.Request;

        G.taskScheduler.PostMessage(TaskType.Scene, ItemListCountGaugeTask.MessageID_EnableItemListCountGauge, true);
        G.taskScheduler.PostMessage(TaskType.CurrencyInfo, CurrencyInfoTask.MessageID_Visible, false);
        // The price is taken from the base item before replacement and from the number of material
        // ids; for example, three materials pass 3.
        var price = ItemTaskUtils.CalcItemEnhancePrice(G.ItemInventory.Inventory.GetItemInfoById((uint)request.BaseItemId), (uint)request.MaterialItemIds.Count);
        // お金減らす
        G.UserInfo.gold  = G.UserInfo.gold - price;

        // The copy is taken before Replace puts in the enhanced item, so the old state is still
        // available for the result panel.
        this.beforeItem  = new ItemInfo(G.ItemInventory.Inventory.GetItemInfoById((uint)itemEnhanceApi.Request.BaseItemId));
        var item = new ItemInfo(itemEnhanceApi.ApiResponse.Value.Item);

        // Material items must be looked up here, while they are still in the inventory; they are
        // removed further down.
        List<ItemInfo> materials = itemEnhanceApi.Request.MaterialItemIds.Select(id => G.ItemInventory.Inventory.GetItemInfoById((uint)id)).ToList();
        // Gathers every non-zero jewel id on the materials; the query is lazy and runs again for
        // each Count and Any.
        IEnumerable<ulong> deleteJewelIds =
            materials.Select(material => material.JewelIds.Where(id => id != 0))
                     .Where(material => material.Count() > 0)
                     .SelectMany(ids => ids);
        if (deleteJewelIds.Count() > 0)
        {
            // Matches are collected into a list first, so Remove does not run while the inventory
            // is being enumerated.
            List<JewelInfo> jewels = new List<JewelInfo>(G.JewelInventory.Inventory.Where(jewel => deleteJewelIds.Any(id => id == jewel.Id)));

            foreach (JewelInfo jewel in jewels)
            {
                G.JewelInventory.Remove(jewel);
            }
        }
        materials.ForEach(material => G.ItemInventory.Inventory.Remove(material));

        // Replace swaps the server's enhanced item into the inventory in place of the base.
        G.ItemInventory.Replace(item);
        baseItemInfo = item;
        // Gold from the response overwrites the locally subtracted price.
        G.UserInfo.gold = (uint)itemEnhanceApi.ApiResponse.Value.Gold;
		EnhancedUpdate();
        // Set before the state change, so the result panels read the flag of this enhancement.
        isExcellentLastEnhance  = itemEnhanceApi.ApiResponse.Value.Excellent;
        // Entering EnhanceAnimation tells the background task through the state subscription.
        CurrentUIState.Value    = (int) UIStateType.EnhanceAnimation;
        taskView.animationPanel.Open(item, materials);
    }

    // エラーを受信した
    private void ErrorItemEnhance(ApiBase api, ApiErrorConfig.eACTION selecedAction)
	{
    }

	//=============================================================================
	/**
	 * @brief   初期化
	 * @param   なし
	 */
    private void InitializeItemEnhance()
    {
        loadState = eLOADSTATE.WAITING_REQUEST_INVENTORY;
	}


    // データをロードする
    //-------------------------------
    private bool loadData()
	{
        // Each call runs at most one step. States that wait on a callback, the inventory response
        // and the item list, fall through and return false until their callback moves the state
        // on.
        switch (loadState)
        {
            // inventory要求待機中
            case eLOADSTATE.WAITING_REQUEST_INVENTORY:
                requestInventory();
                break;
            case eLOADSTATE.WAITING_UI:
                settingUI();
                break;
            case eLOADSTATE.UPDATE_UI:
                updateUI();
                break;
            // Logs on every frame while in this state.
            case eLOADSTATE.LOAD_ERROR:
                TriLogger.Log("load error!!!!!!!!!!!!");
                return false;
            case eLOADSTATE.LOAD_COMPLETE:
                return true;
        };
        return false;
	}

    // インベントリリクエスト
    private void requestInventory()
    {
        // ロード状態をインベントリーレスポンス待機へ
        loadState = eLOADSTATE.WAITING_RESPONSE_INVENTORY;
        // The state moves to WAITING_UI only when the inventory callback fires; until then
        // loadData idles.
        G.ItemInventory.UpdateInventory((items, responseType) => { loadState = eLOADSTATE.WAITING_UI; });
    }

    // UIをセットアップ
    private void settingUI()
    {
        G.taskScheduler.PostMessage(TaskType.Scene, ItemEnhanceMenuTask.MessageID_DispBackSideButton, null);

        // Back in the header calls SceneBack, so its effect depends on the current UI state.
        HeaderFooterTask.SetTask(new HeaderFooterTask.HeaderFooterSetting(this, true, true, () =>
        {
            SceneBack();
        }));

        G.taskScheduler.PostMessage(TaskType.Scene, ItemEnhanceMenuTask.MessageID_DispBackSideButton, null);

        // Set before CreateUI, so a callback that runs at once still leaves the state at
        // UPDATE_UI.
        loadState = eLOADSTATE.WAITING_ITEMLIST;

        taskView.CreateUI(() =>
        {
            loadState = eLOADSTATE.UPDATE_UI;
        });
    }

    // UIをアップデート
    private void updateUI()
    {
        // Runs once, after the inventory is loaded and the view is built.
        taskView.InitializeInventoryUI(GetItemListCanEnhancement());
        // A preset base goes through SetEnhanceBase, which also opens EnhanceDetail. Otherwise
        // ForceNotify is needed, because BaseSelect equals the initial 0 and a plain assignment
        // would not notify.
        if (baseItemId.Value != 0) G.taskScheduler.SendMessage(TaskType.ItemEnhance, MessageID_SetEnhanceBase, this.baseItemId.Value);
        else CurrentUIState.SetValueAndForceNotify((int) ItemEnhanceTask.UIStateType.BaseSelect);

        loadState = eLOADSTATE.LOAD_COMPLETE;
        // Hands back the flag from OnAddTask to close the loading UI.
        LoadingUIFlag = LoadingUITask.Hide(LoadingUIFlag);
    }
}
