/*
 * Drives the character equipment top screen. It owns the top panel and three child controllers
 * (equipment sets, equipment selection list and change detail), wires the top panel's tab, class
 * and set-edit callbacks to them, and keeps currentClass as the class that every refresh and
 * request uses. Set data comes in through OnUpdateEquipmentSetList and goes to the set controller,
 * which calls back UpdateEquipmentSetTabItem. Equipping a set triggers a character-list refetch
 * that replaces G.charactersEquipmentInfo. Calls must go OnInitialize, then MakeUI, then Open;
 * OnFinalize tears down the children and restores the cached character models.
 */
using System.Linq;

using UnityEngine;

using System;
using System.Collections.Generic;
using LANRIVEX;
using RegionSlot = LANRIVEX.Utils.Equipment.RegionSlot;
using LANRIVEX.Api;
using LANRIVEX.Task;
using LANRIVEX.Tables;
using UniRx;


/// <summary>
/// 装備画面 トップ画面COntroller
/// </summary>
public class CharacterEquipTopContoller
{
    #region Constants

    /// <summary>
    /// Loaded by MakeUI as the top panel.
    /// </summary>
    private const string topPrefabName = "UI/Common/Component/pre_Pnl_Chatacter-Equip";

    #endregion

    #region Variables

    private UIManager uiManager;
    private ushort pnlEquipTopId;
    private CharacterEquipTopComponent topComponent;

    private CharacterEquipSetController equipmentSetController;
    private CharacterEquipSelectEquipChangeController selectEquipController;
    private CharacterEquipChangeEquipDetailController changeDetailController;

    /// <summary>
    /// Blocks a second equipment-change request while one is pending; only OnChangeEquipFinish
    /// clears it.
    /// </summary>
    private bool IsRequestedApiChangeEquipment;

    /// <summary>
    /// Read each time a refresh runs, so changes through OnClassChange or Initialize apply to the
    /// next redraw.
    /// </summary>
    public eCLASS currentClass = eCLASS.KNIGHT;

    /// <summary>
    /// UI表示時の開始タブ
    /// </summary>
    public CharacterEquipTopComponent.eTAB currnetTab;

    #endregion

    #region 初期処理

    /// <summary>
    /// Only stores the starting class; nothing is created until OnInitialize and MakeUI.
    /// </summary>
    public CharacterEquipTopContoller(eCLASS classcode)
    {
        this.currentClass = classcode;
    }

    public void OnInitialize()
    {
        equipmentSetController = new CharacterEquipSetController();
        equipmentSetController.OnInitialize();
        // Both callbacks are set before any list update can arrive, because the set controller
        // calls OnUpdateEquipmentSet without a null check.
        equipmentSetController.OnUpdateEquipmentSet = UpdateEquipmentSetTabItem;
        equipmentSetController.OnCharacterEquipChange = OnCharacterEquipUpdate;

        selectEquipController = new CharacterEquipSelectEquipChangeController();
        selectEquipController.OnInitialize();

        changeDetailController = new CharacterEquipChangeEquipDetailController();
        changeDetailController.OnInitialize();
    }

    #endregion 初期処理

    #region パーツの初期生成処理

    /// <summary>
    /// パーツ パーツの初期設定
    /// </summary>
    public void MakeUI()
    {
        uiManager = new UIManager();

        pnlEquipTopId = uiManager.addPanel(topPrefabName);
        topComponent = uiManager.getTransform(pnlEquipTopId).gameObject.AddComponent<CharacterEquipTopComponent>();
        topComponent.OnSwitchTab = OnSwitchTab;
        // Binds directly to the set controller's method, so OnInitialize must run before MakeUI or
        // this line fails on a null controller.
        topComponent.OnEditEquipSet = equipmentSetController.OnEditEquipSet;
        topComponent.OnClassChange = OnClassChange;


        equipmentSetController.MakeUI();
        selectEquipController.MakeUI();
        changeDetailController.MakeUI();

        // ユーザ情報更新Observerを登録
        G.rpCharactersEquipmentInfo.Subscribe(characters =>
                {
                    // On each change of the character info, the cached models are refreshed and
                    // the panel is redrawn for currentClass as it is at that moment; AddTo ties
                    // the subscription's lifetime to topComponent.
                    G.cachedObjectManager.RefreshMyCharacterModels();

                    var battleStatus = G.UserInfo.CharacterBattleStatus(currentClass);
                    topComponent.SetMyCharacterModels(G.cachedObjectManager.MyCharacters, this.currentClass);
                    topComponent.UpdateCurrentTotalPower(battleStatus, currentClass);
                    topComponent.SwitchActiveClass(currentClass);
                }).AddTo(topComponent);
    }

