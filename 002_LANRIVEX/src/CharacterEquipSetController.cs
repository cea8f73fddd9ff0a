/*
 * Manages the equipment-set part of the equipment screen. For each class it keeps a fixed-length
 * list of set slots that starts blank and is filled from server set data, and it sends a chosen
 * slot to either the edit panel or a confirmation panel. nowEditData points at the slot being
 * worked on. sendEditData is a fresh copy built for each request, so the stored slot changes only
 * after a request succeeds. Server calls rename a set, equip a set onto the character, or register
 * the character's current gear into a set. Registering refetches the whole list, and failures
 * close both panels through GotoTop. OnInitialize and MakeUI must run before any panel method,
 * because those methods read the list and the panel components these two create.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using System.Linq;
using LANRIVEX;
using LANRIVEX.Api;
using LANRIVEX.Tables;
using LANRIVEX.Task;


public class CharacterEquipSetController
{
    #region Constants

    /// <summary>
    /// Prefab paths that MakeUI passes to addPanel; each one becomes one panel owned by uiManager.
    /// </summary>
    private const string setEquipEditPrefabName = "UI/Common/Component/pre_Pnl_EquipSetDetail";
    private const string setEquipConfirmPrefabName = "UI/Common/Component/pre_Pnl_EquipSetConfirm";

    #endregion

    #region Variables

    /// <summary>
    /// Owns both panels; OnFinalize cleans it up, so MakeUI must have run first.
    /// </summary>
    private UIManager uiManager;
    private ushort pnlSetEquipEditId;
    private CharacterSetEquipEditComponent setEquipEditComponent;
    private ushort pnlSetEquipConfirmId;
    private CharacterSetEquipConfirmComponent setEquipConfirmComponent;

    /// <summary>
    /// This is the slot object held inside equipmentSetList, not a copy, so writing to it (as the
    /// rename success callback does) changes what the top screen lists.
    /// </summary>
    private EditEquipmentSet nowEditData;
    /// <summary>
    /// Written by OnSubmitSetName, OnSetToCharacter and OnCharacterToSet, and read by the confirm
    /// panel's Yes handlers, so Yes sends whatever the most recently opened confirmation built.
    /// </summary>
    private EquipmentSet sendEditData;

    /// <summary>
    /// 装備をセットを更新した。
    /// </summary>
    public Action OnUpdateEquipmentSet;

    /// <summary>
    /// 装備セットを装着した。
    /// </summary>
    public Action OnCharacterEquipChange;


    /// <summary>
    /// Only the classes in DefaultClassCode get a key; before OnInitialize the dictionary is empty.
    /// </summary>
    private Dictionary<eCLASS, List<EditEquipmentSet>> equipmentSetList = new Dictionary<eCLASS, List<EditEquipmentSet>>();

    #endregion

    /// <summary>
    /// Pairs a server EquipmentSet with UI state; IsBlank marks a slot for which the server sent no
    /// set.
    /// </summary>
    public class EditEquipmentSet
    {
        public eCLASS ClassCode;
        public EquipmentSet Data;
        public bool IsBlank;
        public bool IsBlankButtonLockMode;

        /// <summary>
        /// A slot's button is locked only when the slot is blank and lock mode is on; filled slots
        /// are never locked.
        /// </summary>
        public bool IsButtonLock { get { return IsBlank && IsBlankButtonLockMode; } }

        /// <summary>
        /// Copies IsBlank, ClassCode and Data (through EquipmentSet.Copy rather than sharing the
        /// reference); IsBlankButtonLockMode keeps this instance's own value.
        /// </summary>
        public void Copy(EditEquipmentSet original)
        {
            IsBlank = original.IsBlank;
            ClassCode = original.ClassCode;
            Data = EquipmentSet.Copy(original.Data);
        }

        /// <summary>
        /// The classes that get default slot lists; any other class gets no entry in the generated
        /// dictionary.
        /// </summary>
        private static eCLASS[] DefaultClassCode = new[]
        {eCLASS.KNIGHT, eCLASS.HEALER, eCLASS.HUNTER,};

        /// <summary>
        /// For each default class it builds Constants.EQUIPMENT_SET_SIZE blank slots. For example,
        /// a size of 3 gives group numbers 1, 2 and 3, each named with the class's default name
        /// followed by its number.
        /// </summary>
        public static Dictionary<eCLASS, List<EditEquipmentSet>> GenerateDefaultEquipmentSetList(bool isBlankButtonLock)
        {
            var returnDict = new Dictionary<eCLASS, List<EditEquipmentSet>>();
            for (int i = 0; i < DefaultClassCode.Length; i++)
            {
                var classCode = DefaultClassCode[i];
                var setList = new List<EditEquipmentSet>();
                // Takes the id of the loaded character of that class; when no character of that
                // class is loaded, the blank slots get CharacterId 0.
                var characterInfo = G.charactersEquipmentInfo.Find(chara => chara.ClassCode == (byte)classCode);

                var characterId = characterInfo == null ? 0 : characterInfo.Id;
                for (byte number = 0; number < Constants.EQUIPMENT_SET_SIZE; number++)
                {
                    var set = new EditEquipmentSet();
                    set.Data = new EquipmentSet();
                    set.ClassCode = classCode;
                    // The loop index starts at 0, but group numbers start at 1;
                    // OnUpdateEquipmentSetList matches server sets to slots by this number.
                    set.Data.GroupNumber = (byte)(number + 1);
                    set.Data.CharacterId = characterId;
                    // For group 2 the name is the class's default string followed by "2".
                    set.Data.Name = ClassCodeToDefaultEquipmentSetName(classCode) + set.Data.GroupNumber.ToString();
                    set.IsBlank = true;
                    set.IsBlankButtonLockMode = isBlankButtonLock;

                    setList.Add(set);
                }
                returnDict.Add(classCode, setList);
            }
            return returnDict;
        }

        private static string ClassCodeToDefaultEquipmentSetName(eCLASS classCode)
        {
            switch (classCode)
            {
                case eCLASS.KNIGHT: return G.stringsParamHolder.Param<string>(105537u, 1);
                case eCLASS.HEALER: return G.stringsParamHolder.Param<string>(105538u, 1);
                case eCLASS.HUNTER: return G.stringsParamHolder.Param<string>(105539u, 1);
            }
            // A class with no case here is logged as an error and falls back to the HUNTER string.
            TriLogger.LogError("EquipmentSet : default name not support : " + classCode.ToString());
            return G.stringsParamHolder.Param<string>(105539u, 1);
        }
    }

    /// <summary>
    /// 装備セット更新リスト取得
    /// </summary>
    /// <param name="setList"></param>
    public void OnUpdateEquipmentSetList(List<EquipmentSet> setList)
    {
        // The list is rebuilt from scratch, so a slot missing from setList goes back to blank, and
        // lock mode is off for every slot.
        equipmentSetList = EditEquipmentSet.GenerateDefaultEquipmentSetList(false);

        foreach (var set in setList)
        {
            // The owning class comes from the set's character id; a set whose class has no list is
            // skipped.
            var classCode = CharacterInfoForEquipment.CharacterIdToClassCode(set.CharacterId);
            List<EditEquipmentSet> classList;
            if (equipmentSetList.TryGetValue(classCode, out classList) == false)
            {
                continue;
            }
            for (int i = 0; i < classList.Count; i++)
            {
                // The set replaces the slot with the same group number. A group number outside
                // 1..EQUIPMENT_SET_SIZE matches no slot and is dropped. When two sets share a
                // class and group, the later one in setList wins.
                if (classList[i].Data.GroupNumber != set.GroupNumber) continue;
                classList[i].Data = set;
                classList[i].IsBlank = false;
                break;
            }
        }

        // Called without a null check, so the owner must assign OnUpdateEquipmentSet before any
        // list update arrives.
        OnUpdateEquipmentSet();
    }

    /// <summary>
    /// クラス毎の装備セットデータをディクショナリから取得
    /// </summary>
    /// <param name="classCode"></param>
    /// <returns></returns>
    public List<EditEquipmentSet> GetClassEquipmentSetList(eCLASS classCode)
    {
        // Throws KeyNotFoundException for a class that has no list, including every class before
        // OnInitialize.
        return equipmentSetList[classCode];
    }

    /// <summary>
    /// 装備セットの編集
    /// </summary>
    /// <param name="editItem"></param>
    public void OnEditEquipSet(EditEquipmentSet editItem)
    {
        G.audioManager.PlaySE(1002, eSOUNDPRIORITY.SYSTEM_SE);

        // A blank slot skips the edit panel and goes straight to the register confirmation.
        nowEditData = editItem;

        // 装備がセットされていない場合はキャラクターの装備をセットする
        if (nowEditData.IsBlank)
        {
            // 現在のキャラの装備をセットする
            OnCharacterToSet();
            return;
        }

        // 装備がセットされている場合は編集画面
        var battleStatus = G.UserInfo.CharacterBattleStatus(nowEditData.ClassCode);
        // The callbacks are assigned again on every open, and all of them act on nowEditData as it
        // is set here.
        setEquipEditComponent.Setup(battleStatus, nowEditData);
        setEquipEditComponent.OnSubmitSetName = OnSubmitSetName;
        setEquipEditComponent.OnCharacterToSet = OnCharacterToSet;
        setEquipEditComponent.OnSetToCharacter = OnSetToCharacter;
        setEquipEditComponent.Open();
    }

    /// <summary>
    /// The client-side word check runs first. On a hit, the dialog callback puts the stored name
    /// back into the field and no request is sent. Otherwise the rename goes out on a copy, and the
    /// stored name changes only in the success callback, so a failed request leaves the list
    /// untouched.
    /// </summary>
    private void OnSubmitSetName(string newName)
    {
        if (G.chatDirtyWordManager.Contains(newName) == true)
        {
            CommonUITask.ShowBackDialog(LANRIVEX.Tables.String.ConvertString(65546u), () => setEquipEditComponent.ResetBeforeName(nowEditData.Data.Name));
            return;
        }
        sendEditData = MakeSendEquipmentSet(nowEditData.Data);
        sendEditData.Name = newName;		// 送信データの名前書き換えのみ
        RequestApiEquipmentSetName(sendEditData, () =>
        {
            nowEditData.Data.Name = newName;	// 成功時、原本の名称書き換え
            OnUpdateEquipmentSet();
        });
    }

    /// <summary>
    /// 「装備をセットする」ボタン押下
    /// </summary>
    private void OnSetToCharacter()
    {
        // Confirm-panel text for equipping a set.
        var infoText = G.stringsParamHolder.Param<string>(105540u, 1);

        // A plain copy of the stored set; the equip request reads only its CharacterId and
        // GroupNumber.
        sendEditData = MakeSendEquipmentSet(nowEditData.Data);

        // 待受状況予測用ステータスの計算
        var battleStatus = G.UserInfo.CharacterBattleStatus(nowEditData.ClassCode);

        // The confirm panel gets the set's contents to preview; Yes equips the set, and No closes
        // only the top-most panel.
        setEquipConfirmComponent.Setup(battleStatus, nowEditData.ClassCode, sendEditData, infoText);
        setEquipConfirmComponent.OnYes = SendSetEquipToCharacterEquip;
        setEquipConfirmComponent.OnNo = BackToEdit;
        setEquipConfirmComponent.Open();
    }

    /// <summary>
    /// Reached directly for a blank slot or from the edit panel's button; the confirm text depends
    /// on whether the slot is blank.
    /// </summary>
    private void OnCharacterToSet()
    {
        string infoText;
        if (nowEditData.IsBlank) { infoText=G.stringsParamHolder.Param<string>(105542u, 1); }
        else { infoText = G.stringsParamHolder.Param<string>(105541u, 1); }

        // 編集を開いた時点の装備情報の上書きはせず、現在の装備情報を取得してリクエストに投げる
        sendEditData = MakeSendEquipmentSet(MakeEquipmentSetFromMyCharacter(nowEditData.Data));
			
        //待受状況予測用ステータスの計算
        var battleStatus = G.UserInfo.CharacterBattleStatus(nowEditData.ClassCode);

        // Yes sends the register request; the gear shown for preview comes from the client's
        // character data.
        setEquipConfirmComponent.Setup(battleStatus, nowEditData.ClassCode, sendEditData, infoText);
        setEquipConfirmComponent.OnYes = SendCharacterEquipToSetEquip;
        setEquipConfirmComponent.OnNo = BackToEdit;
        setEquipConfirmComponent.Open();
    }

    /// <summary>
    /// Precondition: G.charactersEquipmentInfo must hold a character whose Id equals
    /// baseData.CharacterId, because the Find result is used without a check. Only the equipment is
    /// replaced; group number, name and character id stay those of baseData.
    /// </summary>
    private EquipmentSet MakeEquipmentSetFromMyCharacter(EquipmentSet baseData)
    {
        var equipmentSet = EquipmentSet.Copy(baseData);
        var characterInfo = G.charactersEquipmentInfo.Find(info => info.Id == baseData.CharacterId);
        // 新規登録の場合で”現在の装備情報で登録する”を押した場合なく、現在のセットアイテムの情報を破棄する。
        equipmentSet.Equipment.Copy(characterInfo.Equipment);

        return equipmentSet;
    }

    /// <summary>
    /// The result is a separate object, so changing it (such as the rename) never touches the slot
    /// stored in equipmentSetList.
    /// </summary>
    private EquipmentSet MakeSendEquipmentSet(EquipmentSet original)
    {
        var sendData = EquipmentSet.Copy(original);
        return sendData;
    }

    /// <summary>
    /// 確認ウインドウの戻るボタンとして編集に戻る
    /// </summary>
    private void BackToEdit()
    {
        // Closes the confirm panel if it is open, otherwise the edit panel; its return value is
        // ignored.
        OnClickBackButton();
    }

    /// <summary>
    /// 確認ウインドウの「はい」を押したときの処理. 装備セットを装備する
    /// </summary>
    private void SendSetEquipToCharacterEquip()
    {
        RequestEquipmentSetToCharacter(sendEditData);
    }

    /// <summary>
    /// 確認ウインドウの「はい」を押したときの処理.(キャラ装備→装備セットをリクエスト)
    /// </summary>
    private void SendCharacterEquipToSetEquip()
    {
        RequestApiEquipmentSetRegister(sendEditData);
    }

    #region Api

    // 装備セットの名称変更
    private void RequestApiEquipmentSetName(EquipmentSet sendData, System.Action onComplete)
    {
        // CharacterId is cast to int for the request; the set is identified by character and group
        // number.
        EquipmentSetNameRequest requestData = new EquipmentSetNameRequest();
        requestData.CharacterId = (int)sendData.CharacterId;
        requestData.GroupNumber = sendData.GroupNumber;
        requestData.Name = sendData.Name;

        ApiEquipmentSetName api = new ApiEquipmentSetName(requestData);
        // The response is ignored on success; only onComplete runs.
        api.Initialize(ApiErrorConfig.eSCREENID.EQUIP_SETITEM, data => { onComplete(); }, ErrorApiEquipmentSetName);

        WebRequestManager.WebRequest(api);
    }

    /// <summary>
    /// Only the REFRESH reaction is handled. Error code 112 restores the stored name in the edit
    /// field and keeps the panels open; any other REFRESH error closes both panels. Other reactions
    /// do nothing here.
    /// </summary>
    private void ErrorApiEquipmentSetName(ApiBase data, ApiErrorConfig.eACTION reaction)
    {
        // NGワードの場合は入力テキストを元に戻す
        if (reaction == ApiErrorConfig.eACTION.REFRESH)
        {
            if (data.m_errorCode == 112)
            {
                setEquipEditComponent.ResetBeforeName(nowEditData.Data.Name);
            }
            else
            {
                GotoTop();
            }
        }
    }

    // キャラが装備している装備を該当の装備セットに置き換える
    private void RequestEquipmentSetToCharacter(EquipmentSet sendData)
    {
        // Only character and group number are sent; the request carries no equipment contents.
        EquipmentSetEquipRequest requestData = new EquipmentSetEquipRequest();

        requestData.CharacterId = (int)sendData.CharacterId;
        requestData.GroupNumber = sendData.GroupNumber;

        ApiEquipmentSetEquip api = new ApiEquipmentSetEquip(requestData);
        api.Initialize(ApiErrorConfig.eSCREENID.EQUIP_SETITEM_EQUIP, CompleteApiEquipmentSetEquip, ErrorApiEquipmentSetEquip);

        WebRequestManager.WebRequest(api);
    }

    private void CompleteApiEquipmentSetEquip(ApiBase data)
    {
        // On success the top controller refetches the character list.
        if (OnCharacterEquipChange != null)
        {
            OnCharacterEquipChange();
        }
    }

    private void ErrorApiEquipmentSetEquip(ApiBase data, ApiErrorConfig.eACTION reaction)
    {
        // Any error closes both panels.
        GotoTop();
    }

    // キャラの装備を装備セットに登録
    private void RequestApiEquipmentSetRegister(EquipmentSet sendData)
    {
        // As with equip, only character and group number are sent; the gear built in
        // OnCharacterToSet is used only for the confirm preview.
        EquipmentSetRegisterRequest requestData = new EquipmentSetRegisterRequest();

        requestData.CharacterId = (int)sendData.CharacterId;
        requestData.GroupNumber = sendData.GroupNumber;

        ApiEquipmentSetRegister api = new ApiEquipmentSetRegister(requestData);
        api.Initialize(ApiErrorConfig.eSCREENID.EQUIP_SETITEM, CompleteApiEquipmentSetRegister, ErrorApiEquipmentSetRegister);

        WebRequestManager.WebRequest(api);
    }

    private void CompleteApiEquipmentSetRegister(ApiBase data)
    {
        // 装備セットの登録が成功したら、装備セットリストを再取得して画面を更新する
        RequestApiEquipmentSetList();
    }

    private void ErrorApiEquipmentSetRegister(ApiBase data, ApiErrorConfig.eACTION reaction)
    {
        GotoTop();
    }

    #region 装備セットリスト取得

    // 装備セットリストを全て取得する
    private void RequestApiEquipmentSetList()
    {
        // Refetches every set, so the rebuilt list reflects the registration as the server stored
        // it.
        RequestEquipmentSet.Request(
            ApiErrorConfig.eSCREENID.EQUIP_TOP,
            OnCompleteApiEquipmentSetList,
            OnErrorApiEquipmentSetList);
    }

    private void OnCompleteApiEquipmentSetList(List<LANRIVEX.Api.EquipmentSet> equipmentSets)
    {
        // API sets are wrapped as EquipmentSet, the slot lists are rebuilt (which fires
        // OnUpdateEquipmentSet), and then both panels close.
        OnUpdateEquipmentSetList(equipmentSets.Select(equipmentSet => new EquipmentSet(equipmentSet)).ToList());
        GotoTop();
    }

    private void OnErrorApiEquipmentSetList(ApiBase data, ApiErrorConfig.eACTION reaction)
    {
        // 失敗してもトップに戻る
        GotoTop();
    }

    #endregion

    #endregion

    #region Initialize  変数初期化処理
    
    public void OnInitialize()
    {
        // Gives every default class blank slots, so GetClassEquipmentSetList works before any
        // server data arrives.
        equipmentSetList = EditEquipmentSet.GenerateDefaultEquipmentSetList(false);
    }
    
    #endregion Initialize

    #region MakeUI  パーツの初期生成処理

    /// <summary>
    /// パーツ パーツの初期設定
    /// </summary>
    public void MakeUI()
    {
        // Each panel gets its component added at runtime, so the component exists only after this
        // call.
        uiManager = new UIManager();
        pnlSetEquipEditId = uiManager.addPanel(setEquipEditPrefabName);
        setEquipEditComponent = uiManager.getTransform(pnlSetEquipEditId).gameObject.AddComponent<CharacterSetEquipEditComponent>();

        pnlSetEquipConfirmId = uiManager.addPanel(setEquipConfirmPrefabName);
        setEquipConfirmComponent = uiManager.getTransform(pnlSetEquipConfirmId).gameObject.AddComponent<CharacterSetEquipConfirmComponent>();
    }

    public void OnFinalize()
    {
        // Releases the panels created in MakeUI.
        uiManager.cleanUp();
    }

    #endregion MakeUI

    #region 操作


    /// <summary>
    /// 戻るキー押下時
    /// </summary>
    public bool OnClickBackButton()
    {
        // 子サブ画面が開いていない場合は終了
        if (setEquipConfirmComponent.IsOpen)
        {
            // The confirm panel sits above the edit panel, so it closes first. Returning true
            // means the key was used; false means neither panel was open, and the caller may
            // handle the key itself.
            setEquipConfirmComponent.Close();
            return true;
        }

        if (setEquipEditComponent.IsOpen)
        {
            setEquipEditComponent.Close();
            return true;
        }
        return false;
    }

    /// <summary>
    /// 装備セット編集を止めてトップに戻る
    /// </summary>
    public void GotoTop()
    {
        // Closes both panels whether or not they are open; API error and completion handlers end
        // here.
        setEquipEditComponent.Close();
        setEquipConfirmComponent.Close();
    }

    #endregion
}
