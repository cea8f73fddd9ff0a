/*
 * Builds and drives the on-screen model of a player character, both in battle and on lobby or
 * equipment screens. Every constructor copies appearance ids into fields and starts
 * LoadModelAsync. That coroutine loads the base body, grafts body mesh, head, hair, face and
 * weapons onto it, creates the PlayerMotion, caches named node transforms and leaves the unit in
 * WAITING; RequestReplaceParts and ReplaceParts later swap only the parts that differ. In battle,
 * UseCommand starts a skill's motion and movement, PlayerMotion's event callbacks execute the
 * command at the hit, and LateUpdate steps timers, state-driven moves such as guard entry and exit
 * or the arena back-to-front attack, and per-motion transitions. Damage, healing, buffs, debuffs
 * and barriers update Param first, then the gauges, the character mask, status effects and the
 * idle motion; m_motion stays null until loading finishes, and m_walktime serves as the countdown
 * for several states.
 */
namespace LANRIVEX.Units
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Text;
    using UnityEngine;
    using LANRIVEX.View;

    /// <summary>
    /// Player用
    /// </summary>
    public class PlayerModel : UnitModel
    {
        #region 定数

        // ボイスを再生する確率の閾値（0～10の乱数と比較）
        private const int VOICE_PLAY_RATE = 5;

        /// <summary>剣スキルの疲労値の最小値。</summary>
        private const byte SWORDSKILL_MIN = 1;

        /// <summary>剣スキルの疲労値の最大値。</summary>
        private const byte SWORDSKILL_MAX = 12;

        #endregion

        // モデルモード
        private enum eMODELMODE
        {
            /// <summary>
            /// Only BATTLE changes how loading runs: it requests the battle variant of the base
            /// body, parks the object at y -1000 and idles in FIGHTING. LOBBY and EQUIP load the
            /// same way and idle in IDLE, and only the Exterior constructor uses LOBBY.
            /// </summary>
            LOBBY, // ロビー専用
            BATTLE,// バトル専用
            EQUIP, // 装備専用
        }

        /// <summary>
        /// Receives the base body object once it has loaded and before any parts are attached to
        /// it; the battle constructors leave it null, and LoadModelAsync then skips the call.
        /// </summary>
        private Action<GameObject> onBaseCreated = null;

        /// <summary>
        /// パーツ変更中の処理
        /// </summary>
        private Action onRequestPartsChanging = null;

        /// <summary>身体のItemID</summary>
        public uint BodyId = 0;
        /// <summary>頭のItemID</summary>
        public uint HeadId = 0;
        /// <summary>髪のItemID</summary>
        public uint HairId = 0;
        /// <summary>顔のItemID</summary>
        public uint FaceId = 0;
        /// <summary>装備武器のItemIDs</summary>
        public uint[] EquipWeaponId = null;

        public uint[] AccessoryId = null;
        /// <summary>
        /// Passed into each head, hair and face attach and overwritten by that attach's callback,
        /// so a part attached later sees the hair type chosen by an earlier one; ReplaceParts
        /// resets it to DFLT before reattaching.
        /// </summary>
        public eHAIRTYPE HairType = eHAIRTYPE.DFLT;

        /// <summary> バトルボイスパック </summary>
        private byte voiceCode = 0;

        /// <summary>
        /// Created in LoadModelAsync only after all parts are attached, so it is null while the
        /// model loads; NowWeaponId falls back to the first equip slot during that window.
        /// </summary>
        public PlayerMotion m_motion; // モーションJOB
        /// <summary>
        /// Effect id of the knocked-out effect; 0 means none is shown, which lets Die add it only
        /// once and lets Rebirth know there is something to remove.
        /// </summary>
        private ushort DieEffect = 0;

        /// <summary>
        /// Assigned only by the constructor that takes CharacterInfoForEquipment.
        /// </summary>
        public uint playerid; /// プレイヤーキャラクターのプレイヤーID。(装備時に使用。)

        /// <summary>
        /// 装備中のアイテムインベントリID一覧
        /// </summary>
        public List<ulong> equipIds = null;

        /// <summary>
        /// 装備中のアイテムIDリスト。
        /// </summary>
        public List<uint> equipItemIds = null;

        // ガード_PC専用エフェクト設定
        private ushort m_GuardEffectID = 0;
        /// <summary>
        /// The launch effect id above and this scale are stored by the GUARDIN branch of UseCommand
        /// and replayed later by GuardIn, ArenaGuardRotate and RaidGuardRotate, when the unit
        /// actually reaches its guard spot.
        /// </summary>
        private EffectScale m_GuardSkillScale;

        // 使用中のSkill
        public LANRIVEX.Controller.PlayerSkill m_NowSkill;

        // アリーナ 敵所定位置保存用
        private Vector3 ArenaReturnPos;

        // 使用中アイテム
        private List<Tables.Item> usingItems = new List<Tables.Item>();

        // HPゲージ保持時間
        private float hpgaugetime = 0.0f;

        /// <summary>
        /// One effect id per debuff type. A value of 0 marks a type whose effect has been removed,
        /// and AddDeBuffEffect spawns a new effect only when the entry is missing or 0, so a debuff
        /// never shows two copies of its effect.
        /// </summary>
        private Dictionary<Tables.eEFFECTTYPE, ushort> AbnormalEffectIds = new Dictionary<Tables.eEFFECTTYPE, ushort>();
        /// <summary>
        /// Tracked differently from the debuff ids: CheckBuffEffect removes the key when the
        /// barrier effect ends, so the presence of a key alone means the effect is shown.
        /// </summary>
        private Dictionary<Tables.eEFFECTTYPE, ushort> buffEffectIds = new Dictionary<Tables.eEFFECTTYPE, ushort>();

        // ガード持続フラグ(PcオンリーでtargetIDが100の時だけ使ってる)
        private bool isGuard = false;
        // ガード持続フラグ(PcオンリーでtargetIDが200の時だけ使ってる)
        private bool isRaidGuard = false;
        // ガード復帰アクション中のフラグ
        private bool isExecGuardOut = false;
        // プレイヤーモデルを使用する際のコンストラクタ

        /// <summary>
        /// 通常のキャラクターモデル作成。
        /// </summary>
        /// <param name="lane">モデルを置くレーン。</param>
        /// <param name="record">キャラクターレコードを渡す。</param>
        public PlayerModel(eLANETYPE lane, CharacterRecord record)
            : base(lane)
        {
            // Battle model from a saved character record. Weapon slots in the record hold
            // inventory ids, so each non-zero one is resolved to its master item id by searching
            // the global inventory.
            this.LocalNpcID = record.LocalNpcID;
            this.BodyId = record.VisualBodyMasterItemId;
            this.HeadId = record.VisualHeadMasterItemId;
            this.HairId = record.HairItemId;
            this.FaceId = record.FaceItemId;
            List<uint> weaponIdList = new List<uint>();
            foreach (ulong itemId in record.Equipment.WeaponItemIds)
            {
                if (itemId == 0) { weaponIdList.Add(0); continue; }   //0の場合は無装備
                // Empty slots stay as 0, so each index matches its slot in the equipment list.
                weaponIdList.Add(G.ItemInventory.Inventory.Find((i) => { return i.Id == itemId; }).MasterItemId);
            }
            // The array keeps the record's slot count and order; index 0 is the weapon equipped
            // when loading finishes.
            this.EquipWeaponId = weaponIdList.ToArray();
            this.HairType = eHAIRTYPE.DFLT;
            // voiceCode selects the voice pack for every line played through Tables.BattleVoice by
            // this model.
            this.voiceCode = record.VoiceCode;

            // パラメータはレコード情報から取得。
            this.Param.SetPlayerParam(record);

            // 描画指示
            this.StartModelLoadCoroutine(this.LoadModelAsync(eMODELMODE.BATTLE));
        }

        /// <summary>
        /// Battle model from a protocol character. The record already carries master item ids, so
        /// the weapon list is copied straight into an array of the same length, with no inventory
        /// lookup.
        /// </summary>
        public PlayerModel(eLANETYPE lane, Protocol.ProtocolCharacter record)
            : base(lane)
        {
            this.LocalNpcID = record.localNpcId;
            this.BodyId = record.equipment.bodyMasterItemId;
            this.HeadId = record.equipment.headMasterItemId;
            this.HairId = record.hairCode;
            this.FaceId = record.faceCode;
            this.EquipWeaponId = new uint[record.equipment.weaponMasterItemIds.Count];
            record.equipment.weaponMasterItemIds.CopyTo(this.EquipWeaponId, 0);
            this.HairType = eHAIRTYPE.DFLT;
            this.voiceCode = record.voiceCode;

            // パラメータはレコード情報から取得。
            this.Param.SetPlayerParam(record);

            // 描画指示
            this.StartModelLoadCoroutine(this.LoadModelAsync(eMODELMODE.BATTLE));
        }

        /// <summary>
        /// チュートリアル専用のキャラクターモデル作成。
        /// </summary>
        /// <param name="lane">ロード先。</param>
        /// <param name="preset">キャラクターのデータ。</param>
        public PlayerModel(eLANETYPE lane, Tables.TutorialPreset preset)
            : base(lane)
        {
            // Tutorial model from a preset: exactly one weapon slot, and voiceCode keeps its
            // initial 0 because the preset supplies none.
            this.LocalNpcID = preset.localNpcID;
            this.BodyId = preset.body;
            this.HeadId = preset.head;
            this.HairId = preset.hair;
            this.FaceId = preset.face;
            this.EquipWeaponId = new uint[1];
            this.EquipWeaponId[0] = preset.weapon;
            this.HairType = eHAIRTYPE.DFLT;

            // パラメータはレコード情報から取得。
            this.Param.SetPlayerParam(preset);

            // 描画指示
            this.StartModelLoadCoroutine(this.LoadModelAsync(eMODELMODE.BATTLE));
        }

        /// <summary> ロビー、装備画面から使う場合。 </summary>
        public PlayerModel(CharacterInfoForEquipment data, List<ItemInfo> items)
            : this(null, data, items)
        {

        }

        /// <summary> ロビー、装備画面から使う場合。 </summary>
        public PlayerModel(System.Action<GameObject> _onBaseCreated, CharacterInfoForEquipment data, List<ItemInfo> items)
            : base(eLANETYPE.NONE)
        {
            // OnDestroy sets RequestedDestroy and LoadModelAsync checks it to abort loading, so it
            // starts out false here.
            this.RequestedDestroy = false;
            this.onBaseCreated = _onBaseCreated;
            this.playerid = data.Id;
            this.BodyId = data.VisibleBodyMasterItemId;
            this.HeadId = data.VisibleHeadMasterItemId;
            this.HairId = data.HairCode;
            this.FaceId = data.FaceCode;
            {
                // Four slots with only the first visible weapon filled; the rest stay 0, the value
                // used for an empty slot elsewhere. The two constructors below use the same
                // layout.
                this.EquipWeaponId = new uint[4];
                this.EquipWeaponId[0] = data.VisibleWeaponMasterItemId;
                this.HairType = eHAIRTYPE.DFLT;
            }

            // Inventory ids of the items shown on this character; ReplaceParts later replaces the
            // list with data.Equipment.ViewedItemIds.
            this.equipIds = data.GetViewItemIds();

            // パラメータはレコード情報から取得。
            this.Param.ClassCode = (Tables.eCLASS)data.ClassCode;
            // Only the class code and name are set on Param, no battle values. A class code of
            // DFLT makes LoadModelAsync log an error and stop before anything is loaded.
            this.Param.Name = data.Name;

            // 描画指示
            this.StartModelLoadCoroutine(this.LoadModelAsync(eMODELMODE.EQUIP));
        }

        /// <summary> ロビー、装備画面から使う場合。 </summary>
        public PlayerModel(System.Action<GameObject> _onBaseCreated, Exterior exterior)
            : base(eLANETYPE.NONE)
        {
            // Lobby model from exterior data; of all constructors, only this one loads in LOBBY
            // mode.
            this.onBaseCreated = _onBaseCreated;
            {
                this.EquipWeaponId = new uint[4];
                this.EquipWeaponId[0] = exterior.weapon1MasterItemId;
            }
            this.BodyId = exterior.bodyMasterItemId;
            this.HeadId = exterior.headMasterItemId;
            this.HairId = exterior.hairCode;
            this.FaceId = exterior.faceCode;
            this.HairType = eHAIRTYPE.DFLT;

            // パラメータはレコード情報から取得。
            this.Param.ClassCode = exterior.classCode;

            // 描画指示
            this.StartModelLoadCoroutine(this.LoadModelAsync(eMODELMODE.LOBBY));
        }

        /// <summary>
        /// 外装から構築する場合。
        /// </summary>
        /// <param name="classCode">職業。</param>
        /// <param name="hairCode">外装データ。</param>
        /// <param name="faceCode">外装データ。</param>
        /// <param name="headId">外装データ。</param>
        /// <param name="bodyId">外装データ。</param>
        /// <param name="weaponId">外装データ。</param>
        public PlayerModel(System.Action<GameObject> _onBaseCreated, Tables.eCLASS classCode,
                            uint hairCode, uint faceCode, uint headId, uint bodyId, uint weaponId)
            : base(eLANETYPE.NONE)
        {
            // Equipment-screen model from separate appearance values; it differs from the Exterior
            // constructor only in where the values come from and in loading in EQUIP mode.
            this.onBaseCreated = _onBaseCreated;
            {
                this.EquipWeaponId = new uint[4];
                this.EquipWeaponId[0] = weaponId;
            }
            this.BodyId = bodyId;
            this.HeadId = headId;
            this.HairId = hairCode;
            this.FaceId = faceCode;
            this.HairType = eHAIRTYPE.DFLT;

            // パラメータはレコード情報から取得。
            this.Param.ClassCode = classCode;

            // 描画指示
            this.StartModelLoadCoroutine(this.LoadModelAsync(eMODELMODE.EQUIP));
        }

        /// <summary>
        /// Armed by SetPrivavanVoiceActive; the next UseBattleVoiceId consumes it once, returning
        /// the combo line and clearing it, and PlayPrivavanAction also clears it.
        /// </summary>
        private bool IsPrivaVanVoiceActive { get; set; }

        /// <summary>
        /// While true, FightingShift sets the PRIVAVAN1_3 idle instead of WAIT or TIRED; within
        /// this class only Dying and PlayPrivavanAction clear it.
        /// </summary>
        public bool IsPrivavanMotionActive { get; private set; }

        /// <summary>
        /// Only arms the voice flag; nothing plays until the next skill voice is chosen.
        /// </summary>
        public void SetPrivavanVoiceActive(bool isActive)
        {
            this.IsPrivaVanVoiceActive = isActive;
        }

        // トリリンクのモーションスキップ判定
        public void SetPrivavanMotionActive()
        {
            // Sets the flag that FightingShift checks when an attack motion ends.
            this.IsPrivavanMotionActive = true;
        }

        /// <summary>
        /// 今装備している武器のItemIDを返す。
        /// </summary>
        public uint NowWeaponId
        {
            // Before m_motion exists the first equip slot is reported; afterwards the motion
            // object's current weapon, which ChangeWeapon updates whenever a loaded weapon is
            // equipped.
            get
            {
                if (this.m_motion == null)
                    return this.EquipWeaponId[0];
                else
                    return this.m_motion.NowWeaponId;
            }
        }

        /// <summary>
        /// Set by OnDestroy; LoadModelAsync checks it before and after loading the base body.
        /// </summary>
        private bool RequestedDestroy { get; set; }

        private Tables.Item GetItem(uint itemid)
        {
            // Looks in the usingItems cache first, so each item id builds its Tables.Item at most
            // once per model; a miss creates the item and caches it.
            var item = this.usingItems.Find((Tables.Item tmp) => { return tmp.item_id == itemid; });
            if (item == null)
            {
                item = new Tables.Item(itemid);
                if (item != null)
                    this.usingItems.Add(item);
            }
            return item;
        }

        public override void SetShadow()
        {
            // Requires UnitObject to be loaded. The shadow follows the FOOT node, which
            // LoadModelAsync maps to the 'root' transform; before that mapping exists,
            // GetNodeTransform returns BODY or the object root instead.
            this.UnitObject.AddComponent<ShadowComponent>();
            ShadowComponent shadow = this.UnitObject.GetComponent<ShadowComponent>();
            shadow.Attach(this.UnitObject, 1.0f);
            shadow.SetParent(this.GetNodeTransform(eMODELNODES.FOOT));
        }

        /// <summary>
        /// Players do nothing in PREPARE; LateUpdate calls this and returns for as long as State is
        /// PREPARE.
        /// </summary>
        protected override void Prepare()
        {
        }

        /// <summary>
        /// Loading coroutine started by every constructor. The steps run in a fixed order because
        /// each uses the previous result: the base body must exist before parts are grafted onto
        /// it, weapons must be attached before the motion and node cache are built, and the first
        /// weapon is equipped only after its shot nodes are cached. Between waits it stops on
        /// RequestedDestroy or a null UnitObject, since OnDestroy may run while a load is pending.
        /// </summary>
        private IEnumerator LoadModelAsync(eMODELMODE modelMode)
        {
            // 使用中のアイテム・スキル情報を登録。
            this.RegesterItemAndSkillData();

            if (this.Param.ClassCode == Tables.eCLASS.DFLT)
            {
                TriLogger.LogError("PlayerModel : classCode not found");
                yield break;
            }

            //------------------------------------------------------------------------------
            //  基礎モデルの用意
            //------------------------------------------------------------------------------

            if (this.RequestedDestroy == true)
            { // 破棄指示が出ていたら読み込みも停止する
                yield break;
            }

            DataloadManager loader = G.dataloadManager;
            // The boolean asks for the battle variant of the base body only in BATTLE mode; the
            // callback stores the loaded object in UnitObject.
            yield return loader.StartCoroutine(ViewLoadUtils.LoadPrimeBody(this.Param.ClassCode,
                                    modelMode == eMODELMODE.BATTLE,
                                    (GameObject loadedPrefab) => { this.UnitObject = loadedPrefab; })
            );

            if (this.RequestedDestroy == true)
            {   // 破棄指示が出ていたら読み込みも停止する
                // A destroy request can arrive while the base body loads. OnDestroy then ran while
                // UnitObject was still unset, so the freshly loaded object is destroyed here
                // instead.
                if (this.UnitObject != null)
                    GameObject.Destroy(this.UnitObject);
                yield break;
            }

            // Fires before any part is attached, so the receiver gets a bare base body.
            if (this.onBaseCreated != null)
                this.onBaseCreated(this.UnitObject);

            //タッチモーション用にとりあえず追加
            if (modelMode == eMODELMODE.BATTLE)
                this.UnitObject.transform.localPosition = new Vector3(0, -1000.0f, 0);

            // 各パーツを取得し、本体に付け替え or シェイプの付け替え

            // 体(貼り付け)
            //------------------------------------------------------------------------------
            yield return loader.StartCoroutine(ViewLoadUtils.LoadBodyPart(this.BodyId,
                                    (GameObject loadedBody) => { this.CopyBodyMesh(this.UnitObject, loadedBody); })
            );

            // ロード中に削除されてしまっている場合
            if (this.UnitObject == null)
            {
                yield break;
            }

            // 顔・髪関連(貼り付け)
            //------------------------------------------------------------------------------
            // 頭部
            if (this.HeadId != 0)
                yield return loader.StartCoroutine(ViewLoadUtils.AttachBodyParts(this.UnitObject, this.HeadId, "Head", this.HairType,
                                        (eHAIRTYPE newHair) => { this.HairType = newHair; })
                );
            // 自分の後ろ髪
            yield return loader.StartCoroutine(ViewLoadUtils.AttachBodyParts(this.UnitObject, this.HairId, "Hair", this.HairType,
                                    (eHAIRTYPE newHair) => { this.HairType = newHair; })
            );
            // 自分の顔面
            yield return loader.StartCoroutine(ViewLoadUtils.AttachBodyParts(this.UnitObject, this.FaceId, "Face", this.HairType,
                                    (eHAIRTYPE newHair) => { this.HairType = newHair; })
            );

            // 武器
            //------------------------------------------------------------------------------
            yield return loader.StartCoroutine(ViewLoadUtils.EquipMultipleWeapon(this.UnitObject, this.EquipWeaponId,
                                    this.ModelComponent.Add)
            );

            // ロード中に削除されてしまっている場合
            if (this.UnitObject == null)
            {
                yield break;
            }

            // モーション初期化
            //------------------------------------------------------------------------------
            this.m_motion = new PlayerMotion(this.UnitObject);
            // Face mesh filters depend on FaceId and need the motion object, so this wait comes
            // right after PlayerMotion is created.
            yield return loader.StartCoroutine(this.m_motion.AttachFaceMeshFilters(this.FaceId));

            // ロード中に削除されてしまっている場合
            if (this.UnitObject == null)
            {
                yield break;
            }

            // モーションイベントの登録
            this.m_motion.m_atkhit = this.AtkHitCallback;
            // Together with m_atkhit above, these delegates route animation events to this model:
            // the hit and shot-impact callbacks execute m_command against the target, the shot
            // callback plays the projectile effect, and the others handle effects and camera
            // shake.
            this.m_motion.m_effect = this.EffectCallback;
            this.m_motion.m_shake = this.CameraShakeCallback;
            this.m_motion.m_shot = this.ShotCallback;
            this.m_motion.m_shotimpact = this.ShotImpactCallback;

            // 各パーツの位置をGameObjectにキャッシュ
            //------------------------------------------------------------------------------
            {
                // Walks every transform under the model once and maps the named bones to the node
                // keys that GetNodeTransform and the effect code use.
                Transform[] translist = UnitObject.GetComponentsInChildren<Transform>();
                byte weaponindex = 0;
                foreach (Transform trans in translist)
                {
                    switch (trans.name)
                    {
                        case "shot1":
                        case "root":
                        case "hips":
                        case "head":
                            {
                                switch (trans.name)
                                {
                                    case "shot1": //武器ノード
                                        {
                                            // Each 'shot1' transform found, in hierarchy order,
                                            // takes the next weapon node: the first gets
                                            // WEAPON_SHOT1, the second WEAPON_SHOT1 + 1, and so
                                            // on. GetNodeTransform only looks at WEAPON_SHOT1
                                            // through WEAPON_SHOT4.
                                            eMODELNODES weapon = (eMODELNODES)((byte)eMODELNODES.WEAPON_SHOT1 + weaponindex);
                                            _NodeTransforms.Add(weapon, trans);
                                            weaponindex++;
                                        }
                                        break;
                                    case "root": //足
                                        // 'root' is both the foot node used by SetShadow and the
                                        // object PlayerMotion moves along paths.
                                        _NodeTransforms.Add(eMODELNODES.FOOT, trans);
                                        this.m_motion.PathObject = trans.gameObject;
                                        break;
                                    case "hips": //体、狙われノード
                                        // 'hips' serves as both the body node and the
                                        // region-target node; GetNodeTransform falls back to BODY
                                        // for any node it cannot find.
                                        _NodeTransforms.Add(eMODELNODES.BODY, trans);
                                        _NodeTransforms.Add(eMODELNODES.REGION_TARGET, trans);
                                        break;
                                    case "head": //頭、頭狙われ
                                        {
                                            // The head node is not the 'head' bone itself but a
                                            // new empty child of the model root, placed 1.9 units
                                            // above it, so it does not follow the head's
                                            // animation.
                                            GameObject hithead = new GameObject("hit_head");
                                            hithead.transform.parent = this.UnitObject.transform;
                                            hithead.transform.localPosition = new Vector3(0, 1.9f, 0);
                                            hithead.transform.eulerAngles = Vector3.zero;
                                            hithead.transform.localScale = Vector3.one;
                                            _NodeTransforms.Add(eMODELNODES.HEAD, hithead.transform);
                                        }
                                        break;
                                }
                            }
                            break;
                    }

                }
            }

            // 武器の装備
            this.ChangeWeapon(this.EquipWeaponId[0]);

            // 通常時のモーションの再生
            eUNITMOTION idleMotion = (modelMode == eMODELMODE.BATTLE) ? eUNITMOTION.FIGHTING : eUNITMOTION.IDLE;
            // BATTLE models idle in FIGHTING and the others in IDLE; IsNormalMotion compares
            // against FIGHTING.
            this.m_motion.SetIdleMotion(idleMotion);

            // 再生指示が出ていた場合
            if (this.showAtCreated)
                this.Show();
            else
                this.Hide();

            // 待機状態にする
            this.State = eUNITSTATE.WAITING;

            // パーツの変更指示が出ていた場合
            if (this.onRequestPartsChanging != null)
            {
                // A parts change requested while loading was deferred by RequestReplaceParts; it
                // runs now that State is WAITING, and is dropped if the model was destroyed in the
                // meantime.
                if (this.UnitObject != null)
                    this.onRequestPartsChanging();

                // Cleared after one use; because RequestReplaceParts overwrites it, only the most
                // recent deferred request runs.
                this.onRequestPartsChanging = null;
            }
        }

        /// <summary>
        /// Destroys the model if it already exists and sets RequestedDestroy so that a load still
        /// in progress stops at its next check; together the two steps handle destruction both
        /// before and after loading completes.
        /// </summary>
        public void OnDestroy()
        {
            if (this.UnitObject != null)
            { // 削除指示が出たが、あとからロード完了した場合に紐づいているオブジェクトを削除する
                GameObject.Destroy(this.UnitObject);
                this.UnitObject = null;
            }

            this.RequestedDestroy = true;
        }

        public void RequestReplaceParts(CharacterInfoForEquipment data, List<ItemInfo> items)
        {
            // While a load or a replacement is running, the request is stored as a closure that
            // retries this method, overwriting any earlier stored request so the newest one wins.
            if (this.State == eUNITSTATE.PREPARE || this.State == eUNITSTATE.REPLACE_PARTS)
            { // 新しくかぶせたのものが実行された場合はそちらを優先する
                this.onRequestPartsChanging = () => { this.RequestReplaceParts(data, items); };
                return;
            }

            // Only a fully loaded, waiting model is changed; in any other state the request is
            // dropped.
            if (this.State != eUNITSTATE.WAITING) { return; }

            // Body and head come from the visible items in the list, hair and face codes from the
            // data itself; only the first weapon slot is filled, from the item equipped as
            // WEAPON1.
            uint body = data.GetVisibleBodyItemMasterId(items);
            uint head = data.GetVisibleHeadItemMasterId(items);
            uint hair = data.HairCode;
            uint face = data.FaceCode;
            uint[] weapons = new uint[4];
            weapons[0] = items.Find((ItemInfo tmp) => { return tmp.Id == data.Equipment.Get(CharacterInfoForEquipment.eEQUIPMENT.WEAPON1); }).MasterItemId;

            this.StartModelLoadCoroutine(this.ReplaceParts(data, body, head, hair, face, weapons));
        }


        /// <summary>
        /// Swaps only the parts whose ids differ from the current ones. Scale, state and active
        /// flag are saved first, and the object is activated but scaled to zero while parts change.
        /// All three are restored at the end, so the swap stays out of sight.
        /// </summary>
        private IEnumerator ReplaceParts(CharacterInfoForEquipment data, uint body, uint head, uint hair, uint face, uint[] weapons)
        {
            DataloadManager loader = G.dataloadManager;

            var defaultScale = this.UnitObject.transform.localScale;
            var defaultState = this.State;
            // REPLACE_PARTS makes LateUpdate skip this model and makes RequestReplaceParts defer
            // newer requests.
            this.State = eUNITSTATE.REPLACE_PARTS;
            this.UnitObject.transform.localScale = Vector3.zero;
            var defaultActive = UnitObject.activeSelf;
            UnitObject.SetActive(true);

            // The fields still hold the old ids here; they are updated only after every load
            // completes, so these comparisons see the previous appearance.
            if (this.BodyId != body)
            {
                // 体(貼り付け)
                //------------------------------------------------------------------------------
                yield return loader.StartCoroutine(ViewLoadUtils.LoadBodyPart(body,
                                        (GameObject loadedBody) => { this.CopyBodyMesh(this.UnitObject, loadedBody); })
                );
            }

            // Head, hair and face are reloaded together when any one of them differs, because all
            // are detached first and HairType is reset before the chain of attaches rebuilds it.
            if (this.HeadId != head || this.HairId != hair || this.FaceId != face)
            {
                this.HairType = eHAIRTYPE.DFLT;
                BodyAttacher.DetachFaceAndHairParts(UnitObject);

                // 顔・髪関連(貼り付け)
                //------------------------------------------------------------------------------
                // 頭部
                if (head != 0)
                    yield return loader.StartCoroutine(ViewLoadUtils.AttachBodyParts(this.UnitObject, head, "Head", this.HairType,
                                            (eHAIRTYPE newHair) => { this.HairType = newHair; })
                    );

                // 自分の後ろ髪
                yield return loader.StartCoroutine(ViewLoadUtils.AttachBodyParts(this.UnitObject, hair, "Hair", this.HairType,
                                        (eHAIRTYPE newHair) => { this.HairType = newHair; })
                );
                // 自分の顔面
                yield return loader.StartCoroutine(ViewLoadUtils.AttachBodyParts(this.UnitObject, face, "Face", this.HairType,
                                        (eHAIRTYPE newHair) => { this.HairType = newHair; })
                );
            }

            // ロード中に削除されてしまっている場合
            if (this.UnitObject == null)
            {
                yield break;
            }

            // 武器
            //------------------------------------------------------------------------------
            ModelComponent.RemoveReleaseWeaponModel(weapons); // リストにない武器モデルはがす
            uint[] nonPossesionWeapons = ModelComponent.GetNonPossessionWeaponList(weapons); // リソースのない武器IDのみにする

            // Only ids that lack a model are loaded here, so weapons that stay equipped keep their
            // existing models.
            yield return loader.StartCoroutine(ViewLoadUtils.EquipMultipleWeapon(this.UnitObject, nonPossesionWeapons,
                                    this.ModelComponent.Add)
            );

            // ロード中に削除されてしまっている場合
            if (this.UnitObject == null)
            {
                yield break;
            }

            // 顔にフェイシャルマークを表示させる。
            //------------------------------------------------------------------------------
            if (this.FaceId != face)
            {
                // Face mesh filters are rebuilt only when the face changed; FaceId still holds the
                // old face at this point.
                yield return loader.StartCoroutine(this.m_motion.AttachFaceMeshFilters(face));
            }

            // ロード中に削除されてしまっている場合
            if (this.UnitObject == null)
            {
                yield break;
            }

            // パラメータの反映
            this.BodyId = body;
            this.HeadId = head;
            this.HairId = hair;
            this.FaceId = face;
            this.EquipWeaponId = weapons;

            // Replaces the shown item list in the same way the constructor filled it from
            // GetViewItemIds.
            this.equipIds = data.Equipment.ViewedItemIds;

            // The new first weapon is equipped and the idle restarted at once, before scale, state
            // and active flag are restored.
            this.ChangeWeapon(weapons[0]);
            this.m_motion.InstantPlayIdle();

            this.UnitObject.transform.localScale = defaultScale;
            this.State = defaultState;
            this.UnitObject.SetActive(defaultActive);
        }

        /// <summary>
        /// BodyMeshをbodyObjectからbaseObjectに複製して使用する。
        /// </summary>
        private void CopyBodyMesh(GameObject baseObject, GameObject bodyObject)
        {
            // Called from the body-load callback. A null body means nothing loaded; a null base
            // means the model was destroyed during the load, so the loaded body is thrown away.
            // Otherwise the mesh and materials of the body's root/hips skinned renderer are copied
            // onto the base's root/hips, its bones are remapped onto the base skeleton, and the
            // loaded body is destroyed.
            if (bodyObject == null) { return; }

            if (baseObject == null)
            { // ロード中に削除されてしまっている場合
                GameObject.Destroy(bodyObject);
                return;
            }

            // ボーン(骨格)の参照先を変更する
            SkinnedMeshRenderer render = bodyObject.transform.Find("root/hips").GetComponent<SkinnedMeshRenderer>();
            Transform target = baseObject.transform.Find("root/hips");
            SkinnedMeshRenderer baseRender = target.gameObject.GetComponent<SkinnedMeshRenderer>();

            // 貼り付け先のゲームオブジェクトにメッシュレンダリングコンポーネントがアタッチされていない場合は、
            // 新規コンポーネントをアタッチする
            if (baseRender == null)
            {
                // The base may carry no skinned renderer at root/hips, in which case one is added
                // to receive the mesh.
                baseRender = target.gameObject.AddComponent<SkinnedMeshRenderer>();
            }

            // メッシュと使用するマテリアルを変更する
            baseRender.sharedMesh = render.sharedMesh;
            baseRender.materials = render.materials;

            // A skinned mesh's bone weights refer to bones by index, so the base renderer needs a
            // bone array in the same order, which CopyBone builds from matching paths.
            this.CopyBone(baseRender, render);
            GameObject.Destroy(bodyObject); // 必要ないので、削除する
        }

        /// <summary>
        /// ボーンの全体のパスを返す
        /// </summary>
        /// <param name="builder">バッファー</param>
        /// <param name="bone">ボーンパス</param>
        /// <param name="rootBone">ルートボーンパス</param>
        /// <returns></returns>
        private string GetFullNameOfBone(StringBuilder builder, Transform bone, Transform rootBone)
        {
            // Builds the path by prepending each name while walking up; the result ends with a
            // slash and excludes rootBone. Example: a bone 'spine' whose parent is rootBone yields
            // 'spine/'. A bone outside rootBone climbs until a transform with no parent, whose own
            // name is not added.
            if (bone != rootBone && bone.parent != null)
            {
                builder.Insert(0, bone.name + "/");
                return GetFullNameOfBone(builder, bone.parent, rootBone);
            }
            return builder.ToString();
        }

        /// <summary>
        /// MeshRendererに対するボーンの参照先をbodyMeshRendererからbaseMeshRendererに変更する
        /// </summary>
        /// <param name="baseMeshRenderer">コピー先のMeshRenderer</param>
        /// <param name="bodyMeshRenderer">コピー先のボーンのTreeを持つMeshRenderer</param>
        private void CopyBone(SkinnedMeshRenderer baseMeshRenderer, SkinnedMeshRenderer bodyMeshRenderer)
        {
            // ボーンのルートからの全体パスを取得する
            List<string> bonePathList = new List<string>();
            // rootBone is the body renderer's own transform, so paths are relative to root/hips
            // and are resolved with Find under the base renderer's transform. The bone order is
            // preserved, and a path with no match leaves null at that index.
            Transform bodyMeshRendererRootBone = bodyMeshRenderer.transform;
            foreach (Transform bone in bodyMeshRenderer.bones)
            {
                var builder = new StringBuilder();
                bonePathList.Add(GetFullNameOfBone(builder, bone, bodyMeshRendererRootBone));
            }

            // ボーンのルートからの全体パスを使用して、ボーンの参照を作成する
            {
                List<Transform> copiedBones = new List<Transform>();
                foreach (string bonePath in bonePathList)
                {
                    copiedBones.Add(baseMeshRenderer.transform.Find(bonePath));
                }
                baseMeshRenderer.bones = copiedBones.ToArray();
            }
        }

        public override Transform GetNodeTransform(eMODELNODES node)
        {
            // WEAPON and PROJECTILE_LAUNCH both resolve to the first weapon node, from
            // WEAPON_SHOT1 to WEAPON_SHOT4, whose object is active in the hierarchy, which means
            // the visible weapon. With none active, or for any node not cached, BODY is returned,
            // or the object root when BODY itself is not yet cached.
            if (node == eMODELNODES.WEAPON || node == eMODELNODES.PROJECTILE_LAUNCH)
            {//武器ノード(武器自体または武器ノードが渡された場合に武器位置を返す)
                Transform weapon = null;
                // Stepping the enum with ++ relies on the four shot nodes having consecutive
                // values, as LoadModelAsync assigns them.
                for (eMODELNODES i = eMODELNODES.WEAPON_SHOT1; i <= eMODELNODES.WEAPON_SHOT4; i++)
                {
                    if (!this._NodeTransforms.ContainsKey(i))
                    {
                        continue;
                    }
                    weapon = this._NodeTransforms[i].gameObject.activeInHierarchy ? this._NodeTransforms[i] : null;
                    if (weapon != null)
                    {
                        break;
                    }
                }
                if (weapon == null)
                {
                    weapon = (!this._NodeTransforms.ContainsKey(eMODELNODES.BODY) ? this.UnitObject.transform : this._NodeTransforms[eMODELNODES.BODY]);
                }
                return weapon;
            }
            else if (!this._NodeTransforms.ContainsKey(node))//ノードがない場合はBodyを返す
            {
                return (!this._NodeTransforms.ContainsKey(eMODELNODES.BODY) ? this.UnitObject.transform : this._NodeTransforms[eMODELNODES.BODY]);
            }
            else//ノード情報を返す
            {
                return this._NodeTransforms[node];
            }
        }

        //waitスキルModelで読み込む
        private void RegesterItemAndSkillData()
        {
            // Registers the first skill of every equipped weapon slot, empty slots included,
            // through the base RegesterSkill, skipping skill id 0. It also fills the usingItems
            // cache that GetSkillEffect and WeaponLaunchSE read later.
            foreach (uint itemid in this.EquipWeaponId)
            {
                var item = GetItem(itemid);
                if (item != null)
                {
                    if (item.skill1 != 0)
                    {
                        RegesterSkill(item.skill1);
                    }
                }
            }
        }

        private void HideWeapon()
        {
            HideWeapon(ModelComponent);
        }

        /// <summary>
        /// Static form so that CloneWeaponReady can hide a clone's weapon the same way as this
        /// model's.
        /// </summary>
        private static void HideWeapon(UnitModelComponent component)
        {
            component.HideWeapon();
        }

        /// <summary>
        /// Sets the layer through ChangeLayer; the guard moves use the same call with the PLAYER
        /// and OBJECTHIDE layers to show and hide the model.
        /// </summary>
        public void SetLayer(int layer)
        {
            ChangeLayer.Change(UnitObject, layer, true);
        }

        /// <summary>
        /// 0 hides every weapon; an id with a loaded model is equipped and the motion switched to
        /// match; an id without a model is ignored, so the previous weapon stays out.
        /// </summary>
        private void ChangeWeapon(uint weaponId)
        {
            if (weaponId == 0)
            {
                this.HideWeapon();
            }
            else if (this.ModelComponent.HasWeaponModel(weaponId))
            {
                this.ModelComponent.Equip(weaponId);
                this.m_motion.ChangeWeapon(weaponId);
            }
        }

        public override void Birth()
        {
            // Shows the model, plays IDLE and marks the unit IDLE.
            this.Show();

            // 誕生演出
            m_motion.Play(eUNITMOTION.IDLE, 0.25f);
            this.State = eUNITSTATE.IDLE;
        }

        protected override void Spawn()
        {
            // Returns at once while any motion is playing; once none is, it switches the idle to
            // WAIT, starts it and marks the unit IDLE.
            if (m_motion.IsPlaying()) { return; }

            m_motion.SetIdleMotion(eUNITMOTION.WAIT);
            this.Fighting();
            this.State = eUNITSTATE.IDLE;
        }

        protected override void FightingShift()
        {
            // Runs only when isCallFightingShift was set, by a hit or shot-impact callback or by
            // PlayPrivavanAction, and clears it, so the idle is reset once per attack. At 20% HP
            // or less the idle becomes TIRED, otherwise WAIT, and the current weapon is
            // re-equipped; example: 180 of 1000 HP gives 0.18 and TIRED. During the PrivaVan
            // motion the idle becomes PRIVAVAN1_3 and the weapon is left alone.
            if (isCallFightingShift)
            {
                if (!this.IsPrivavanMotionActive)
                {
                    if (this.Param.LeftHpRatio() <= 0.2f)
                    {
                        m_motion.SetIdleMotion(eUNITMOTION.TIRED);
                    }
                    else
                    {
                        m_motion.SetIdleMotion(eUNITMOTION.WAIT);
                    }
                    ModelComponent.Equip(NowWeaponId);
                }
                else
                {
                    this.m_motion.SetIdleMotion(eUNITMOTION.PRIVAVAN1_3);
                }
                isCallFightingShift = false;
            }
        }

        public override void Fighting()
        {
            this.m_motion.Idle();
        }

        /// <summary>
        /// 今装備中の武器の通常攻撃スキルIDを返す。
        /// </summary>
        public ushort GetNormalAttackSkillId()
        {
            // Pairs the first byte parsed from the main weapon id with category 7 and packs them
            // into a skill id; IsNormalSkill tests that same leading byte, so the two must agree.
            var equipWeaponIds = NyIDParser.PcNpcBytesFromID(this.EquipWeaponId[0]);
            return NyIDParser.SkillidsFromID(new ushort[] { 7, equipWeaponIds[0] });
        }

        /// <summary>
        /// スキルIDの種別から通常攻撃スキルかを調べる。
        /// </summary>
        private bool IsNormalSkill(ushort skillid)
        {
            // Checks only the first parsed byte of the skill id against 7, the category
            // GetNormalAttackSkillId builds.
            var skillCat = NyIDParser.SkillBytesFromID(skillid);
            return (skillCat[0] == 7);    // 各武器カテゴリごとに通常スキル作成
        }

        private void ShowUseCommand(Tables.Skill skillInfo)
        {
            // Shows a floating skill card over the head node with element and mark icons, name,
            // cost, and level except for the normal attack. It returns silently if the UI group or
            // its object list cannot be obtained, and the card removes itself when its tween
            // finishes.
            ushort uiid = G.g_stageTask.m_uiManager.addGroup("UI/Battle/Component/Pre_Grp_PlayerSkill3D",
            G.g_stageTask.m_uiids[Task.eUIID.ROOT3D]);
            if (uiid == 0)
            {
                return;
            }

            Transform uino = G.g_stageTask.m_uiManager.getTransform(uiid);

            Art_GameObjectList c0 = uino.GetComponent<Art_GameObjectList>();
            if (c0 == null)
            {
                return;
            }

            //属性アイコン
            c0.FindByName("icon0").GetComponent<UISprite>().spriteName = "ico_skills_element_" + (byte)skillInfo.sub_attribute;
            c0.FindByName("icon1").GetComponent<UISprite>().spriteName = "ico_skills_mark_" + (byte)skillInfo.mark_category;

            //スキル名
            c0.FindByName("text0").GetComponent<UILabel>().text = skillInfo.oneLineSkillName;

            //最大コスト
            c0.FindByName("text1").GetComponent<UILabel>().text = skillInfo.skill_cost.ToString();

            //Lv
            //通常攻撃はレベル表示しない
            if (GetNormalAttackSkillId() == skillInfo.skill_id)
            {
                c0.FindByName("text2").GetComponent<UILabel>().text = string.Empty;
            }
            else
            {
                c0.FindByName("text2").GetComponent<UILabel>().text = this.m_NowSkill.GetSkillLvString();
            }

            //コストアイコン：非アクティブ初期化
            for (int iii = 0; iii < 3; iii++)
            {
                // Cost icons icon3 to icon5 are hidden first, then one is shown per lane from
                // GetBetInfo, styled by the UI lane of the player on that lane. Example: two bet
                // lanes whose players sit LEFT then CENTER show icon3 as left and icon4 as center,
                // with icon5 left hidden.
                c0.FindByName("icon" + (3 + iii)).SetActive(false);
            }

            //コストアイコンのアクティブ化
            List<eLANETYPE> lanes = G.g_stageTask.GetBetInfo(this.Lane, this.LocalNpcID);
            for (int iii = 0; iii < lanes.Count; iii++)
            {
                eLANETYPE lane = lanes[iii];
                switch (G.g_stageTask.GetPlayerFromLane(lane).userinfo.uilane)
                {
                    case Task.eUILANE.CENTER:
                        c0.FindByName("icon" + (3 + iii)).GetComponent<UISprite>().spriteName = "spr_costBar_center";
                        c0.FindByName("icon" + (3 + iii)).SetActive(true);
                        break;
                    case Task.eUILANE.LEFT:
                        c0.FindByName("icon" + (3 + iii)).GetComponent<UISprite>().spriteName = "spr_costBar_left";
                        c0.FindByName("icon" + (3 + iii)).SetActive(true);
                        break;
                    case Task.eUILANE.RIGHT:
                        c0.FindByName("icon" + (3 + iii)).GetComponent<UISprite>().spriteName = "spr_costBar_right";
                        c0.FindByName("icon" + (3 + iii)).SetActive(true);
                        break;
                }
            }
            // icon6 is kept as authored in boss stages and hidden everywhere else.
            if (!G.g_stageTask.IsBoss)
            {
                c0.FindByName("icon6").SetActive(false);
            }

            //位置をモデルに
            G.g_stageTask.m_uiManager.setWorldPosition(uiid, G.g_stageTask.GetGUIPos(this.GetNodeTransform(eMODELNODES.HEAD).gameObject));
            //アニメーションの後に削除
            c0.FindByName("tween0").GetComponent<Art_UIPlayTweens>().Play(() =>
            {
                // Runs when the tween finishes, so the card lives exactly as long as its
                // animation.
                G.g_stageTask.m_uiManager.remove(uiid);
            });
        }

        public void ShowPrivavanCommand(Art_GameObjectList objlist)
        {
            // Fills an existing card instead of creating one. A dead character shows no mark and
            // the base element sprite; otherwise the current skill's mark and element. The name
            // text is always hidden.
            if (objlist == null) return;

            if (this.IsDead())
            {
                objlist.FindByName("icon1").SetActive(false);
                objlist.FindByName("icon0").GetComponent<UISprite>().spriteName = "ico_skills_element_0";
            }
            else
            {
                objlist.FindByName("icon1").SetActive(true);
                objlist.FindByName("icon1").GetComponent<UISprite>().spriteName = "ico_skills_mark_" + (byte)this.m_NowSkill.skillParam.mark_category;
                objlist.FindByName("icon0").GetComponent<UISprite>().spriteName = "ico_skills_element_" + (byte)this.m_NowSkill.skillParam.sub_attribute;
            }
            objlist.FindByName("text0").SetActive(false);
        }
        /// <summary>
        /// スキル発動時のボイスを再生します
        /// </summary>
        /// <param name="param">発動するスキル</param>
        public ushort UseBattleVoiceId(Tables.Skill param)
        {
            // Returns a voice line id, 0 meaning none, for the audio manager to play. An armed
            // PrivaVan voice skips the roll and always returns the combo line, disarming itself.
            System.Random rnd = new System.Random();

            //特定のセリフを確率で再生
            ushort lineid = 0;
            // rnd.Next(0, 11) yields 0 to 10, and only 0 to 4 pass the VOICE_PLAY_RATE test, a 5
            // in 11 chance.
            var rate = rnd.Next(0, 11);

            //トリリンク時は必ず再生
            if (this.IsPrivaVanVoiceActive == true)
            {
                lineid = Tables.BattleVoice.LoadSoundFile((int)this.voiceCode, Tables.eLINETYPE.COMBO_PATTERN_1);
                this.IsPrivaVanVoiceActive = false;
                return lineid;
            }

            //通常のランダム再生
            if (rate < VOICE_PLAY_RATE)
            {
                // The line type follows the skill's SameMark: support marks give the heal/buff
                // line, DEBUFF and DOT the debuff line. Any other mark gives the normal-attack
                // line for the weapon's normal attack, otherwise one of line types 1 to 3 picked
                // at random, since rnd.Next(1, 4) excludes 4.
                switch (param.SameMark)
                {
                    //回復、補助、リバイブスキル時 
                    case Tables.eMARKCATEGORY.HEAL:
                    case Tables.eMARKCATEGORY.BUFF:
                    case Tables.eMARKCATEGORY.HOT:
                    case Tables.eMARKCATEGORY.REBIRTH:
                    case Tables.eMARKCATEGORY.ATK_BUFF:
                        lineid = Tables.BattleVoice.LoadSoundFile((int)this.voiceCode, Tables.eLINETYPE.HEAL_BUFF);
                        break;
                    //デバフ
                    case Tables.eMARKCATEGORY.DEBUFF:
                    case Tables.eMARKCATEGORY.DOT:
                        lineid = Tables.BattleVoice.LoadSoundFile((int)this.voiceCode, Tables.eLINETYPE.DEBUFF);
                        break;
                    //通常攻撃時
                    default:
                        if (param.skill_id == this.GetNormalAttackSkillId())
                        {
                            lineid = Tables.BattleVoice.LoadSoundFile((int)this.voiceCode, Tables.eLINETYPE.NORMAL_ATTACK);
                        }
                        else
                        {
                            int linetype = rnd.Next(1, 4);
                            lineid = Tables.BattleVoice.LoadSoundFile((int)this.voiceCode, (Tables.eLINETYPE)linetype);
                        }
                        break;
                }
                return lineid;
            }
            return 0;
        }

        public override void UseCommand(Task.Command command)
        {
            // m_command stays null while the skill is being set up, so AtkHitCallback and the shot
            // callbacks ignore events until it is stored again at the very end.
            this.m_command = null;
            Tables.Skill param = new Tables.Skill(command.m_skillid);

            TriLogger.Log("use command:" + command.m_skillid + "," + this.m_NowSkill.m_itemid + "," + this.m_NowSkill.m_evolutionStage + "," + this.m_NowSkill.m_skilllv);

            //スキル使用時にボイスを再生する
            G.audioManager.PlayBattleVoice(this.UseBattleVoiceId(param));

            // Any skill other than the normal attack, used by a character owned by the local
            // player's controller, also triggers CommandInput.LaunchCommand.
            if (this.GetNormalAttackSkillId() != command.m_skillid)
            {
                //中央のキャラがコマンドを考えたら撃つ
                if (G.g_stageTask.GetMyPlayerController().characters.ContainsKey(this.LocalNpcID))
                {
                    G.g_stageTask.CommandInput.LaunchCommand();
                }
            }
            //-----------------------------------
            switch (param.motion_id)
            {
                // Guard entry takes one of three routes. In the arena, RAIDGUARDIN1 starts a chain
                // driven by LateUpdate: hide, wait 0.5 s, then drop into the guard spot. When
                // m_mainTarget is 100 the guard lane decides the route; otherwise the unit walks
                // to the middle guard slot of its own lane.
                case eUNITMOTION.GUARDIN:
                    ShowUseCommand(param);
                    if (G.g_stageTask.IsArena == true)
                    {
                        this.m_motion.Play(eUNITMOTION.RAIDGUARDIN1, 0.25f);
                    }
                    else if (G.g_stageTask.m_mainTarget == 100)
                    {
                        // With a charge skill running, a guard on this unit's own lane walks to a
                        // slot chosen by the number of guards: a single guard takes slot 1, two or
                        // three take slot 0, 1 or 2 by UI lane LEFT, CENTER or RIGHT. Guarding
                        // another lane uses the hide-and-drop route instead.
                        eLANETYPE targetlane = G.g_stageTask.m_CurrentTurnInfo.GuardCharacters.GetGuardLane(this.LocalNpcID);
                        if (G.g_stageTask.m_CurrentTurnInfo.IsExecChargeSkill == true)
                        {
                            if (targetlane == this.Lane)
                            {//同一Lane
                                // The temporary object converts a lane-local slot into a world
                                // position for PlayPath and is destroyed right afterwards.
                                GameObject tmplocate = new GameObject("pos");
                                tmplocate.transform.parent = G.g_stageTask.m_playerLaneRoot[targetlane].transform;
                                switch (G.g_stageTask.m_CurrentTurnInfo.GuardCharacters.GetGuardCharacterNum(this.LocalNpcID))
                                {
                                    case 1:
                                        tmplocate.transform.localPosition = G.g_stageTask.m_intervalGroup.getInterval(Task.eINTERVALINDEX.GUARD).pos[1];
                                        break;
                                    case 2:
                                    case 3:
                                        switch (G.g_stageTask.GetPlayerController(this.LocalNpcID).userinfo.uilane)
                                        {
                                            case Task.eUILANE.CENTER:
                                                tmplocate.transform.localPosition = G.g_stageTask.m_intervalGroup.getInterval(Task.eINTERVALINDEX.GUARD).pos[1];
                                                break;
                                            case Task.eUILANE.LEFT:
                                                tmplocate.transform.localPosition = G.g_stageTask.m_intervalGroup.getInterval(Task.eINTERVALINDEX.GUARD).pos[0];
                                                break;
                                            case Task.eUILANE.RIGHT:
                                                tmplocate.transform.localPosition = G.g_stageTask.m_intervalGroup.getInterval(Task.eINTERVALINDEX.GUARD).pos[2];
                                                break;
                                        }
                                        break;
                                }
                                // In State GUARDIN, LateUpdate counts this 0.5 s down and then
                                // calls GuardIn.
                                this.m_walktime = 0.5f;
                                this.m_motion.Play(eUNITMOTION.GUARDIN, 0.25f);
                                this.m_motion.PlayPath(tmplocate.transform.position, eUNITMOTION.GUARDIN, false);
                                GameObject.Destroy(tmplocate);
                                this.State = eUNITSTATE.GUARDIN;
                            }
                            else
                            {
                                this.m_motion.Play(eUNITMOTION.RAIDGUARDIN1, 0.25f);
                            }
                        }
                        else
                        {
                            GameObject tmplocate = new GameObject("pos");
                            tmplocate.transform.parent = G.g_stageTask.m_playerLaneRoot[this.Lane].transform;
                            tmplocate.transform.localPosition = G.g_stageTask.m_intervalGroup.getInterval(Task.eINTERVALINDEX.GUARD).pos[1];
                            this.m_walktime = 0.5f;
                            this.m_motion.Play(eUNITMOTION.GUARDIN, 0.25f);
                            this.m_motion.PlayPath(tmplocate.transform.position, eUNITMOTION.GUARDIN, false);
                            this.State = eUNITSTATE.GUARDIN;
                            GameObject.Destroy(tmplocate);
                        }
                    }
                    else
                    {
                        GameObject tmplocate = new GameObject("pos");
                        tmplocate.transform.parent = G.g_stageTask.m_playerLaneRoot[this.Lane].transform;
                        tmplocate.transform.localPosition = G.g_stageTask.m_intervalGroup.getInterval(Task.eINTERVALINDEX.GUARD).pos[1];
                        this.m_walktime = 0.5f;
                        this.m_motion.Play(eUNITMOTION.GUARDIN, 0.25f);
                        this.m_motion.PlayPath(tmplocate.transform.position, eUNITMOTION.GUARDIN, false);
                        this.State = eUNITSTATE.GUARDIN;
                        GameObject.Destroy(tmplocate);
                    }
                    //この後ガード発動処理を
                    this.m_GuardEffectID = param.skill_effect_id_launch;
                    this.m_GuardSkillScale = param.skill_effect_scaling;
                    // GuardSkillExec runs at once against the controller's current target, while
                    // the visible guard effect waits until GuardIn or a guard rotate places the
                    // unit.
                    G.g_stageTask.GuardSkillExec(command, G.g_stageTask.GetPlayerController(this.LocalNpcID).m_target);
                    break;

                case eUNITMOTION.PATK:
                case eUNITMOTION.UNARMED:
                    if (G.g_stageTask.IsBoss == false)
                    {//ボス以外は基本的に中央にコマンド、ただし中央が被弾している場合には先頭に撃つ
                        // The controller's target is kept only if the first skill entry lists it;
                        // otherwise the first listed target is used and stored on the controller.
                        // Example: target 2 with listed targets 1 and 3 becomes 1. Nothing changes
                        // when the command has no skill entries.
                        byte target = G.g_stageTask.GetPlayerController(this.LocalNpcID).m_target;
                        if ((command.m_skill.Count != 0) && (command.m_skill[0].m_skillinfos.Count != 0))
                        {
                            if (command.m_skill[0].m_skillinfos.Exists(tmp => tmp.m_targetid == target) == false)
                            {
                                target = command.m_skill[0].m_skillinfos[0].m_targetid;
                            }
                        }
                        G.g_stageTask.GetPlayerController(this.LocalNpcID).setTarget(target);
                    }
                    // Outside the arena the unit always moves to its target; in the arena
                    // ArenaPatk decides by front or back line.
                    if (G.g_stageTask.IsArena == false)
                    {
                        this.PlayPatk(param);
                    }
                    else
                    {
                        this.ArenaPatk(command);
                    }
                    break;
                default:
                    // Other skills play in place: card, motion, and the launch effect attached to
                    // this unit.
                    ShowUseCommand(param);

                    this.m_motion.Play(param.motion_id, 0.25f);

                    G.g_stageTask.m_effectManager.AddEffect(
                        new Managers.EffectArgs(
                        param.skill_effect_id_launch,
                        this,
                        Vector3.zero,
                        param.skill_effect_scaling)
                    );
                    break;
            }

            //------------------------------------
            G.g_stageTask.CameraShake(param.shake_type_launch);
            this.m_command = command;
        }

        /// <summary>対象の手前まで移動して攻撃モーションを再生する。</summary>
        private void PlayPatk(Tables.Skill skillParam)
        {
            // Moves to just in front of the controller's target, plays the attack motion, then
            // adds the launch effects. The stop point keeps the target's x and y and lowers z by
            // half the target's sphere depth scaled by 1/100, plus 1; a depth of 400 gives z minus
            // 3. If the target unit is absent, no move or motion starts, but the effects are still
            // added.
            this.ShowUseCommand(skillParam);
            if (G.g_stageTask.m_units.ContainsKey(G.g_stageTask.GetPlayerController(this.LocalNpcID).m_target))
            {
                Vector3 targetsize = (G.g_stageTask.m_units[G.g_stageTask.GetPlayerController(this.LocalNpcID).m_target].GetSphereSize()) / 2 / 100;//最大長の半分の値
                Vector3 targetpos;
                Vector3 unitpos = G.g_stageTask.m_units[G.g_stageTask.GetPlayerController(this.LocalNpcID).m_target].UnitObject.transform.position;
                targetpos = new Vector3(unitpos.x, G.g_stageTask.m_units[G.g_stageTask.GetPlayerController(this.LocalNpcID).m_target].UnitObject.transform.position.y,
                        G.g_stageTask.m_units[G.g_stageTask.GetPlayerController(this.LocalNpcID).m_target].UnitObject.transform.position.z - targetsize.z - 1);
                this.m_motion.Play(skillParam.motion_id, 0.25f);
                this.m_motion.PlayPath(targetpos, skillParam.motion_id, false);
            }

            G.g_stageTask.m_effectManager.AddEffect(
                new LANRIVEX.Managers.EffectArgs(
                skillParam.skill_effect_id_launch,
                this,
                Vector3.zero,
                skillParam.skill_effect_scaling)
            );// 発射エフェクト
            this.AddWeaponLaunchEffect(skillParam);
        }

        /// <summary> レイドで通る剣攻撃モーション </summary>
        private void ArenaPatk(Task.Command command)
        {
            // Front-line members attack at once. A back-line member saves its world position,
            // walks for 0.5 s to a fixed arena slot and enters MOVE_BACKTOFRONT; LateUpdate then
            // calls PlayPatk and sets PATKWAIT, and when the attack motion ends it calls
            // ArenaFrontToBack.
            Tables.Skill param = new Tables.Skill(command.m_skillid);
            bool isFront = false;
            // Front-line membership is looked up in this unit's own team, mine or the enemy's.
            if (G.g_stageTask.IsMyTeamMember(this.LocalNpcID) == true)
            {
                if (G.g_stageTask.GetMyTeam().FrontNpcIDs.ContainsValue(this.LocalNpcID) == true)
                {
                    isFront = true;
                }
            }
            else
            {//敵
                if (G.g_stageTask.GetEnemyTeam().FrontNpcIDs.ContainsValue(this.LocalNpcID) == true)
                {
                    isFront = true;
                }
            }
            if (isFront)
            {//前衛
                this.PlayPatk(param);
                return;
            }
            else
            {//後衛
                //元の位置を保存
                this.ArenaReturnPos = this.UnitObject.transform.position;
                // Arena interval 6's center_backL is treated as a local position (islocal true)
                // for the walk in, while the return trip uses the saved world position.
                Vector3 destpos = (Vector3)G.g_stageTask.m_arenaIntervalGroup.intervals[6].center_backL;
                this.Walk(eUNITMOTION.WALK, 0.5f);
                iTween.MoveTo(this.UnitObject, iTween.Hash("position", destpos, "time", 0.5f, "easetype", iTween.EaseType.easeInOutQuart, "islocal", true));
                this.State = eUNITSTATE.MOVE_BACKTOFRONT;

            }
        }

        private void ArenaFrontToBack()
        {
            // Turns the unit around, tweens it back to ArenaReturnPos in world space over 0.5 s,
            // and after a 0.5 s delay rotates it to 180 degrees local. A dead unit keeps its state
            // so the death handling is not overridden.
            this.UnitObject.transform.Rotate(new Vector3(0, 180, 0));
            this.Walk(eUNITMOTION.WALK, 0.5f);
            iTween.MoveTo(this.UnitObject, iTween.Hash("position", this.ArenaReturnPos, "time", 0.5f, "easetype", iTween.EaseType.easeInOutQuart, "islocal", false));
            iTween.RotateTo(this.UnitObject, iTween.Hash("rotation", new Vector3(0, 180.0f, 0), "time", 0.2f, "easetype", iTween.EaseType.easeInOutQuart, "islocal", true, "delay", 0.5f));
            if (this.IsDead() == false)
            {
                this.State = eUNITSTATE.IDLE;
            }
        }

        private void ArenaGuardRotate()
        {
            // Called through RaidGuardRotate in the arena after the hide delay. The guard spot
            // comes from arena interval 1 by guard count and UI lane. The unit is placed 3.63
            // units above it, shown on the PLAYER layer and tweened down over the length of
            // RAIDGUARDIN2, then the guard effect starts and it settles into GUARDPOSE with both
            // guard flags set.
            this.ArenaReturnPos = this.UnitObject.transform.position;
            GameObject tmplocate = new GameObject("pos");
            Vector3 dest;//座標
            dest = new Vector3();
            byte guardcharacternum = 0;
            if (G.g_stageTask.IsMyTeamMember(this.LocalNpcID) == true)
            {
                guardcharacternum = G.g_stageTask.GetMyTeamGuardNum();
                tmplocate.transform.parent = G.g_stageTask.GetMyTeamLane(eLANETYPE.CENTER);
            }
            else
            {
                guardcharacternum = G.g_stageTask.GetEnemyTeamGuardNum();
                tmplocate.transform.parent = G.g_stageTask.GetEnemyTeamLane(eLANETYPE.CENTER);
            }
            {
                // Counts other than 1 to 3 leave dest at the zero vector.
                switch (guardcharacternum)
                {
                    case 1:
                        dest = (Vector3)G.g_stageTask.m_arenaIntervalGroup.intervals[1].center_backL;
                        break;
                    case 2:
                    case 3:
                        switch (G.g_stageTask.GetPlayerController(this.LocalNpcID).userinfo.uilane)
                        {
                            case Task.eUILANE.CENTER:
                                dest = (Vector3)G.g_stageTask.m_arenaIntervalGroup.intervals[1].center_backL;
                                break;
                            case Task.eUILANE.LEFT:
                                dest = (Vector3)G.g_stageTask.m_arenaIntervalGroup.intervals[1].left_backL;
                                break;
                            case Task.eUILANE.RIGHT:
                                dest = (Vector3)G.g_stageTask.m_arenaIntervalGroup.intervals[1].right_backL;
                                break;
                        }
                        break;
                }
            }
            tmplocate.transform.localPosition = dest;
            tmplocate.transform.position = tmplocate.transform.position + new Vector3(0, 3.63f, 0);
            this.UnitObject.transform.position = tmplocate.transform.position;
            ChangeLayer.Change(this.UnitObject, ChangeLayer.eLAYER.PLAYER, true);
            this.m_motion.Play(eUNITMOTION.RAIDGUARDIN2, 0.25f);
            iTween.MoveTo(this.UnitObject, this.UnitObject.transform.position - new Vector3(0, 3.63f, 0), this.m_motion.GetAnimationTime(eUNITMOTION.RAIDGUARDIN2));

            G.g_stageTask.m_effectManager.AddEffect(
                new LANRIVEX.Managers.EffectArgs(
                this.m_GuardEffectID,
                this,
                Vector3.zero,
                this.m_GuardSkillScale)
            );
            this.State = eUNITSTATE.IDLE;
            this.isGuard = true;
            this.isRaidGuard = true;
            this.m_motion.SetIdleMotion(eUNITMOTION.GUARDPOSE);
            GameObject.Destroy(tmplocate);
        }

        /// <summary>
        ///　今装備中のアイテムに紐ずくスキルエフェクト設定を返す。
        /// </summary>
        private Tables.SkillEffectPlayer GetSkillEffect()
        {
            // Returns null, meaning no weapon-specific effect, when no skill is set, for a normal
            // attack, or when the item is missing; otherwise the entry for that item at the
            // skill's cost.
            if (this.m_NowSkill.m_skillid == 0 || IsNormalSkill(this.m_NowSkill.m_skillid))
                return null;
            Tables.Item item = GetItem(this.m_NowSkill.m_itemid);
            if (item == null) return null;

            LANRIVEX.Tables.Skill skill = GetSkill(this.m_NowSkill.m_skillid);
            return Tables.SkillEffectPlayer.Get(item, skill.skill_cost);
        }

        /// <summary>
        /// 武器の「発射」エフェクト設定を返す。
        /// </summary>
        public override ushort WeaponLaunchEffecId()
        {
            // All three effect getters share GetSkillEffect and report 0 when it returns null.
            Tables.SkillEffectPlayer effect = this.GetSkillEffect();
            return (effect != null) ? effect.launch : (ushort)0;
        }

        /// <summary>
        /// 武器の「飛翔体」エフェクト設定を返す。
        /// </summary>
        public override ushort WeaponProjectileEffecId()
        {
            Tables.SkillEffectPlayer effect = this.GetSkillEffect();
            return (effect != null) ? effect.projectile : (ushort)0;
        }

        /// <summary>
        /// 武器の「着弾」エフェクト設定を返す。
        /// </summary>
        public override ushort WeaponTargetEffecId()
        {
            Tables.SkillEffectPlayer effect = this.GetSkillEffect();
            return (effect != null) ? effect.target : (ushort)0;
        }

        /// <summary>
        /// 武器発射時エフェクトも表示するか調べる。
        /// </summary>
        private void AddWeaponLaunchEffect(Tables.Skill param)
        {
            // Only the first effect parameter is checked. An id of 0 means the item has no launch
            // effect, and nothing is added.
            if (param.effect_param[0].effect_type != Tables.eEFFECTTYPE.DIRECT_DAMAGE)
            { // HP減少以外のスキルは、「発射」エフェクトの生成を行わない
                return;
            }

            ushort id = this.WeaponLaunchEffecId();
            if (id > 0)
            {   // エフェクト生成情報があれば生成
                G.g_stageTask.m_effectManager.AddEffect(
                    new Managers.EffectArgs(
                        id,
                        this,
                        Vector3.zero,
                        param.skill_effect_scaling)
                );
            }
        }

        /// <summary>
        /// 武器発射時SEを再生
        /// </summary>
        public override void WeaponLaunchSE()
        {
            // Picks a sound by rarity tier and by mark category in three families, slash, spear
            // and smash, with or without SPECIAL; any other mark category plays nothing.
            if (this.m_NowSkill.m_skillid == 0)
            {
                return; // 武者隠れ等、アイテムは装備していないけど攻撃する場合。アイテム無しのスキルなので未処理
            }

            Tables.Item item = GetItem(this.m_NowSkill.m_itemid);
            if (item == null)
            {
                return; // 武者隠れ等、アイテムは装備していないけど攻撃する場合。アイテム無しのスキルなので未処理
            }

            // L uses >= and SR uses ==, so any rarity that is neither falls to the last branch.
            if (item.rarity >= Constants.ITEM_RARITY_L)
            {//L以上
                switch (this.m_NowSkill.skillParam.mark_category)
                {
                    case Tables.eMARKCATEGORY.SLASH:
                    case Tables.eMARKCATEGORY.SLASH_SPECIAL:
                        G.audioManager.PlaySE((ushort)SOUND.ID._4038, eSOUNDPRIORITY.SKILL_SE);
                        break;
                    case Tables.eMARKCATEGORY.SPEAR:
                    case Tables.eMARKCATEGORY.SPEAR_SPECIAL:
                        G.audioManager.PlaySE((ushort)SOUND.ID._4040, eSOUNDPRIORITY.SKILL_SE);
                        break;
                    case Tables.eMARKCATEGORY.SMASH:
                    case Tables.eMARKCATEGORY.SMASH_SPECIAL:
                        G.audioManager.PlaySE((ushort)SOUND.ID._4042, eSOUNDPRIORITY.SKILL_SE);
                        break;

                }
            }
            else if (item.rarity == Constants.ITEM_RARITY_SR)
            {//SR
                switch (this.m_NowSkill.skillParam.mark_category)
                {
                    case Tables.eMARKCATEGORY.SLASH:
                    case Tables.eMARKCATEGORY.SLASH_SPECIAL:
                        G.audioManager.PlaySE((ushort)SOUND.ID._4000, eSOUNDPRIORITY.SKILL_SE);
                        break;
                    case Tables.eMARKCATEGORY.SPEAR:
                    case Tables.eMARKCATEGORY.SPEAR_SPECIAL:
                        G.audioManager.PlaySE((ushort)SOUND.ID._4001, eSOUNDPRIORITY.SKILL_SE);
                        break;
                    case Tables.eMARKCATEGORY.SMASH:
                    case Tables.eMARKCATEGORY.SMASH_SPECIAL:
                        G.audioManager.PlaySE((ushort)SOUND.ID._4002, eSOUNDPRIORITY.SKILL_SE);
                        break;

                }
            }
            else
            {//N
                switch (this.m_NowSkill.skillParam.mark_category)
                {
                    case Tables.eMARKCATEGORY.SLASH:
                    case Tables.eMARKCATEGORY.SLASH_SPECIAL:
                        G.audioManager.PlaySE((ushort)SOUND.ID._4037, eSOUNDPRIORITY.BATTLE_SE);
                        break;
                    case Tables.eMARKCATEGORY.SPEAR:
                    case Tables.eMARKCATEGORY.SPEAR_SPECIAL:
                        G.audioManager.PlaySE((ushort)SOUND.ID._4039, eSOUNDPRIORITY.SKILL_SE);
                        break;
                    case Tables.eMARKCATEGORY.SMASH:
                    case Tables.eMARKCATEGORY.SMASH_SPECIAL:
                        G.audioManager.PlaySE((ushort)SOUND.ID._4041, eSOUNDPRIORITY.SKILL_SE);
                        break;

                }
            }
        }

        private void AtkHitCallback()
        {
            // Animation hit event: executes the stored command against the controller's current
            // target and asks FightingShift to reset the idle once the motion ends.
            if (this.m_command == null) { return; }
            TriLogger.Log("Call AtkHit:" + LocalNpcID);
            G.g_stageTask.CommandExec(this.m_command, G.g_stageTask.GetPlayerController(LocalNpcID).m_target);

            this.isCallFightingShift = true;
        }

        private void ShotCallback(float time)
        {
            // Only plays the projectile effect with the event's time; the command itself executes
            // later in ShotImpactCallback.
            if (this.m_command == null) { return; }
            TriLogger.Log("Call ShotImpact:" + LocalNpcID);
            G.g_stageTask.PlayShotEffect(this.m_command, time);
        }

        private void ShotImpactCallback()
        {
            // Impact of a projectile: executes the command just as AtkHitCallback does for melee
            // hits.
            if (this.m_command == null) { return; }
            TriLogger.Log("Call ShotImpact:" + LocalNpcID);
            G.g_stageTask.CommandExec(this.m_command, G.g_stageTask.GetPlayerController(LocalNpcID).m_target);
            this.isCallFightingShift = true;
        }

        // 死亡処理
        public override void Dying()
        {
            // Enters DYING. In the arena, the opposing team's kill count rises only while Param
            // does not yet report death. A guarding unit first plays its guard exit and returns;
            // the guard-exit completion code in LateUpdate calls Dying again if State is still
            // DYING. Otherwise Param is marked dead, effects and mask cleared, the gauge hidden,
            // the local player's buttons updated and DIE played.
            TriLogger.Log("PlayerModel::Dying");

            //死亡処理実行時、アクティブキャラで倒した場合は倒した側のチームでカウント
            //ガードは実行不能だが二重カウントを防ぐため
            if (G.g_stageTask.IsArena)
            {
                if (this.IsDead() == false)
                {
                    if (G.g_stageTask.IsMyTeamMember(this.LocalNpcID))
                    {
                        G.g_stageTask.GetEnemyTeam().KillCount++;
                        G.g_stageTask.BattleHeader.BattleStatus.UpdateEnemyKillCount(G.g_stageTask.GetEnemyTeam().KillCount);
                    }
                    else
                    {
                        G.g_stageTask.GetMyTeam().KillCount++;
                        G.g_stageTask.BattleHeader.BattleStatus.UpdateKillCount(G.g_stageTask.GetMyTeam().KillCount);
                    }
                }
            }

            this.State = eUNITSTATE.DYING;

            //ガード中ならガードへ戻すから遷移抜ける
            if (this.m_motion.IsIdleMotion(eUNITMOTION.GUARDPOSE))
            {
                this.GuardOut();
                return;
            }

            this.Param.Dead();

            this.IsPrivavanMotionActive = false;
            // Removes debuff effects and resets the mask before the death motion.
            this.AllClean();

            //死亡
            G.g_stageTask.PlayerHpBuffGauge.SetActive(this.LocalNpcID, false);
            if (G.g_stageTask.GetPlayerController(this.LocalNpcID).userinfo.isMine == true)
            {
                G.g_stageTask.CommandInput.SetDead(this.Param.ClassCode, true);
                G.g_stageTask.CommandInput.UpdateButtonState(G.g_stageTask.GetPlayerController(this.LocalNpcID));
            }

            // LateUpdate calls Die as soon as DIE is the current motion.
            this.m_motion.Play(eUNITMOTION.DIE, 0.25f);
        }

        //死亡演出
        protected override void Die()
        {
            // 戦闘不能の魔法陣をNpcの足元に出す
            if (this.DieEffect == 0)
            {
                // The effect id is kept so the effect is added once and Rebirth can remove it.
                // Once State is DEAD, LateUpdate returns before the DIE case, so the knockout
                // count rises once per death.
                this.DieEffect = G.g_stageTask.m_effectManager.AddEffect(
                    new LANRIVEX.Managers.EffectArgs(
                        NyIDParser.EffectIDFromString("03_006_0_2"),
                        this,
                        Vector3.zero,
                        EffectScale.Third)
                    );
            }

            G.g_stageTask.CharacterKnockOutCount++;

            this.State = eUNITSTATE.DEAD;
        }

        // HPゲージ制御
        private void SetHpGauge(float before, float after, bool isHeal)
        {
            // Other players' gauges are shown on demand and hidden by LateUpdate when hpgaugetime,
            // set to 2 s here, runs out; the local player's gauge is not shown or hidden here.
            // Header status for an enemy arena character goes to the enemy panel, all others to
            // the own panel.
            if (G.g_stageTask.GetPlayerController(this.LocalNpcID).userinfo.isMine == false)
            {
                G.g_stageTask.PlayerHpBuffGauge.SetActive(this.LocalNpcID, true);
                this.hpgaugetime = 2f;
            }

            G.g_stageTask.PlayerHpBuffGauge.SetHpActive(this.LocalNpcID, true);
            G.g_stageTask.PlayerHpBuffGauge.UpdateHp(this.LocalNpcID, before, after, isHeal);

            if (G.g_stageTask.IsArena == true && G.g_stageTask.IsMyTeamMember(this.LocalNpcID) == false)
            {
                G.g_stageTask.BattleHeader.BattleStatus.UpdateEnemyStatus(G.g_stageTask.GetPlayerController(this.LocalNpcID).userinfo.uilane, this);
            }
            else
            {
                G.g_stageTask.BattleHeader.BattleStatus.UpdateStatus(G.g_stageTask.GetPlayerController(this.LocalNpcID).userinfo.uilane, this);
            }
        }

        private void SetBarrierGauge(float before, float after, bool isDamage)
        {
            // Same display rules as SetHpGauge, but the barrier bar is updated instead of HP.
            if (G.g_stageTask.GetPlayerController(this.LocalNpcID).userinfo.isMine == false)
            {
                G.g_stageTask.PlayerHpBuffGauge.SetActive(this.LocalNpcID, true);
                this.hpgaugetime = 2f;
            }

            G.g_stageTask.PlayerHpBuffGauge.SetHpActive(this.LocalNpcID, true);
            G.g_stageTask.PlayerHpBuffGauge.UpdateBarrier(this.LocalNpcID, before, after, isDamage);
            if (G.g_stageTask.IsArena == true && G.g_stageTask.IsMyTeamMember(this.LocalNpcID) == false)
            {
                G.g_stageTask.BattleHeader.BattleStatus.UpdateEnemyStatus(G.g_stageTask.GetPlayerController(this.LocalNpcID).userinfo.uilane, this);
            }
            else
            {
                G.g_stageTask.BattleHeader.BattleStatus.UpdateStatus(G.g_stageTask.GetPlayerController(this.LocalNpcID).userinfo.uilane, this);
            }
        }

        private uint BarrierDamaged(uint damage)
        {
            // Returns the damage left once an active barrier has absorbed its part, refreshing the
            // barrier effect and bar; without a barrier the damage passes through unchanged.
            uint result = damage;

            if (this.Param.HpBarrier.IsBarrier)
            {
                float beforeRatio = this.Param.HpBarrier.LeftBarrierRatio();
                result = this.Param.HpBarrier.Damage(damage);
                float afterRatio = this.Param.HpBarrier.LeftBarrierRatio();
                CheckBuffEffect(Tables.eEFFECTTYPE.HP_BARRIER);
                SetBarrierGauge(beforeRatio, afterRatio, true);
                if (result <= 0)
                {
                    return 0;
                }
            }
            return result;
        }

        // ダメージセット
        public override uint Damaged(uint damage)
        {
            // Full hit path: zero damage is skipped, the hit sound plays unless already playing,
            // the barrier absorbs first, the rest goes to HP and the gauge. A hit of at least 30%
            // by DamageRatio plays KNOCKOUT, less plays DAMAGE, and at 20% HP or less the idle
            // becomes TIRED; a guarding unit skips all motions. DamageAction then handles voice or
            // death. Returns Param.Damaged's result, or 0 when nothing reached HP.
            if (damage == 0)
            { // ダメージがないものを有効扱いにしないため
                return 0;
            }

            // 被ダメージSEを再生
            if (G.audioManager.IsPlaySE((ushort)SOUND.ID._2013) == false)
            {
                G.audioManager.PlaySE((ushort)SOUND.ID._2013, eSOUNDPRIORITY.BATTLE_SE);
            }

            uint blockedDamage = this.BarrierDamaged(damage);
            if (blockedDamage <= 0)
            {   // バリアでダメージを無効化した場合
                return 0;
            }

            var beforeHpRatio = this.Param.LeftHpRatio();
            uint result = this.Param.Damaged(blockedDamage);
            var afterHpRatio = this.Param.LeftHpRatio();

            // HPゲージ
            this.SetHpGauge(beforeHpRatio, afterHpRatio, false);

            // ガード中は被ダメモーションを取らない。
            if (this.m_motion.IsIdleMotion(eUNITMOTION.GUARDPOSE) == false)
            {
                // モーション
                if (this.Param.DamageRatio(blockedDamage) >= 0.3f)
                {
                    this.m_motion.Play(eUNITMOTION.KNOCKOUT, 0.25f);
                }
                else
                {
                    this.m_motion.Play(eUNITMOTION.DAMAGE, 0.25f);
                }

                if (this.Param.LeftHpRatio() <= 0.2f)
                {
                    this.m_motion.SetIdleMotion(eUNITMOTION.TIRED);
                }
            }

            this.DamageAction();
            return result;
        }


        // 回復
        public override void Healed(uint healpoint)
        {
            // After HP and the gauge are updated, the idle is reset by the 20% rule unless the
            // unit is stunned, asleep or guarding; those keep their current idle.
            if (healpoint == 0)
            { // 回復量がないものを有効扱いにしないため
                return;
            }
            var beforeHpRatio = this.Param.LeftHpRatio();
            this.Param.Healed(healpoint);
            var afterHpRatio = this.Param.LeftHpRatio();

            // HPゲージ
            this.SetHpGauge(beforeHpRatio, afterHpRatio, true);

            if ((this.Param.IsDeBuff(Tables.eEFFECTTYPE.STUN_ON) == false)
                && (this.Param.IsDeBuff(Tables.eEFFECTTYPE.SLEEP_ON) == false)
                && (this.IsGuardPose() == false)
            )
            { // 気絶・睡眠にかかっていない かつ ガード中でない場合
                if (this.Param.LeftHpRatio() <= 0.2f)
                {
                    this.m_motion.SetIdleMotion(eUNITMOTION.TIRED);
                }
                else
                {
                    this.m_motion.SetIdleMotion(eUNITMOTION.WAIT);
                }
            }
        }

        // 瀕死決め技
        public override void FinishBlow()
        {
            // Ignored while guarding, as is ComboSkill below.
            if (this.m_motion.IsIdleMotion(eUNITMOTION.GUARDPOSE)) { return; }

            this.m_motion.Play(eUNITMOTION.FINISHBLOW, 0.25f);
        }

        /// <summary>奥義</summary>
        public override void ComboSkill()
        {
            //ガード中は奥義モーションを行わない
            if (this.m_motion.IsIdleMotion(eUNITMOTION.GUARDPOSE)) return;

            //奥義コマンドは攻撃を行うため、モーションを変える必要あり
            this.m_motion.Play(eUNITMOTION.COMBOSKILLBLOW, 0.25f);
        }

        public override void Walk(eUNITMOTION motionid, float walktime)
        {
            // m_walktime is what the WALK case of LateUpdate counts down to switch to BRAKE.
            this.m_walktime = walktime;
            this.m_motion.Play(motionid, 0.25f);
        }

        public override uint Dot(uint damage)
        {
            // Like Damaged but without the hit sound and DamageAction: a unit already at 0 HP
            // takes nothing, and no voice plays and Dying is not called from here even when HP
            // reaches 0.
            if ((damage == 0 || this.Param.Hp <= 0))
            { // ダメージがないものを有効扱いにしないため
                // すでに倒れている相手には何もしない
                return 0;
            }

            uint blockedDamage = this.BarrierDamaged(damage);
            if (blockedDamage <= 0)
            {   // バリアでダメージを無効化した場合
                return 0;
            }

            var beforeHpRatio = this.Param.LeftHpRatio();
            uint result = this.Param.Dot(blockedDamage);
            var afterHpRatio = this.Param.LeftHpRatio();

            // HPゲージ
            this.SetHpGauge(beforeHpRatio, afterHpRatio, false);

            // ガード中は被ダメを取らない。
            if (this.m_motion.IsIdleMotion(eUNITMOTION.GUARDPOSE) == false)
            {
                if (this.Param.DamageRatio(blockedDamage) >= 0.3f)
                {
                    this.m_motion.Play(eUNITMOTION.KNOCKOUT, 0.25f);
                }
                else
                {
                    this.m_motion.Play(eUNITMOTION.DAMAGE, 0.25f);
                }

                if (this.Param.LeftHpRatio() <= 0.2f)
                {
                    this.m_motion.SetIdleMotion(eUNITMOTION.TIRED);
                }
            }
            return result;
        }

        public override void Hot(uint healpoint)
        {
            // Only lifts a TIRED idle to WAIT once HP is above 20%; unlike Healed it never sets
            // TIRED.
            if (healpoint == 0)
            { // 回復量がないものを有効扱いにしないため
                return;
            }
            float beforeHpRatio = this.Param.LeftHpRatio();
            this.Param.Hot(healpoint);
            float afterHpRatio = this.Param.LeftHpRatio();

            // HPゲージ
            this.SetHpGauge(beforeHpRatio, afterHpRatio, true);

            // 回復に伴うアニメ更新
            if (this.m_motion.IsIdleMotion(eUNITMOTION.TIRED) && this.Param.LeftHpRatio() > 0.2f)
            { // 疲れてる状態かつ、HPが一定値を超えた場合は疲れがとれたアニメーションにする。
                this.m_motion.SetIdleMotion(eUNITMOTION.WAIT);
            }
        }

        /// <summary>
        /// 更新可能なマスクであるか調べて、アップデートが可能ならば、マスクを上書き値を返す。
        /// </summary>
        /// <param name="update">マスクの種別</param>
        /// <returns></returns>
        byte GetMask(ePLAYER_MASK update)
        {
            // Mask is replaced only when Math.Min gives 0, that is when Mask or update is 0.
            // Example: Mask 0 with SHIELD_DOT stores SHIELD_DOT; a held non-zero mask with a
            // non-zero update keeps the held one. The held Mask is returned and used as the
            // m_maskData index.
            byte result = Math.Min(this.Mask, (byte)update);
            if (result == 0)
            {   // マスク更新可能な保持値出ない場合
                this.Mask = (byte)update;
            }
            TriLogger.Log("mask:" + (ePLAYER_MASK)this.Mask);

            return this.Mask;
        }


        /// <summary>
        /// バフゲージのセット
        /// </summary>
        private void SetBuffGauge()
        {
            // Shows the buff row instead of HP and restarts the 2 s timer, after which LateUpdate
            // switches back to HP and hides other players' gauges.
            if (G.g_stageTask.GetPlayerController(this.LocalNpcID).userinfo.isMine == false)
            {
                G.g_stageTask.PlayerHpBuffGauge.SetActive(this.LocalNpcID, true);
            }
            G.g_stageTask.PlayerHpBuffGauge.SetHpActive(this.LocalNpcID, false);
            G.g_stageTask.PlayerHpBuffGauge.UpdateBuffs(this);

            if (G.g_stageTask.IsArena == true && G.g_stageTask.IsMyTeamMember(this.LocalNpcID) == false)
            {
                G.g_stageTask.BattleHeader.BattleStatus.UpdateEnemyStatus(G.g_stageTask.GetPlayerController(this.LocalNpcID).userinfo.uilane, this);
            }
            else 
            {
                G.g_stageTask.BattleHeader.BattleStatus.UpdateStatus(G.g_stageTask.GetPlayerController(this.LocalNpcID).userinfo.uilane, this);
            }
            this.hpgaugetime = 2f;
        }

        /// <summary>
        /// バフ追加
        /// </summary>
        public override void AddBuff(Tables.eEFFECTTYPE effect, byte turn, bool isTarget, bool uncancel)
        {
            // Shield buffs change the character mask through GetMask, so a mask already held is
            // kept; SHIELD_PERFECT maps to the SHIELD_DEFENSE mask. Other buff types change only
            // Param and the gauge.
            this.Param.AddBuff(effect, turn, isTarget, uncancel);
            this.SetBuffGauge();

            switch (effect)
            {
                case Tables.eEFFECTTYPE.SHIELD_REBIRTH:
                    ViewLoadUtils.ChangeMask(this.UnitObject, G.g_stageTask.m_maskData[this.GetMask(ePLAYER_MASK.SHIELD_REBIRTH)]);
                    break;
                case Tables.eEFFECTTYPE.SHIELD_DOT:
                    ViewLoadUtils.ChangeMask(this.UnitObject, G.g_stageTask.m_maskData[this.GetMask(ePLAYER_MASK.SHIELD_DOT)]);
                    break;
                case Tables.eEFFECTTYPE.SHIELD_ABNORMAL:
                    ViewLoadUtils.ChangeMask(this.UnitObject, G.g_stageTask.m_maskData[this.GetMask(ePLAYER_MASK.SHIELD_ABNORMAL)]);
                    break;
                case Tables.eEFFECTTYPE.SHIELD_STUN:
                    ViewLoadUtils.ChangeMask(this.UnitObject, G.g_stageTask.m_maskData[this.GetMask(ePLAYER_MASK.SHIELD_STUN)]);
                    break;
                case Tables.eEFFECTTYPE.SHIELD_COUNTER:
                    ViewLoadUtils.ChangeMask(this.UnitObject, G.g_stageTask.m_maskData[this.GetMask(ePLAYER_MASK.SHIELD_COUNTER)]);
                    break;
                case Tables.eEFFECTTYPE.SHIELD_HEAL:
                    ViewLoadUtils.ChangeMask(this.UnitObject, G.g_stageTask.m_maskData[this.GetMask(ePLAYER_MASK.SHIELD_HEAL)]);
                    break;
                case Tables.eEFFECTTYPE.SHIELD_PERFECT:
                    ViewLoadUtils.ChangeMask(this.UnitObject, G.g_stageTask.m_maskData[this.GetMask(ePLAYER_MASK.SHIELD_DEFENSE)]);
                    break;
            }
        }

        /// <summary>
        /// 状態異常エフェクトを追加する。
        /// </summary>
        /// <param name="effect"></param>
        private void AddDeBuffEffect(Tables.eEFFECTTYPE effect, ushort effectid)
        {
            // An existing entry with a non-zero id means the effect is already shown, so a
            // repeated debuff adds nothing; an entry of 0 is refilled with a new effect.
            if (this.AbnormalEffectIds.ContainsKey(effect))
            {
                if (this.AbnormalEffectIds[effect] == 0)
                {
                    this.AbnormalEffectIds[effect] = G.g_stageTask.m_effectManager.AddEffect(
                        new LANRIVEX.Managers.EffectArgs(
                            effectid,
                            this,
                            Vector3.zero,
                            EffectScale.Third)
                    );
                }
            }
            else
            {
                this.AbnormalEffectIds.Add(effect, G.g_stageTask.m_effectManager.AddEffect(
                        new LANRIVEX.Managers.EffectArgs(
                        effectid,
                        this,
                        Vector3.zero,
                        EffectScale.Third)
                    )
                );
            }
        }

        /// <summary>
        /// デバフ追加
        /// </summary>
        public override void AddDeBuff(Tables.eEFFECTTYPE effect, byte turn, bool isTarget, bool uncancel)
        {
            // Records the debuff and refreshes the gauge before showing it. Stun and sleep also
            // set a TIRED idle and restart it; poison and bleed request their masks through
            // GetMask; CONVERSION shows nothing. Whenever stun or sleep is active afterwards, the
            // local player's buttons for this class are disabled.
            this.Param.AddDeBuff(effect, turn, isTarget, uncancel);
            this.SetBuffGauge();

            switch (effect)
            {
                case Tables.eEFFECTTYPE.TAUNT_ON://挑発
                    this.AddDeBuffEffect(Tables.eEFFECTTYPE.TAUNT_ON, 12433); // ef_btl_status_taunt
                    break;
                case Tables.eEFFECTTYPE.CONVERSION://混乱
                    break;
                case Tables.eEFFECTTYPE.STUN_ON://気絶
                    this.AddDeBuffEffect(Tables.eEFFECTTYPE.STUN_ON, 12401); // ef_btl_status_stun
                    this.SetIdleMotion(eUNITMOTION.TIRED);
                    this.Fighting();
                    break;
                case Tables.eEFFECTTYPE.SLEEP_ON://睡眠
                    this.AddDeBuffEffect(Tables.eEFFECTTYPE.SLEEP_ON, 12369); // ef_btl_status_sleep
                    this.SetIdleMotion(eUNITMOTION.TIRED);
                    this.Fighting();
                    break;
                case Tables.eEFFECTTYPE.POISON://毒
                    this.AddDeBuffEffect(Tables.eEFFECTTYPE.POISON, 12305); // ef_btl_status_poison
                    ViewLoadUtils.ChangeMask(UnitObject, G.g_stageTask.m_maskData[GetMask(ePLAYER_MASK.DOWN_POISON)]);
                    break;
                case Tables.eEFFECTTYPE.BLEED://出血
                    this.AddDeBuffEffect(Tables.eEFFECTTYPE.BLEED, 12337); // ef_btl_status_bleed
                    ViewLoadUtils.ChangeMask(UnitObject, G.g_stageTask.m_maskData[GetMask(ePLAYER_MASK.DOWN_BLOOD)]);
                    break;
            }

            // スタン・睡眠状態ならコマンド入力を不可に
            if (this.Param.IsDeBuff(Tables.eEFFECTTYPE.STUN_ON) || this.Param.IsDeBuff(Tables.eEFFECTTYPE.SLEEP_ON))
            {
                if (G.g_stageTask.GetPlayerController(this.LocalNpcID).userinfo.isMine == true)
                {
                    G.g_stageTask.CommandInput.SetAbnormal(this.Param.ClassCode, true);
                    G.g_stageTask.CommandInput.UpdateButtonState(G.g_stageTask.GetPlayerController(this.LocalNpcID));
                }
            }
        }

        /// <summary>
        /// 表示中のバフ・デバフからキャラクターマスクの種類を返す。
        /// </summary>
        public override CharacterMaskEffect CheckMask(bool isTurnStart)
        {
            // Picks the mask to show and stores it in Mask. Outside turn start a bet mask is kept
            // as is; at turn start Mask is cleared first, which drops bets. Then the first active
            // state in this order wins: poison, bleed, rebirth, DoT shield, abnormal shield, stun
            // shield, counter, heal, perfect; with none, index 0 is used.
            if (!isTurnStart)
            {
                if (this.Mask == (byte)ePLAYER_MASK.BET_CENTER || (this.Mask == (byte)ePLAYER_MASK.BET_LEFT) || (this.Mask == (byte)ePLAYER_MASK.BET_RIGHT))
                {
                    return G.g_stageTask.m_maskData[this.Mask];
                }
            }
            else
            {
                Mask = (byte)0;
            }
            if (this.Param.IsDeBuff(Tables.eEFFECTTYPE.POISON))
            {//毒
                this.Mask = (byte)ePLAYER_MASK.DOWN_POISON;
                return G.g_stageTask.m_maskData[this.Mask];
            }
            if (this.Param.IsDeBuff(Tables.eEFFECTTYPE.BLEED))
            {//出血
                this.Mask = (byte)ePLAYER_MASK.DOWN_BLOOD;
                return G.g_stageTask.m_maskData[this.Mask];
            }
            if (this.Param.IsBuff(Tables.eEFFECTTYPE.SHIELD_REBIRTH))
            {//蘇生
                this.Mask = (byte)ePLAYER_MASK.SHIELD_REBIRTH;
                return G.g_stageTask.m_maskData[this.Mask];
            }
            if (this.Param.IsBuff(Tables.eEFFECTTYPE.SHIELD_DOT))
            {//持続ダメージ無効
                this.Mask = (byte)ePLAYER_MASK.SHIELD_DOT;
                return G.g_stageTask.m_maskData[this.Mask];
            }
            if (this.Param.IsBuff(Tables.eEFFECTTYPE.SHIELD_ABNORMAL))
            {//状態異常無効
                this.Mask = (byte)ePLAYER_MASK.SHIELD_ABNORMAL;
                return G.g_stageTask.m_maskData[this.Mask];
            }
            if (this.Param.IsBuff(Tables.eEFFECTTYPE.SHIELD_STUN))
            {//気絶無効
                this.Mask = (byte)ePLAYER_MASK.SHIELD_STUN;
                return G.g_stageTask.m_maskData[this.Mask];
            }
            if (this.Param.IsBuff(Tables.eEFFECTTYPE.SHIELD_COUNTER))
            {//反撃
                this.Mask = (byte)ePLAYER_MASK.SHIELD_COUNTER;
                return G.g_stageTask.m_maskData[this.Mask];
            }
            if (this.Param.IsBuff(Tables.eEFFECTTYPE.SHIELD_HEAL))
            {//回復強化
                this.Mask = (byte)ePLAYER_MASK.SHIELD_HEAL;
                return G.g_stageTask.m_maskData[this.Mask];
            }
            if (this.Param.IsBuff(Tables.eEFFECTTYPE.SHIELD_PERFECT))
            {//完全
                this.Mask = (byte)ePLAYER_MASK.SHIELD_DEFENSE;
                return G.g_stageTask.m_maskData[this.Mask];
            }
            this.Mask = 0;
            return G.g_stageTask.m_maskData[this.Mask];
        }

        /// <summary>バフ取り消し</summary>
        public override void BuffOff(List<Task.CommandSkillShieldInfo> buffs)
        {
            // The mask is recomputed without the turn-start reset, so a bet mask survives.
            this.Param.BuffOff(buffs);
            this.SetBuffGauge();
            ViewLoadUtils.ChangeMask(this.UnitObject, this.CheckMask(false));
        }

        /// <summary>
        /// デバフ切れ
        /// </summary>
        public override void DeBuffOff(Tables.eEFFECTTYPE effect)
        {
            // Input is re-enabled only when neither stun nor sleep remains, so ending one of the
            // two leaves the buttons off. The status effect is removed only if Param no longer
            // reports this debuff, and its id is zeroed so AddDeBuffEffect can show it again
            // later.
            this.Param.DeBuffOff(effect);
            this.SetBuffGauge();

            // スタン・睡眠が切れた際にコマンド入力可能に
            if ((this.Param.IsDeBuff(Tables.eEFFECTTYPE.STUN_ON) == false)
                && (this.Param.IsDeBuff(Tables.eEFFECTTYPE.SLEEP_ON) == false))
            {
                if (G.g_stageTask.GetPlayerController(LocalNpcID).userinfo.isMine == true)
                {
                    G.g_stageTask.CommandInput.SetAbnormal(Param.ClassCode, false);
                    G.g_stageTask.CommandInput.UpdateButtonState(G.g_stageTask.GetPlayerController(this.LocalNpcID));
                }
            }

            if (this.AbnormalEffectIds.ContainsKey(effect) && (this.Param.IsDeBuff(effect) == false))
            {
                G.g_stageTask.m_effectManager.RemoveEffect(this.AbnormalEffectIds[effect]);
                this.AbnormalEffectIds[effect] = 0;
            }

            ViewLoadUtils.ChangeMask(this.UnitObject, this.CheckMask(false));
        }

        /// <summary>シールド切れ</summary>
        public override void ShieldOff(Tables.eEFFECTTYPE effect)
        {
            //カウント量に関係なくシールド効き返したフラグをオフにする
            this.Param.ShieldOff(effect);
            // Shields change only Param and the gauge here; the mask is left for the next
            // CheckMask call.
            this.SetBuffGauge();
        }

        public override void AddShield(Tables.eEFFECTTYPE effect, byte turn, bool uncancel)
        {
            // Like ShieldOff, adds to Param and refreshes the gauge without touching the mask.
            this.Param.AddShield(effect, turn, uncancel);
            this.SetBuffGauge();
        }

        public override void GuardPose()
        {
            // Called when the GUARDIN motion ends. The GUARDPOSE idle makes Damaged, Dot,
            // FinishBlow and ComboSkill skip their motions, and isGuard, reported by IsGuardPose,
            // keeps Healed and the debuff updates from replacing the idle.
            this.isGuard = true;
            // ガードポーズ中モーション発生
            this.m_motion.SetIdleMotion(eUNITMOTION.GUARDPOSE);
            this.Fighting();
        }

        public override void GuardOut()
        {
            // isExecGuardOut blocks repeat calls until the guard-exit motion finishes and
            // LateUpdate clears it together with both guard flags. In the arena, or after a
            // raid-style guard, RAIDGUARDOUT1 starts the hide-and-drop return; otherwise GUARDOUT
            // walks the unit back to its normal slot and the idle is set at once to TIRED or WAIT.
            if (this.isExecGuardOut == true) { return; }

            if (this.IsGuardPose() == false)
            {//はいってない
                return;
            }

            this.isExecGuardOut = true;
            if (G.g_stageTask.IsArena == true)
            {//レイドなら
                this.m_motion.Play(eUNITMOTION.RAIDGUARDOUT1, 0.25f);
            }
            else
            {
                if (this.isRaidGuard == true)
                {
                    //ガードアウトフラグ
                    this.m_motion.Play(eUNITMOTION.RAIDGUARDOUT1, 0.25f);
                }
                else
                {
                    //ガードアウトフラグ
                    this.m_motion.Play(eUNITMOTION.GUARDOUT, 0.25f);
                    // Normal slot from the id: (LocalNpcID - 1) % 3, so ids 1, 2 and 3 take slots
                    // 0, 1 and 2, and id 4 wraps to 0.
                    int tmppos = (this.LocalNpcID - 1) % 3;
                    GameObject tmplocate = new GameObject();
                    tmplocate.transform.parent = G.g_stageTask.m_playerLaneRoot[this.Lane].transform;
                    tmplocate.transform.eulerAngles = G.g_stageTask.m_playerLaneRoot[this.Lane].transform.eulerAngles;
                    tmplocate.transform.localPosition = G.g_stageTask.m_intervalGroup.getInterval(Task.eINTERVALINDEX.NORMAL).pos[tmppos];
                    this.m_motion.PlayPath(tmplocate.transform.position, eUNITMOTION.GUARDOUT, false);
                    GameObject.Destroy(tmplocate);
                    if ((this.Param.LeftHpRatio() <= 0.2f) || (this.Param.IsDeBuff(Tables.eEFFECTTYPE.STUN_ON)) || (this.Param.IsDeBuff(Tables.eEFFECTTYPE.SLEEP_ON)))
                    {
                        this.m_motion.SetIdleMotion(eUNITMOTION.TIRED);
                    }
                    else
                    {
                        this.m_motion.SetIdleMotion(eUNITMOTION.WAIT);
                    }
                }
            }
        }

        private void ArenaGuardOutRotate()
        {
            //白色位置からガード位置に移動する
            GameObject tmplocate = new GameObject();
            // Places the unit 3.63 units above ArenaReturnPos, used as a local position under the
            // alignment object, shows it and tweens it down over the RAIDGUARDOUT2 length. A dead
            // unit's state and idle are left alone.
            tmplocate.transform.parent = G.g_stageTask.m_objs[Task.eGOBJID.ALIGNMENT].transform;
            tmplocate.transform.localPosition = this.ArenaReturnPos;
            tmplocate.transform.position = tmplocate.transform.position + new Vector3(0, 3.63f, 0);
            this.UnitObject.transform.position = tmplocate.transform.position;
            ChangeLayer.Change(this.UnitObject, ChangeLayer.eLAYER.PLAYER, true);
            this.m_motion.Play(eUNITMOTION.RAIDGUARDOUT2, 0.25f);
            iTween.MoveTo(this.UnitObject, this.UnitObject.transform.position - new Vector3(0, 3.63f, 0), this.m_motion.GetAnimationTime(eUNITMOTION.RAIDGUARDOUT2));
            if (this.IsDead() == false)
            {
                this.State = eUNITSTATE.IDLE;
                if ((this.Param.LeftHpRatio() <= 0.2f) || (this.Param.IsDeBuff(Tables.eEFFECTTYPE.STUN_ON)) || (this.Param.IsDeBuff(Tables.eEFFECTTYPE.SLEEP_ON)))
                {
                    this.m_motion.SetIdleMotion(eUNITMOTION.TIRED);
                }
                else
                {
                    this.m_motion.SetIdleMotion(eUNITMOTION.WAIT);
                }
            }
            GameObject.Destroy(tmplocate);
        }

        private void RaidGuardOutRotate()
        {
            // Called by LateUpdate when the RAIDGUARDOUT wait ends. Outside the arena the unit
            // drops in the same way into its normal lane slot, taking the lane root's rotation.
            if (G.g_stageTask.IsArena == true)
            {//レイド進行中の場合
                this.ArenaGuardOutRotate();
                return;
            }
            else
            {
                int tmppos = (this.LocalNpcID - 1) % 3;
                GameObject tmplocate = new GameObject();
                tmplocate.transform.parent = G.g_stageTask.m_playerLaneRoot[this.Lane].transform;
                tmplocate.transform.eulerAngles = G.g_stageTask.m_playerLaneRoot[this.Lane].transform.eulerAngles;
                tmplocate.transform.localPosition = G.g_stageTask.m_intervalGroup.getInterval(Task.eINTERVALINDEX.NORMAL).pos[tmppos];
                tmplocate.transform.position = tmplocate.transform.position + new Vector3(0, 3.63f, 0);
                this.UnitObject.transform.eulerAngles = G.g_stageTask.m_playerLaneRoot[this.Lane].transform.eulerAngles;
                this.UnitObject.transform.position = tmplocate.transform.position;
                ChangeLayer.Change(this.UnitObject, ChangeLayer.eLAYER.PLAYER, true);
                this.m_motion.Play(eUNITMOTION.RAIDGUARDOUT2, 0.25f);
                iTween.MoveTo(this.UnitObject, this.UnitObject.transform.position - new Vector3(0, 3.63f, 0), this.m_motion.GetAnimationTime(eUNITMOTION.RAIDGUARDOUT2));
                if (this.IsDead() == false)
                {
                    this.State = eUNITSTATE.IDLE;
                    if ((this.Param.LeftHpRatio() <= 0.2f) || (this.Param.IsDeBuff(Tables.eEFFECTTYPE.STUN_ON)) || (this.Param.IsDeBuff(Tables.eEFFECTTYPE.SLEEP_ON)))
                    {
                        this.m_motion.SetIdleMotion(eUNITMOTION.TIRED);
                    }
                    else
                    {
                        this.m_motion.SetIdleMotion(eUNITMOTION.WAIT);
                    }
                }
                GameObject.Destroy(tmplocate);
            }
        }

        /// <summary>ダメージを受けたときのアクション</summary>
        private void DamageAction()
        {
            // At 0 HP the death line plays unless the unit is already DEAD, then Dying runs;
            // otherwise a hit line plays with the same 5 in 11 chance used for skill voices.
            if (this.Param.Hp <= 0)
            {
                if (this.State != eUNITSTATE.DEAD)
                {
                    // 死亡ボイスは再生
                    G.audioManager.PlayDamagedVoiceByPriority(Tables.BattleVoice.LoadSoundFile((int)this.voiceCode, Tables.eLINETYPE.DEATH), eSOUNDPRIORITY.BATTLE_VOICE_ALWAYS);
                }
                // Die処理に移行
                this.Dying();
            }
            else
            {
                System.Random rnd = new System.Random();
                int rate = rnd.Next(0, 11);

                // 被弾ボイス
                if (rate < VOICE_PLAY_RATE)
                {
                    G.audioManager.PlayDamagedVoiceByPriority(Tables.BattleVoice.LoadSoundFile((int)this.voiceCode, Tables.eLINETYPE.BOMBED), eSOUNDPRIORITY.BATTLE_VOICE_OCCASIONAL);
                }
            }
        }

        /// <summary>ガード時のダメージを受けた表示</summary>
        public override void GuardDamage(uint damage)
        {
            // Damage to a guarding unit: the same zero and barrier handling as Damaged, but no hit
            // sound and no reaction motion.
            TriLogger.Log("damage:" + this.LocalNpcID + "," + damage);
            if (damage == 0)
            { // ダメージがないものを有効扱いにしないため
                return;
            }

            uint blockedDamage = this.BarrierDamaged(damage);
            if (blockedDamage <= 0)
            {   // バリアでダメージを無効化した場合
                return;
            }

            var beforeHpRatio = this.Param.LeftHpRatio();
            this.Param.Damaged(blockedDamage);
            var afterHpRatio = this.Param.LeftHpRatio();

            // HPゲージ
            this.SetHpGauge(beforeHpRatio, afterHpRatio, false);

            this.DamageAction();
        }

        /// <summary>蘇生</summary>
        public override void Rebirth(uint hp, uint maxhp)
        {
            // Revives with the given HP: the local player's gauge is shown, HP and buff bars
            // refreshed, the knocked-out effect removed, buttons re-enabled, and the idle reset by
            // the 20% rule before returning to IDLE.
            TriLogger.Log("rebirth:" + LocalNpcID + "," + hp + "," + maxhp);

            var beforeHpRatio = this.Param.LeftHpRatio();
            this.Param.Rebirth(hp, maxhp);
            var afterHpRatio = this.Param.LeftHpRatio();

            // HPゲージ
            if (G.g_stageTask.GetPlayerController(this.LocalNpcID).userinfo.isMine)
            {
                G.g_stageTask.PlayerHpBuffGauge.SetActive(this.LocalNpcID, true);
            }
            this.SetHpGauge(beforeHpRatio, afterHpRatio, true);
            this.SetBuffGauge();

            // 戦闘不能魔方陣は消す
            if (this.DieEffect != 0)
            {
                G.g_stageTask.m_effectManager.RemoveEffect(this.DieEffect);
                this.DieEffect = 0;
            }

            if (G.g_stageTask.GetPlayerController(this.LocalNpcID).userinfo.isMine == true)
            {
                G.g_stageTask.CommandInput.SetDead(this.Param.ClassCode, false);
                G.g_stageTask.CommandInput.UpdateButtonState(G.g_stageTask.GetPlayerController(this.LocalNpcID));
            }

            if (this.Param.LeftHpRatio() <= 0.2f)
            {
                this.m_motion.SetIdleMotion(eUNITMOTION.TIRED);
            }
            else
            {
                this.m_motion.SetIdleMotion(eUNITMOTION.WAIT);
            }
            this.Fighting();
            this.State = eUNITSTATE.IDLE;
        }

        public override void Win()
        {
            // OK becomes the idle that follows once the WIN motion ends.
            this.SetIdleMotion(eUNITMOTION.OK);
            this.m_motion.Play(eUNITMOTION.WIN, 0.25f);
        }

        private void RaidGuardRotate()
        {
            if (G.g_stageTask.IsArena == true)
            {//レイド進行中の場合
                this.ArenaGuardRotate();
            }
            else
            {
                GameObject tmplocate = new GameObject();
                eLANETYPE tmplane = G.g_stageTask.m_CurrentTurnInfo.GuardCharacters.GetGuardLane(this.LocalNpcID);
                tmplocate.transform.parent = G.g_stageTask.m_playerLaneRoot[tmplane].transform;
                switch (G.g_stageTask.m_CurrentTurnInfo.GuardCharacters.GetGuardCharacterNum(this.LocalNpcID))
                {
                    case 1:
                        tmplocate.transform.localPosition = G.g_stageTask.m_intervalGroup.getInterval(Task.eINTERVALINDEX.GUARD).pos[1];
                        break;
                    case 2:
                    case 3:
                        switch (G.g_stageTask.GetPlayerController(this.LocalNpcID).userinfo.uilane)
                        {
                            case Task.eUILANE.CENTER:
                                tmplocate.transform.localPosition = G.g_stageTask.m_intervalGroup.getInterval(Task.eINTERVALINDEX.GUARD).pos[1];
                                break;
                            case Task.eUILANE.LEFT:
                                tmplocate.transform.localPosition = G.g_stageTask.m_intervalGroup.getInterval(Task.eINTERVALINDEX.GUARD).pos[0];
                                break;
                            case Task.eUILANE.RIGHT:
                                tmplocate.transform.localPosition = G.g_stageTask.m_intervalGroup.getInterval(Task.eINTERVALINDEX.GUARD).pos[2];
                                break;
                        }
                        break;
                }
                tmplocate.transform.position = tmplocate.transform.position + new Vector3(0, 3.63f, 0);
                this.UnitObject.transform.position = tmplocate.transform.position;
                this.UnitObject.transform.eulerAngles = G.g_stageTask.m_playerLaneRoot[tmplane].transform.eulerAngles;
                ChangeLayer.Change(this.UnitObject, ChangeLayer.eLAYER.PLAYER, true);
                this.m_motion.Play(eUNITMOTION.RAIDGUARDIN2, 0.25f);
                iTween.MoveTo(this.UnitObject, this.UnitObject.transform.position - new Vector3(0, 3.63f, 0), this.m_motion.GetAnimationTime(eUNITMOTION.RAIDGUARDIN2));
                G.g_stageTask.m_effectManager.AddEffect(
                    new LANRIVEX.Managers.EffectArgs(
                    this.m_GuardEffectID,
                    this,
                    Vector3.zero,
                    this.m_GuardSkillScale)
                );
                this.State = eUNITSTATE.IDLE;
                this.isGuard = true;
                this.isRaidGuard = true;
                this.m_motion.SetIdleMotion(eUNITMOTION.GUARDPOSE);
                GameObject.Destroy(tmplocate);
            }
        }

        private void GuardIn()
        {
            // Ends the walk into guard: stops any tween, plays the guard effect stored by
            // UseCommand and the GUARDIN motion, and returns to IDLE; LateUpdate calls GuardPose
            // when GUARDIN ends.
            iTween.Stop(this.UnitObject);
            G.g_stageTask.m_effectManager.AddEffect(
                new LANRIVEX.Managers.EffectArgs(
                this.m_GuardEffectID,
                this,
                Vector3.zero,
                this.m_GuardSkillScale)
            );
            this.m_motion.Play(eUNITMOTION.GUARDIN, 0.25f);
            this.State = eUNITSTATE.IDLE;
        }

        public override void LateUpdate()
        {
            // Counts the gauge timer down first; on expiry the gauge returns to HP and other
            // players' gauges are hidden. The null checks skip those calls when no stage task or
            // UI manager exists.
            if (this.hpgaugetime > 0f)
            {
                this.hpgaugetime -= Time.deltaTime;
                if (this.hpgaugetime <= 0f)
                {
                    if ((G.g_stageTask != null) && (G.g_stageTask.m_uiManager != null))
                    {
                        G.g_stageTask.PlayerHpBuffGauge.SetHpActive(this.LocalNpcID, true);
                        if (G.g_stageTask.GetPlayerController(this.LocalNpcID).userinfo.isMine == false)
                        {
                            G.g_stageTask.PlayerHpBuffGauge.SetActive(this.LocalNpcID, false);
                        }
                    }
                    this.hpgaugetime = 0;
                }
            }
            // Some states consume the frame: PREPARE, WAITING, REPLACE_PARTS and EXPIRE skip
            // motion updates, and RAIDGUARDIN, RAIDGUARDOUT and MOVE_BACKTOFRONT only count
            // m_walktime down and fire their step at 0. GUARDIN also counts down but still runs
            // the motion update below. DEAD skips everything unless the current motion is WALK.
            switch (this.State)
            {
                case eUNITSTATE.PREPARE:
                    this.Prepare();
                    return;

                case eUNITSTATE.DEAD:
                    // MenuSceneへの移動を待つ
                    if (this.m_motion.GetNowMotion() != eUNITMOTION.WALK) { return; }
                    break;

                case eUNITSTATE.WAITING:
                case eUNITSTATE.REPLACE_PARTS:
                case eUNITSTATE.EXPIRE:
                    return;

                case eUNITSTATE.GUARDIN:
                    this.m_walktime -= Time.deltaTime;
                    if (this.m_walktime <= 0.0f)
                    {
                        this.GuardIn();
                    }
                    break;
                case eUNITSTATE.RAIDGUARDIN:
                    this.m_walktime -= Time.deltaTime;
                    if (this.m_walktime <= 0.0f)
                    {
                        this.RaidGuardRotate();
                    }
                    return;
                case eUNITSTATE.RAIDGUARDOUT:
                    this.m_walktime -= Time.deltaTime;
                    if (this.m_walktime <= 0.0f)
                    {
                        this.RaidGuardOutRotate();
                    }
                    return;
                case eUNITSTATE.MOVE_BACKTOFRONT: //レイドで前衛キャラに後衛キャラが移動するとき
                    this.m_walktime -= Time.deltaTime;
                    if (this.m_walktime <= 0.0f)
                    {
                        // The stored command's skill drives the attack now that the walk to the
                        // front is over.
                        Tables.Skill param = new Tables.Skill(this.m_command.m_skillid);
                        this.PlayPatk(param);
                        this.State = eUNITSTATE.PATKWAIT;
                    }
                    return;
            }

            // Per-motion transitions, checked after PlayerMotion has advanced this frame.
            this.m_motion.LateUpdate();
            switch (this.m_motion.GetNowMotion())
            {
                case eUNITMOTION.RAIDGUARDIN1:
                    if (!this.m_motion.IsPlaying())
                    {
                        // RAIDGUARDIN1 has ended: the unit is hidden on OBJECTHIDE and waits 0.5 s
                        // in RAIDGUARDIN before RaidGuardRotate.
                        this.m_walktime = 0.5f;
                        ChangeLayer.Change(this.UnitObject, ChangeLayer.eLAYER.OBJECTHIDE, true);
                        this.State = eUNITSTATE.RAIDGUARDIN;
                    }
                    break;
                case eUNITMOTION.RAIDGUARDIN2:
                    if (!this.m_motion.IsPlaying())
                    {
                        // RAIDGUARDIN2 has ended: the downward tween is stopped so the unit stays
                        // at the guard spot.
                        iTween.Stop(this.UnitObject);
                    }
                    break;
                case eUNITMOTION.RAIDGUARDOUT1:
                    if (!this.m_motion.IsPlaying())
                    {
                        // RAIDGUARDOUT1 has ended: hide and wait 0.5 s in RAIDGUARDOUT before
                        // RaidGuardOutRotate.
                        this.m_walktime = 0.5f;
                        ChangeLayer.Change(this.UnitObject, ChangeLayer.eLAYER.OBJECTHIDE, true);
                        this.State = eUNITSTATE.RAIDGUARDOUT;
                    }
                    break;
                case eUNITMOTION.RAIDGUARDOUT2:
                    if (!this.m_motion.IsPlaying())
                    {
                        // Outside the arena the unit snaps to its normal slot; a DYING unit
                        // finishes dying now; all three guard flags are cleared so a new guard can
                        // start.
                        iTween.Stop(this.UnitObject);
                        if (G.g_stageTask.IsArena == false)
                        {
                            int tmppos = (this.LocalNpcID - 1) % 3;
                            this.UnitObject.transform.eulerAngles = G.g_stageTask.m_playerLaneRoot[this.Lane].transform.eulerAngles;
                            this.UnitObject.transform.localPosition = G.g_stageTask.m_intervalGroup.getInterval(Task.eINTERVALINDEX.NORMAL).pos[tmppos];
                        }
                        if (this.State == eUNITSTATE.DYING)
                        {
                            this.Dying();
                        }
                        this.isGuard = false;
                        this.isRaidGuard = false;
                        this.isExecGuardOut = false;
                    }
                    break;

                case eUNITMOTION.GUARDIN:
                    if (!this.m_motion.IsPlaying())
                    {
                        //スキル再生中のポーズ開始
                        this.GuardPose();
                    }
                    break;

                case eUNITMOTION.GUARDOUT:
                    if (!this.m_motion.IsPlaying())
                    {
                        // Same completion steps as RAIDGUARDOUT2, with the walk tween stopped
                        // before snapping to the normal slot.
                        if (G.g_stageTask.IsArena == false)
                        {
                            iTween.Stop(this.UnitObject);
                            int tmppos = (this.LocalNpcID - 1) % 3;
                            this.UnitObject.transform.eulerAngles = G.g_stageTask.m_playerLaneRoot[this.Lane].transform.eulerAngles;
                            this.UnitObject.transform.localPosition = G.g_stageTask.m_intervalGroup.getInterval(Task.eINTERVALINDEX.NORMAL).pos[tmppos];
                        }
                        if (this.State == eUNITSTATE.DYING)
                        {
                            this.Dying();
                        }
                        this.isGuard = false;
                        this.isRaidGuard = false;
                        this.isExecGuardOut = false;
                    }
                    break;

                case eUNITMOTION.PATK:
                case eUNITMOTION.UNARMED:
                    // Only the arena back-line attack waits in PATKWAIT; when its motion ends the
                    // unit walks back.
                    if (this.State == eUNITSTATE.PATKWAIT) //レイドで前衛キャラに後衛キャラが移動する攻撃が終わるとき
                    {
                        if (!this.m_motion.IsPlaying())
                        {
                            this.ArenaFrontToBack();
                        }
                    }
                    break;

                case eUNITMOTION.DIE:
                    // Die runs the first frame DIE is current; it sets DEAD, after which this
                    // switch is no longer reached.
                    this.Die();
                    break;

                case eUNITMOTION.WALK:
                    // Counts m_walktime down and switches to BRAKE once 0.5 s or less remain; a
                    // walk started with 0.5 s, as in ArenaFrontToBack, switches on its first frame
                    // here.
                    if (this.m_walktime > 0.0f)
                    {
                        this.m_walktime -= Time.deltaTime;
                        if (this.m_walktime <= 0.5f)
                        {
                            this.m_motion.Play(eUNITMOTION.BRAKE, 0.25f);
                        }
                    }
                    break;
            }

            // When nothing plays, FightingShift may reset the idle after an attack, and Fighting
            // resumes the idle.
            if (!this.m_motion.IsPlaying())
            {
                this.FightingShift();
                this.Fighting();
            }
        }

        public override bool IsFighting()
        {
            // True while any motion plays, not only attack motions.
            return this.m_motion.IsPlaying();
        }

        public override bool IsNormalMotion()
        {
            // True only when the idle is FIGHTING, the battle idle set by LoadModelAsync.
            return this.m_motion.IsIdleMotion(eUNITMOTION.FIGHTING);
        }

        /// <summary>
        /// ガード中であるか調べる。
        /// </summary>
        public override bool IsGuardPose()
        {
            return this.isGuard;
        }

        public override void SetIdleMotion(eUNITMOTION motionid)
        {
            this.m_motion.SetIdleMotion(motionid);
        }

        public override eUNITMOTION GetIdleMotion()
        {
            return this.m_motion.GetIdleMotion();
        }

        public override void WeaponReady()
        {
            // Prepares the pose for the current skill. Heal, abnormal and unarmed skills hide the
            // weapon and set their pose idle. Other skills switch to the skill's item when its
            // category byte is at most BOWGUN and it differs from the current weapon, then set
            // PATKPOSE and start it; only that branch calls Fighting.
            ushort skillid = this.m_NowSkill.m_skillid;
            uint itemid = this.m_NowSkill.m_itemid;
            Tables.Skill param = new Tables.Skill(skillid);
            switch (param.motion_id)
            {
                case eUNITMOTION.HEAL:
                    this.HideWeapon();
                    this.SetIdleMotion(eUNITMOTION.HEALPOSE);
                    break;
                case eUNITMOTION.ABNORMAL:
                    this.HideWeapon();
                    this.SetIdleMotion(eUNITMOTION.ABNORMALPOSE);
                    break;
                case eUNITMOTION.UNARMED:
                    this.HideWeapon();
                    this.SetIdleMotion(eUNITMOTION.UNARMEDPOSE);
                    break;
                default:
                    var equipWeaponIds = NyIDParser.PcNpcBytesFromID(itemid);
                    if (equipWeaponIds[0] <= (byte)eITEMGROUP_BYTE.BOWGUN)
                    {
                        if (this.NowWeaponId != itemid)
                        {
                            this.ChangeWeapon(itemid);
                        }
                    }
                    this.SetIdleMotion(eUNITMOTION.PATKPOSE);
                    this.Fighting();
                    break;
            }
        }

        public static void CloneWeaponReady(PlayerModel original, GameObject cloneUnitObject)
        {
            // Mirrors WeaponReady on a clone object, using the clone's own UnitModelComponent and
            // Animation with the original's skill; when the clone has no model for the item, the
            // weapon is hidden rather than left as is.
            UnitModelComponent component = cloneUnitObject.GetComponent<UnitModelComponent>();
            Animation cloneAnim = cloneUnitObject.GetComponent<Animation>();

            ushort skillid = original.m_NowSkill.m_skillid;
            uint itemid = original.m_NowSkill.m_itemid;
            Tables.Skill param = new Tables.Skill(skillid);
            switch (param.motion_id)
            {
                case eUNITMOTION.HEAL:
                    HideWeapon(component);
                    CloneAnimationPlay(original, cloneAnim, eUNITMOTION.HEALPOSE);
                    break;
                case eUNITMOTION.ABNORMAL:
                    HideWeapon(component);
                    CloneAnimationPlay(original, cloneAnim, eUNITMOTION.ABNORMALPOSE);
                    break;
                case eUNITMOTION.UNARMED:
                    HideWeapon(component);
                    CloneAnimationPlay(original, cloneAnim, eUNITMOTION.UNARMEDPOSE);
                    break;
                default:
                    var equipWeaponIds = NyIDParser.PcNpcBytesFromID(itemid);
                    if (equipWeaponIds[0] <= (byte)eITEMGROUP_BYTE.BOWGUN)
                    {
                        if (component.HasWeaponModel(itemid))
                        {
                            component.Equip(itemid);
                        }
                        else
                        {
                            component.HideWeapon();
                        }
                    }
                    CloneAnimationPlay(original, cloneAnim, eUNITMOTION.PATKPOSE);
                    break;
            }
        }

        /// <summary>
        /// 賭けているならマスク表示。
        /// </summary>
        public void Bet(byte betnum)
        {
            // Bet counts 1 to 3 set a bet mask; any other count keeps the current Mask, which is
            // applied again either way. Bet masks survive CheckMask(false) and are cleared by
            // CheckMask(true).
            switch (betnum)
            {
                case 1:
                    this.Mask = (byte)ePLAYER_MASK.BET_CENTER;
                    break;
                case 2:
                    this.Mask = (byte)ePLAYER_MASK.BET_LEFT;
                    break;
                case 3:
                    this.Mask = (byte)ePLAYER_MASK.BET_RIGHT;
                    break;
            }
            ViewLoadUtils.ChangeMask(this.UnitObject, G.g_stageTask.m_maskData[this.Mask]);
        }

        public void PlayPrivavanAction(bool IsPrivavan)
        {
            // Plays COMBOSKILL1 over a WAIT idle, adds the combo line when IsPrivavan is true, and
            // sets isCallFightingShift so the idle is reset once the motion ends.
            this.SetIdleMotion(eUNITMOTION.WAIT);
            this.m_motion.Play(eUNITMOTION.COMBOSKILL1, 0.25f);
            if (IsPrivavan)
            {//トリリンク時セリフ
                G.audioManager.PlayBattleVoice(Tables.BattleVoice.LoadSoundFile((int)this.voiceCode, Tables.eLINETYPE.COMBO_PATTERN_2));
            }

            // Both PrivaVan flags are cleared so later skills act normally.
            this.IsPrivavanMotionActive = false;
            this.IsPrivaVanVoiceActive = false;
            this.isCallFightingShift = true;
        }

        /// <summary>
        /// 付与されているエフェクトを全部消す。
        /// </summary>
        public void AllClean()
        {
            // Removes every shown debuff effect, skipping ids of 0, then applies mask 0; the
            // barrier effect in buffEffectIds is not touched.
            foreach (ushort id in this.AbnormalEffectIds.Values)
            {
                if (id == 0) { continue; }

                G.g_stageTask.m_effectManager.RemoveEffect(id);
            }

            ViewLoadUtils.ChangeMask(this.UnitObject, G.g_stageTask.m_maskData[0]);
        }

        public override void UpdateBuff()
        {
            // Ignored for dead units; ticks buffs, refreshes the gauge and recomputes the mask,
            // keeping a bet mask.
            if (this.IsDead()) return;
            this.Param.UpdateBuff();
            this.SetBuffGauge();
            ViewLoadUtils.ChangeMask(this.UnitObject, this.CheckMask(false));
        }

        public override void UpdateDeBuff()
        {
            if (this.IsDead()) return;
            // After debuffs tick, each status effect whose debuff has ended is removed and its id
            // zeroed. Once neither stun nor sleep remains, the local player's buttons are
            // re-enabled and, unless guarding, the idle is reset by the 20% rule.
            this.Param.UpdateDeBuff();
            this.SetBuffGauge();

            if ((this.Param.IsDeBuff(Tables.eEFFECTTYPE.SLEEP_ON) == false)
                && this.AbnormalEffectIds.ContainsKey(Tables.eEFFECTTYPE.SLEEP_ON))
            {
                G.g_stageTask.m_effectManager.RemoveEffect(this.AbnormalEffectIds[Tables.eEFFECTTYPE.SLEEP_ON]);
                this.AbnormalEffectIds[Tables.eEFFECTTYPE.SLEEP_ON] = 0;
            }
            if ((this.Param.IsDeBuff(Tables.eEFFECTTYPE.TAUNT_ON) == false)
             && this.AbnormalEffectIds.ContainsKey(Tables.eEFFECTTYPE.TAUNT_ON))
            {
                G.g_stageTask.m_effectManager.RemoveEffect(this.AbnormalEffectIds[Tables.eEFFECTTYPE.TAUNT_ON]);
                this.AbnormalEffectIds[Tables.eEFFECTTYPE.TAUNT_ON] = 0;
            }
            if ((this.Param.IsDeBuff(Tables.eEFFECTTYPE.STUN_ON) == false)
             && this.AbnormalEffectIds.ContainsKey(Tables.eEFFECTTYPE.STUN_ON))
            {
                G.g_stageTask.m_effectManager.RemoveEffect(this.AbnormalEffectIds[Tables.eEFFECTTYPE.STUN_ON]);
                this.AbnormalEffectIds[Tables.eEFFECTTYPE.STUN_ON] = 0;
            }
            if ((this.Param.IsDeBuff(Tables.eEFFECTTYPE.POISON) == false)
             && this.AbnormalEffectIds.ContainsKey(Tables.eEFFECTTYPE.POISON))
            {
                G.g_stageTask.m_effectManager.RemoveEffect(this.AbnormalEffectIds[Tables.eEFFECTTYPE.POISON]);
                this.AbnormalEffectIds[Tables.eEFFECTTYPE.POISON] = 0;
            }
            if ((this.Param.IsDeBuff(Tables.eEFFECTTYPE.BLEED) == false)
             && this.AbnormalEffectIds.ContainsKey(Tables.eEFFECTTYPE.BLEED))
            {
                G.g_stageTask.m_effectManager.RemoveEffect(this.AbnormalEffectIds[Tables.eEFFECTTYPE.BLEED]);
                this.AbnormalEffectIds[Tables.eEFFECTTYPE.BLEED] = 0;
            }
            if ((this.Param.IsDeBuff(Tables.eEFFECTTYPE.STUN_ON) == false)
             && (this.Param.IsDeBuff(Tables.eEFFECTTYPE.SLEEP_ON) == false))
            {
                if (G.g_stageTask.GetPlayerController(this.LocalNpcID).userinfo.isMine == true)
                {
                    G.g_stageTask.CommandInput.SetAbnormal(this.Param.ClassCode, false);
                    G.g_stageTask.CommandInput.UpdateButtonState(G.g_stageTask.GetPlayerController(this.LocalNpcID));
                }

                if (!this.IsGuardPose())
                {
                    if (this.Param.LeftHpRatio() <= 0.2f)
                    {
                        this.m_motion.SetIdleMotion(eUNITMOTION.TIRED);
                    }
                    else
                    {
                        this.m_motion.SetIdleMotion(eUNITMOTION.WAIT);
                    }
                    this.Fighting();
                }
            }
            ViewLoadUtils.ChangeMask(this.UnitObject, this.CheckMask(false));
        }

        public override void CheckBuff(List<Buff> buffs)
        {
            if (this.IsDead()) return;
            // Ignored for dead units; only Param is updated, with no gauge or mask change.
            this.Param.CheckBuff(buffs);
        }

        public override void CheckDeBuff(List<DeBuff> debuffs)
        {
            if (this.IsDead()) return;
            // Same effect cleanup as UpdateDeBuff, from a supplied list, but the buttons are not
            // touched and the mask is recomputed with the turn-start reset, which drops a bet
            // mask.
            this.Param.CheckDeBuff(debuffs);

            if ((this.Param.IsDeBuff(Tables.eEFFECTTYPE.SLEEP_ON) == false)
                && this.AbnormalEffectIds.ContainsKey(Tables.eEFFECTTYPE.SLEEP_ON))
            {
                G.g_stageTask.m_effectManager.RemoveEffect(this.AbnormalEffectIds[Tables.eEFFECTTYPE.SLEEP_ON]);
                this.AbnormalEffectIds[Tables.eEFFECTTYPE.SLEEP_ON] = 0;
            }
            if ((this.Param.IsDeBuff(Tables.eEFFECTTYPE.TAUNT_ON) == false)
             && this.AbnormalEffectIds.ContainsKey(Tables.eEFFECTTYPE.TAUNT_ON))
            {
                G.g_stageTask.m_effectManager.RemoveEffect(this.AbnormalEffectIds[Tables.eEFFECTTYPE.TAUNT_ON]);
                this.AbnormalEffectIds[Tables.eEFFECTTYPE.TAUNT_ON] = 0;
            }
            if ((this.Param.IsDeBuff(Tables.eEFFECTTYPE.STUN_ON) == false)
             && this.AbnormalEffectIds.ContainsKey(Tables.eEFFECTTYPE.STUN_ON))
            {
                G.g_stageTask.m_effectManager.RemoveEffect(this.AbnormalEffectIds[Tables.eEFFECTTYPE.STUN_ON]);
                this.AbnormalEffectIds[Tables.eEFFECTTYPE.STUN_ON] = 0;
            }
            if ((this.Param.IsDeBuff(Tables.eEFFECTTYPE.POISON) == false)
             && this.AbnormalEffectIds.ContainsKey(Tables.eEFFECTTYPE.POISON))
            {
                G.g_stageTask.m_effectManager.RemoveEffect(this.AbnormalEffectIds[Tables.eEFFECTTYPE.POISON]);
                this.AbnormalEffectIds[Tables.eEFFECTTYPE.POISON] = 0;
            }
            if ((this.Param.IsDeBuff(Tables.eEFFECTTYPE.BLEED) == false)
             && this.AbnormalEffectIds.ContainsKey(Tables.eEFFECTTYPE.BLEED))
            {
                G.g_stageTask.m_effectManager.RemoveEffect(this.AbnormalEffectIds[Tables.eEFFECTTYPE.BLEED]);
                this.AbnormalEffectIds[Tables.eEFFECTTYPE.BLEED] = 0;
            }
            if ((this.Param.IsDeBuff(Tables.eEFFECTTYPE.STUN_ON) == false)
             && (this.Param.IsDeBuff(Tables.eEFFECTTYPE.SLEEP_ON) == false))
            {
                //複数のデバフがかかっていても解除で残る状態異常がないか確認
                if (!this.IsGuardPose())
                {
                    if (this.Param.LeftHpRatio() <= 0.2f)
                    {
                        this.m_motion.SetIdleMotion(eUNITMOTION.TIRED);
                    }
                    else
                    {
                        this.m_motion.SetIdleMotion(eUNITMOTION.WAIT);
                    }
                    this.Fighting();
                }
            }
            ViewLoadUtils.ChangeMask(this.UnitObject, this.CheckMask(true));
        }

        public void ApplyInterval(Task.eINTERVALINDEX eIntervalIndex)
        {
            // Ids up to 200 use (id - 1) % 3 and larger ids (id - 201) % 3, so 1 and 201 both take
            // slot 0 and 203 takes slot 2.
            int tmppos = this.LocalNpcID <= 200 ? (this.LocalNpcID - 1) % 3 : (this.LocalNpcID - 201) % 3;
            this.UnitObject.transform.localPosition = G.g_stageTask.m_intervalGroup.getInterval(eIntervalIndex).pos[tmppos];
        }

        /// <summary>
        /// 指定のPlayerModelと同様の動作のアニメーションを参加ボーナス勇者モデルのクローンに流す。
        /// </summary>
        /// <param name="playerModel">流されるべきPlayerModel</param>
        /// <param name="cloneAnim">クローンに流すアニメーション</param>
        /// <param name="motion">アニメーション</param>
        public static void CloneAnimationPlay(PlayerModel playerModel, Animation cloneAnim, eUNITMOTION motion)
        {
            // Delegates to the original's PlayerMotion, so the original must have finished
            // loading.
            playerModel.m_motion.CloneAnimationPlay(cloneAnim, motion);
        }

        public static byte GetWeaponCategory(uint weaponid)
        {
            // The category is the first byte NyIDParser extracts from the item id; GetWeaponTired
            // and GetWeaponFeature switch on it.
            var equipWeaponIds = NyIDParser.PcNpcBytesFromID(weaponid);
            return equipWeaponIds[0];
        }

        public override byte GetWeaponTired()
        {
            // Returns the tiredness added by the current skill; in boss stages whose tier has a
            // faint chance of 0 it is always 0.
            if (G.g_stageTask.IsBoss && G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.faint_chance == 0)
            {//ボスのときは気絶なし
                return 0;
            }
            var skillparam = this.GetSkill(m_NowSkill.m_skillid);
            switch (GetWeaponCategory(m_NowSkill.m_itemid))
            {
                case (byte)eITEMGROUP_BYTE.SWORD://剣スキル
                    {
                        uint tmp;
                        if (G.g_stageTask.IsArena == true)
                        {
                            return 0;
                        }
                        else
                        {
                            // Swords add 0 in the arena. Otherwise a config percentage is read by
                            // skill level band: 10 and up, 7 to 9, 3 to 6, and below 3 the default
                            // read first, each from its own key.
                            tmp = G.configParamHolder.Param<uint>(58344u, 1);//ここは振り分けで別
                            if (m_NowSkill.m_skilllv >= 10)
                            {
                                tmp = G.configParamHolder.Param<uint>(58347u, 1);
                            }
                            else if ((m_NowSkill.m_skilllv >= 7) && (m_NowSkill.m_skilllv <= 9))
                            {
                                tmp = G.configParamHolder.Param<uint>(58346u, 1);
                            }
                            else if ((m_NowSkill.m_skilllv >= 3) && (m_NowSkill.m_skilllv <= 6))
                            {
                                tmp = G.configParamHolder.Param<uint>(58345u, 1);
                            }
                        }

                        // Tiredness is tiredness_power times that percentage, rounded, then
                        // clamped to SWORDSKILL_MIN..SWORDSKILL_MAX. Example: power 10 at 150%
                        // gives 15, clamped to 12; power 3 at 20% gives 0.6, rounded to 1.
                        byte value = (byte)Mathf.Round((float)skillparam.tiredness_power * ((float)tmp / 100));//発動時スキルのスペックで固定
                        value = (byte)Math.Min(Math.Max(value, SWORDSKILL_MIN), SWORDSKILL_MAX);
                        if (G.g_stageTask.IsBoss)
                        {
                            // In boss stages the tiredness icon is shown on the main target.
                            G.g_stageTask.PlayEffectIcon(G.g_stageTask.m_mainTarget, Tables.eEFFECTTYPE.TIREDNESS, false);
                        }
                        TriLogger.Log("[SwordSkill Add Tired]:" + skillparam.tiredness_power + "," + tmp + "," + value);
                        return value;
                    }
                default:
                    // Other weapon categories use the skill's tiredness_power unchanged.
                    return skillparam.tiredness_power;
            }
        }

        public override void GetWeaponFeature(Tables.eEFFECTTYPE effecttype, Task.CommandSkill damages)
        {
            // Shows a bonus icon per weapon category: blunt and slash on targets hit by direct or
            // critical damage, wand on targets directly healed, arrow on targets given heal over
            // time. Each target gets at most one icon, since the inner loop stops at the first
            // matching entry. Swords and other categories show nothing.
            switch (GetWeaponCategory(this.m_NowSkill.m_itemid))
            {
                case (byte)eITEMGROUP_BYTE.SWORD://剣スキル
                    break;
                case (byte)eITEMGROUP_BYTE.BLUNT://打撃
                    if (effecttype != Tables.eEFFECTTYPE.DIRECT_DAMAGE)
                    {//ダメージ以外
                        return;
                    }
                    foreach (Task.CommandSkillInfo skillinfo in damages.m_skillinfos)
                    {
                        foreach (Task.CommandSkillDamageInfo info in skillinfo.m_skilldamageinfos)
                        {
                            if (info.m_effecttype == Tables.eEFFECTTYPE.DIRECT_DAMAGE || info.m_effecttype == Tables.eEFFECTTYPE.CRITICAL)
                            {
                                G.g_stageTask.PlayEffectIcon((byte)skillinfo.m_targetid, Tables.eEFFECTTYPE.DEF_DOWN, false);
                                break;
                            }
                        }
                    }
                    break;
                case (byte)eITEMGROUP_BYTE.SLASH://斬撃
                    if (effecttype != Tables.eEFFECTTYPE.DIRECT_DAMAGE)
                    {//ダメージ以外
                        return;
                    }
                    foreach (Task.CommandSkillInfo skillinfo in damages.m_skillinfos)
                    {
                        foreach (Task.CommandSkillDamageInfo info in skillinfo.m_skilldamageinfos)
                        {
                            if (info.m_effecttype == Tables.eEFFECTTYPE.DIRECT_DAMAGE || info.m_effecttype == Tables.eEFFECTTYPE.CRITICAL)
                            {
                                G.g_stageTask.PlayEffectIcon((byte)skillinfo.m_targetid, Tables.eEFFECTTYPE.TAUNT_ON, false);
                                break;
                            }
                        }
                    }
                    break;
                case (byte)eITEMGROUP_BYTE.WAND://回復
                    if (effecttype != Tables.eEFFECTTYPE.DIRECT_HEAL)
                    {//回復以外
                        return;
                    }
                    foreach (Task.CommandSkillInfo skillinfo in damages.m_skillinfos)
                    {
                        foreach (Task.CommandSkillDamageInfo info in skillinfo.m_skilldamageinfos)
                        {
                            if (info.m_effecttype == Tables.eEFFECTTYPE.DIRECT_HEAL)
                            {
                                G.g_stageTask.PlayEffectIcon((byte)skillinfo.m_targetid, Tables.eEFFECTTYPE.CRITICAL_UP, false);
                                break;
                            }
                        }
                    }
                    break;
                case (byte)eITEMGROUP_BYTE.ARROW://持続回復
                    if (effecttype != Tables.eEFFECTTYPE.HEAL_OVER_TIME)
                    {//持続回復以外
                        return;
                    }
                    Tables.Item item = new Tables.Item(this.m_NowSkill.m_itemid);
                    if (item != null)
                    {
                        Tables.eSUBATTRIBUTE attri = item.GetHighestElement();
                        // The icon type is a fixed base plus the item's highest element byte minus
                        // one, so consecutive elements map to consecutive effect types.
                        Tables.eEFFECTTYPE reg = (Tables.eEFFECTTYPE)(109 + ((byte)attri - 1));
                        foreach (Task.CommandSkillInfo skillinfo in damages.m_skillinfos)
                        {
                            foreach (Task.CommandSkillDamageInfo info in skillinfo.m_skilldamageinfos)
                            {
                                if (info.m_effecttype == Tables.eEFFECTTYPE.HEAL_OVER_TIME)
                                {
                                    G.g_stageTask.PlayEffectIcon((byte)skillinfo.m_targetid, reg, false);
                                    break;
                                }
                            }
                        }
                    }
                    break;
            }
        }

        // バリア系
        private void CheckBuffEffect(Tables.eEFFECTTYPE effect)
        {
            // Keeps the barrier effect in step with HpBarrier.IsBarrier: added once at the
            // region-target node while a barrier exists, removed together with its key when the
            // barrier is gone; other effect types are ignored.
            ushort effectId;
            switch (effect)
            {
                case Tables.eEFFECTTYPE.HP_BARRIER:
                    if (this.Param.HpBarrier.IsBarrier)
                    {
                        if (this.buffEffectIds.ContainsKey(effect))
                        {
                            return;
                        }
                        effectId =  G.g_stageTask.m_effectManager.AddEffect(
                            new LANRIVEX.Managers.EffectArgs(
                                NyIDParser.EffectIDFromString("05_007_2_0"),
                                this.GetNodeTransform(eMODELNODES.REGION_TARGET),
                                new Vector3(0, 0, 0),
                                EffectScale.Third)
                         );
                        this.buffEffectIds[effect] = effectId;
                    }
                    else
                    {
                        if (this.buffEffectIds.ContainsKey(effect))
                        {
                            G.g_stageTask.m_effectManager.RemoveEffect(this.buffEffectIds[effect]);
                            this.buffEffectIds.Remove(effect);
                        }
                    }
                    break;
            }
            return;
        }

        public override void AddBarrier(Tables.eEFFECTTYPE effect, uint value)
        {
            // Only HP_BARRIER is handled: the barrier grows and its bar is updated from the old
            // ratio to the new one.
            switch (effect)
            {
                case Tables.eEFFECTTYPE.HP_BARRIER:
                    float beforeRatio = this.Param.HpBarrier.LeftBarrierRatio();
                    this.Param.HpBarrier.Add(value);
                    this.CheckBuffEffect(effect);
                    float afterRatio = this.Param.HpBarrier.LeftBarrierRatio();
                    this.SetBarrierGauge(beforeRatio, afterRatio, false);
                    break;
            }
            return;
        }

        public override void CheckBarrier(uint current, uint max)
        {
            // Applies externally supplied values; only when Update reports a change are the effect
            // and bar refreshed, with the same ratio passed as before and after.
            if (this.Param.HpBarrier.Update(current, max))
            {
                this.CheckBuffEffect(Tables.eEFFECTTYPE.HP_BARRIER);
                this.SetBarrierGauge(this.Param.HpBarrier.LeftBarrierRatio(), this.Param.HpBarrier.LeftBarrierRatio(), true);
            }
        }

        public override void TurnEndBarrier()
        {
            // Ignored for dead units; lets the barrier run its turn-end step, then refreshes the
            // effect and the bar from the old ratio to the new one.
            if (this.IsDead()) return;
            float beforeRatio = this.Param.HpBarrier.LeftBarrierRatio();
            this.Param.HpBarrier.TurnEnd();
            this.CheckBuffEffect(Tables.eEFFECTTYPE.HP_BARRIER);
            float afterRatio = this.Param.HpBarrier.LeftBarrierRatio();
            this.SetBarrierGauge(beforeRatio, afterRatio, true);
        }

        /// <summary>
        /// ロビー上でのモーション再生
        /// </summary>
        /// <param name="id">再生する動作</param>
        public IEnumerator PlayLobbyMotion(eUNITMOTION id)
        {
            // Coroutine for lobby emotes. LOBBY_EMOTION has no case in LateUpdate's state switch,
            // so the motion keeps advancing; when it ends, the idle is restored only if nothing
            // else changed State meanwhile.
            this.State = eUNITSTATE.LOBBY_EMOTION;
            this.m_motion.Play(id, 0.25f);
            while (this.m_motion.IsPlaying())
            {
                yield return null;
            }
            if (this.State != eUNITSTATE.LOBBY_EMOTION)
            {
                yield break;
            }
            this.PlayLobbyIdle();
        }

        /// <summary>
        /// ロビー上でのアイドルモーションの再生
        /// </summary>
        public void PlayLobbyIdle()
        {
            // Sets WAITING, in which LateUpdate skips its motion update, then sets and starts the
            // IDLE idle.
            this.State = eUNITSTATE.WAITING;
            this.SetIdleMotion(eUNITMOTION.IDLE);
            this.Fighting();
        }
    }
}