    public void Open()
    {
        // The starting tab is set before the class is applied, and the panel opens last.
        topComponent.InitializeTab(currnetTab);
        this.Initialize(this.currentClass);
        topComponent.Open();
    }

    public void OnLateUpdate()
    {
    }

    public void Close()
    {
        this.topComponent.Close();
    }

    public void OnFinalize()
    {
        // Puts back the character models that the subscription refreshed while the screen was
        // open.
        G.cachedObjectManager.RecoveryMyCharacterModel();

        equipmentSetController.OnFinalize();
        selectEquipController.OnFinalize();
        changeDetailController.OnFinalize();

        uiManager.cleanUp();
    }

    #endregion パーツの初期生成処理

    /// <summary>
    /// タブ切り替え
    /// </summary>
    /// <param name="tab"></param>
    private void OnSwitchTab(CharacterEquipTopComponent.eTAB tab)
    {
        // MAIN, SUB and GEM all call RefreshCurrentJewels. SET refreshes the slot list and then
        // may show the feature guide. Any other tab does nothing.
        switch (tab)
        {
            case CharacterEquipTopComponent.eTAB.MAIN:
            case CharacterEquipTopComponent.eTAB.SUB:
            case CharacterEquipTopComponent.eTAB.GEM:
                RefreshCurrentJewels();
                break;
            case CharacterEquipTopComponent.eTAB.SET:
                UpdateEquipmentSetTabItem();
                FeatureGuideTask.CheckAndOpenFeatureGuide(FeatureGuideTask.eGUIDEID.EQUIPMENT_SET, null);
                break;
        }
    }

    /// <summary>
    /// パーツを初期化
    /// </summary>
    private void Initialize(eCLASS activeClass)
    {
        // Unlike OnClassChange, this uses SetupActiveClass and sends no message to the task; it
        // runs from Open.
        this.currentClass = activeClass;

        UpdateEquipmentSetTabItem();

        if (topComponent != null)
        {
            topComponent.SetupActiveClass(activeClass);
        }
    }

    private void OnClassChange(eCLASS activeClass)
    {
        currentClass = activeClass;
        UpdateEquipmentSetTabItem();

        if (topComponent != null)
        {
            topComponent.SwitchActiveClass(activeClass);
        }

        // Passes the new class to CharacterEquipTask so state held outside this controller follows
        // the switch.
        G.taskScheduler.SendMessage(TaskType.CharacterEquipTask, CharacterEquipTask.MessageID_ChangeCurrentClass, currentClass);
    }

    public void OnUpdateEquipmentSetList(List<EquipmentSet> equipmentSetList)
    {
        // Rebuilds the slot lists; the rebuild calls UpdateEquipmentSetTabItem through the set
        // controller's callback.
        equipmentSetController.OnUpdateEquipmentSetList(equipmentSetList);
    }

    private void UpdateEquipmentSetTabItem()
    {
        // The check matters because the set controller can call this before MakeUI has created
        // topComponent.
        if (topComponent != null)
        {
            var battleStatus = G.UserInfo.CharacterBattleStatus(currentClass);
            topComponent.OnUpdateEquipmentSetList(battleStatus, equipmentSetController.GetClassEquipmentSetList(this.currentClass));
        }
    }

    public void OnUpdateJewels(List<JewelInfo> jewels)
    {
    }

    private void RefreshCurrentJewels()
    {
    }

    #region 装備変更

    /// <summary>
    /// キャラの装備変更
    /// </summary>
    private void OnCharacterEquipUpdate()
    {
        // After a set is equipped, every character is refetched so the equipment data matches the
        // server.
        ApiCharacterList api = new ApiCharacterList();
        api.Initialize(ApiErrorConfig.eSCREENID.EQUIP_TOP, OnCompleteApiCharacterList, OnErrorApiCharacterList);
        WebRequestManager.WebRequest(api);
    }

