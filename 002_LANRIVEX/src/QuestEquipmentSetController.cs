using System;
using System.Collections.Generic;
using LANRIVEX;
using LANRIVEX.Api;
using Equipment = LANRIVEX.Utils.Equipment;
using LANRIVEX.Tables;
using LANRIVEX.Task;
using UniLinq;


/// <summary>
/// クエスト出撃時の編成セットドロワーの挙動コントローラ.
/// </summary>
public class QuestEquipmentSetController : QuestListController.IStageSelectController
{
    /// <summary>
    /// パネル制御する為のUIManager.
    /// </summary>
    private UIManager m_UIManager;

    /// <summary>
    /// 編成セットドロワー用Component.
    /// </summary>
    private QuestEquipmentSetListComponent equipmentSetListcomponent;

    /// <summary>
    /// 編成セット反映前の確認ダイアログ.
    /// </summary>
    private CharacterSetEquipConfirmComponent setEquipConfirmComponent;

    /// <summary>
    /// クエスト選択画面のscreenid.
    /// リクエスト送信時の引数に利用するのみのため、親Controllerから受け取り保持したのみのデータ.
    /// </summary>
    private ApiErrorConfig.eSCREENID screenId;

    /// <summary>
    /// ドローワー内にて現在選択中の職code.
    /// </summary>
    private LANRIVEX.Tables.eCLASS activeClassCode;

    /// <summary>
    /// 実行中の編成セット反映処理.
    /// </summary>
    private ReflectEquipmentSetTranslation reflectTranslation;

    /// <summary>
    /// 表示用の編成セットリスト.
    /// </summary>
    private Dictionary<eCLASS, List<CharacterEquipSetController.EditEquipmentSet>> equipmentSetItems = new Dictionary<eCLASS, List<CharacterEquipSetController.EditEquipmentSet>>();

    /// <summary>
    /// 編成セットドローワー用UI初期化.
    /// </summary>
    public void OnInitialize()
    {
        this.m_UIManager = new UIManager();

		// 編成セットドロワーの初期化.
        var equipSetPanelId = this.m_UIManager.addPanel("UI/Common/Component/pre_Pnl_EquipSetDialog");
        // A panel id of 0 means loading failed. The method returns before assigning the
        // components, so Close, and any path that reaches the components, would then dereference
        // null.
        if (equipSetPanelId == 0)
        {
            TriLogger.Log("pre_Pnl_EquipSetDialog load error");
            return;
        }

        this.equipmentSetListcomponent = this.m_UIManager.getTransform(equipSetPanelId).gameObject.AddComponent<QuestEquipmentSetListComponent>();
        this.equipmentSetListcomponent.OnClose = this.PushClose;
        this.equipmentSetListcomponent.OnSelectItem = this.OnSetToCharacter;
        this.equipmentSetListcomponent.OnSelectTab = this.SwitchTab;
		// 編成設定確認ドローワーの初期化.
        var equipSetConfirmPanelId = this.m_UIManager.addPanel("UI/Common/Component/pre_Pnl_EquipSetConfirm");
        this.setEquipConfirmComponent = this.m_UIManager.getTransform(equipSetConfirmPanelId).gameObject.AddComponent<CharacterSetEquipConfirmComponent>();

        // Both panels are created active and then hidden, so nothing shows until Open is called
        // after the set list arrives.
        this.m_UIManager.setActive(equipSetPanelId, false);
        this.m_UIManager.setActive(equipSetConfirmPanelId, false);
    }

    /// <summary>
    /// 編成セットドロワーをオープン.
    /// </summary>
    public void Open(ApiErrorConfig.eSCREENID screenId)
    {
        this.screenId = screenId;

        RequestApiEquipmentSetList();
    }

    /// <summary>
    /// 受け取った編成セットが空ならメッセージを表示し、そうでなければドロワーを表示.
    /// </summary>
    private void ReceiveSetItems(List<LANRIVEX.Api.EquipmentSet> apiSetItems)
    {
        // An empty response shows a message and never opens the drawer, so activeClassCode and the
        // displayed list keep their previous values.
        if(apiSetItems.Count == 0) {
            G.ShowSystemMessage(G.stringsParamHolder.Param<string>(332781, 1), null);
            return;
        }

        OnOpen(apiSetItems);
    }

    /// <summary>
    /// ドロワー表示.
    /// </summary>
    private void OnOpen(List<LANRIVEX.Api.EquipmentSet> apiSetItems)
    {
        // The drawer always opens on the leader's class tab, whichever tab was last selected.
        this.activeClassCode = G.UserInfo.leaderJobCode;

        this.UpdateEquipmentSetList(apiSetItems);
        this.equipmentSetListcomponent.Setup(G.UserInfo.leaderJobCode, G.UserInfo.CharacterBattleStatus(this.activeClassCode), this.equipmentSetItems[this.activeClassCode]);

        this.equipmentSetListcomponent.Open();
    }