    private void OnCompleteApiCharacterList(ApiBase data)
    {
        var charaList = (ApiCharacterList)data;
        // The whole global list is replaced with new objects, not updated in place.
        G.charactersEquipmentInfo = charaList.ApiResponse.Value.Characters.Select(character => new CharacterInfoForEquipment(character)).ToList();

        // Both panels close whether the refetch succeeds or fails.
        GotoTop();
    }

    private void OnErrorApiCharacterList(ApiBase data, ApiErrorConfig.eACTION selecedAction)
    {
        GotoTop();
    }

    #endregion 装備変更

    /// <summary>
    /// 戻るキー押下時
    /// </summary>
    public bool OnClickBackButton()
    {
        // 子サブ画面が開いていない場合は終了
        if (this.changeDetailController.IsEnable)
        {
            // Going back from the detail view reopens the list with the same item and slot instead
            // of returning to the top screen.
            this.changeDetailController.Close();

            this.OpenEquipChangeList(this.selectEquipController.CurrentEquipmentItemInfo, this.selectEquipController.SelectedRegionSlot);
            return true;
        }

        if (this.selectEquipController.IsEnable)
        {
            this.selectEquipController.Close();
            return true;
        }

        // Falls through to the set panels; false means no layer was open.
        return this.equipmentSetController.OnClickBackButton();
    }

    /// <summary>
    /// 装備セット編集を止めてトップに戻る
    /// </summary>
    public void GotoTop()
    {
        this.equipmentSetController.GotoTop();
    }

    #region Equip change

    /// <summary>
    /// 現在の装備を更新する
    /// </summary>
    public void UpdateCharacterEquipment()
    {
        // FirstOrDefault gives null when no character of currentClass is loaded, and that null is
        // passed on.
        var character = G.charactersEquipmentInfo.FirstOrDefault(item => item.ClassCode == (byte)this.currentClass);
        topComponent.OnUpdateCurrentEquipment(character);
    }

    /// <summary>
    /// 装備変更一覧画面を開く
    /// </summary>
    public void OpenEquipChangeList(ItemInfo iteminfo, RegionSlot regionSlot)
    {
        // 選択情報をリセットして装備一覧を開く
        this.selectEquipController.Open(iteminfo, regionSlot, this.currentClass);
    }

    /// <summary>
    /// 装備変更詳細画面を開く
    /// </summary>
    /// <param name="iteminfo"></param>
    public void OpenChangeDetail(ItemInfo iteminfo)
    {
        this.selectEquipController.Close();
        // The slot is read from the selection controller after its Close, so Close must leave
        // SelectedRegionSlot as it was.
        this.changeDetailController.Open(iteminfo, this.selectEquipController.SelectedRegionSlot, this.currentClass);
    }

    /// <summary>
    /// API 装備変更API呼び出し
    /// </summary>
    public void ApiChangeEquipment()
    {
        var afterItemInfo = this.changeDetailController.SelectedEquipmentItemInfo;
        // With no item selected, 0 is sent as the item id.
        var afterItemId = (afterItemInfo != null) ? (ulong)afterItemInfo.Id : 0ul;

        this.ApiChangeEquipment(afterItemId);
    }

    public void ApiChangeEquipment(ulong afterItemId)
    {
        // Repeated taps while a request is pending are ignored.
        if (this.IsRequestedApiChangeEquipment == true)
        {
            return;
        }

        this.IsRequestedApiChangeEquipment = true;
        // The class comes from the selection controller, not from currentClass.
        CharacterUtil.ApiChangeEquipment(this.selectEquipController.CurrentClassCode, this.selectEquipController.SelectedRegionSlot, afterItemId, this.OnChangeEquipFinish);
    }

    private void OnChangeEquipFinish()
    {
        // The flag is cleared first so a new request can start, then the shown equipment is
        // refreshed and both child views close.
        this.IsRequestedApiChangeEquipment = false;
        this.UpdateCharacterEquipment();
        this.selectEquipController.Close();
        this.changeDetailController.Close();
    }

    #endregion Equip change
}