    /// <summary>
    /// 編成セットのリストを最新の状態に更新.
    /// </summary>
    private void UpdateEquipmentSetList(List<LANRIVEX.Api.EquipmentSet> apiSetItems)
    {
        // Starts from a default list of blank slots for every class, so each tab has an entry even
        // when the server returns no sets for that class. Indexing by activeClassCode elsewhere
        // relies on that.
        this.equipmentSetItems = CharacterEquipSetController.EditEquipmentSet.GenerateDefaultEquipmentSetList(true);
        foreach (var setItem in apiSetItems)
        {
            var updatigEquipmentSetInfo = new EquipmentSet(setItem);
            var classCode = CharacterInfoForEquipment.CharacterIdToClassCode(updatigEquipmentSetInfo.CharacterId);
            List<CharacterEquipSetController.EditEquipmentSet> targetEquipmentSetList;
            // Sets whose class is missing from the default list, or whose group number matches no
            // slot, are silently dropped. If two sets share a class and group number, the later
            // one overwrites the earlier.
            if (this.equipmentSetItems.TryGetValue(classCode, out targetEquipmentSetList))
            {
                for (int i = 0; i < targetEquipmentSetList.Count; i++)
                {
                    if (targetEquipmentSetList[i].Data.GroupNumber == updatigEquipmentSetInfo.GroupNumber)
                    {
                        targetEquipmentSetList[i].Data = updatigEquipmentSetInfo;
                        targetEquipmentSetList[i].IsBlank = false;
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// ドロワー内での表示タブ切り替え処理.
    /// </summary>
    private void SwitchTab(eCLASS selectClassCode)
    {
        // Re-selecting the current tab returns before the sound plays and the list is rebuilt.
        if (this.activeClassCode == selectClassCode)
        {
            return;
        }

        // SE.
        this.PlaySE(1002);

        //選択職の変更.
        this.activeClassCode = selectClassCode;

        // ドロワー表示更新.
        this.equipmentSetListcomponent.SwitchTab(this.activeClassCode, G.UserInfo.CharacterBattleStatus(this.activeClassCode), this.equipmentSetItems[this.activeClassCode]);
    }

    /// <summary>
    /// 閉じるボタン押下時の処理.
    /// </summary>
    private void PushClose()
    {
        // SE.
        this.PlaySE(1001);

        this.Close(null);
    }

    /// <summary>
    /// ドロワーを閉じる.
    /// </summary>
    public void Close(Action onTweenEnd)
    {
        this.equipmentSetListcomponent.Close();
        this.setEquipConfirmComponent.Close();
    }

    /// <summary>
    /// 強制終了処理.
    /// </summary>
    public void OnRelease()
    {
        if (this.m_UIManager != null)
        {
            this.m_UIManager.cleanUp();
        }
    }

    /// <summary>
    /// 編成セットの設定確認ドロワーをオープン.
    /// </summary>
    /// <param name="setData">Set data.</param>
    private void OnSetToCharacter(CharacterEquipSetController.EditEquipmentSet setData)
    {
        // Blank slots come from the default list and hold no set to apply, so selecting one does
        // nothing.
        if (setData.IsBlank)
        {
            return;
        }

        // A non-null translation means an apply request chain is still running. FinishTranslation
        // resets it on success and on either error path, so the guard cannot stay stuck after a
        // failed request.
        if (this.reflectTranslation != null)
        {
            // 編成中に、さらに編成ボタンが押されたときのため、二重で処理が行われない様に。
            return;
        }

        // SE.
        this.PlaySE(1000);

        var itemStatusBuffer = G.UserInfo.CharacterBattleStatus(setData.ClassCode);
        var bufferTitle = G.stringsParamHolder.Param<string>(105540, 1);
        // 設定前の編成セットから更新後の予測値を算出して表示するため、渡すデータはSetupさせる。
        this.setEquipConfirmComponent.Setup(itemStatusBuffer, setData.ClassCode, setData.Data, bufferTitle);
        this.setEquipConfirmComponent.OnYes = () =>
        {
            // Checked again inside the callback because OnYes can fire more than once while the
            // confirm dialog stays open; only the first press starts a request chain.
            if (this.reflectTranslation == null)
            {
                this.reflectTranslation = ReflectEquipmentSetTranslation.Run(this.screenId, setData, this.FinishTranslation);
            }
        };
        this.setEquipConfirmComponent.OnNo = () =>
        {
            this.setEquipConfirmComponent.Close();
        };

        this.setEquipConfirmComponent.Open();
    }

    /// <summary>
    /// 編成セットでの装備編成反映が終了後、初期化処理を行う.
    /// </summary>
    private void FinishTranslation(ReflectEquipmentSetTranslation translation)
    {
        // Both the drawer and the confirm dialog close on success and on failure alike.
        this.Close(null);

        // 編成設定処理が全て終了後、次の編成設定実行が可能にするための初期化処理.
        this.reflectTranslation = null;
    }

    /// <summary>
    /// SE鳴動共通処理.
    /// </summary>
    private void PlaySE(ushort id)
    {
        G.audioManager.PlaySE(id, eSOUNDPRIORITY.SYSTEM_SE);
    }

    /// <summary>
    /// API編成セットリストにリクエストを送る処理.
    /// </summary>
    private void RequestApiEquipmentSetList()
    {
        // The list request always uses the EQUIP_TOP screen id instead of the id passed to Open.
        // That passed id is used only for the apply and reload requests.
        var screenId = ApiErrorConfig.eSCREENID.EQUIP_TOP;
        RequestEquipmentSet.Request(screenId, OnCompleteApiEquipmentSetList, OnErrorApiEquipmentSetList);
    }

    /// <summary>
    /// API通信完了時に利用するコールバック関数.
    /// </summary>
    private void OnCompleteApiEquipmentSetList(List<LANRIVEX.Api.EquipmentSet> equipmentSets)
    {
        this.ReceiveSetItems(equipmentSets);
    }

    /// <summary>
    /// API通信エラー時適応コールバック関数.
    /// </summary>
    private void OnErrorApiEquipmentSetList(ApiBase data, ApiErrorConfig.eACTION reaction)
    {
        // On a list error the components are closed even though they were never opened for this
        // request.
        this.Close(null);
    }


    /// <summary>
    /// 装備セットの反映処理.
    /// 反映中にさらに反映ボタンが押されても処理が重複しない様、反映処理をインスタンス単位で管理するクラス.
    /// </summary>
    private class ReflectEquipmentSetTranslation
    {
        private ApiErrorConfig.eSCREENID screenId;
        private CharacterEquipSetController.EditEquipmentSet data = new CharacterEquipSetController.EditEquipmentSet();
        private Action<ReflectEquipmentSetTranslation> onFinish;

        private ReflectEquipmentSetTranslation(ApiErrorConfig.eSCREENID _screenId, CharacterEquipSetController.EditEquipmentSet _basedData, Action<ReflectEquipmentSetTranslation> _onFinish)
        {
            this.screenId = _screenId;
            this.onFinish = _onFinish;
            // The set is copied so that the data sent to the server and later compared for the
            // leader's exterior stays fixed, even if the drawer rebuilds its list while requests
            // are still in flight.
            this.data.Copy(_basedData);

            this.RequestEquipmentSetToCharacter(this.data.Data);
        }

        /// <summary>
        /// API通信実行.
        /// </summary>
        public static ReflectEquipmentSetTranslation Run(ApiErrorConfig.eSCREENID _screenId, CharacterEquipSetController.EditEquipmentSet _basedData, Action<ReflectEquipmentSetTranslation> _onFinish)
        {
            return new ReflectEquipmentSetTranslation(_screenId, _basedData, _onFinish);
        }

        /// <summary>
        /// 編成セットの反映API通信.
        /// </summary>
        private void RequestEquipmentSetToCharacter(EquipmentSet sendData)
        {
            var equipSetRequest = new EquipmentSetEquipRequest();
            equipSetRequest.CharacterId = (int)sendData.CharacterId;
            equipSetRequest.GroupNumber = sendData.GroupNumber;
            var request = new ApiEquipmentSetEquip(equipSetRequest);
            request.Initialize(this.screenId, this.CompleteApiEquipmentSetEquip, this.ErrorApiEquipmentSetEquip);
            WebRequestManager.WebRequest(request);
        }

        /// <summary>
        /// API通信完了時に利用するコールバック関数.
        /// </summary>
        /// <param name="data">Data.</param>
        private void CompleteApiEquipmentSetEquip(ApiBase data)
        {
            // The character list is reloaded only after the apply call succeeds; on error the
            // chain ends at once and the global equipment info is left unchanged.
            this.RequestCharacterEquipUpdate();
        }

        /// <summary>
        /// API通信エラー時適応コールバック関数.
        /// </summary>
        /// <param name="data">Data.</param>
        /// <param name="reaction">Reaction.</param>
        private void ErrorApiEquipmentSetEquip(ApiBase data, ApiErrorConfig.eACTION reaction)
        {
            this.onFinish(this);
        }

        /// <summary>
        /// キャラクターステータスの更新API通信.
        /// </summary>
        private void RequestCharacterEquipUpdate()
        {
            var request = new ApiCharacterList();
            request.Initialize(this.screenId, this.OnCompleteApiCharacterList, this.OnErrorApiCharacterList);
            WebRequestManager.WebRequest(request);
        }

        /// <summary>
        /// キャラクターステータス更新API通信完了時に利用するコールバック関数.
        /// </summary>
        private void OnCompleteApiCharacterList(ApiBase data)
        {
            var response = (ApiCharacterList)data;

            // Must be evaluated before G.charactersEquipmentInfo is replaced on the next line,
            // because it compares the set being applied with the equipment the leader had before
            // the change; after the replacement both would match and no exterior update would be
            // sent.
            bool isLeaderModelChanged = this.IsLeaderModelChanged();

            G.charactersEquipmentInfo = response.ApiResponse.Value.Characters.Select(character => new CharacterInfoForEquipment(character)).ToList();

            if (isLeaderModelChanged)
            {
                G.taskScheduler.SendMessage(TaskType.PARTY, (ushort)PARTYTASK.UPDATE_EXTERIOR, this.GenerateExterior(G.UserInfo.leaderJobCode));
            }

            this.onFinish(this);
        }

        /// <summary>
        /// キャラクターステータス更新API通信エラー時に利用するコールバック関数.
        /// </summary>
        /// <param name="data">Data.</param>
        private void OnErrorApiCharacterList(ApiBase data, ApiErrorConfig.eACTION selecedAction)
        {
            this.onFinish(this);
        }

        /// <summary>
        /// リーダーキャラクターの装備変更があったかどうか.
        /// </summary>
        private bool IsLeaderModelChanged()
        {
            // 編成中の装備を見た目中に反映した場合、リーダーキャラクターの見た目が変更される場合があるため、その場合は変更処理を実行させる為のフラグ設定処理.
            if (this.data.ClassCode != G.UserInfo.leaderJobCode)
            {
                return false;
            }

            // This reads the equipment list from before the reload, so it is the leader's old
            // gear. FirstOrDefault returns null if no entry has the leader's class, and the
            // comparisons below then dereference it.
            var currentLeaderItem = G.charactersEquipmentInfo.FirstOrDefault(item => item.ClassCode == (byte)G.UserInfo.leaderJobCode);

            // Only head, body and first weapon are compared, because these are the slots carried
            // into the Exterior; a change in any other slot does not trigger an exterior update.
            if (this.GetMasterItemId(this.data.Data.Equipment, CharacterInfoForEquipment.eEQUIPMENT.HEAD) != this.GetMasterItemId(currentLeaderItem.Equipment, CharacterInfoForEquipment.eEQUIPMENT.HEAD))
            {
                return true;
            }

            if (this.GetMasterItemId(this.data.Data.Equipment, CharacterInfoForEquipment.eEQUIPMENT.BODY) != this.GetMasterItemId(currentLeaderItem.Equipment, CharacterInfoForEquipment.eEQUIPMENT.BODY))
            {
                return true;
            }

            if (this.GetMasterItemId(this.data.Data.Equipment, CharacterInfoForEquipment.eEQUIPMENT.WEAPON1) != this.GetMasterItemId(currentLeaderItem.Equipment, CharacterInfoForEquipment.eEQUIPMENT.WEAPON1))
            {
                return true;
            }

            return false;
        }
        private Exterior GenerateExterior(eCLASS classCode)
        {
            // Called after the reload, so face and hair come from the refreshed list, while the
            // three item ids come from the applied set rather than from the server response.
            var leaderCharacter = G.charactersEquipmentInfo.FirstOrDefault(item => item.ClassCode == (byte)classCode);
            return new Exterior()
            {
                classCode = this.data.ClassCode,
                faceCode = leaderCharacter.FaceCode,
                hairCode = leaderCharacter.HairCode,
                headMasterItemId = this.GetMasterItemId(this.data.Data.Equipment, CharacterInfoForEquipment.eEQUIPMENT.HEAD),
                bodyMasterItemId = this.GetMasterItemId(this.data.Data.Equipment, CharacterInfoForEquipment.eEQUIPMENT.BODY),
                weapon1MasterItemId = this.GetMasterItemId(this.data.Data.Equipment, CharacterInfoForEquipment.eEQUIPMENT.WEAPON1),
                userName = G.UserInfo.username
            };
        }

        /// <summary>
        /// 装備情報配列から装備IDを取得する処理.
        /// </summary>
        private uint GetMasterItemId(Equipment equipment, CharacterInfoForEquipment.eEQUIPMENT position)
        {
            var positionType = position;
            var itemInfo = equipment.GetItemInfo(positionType);
            // An empty slot yields 0, so an empty slot and a filled one compare as different,
            // while two empty slots compare as equal.
            if (itemInfo == null)
            {
                return 0;
            }

            return itemInfo.MasterItemId;
        }
    }
}
