/*
 * Drives the equipment screen's load as a per-frame state machine and then routes its UI messages.
 * LoadTaskData calls StartDataLoad, which shows the loading overlay and builds the top controller.
 * It then yields each frame while OnLoadingLateUpdate advances loadState through the equipment set
 * request, the jewel inventory update, the character steps, UI creation and UpdateUI, which sets
 * LOAD_COMPLETE. LOAD_ERROR also ends the wait. After loading, HandleMessage takes IDs posted by
 * the static helpers here and by other controllers and forwards them to topControl or
 * CharacterUtil.
 */
using System;
using UniLinq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX.Api;
using LANRIVEX;
using RegionSlot = LANRIVEX.Utils.Equipment.RegionSlot;
using LANRIVEX.Tables;

namespace LANRIVEX.Task
{

    /// <summary>
    /// 装備確認タスク.
    /// </summary>
	public class CharacterEquipTask : TaskBase
    {
        /// <summary>
        /// 状態定義.
        /// </summary>
        public enum eLOADSTATE : byte
        {
            /// <summary>データなし.</summary>
            INITIALIZE = 0,

			/// <summary>装備リストを要求</summary>
			WAITING_REQUEST_EQUIPSMENTET,
            
            /// <summary>装備リストが返却されるまで待機</summary>
            WAITING_RESPONSE_EQUIPSMENTET,
			
			/// <summary>宝石リストを要求</summary>
			WAITING_REQUEST_INVENTORY_JEWELS,

            /// <summary>宝石リストが返却されるまで待機</summary>
            WAITING_RESPONSE_INVENTORY_JEWELS,

			/// <summary>キャラクターロード </summary>
			WAITING_CHARACTER_LOAD,

			/// <summary>キャラクタースポーン </summary>
			WAITING_CHARACTER_SPAWN,

			/// <summary>UI生成 </summary>
			WAITING_UI,

            /// <summary>UIデータ更新 </summary>
            UPDATE_UI,

            /// <summary>ロード完了 </summary>
            LOAD_COMPLETE,

            /// <summary>エラー </summary>
            LOAD_ERROR,
        }

		/// <summary>転送用情報</summary>
		public class EntryArgs{
			public CharacterEquipTopComponent.eTAB currentTab;
			public eCLASS showingClassCode;

			public EntryArgs(CharacterEquipTopComponent.eTAB currentTab, eCLASS classCode) {
                this.currentTab = currentTab;
                this.showingClassCode = classCode;
            }
		}
		/// <summary>
		/// Starts at INITIALIZE, which UpdateDataLoadState treats in its default branch;
		/// StartDataLoad moves it to the first request state.
		/// </summary>
		private eLOADSTATE loadState = eLOADSTATE.INITIALIZE;
		/// <summary>
		/// Set only by the EntryArgs constructor and read when the top controller is built.
		/// OnInitialize clears it, so the entry tab applies to one load only.
		/// </summary>
		private EntryArgs args;

		/// <summary>
		/// The class shown on entry. MessageID_ChangeCurrentClass replaces it, and the back button
		/// uses it as the class for CharacterMenuTask.
		/// </summary>
		private eCLASS currentClassCode;
		public const ushort MessageID_None = 0;
		public const ushort MessageID_SendEquipmentSetToCharacter = 10000;
		/// <summary>
		/// Equals 10001, one above the set-to-character ID.
		/// </summary>
		public const ushort MessageID_SendCharacterToEquipmentSet = MessageID_SendEquipmentSetToCharacter + 1;

		/// <summary>
		/// HandleMessage switches on these IDs, so each value must stay distinct: 10000s for set
		/// transfer, 10010 for the list, 10020 to 10023 for the change flow, 10030s for sub
		/// equipment and 10040 for the edit screen.
		/// </summary>
		public const ushort MessageID_SelectEquipChange = 10010;

		public const ushort MessageID_EquipChangeConfirm = 10020;
		/// <summary>
		/// Posted by the OK button of the equipment change detail panel.
		/// </summary>
		public const ushort MessageID_ChangeEquip = 10021;
		public const ushort MessageID_ChangeCurrentClass = 10022;
        public const ushort MessageID_RemoveEquip = 10023;

		/// <summary>サブ装備一斉はずす</summary>
		public const ushort MessageID_RemoveSubEquipmentItemAll = 10030;

		/// <summary>サブ装備一斉おまかせ</summary>
		public const ushort MessageID_AutoSubEquipmentItemAll = 10031;

		/// <summary>編集画面に行く</summary>
		public const ushort MessageID_OpenCharacterEdit = 10040;

        /// <summary>ローディング表示のフラグ</summary>
        private byte loadingFlag;

        /// <summary>装備情報画面トップのコントロール.</summary>
        private CharacterEquipTopContoller topControl;

        /// <summary>コンストラクタ.</summary>
        public CharacterEquipTask(EntryArgs args) : this(args.showingClassCode){
			// Runs after the class-code constructor, so currentClassCode comes from
			// args.showingClassCode, and args is kept for the tab choice.
			this.args = args;
		}

		/// <summary>コンストラクタ.</summary>
		public CharacterEquipTask(eCLASS classcode) : base(TaskType.CharacterEquipTask)
        {
			this.currentClassCode = classcode;
		}

		/// <summary>次のシーンへ遷移するときに読みこむデータ</summary>
		public override void LoadBackground(){
            // とりあえず着せ替えキャラクターのデータをと読んでおく
            G.taskScheduler.SendMessage(TaskType.CommonUI, CommonUITask.MessageID_ChangeCharacter, CommonUITask.eCHARACTER_LAYER.CHANGE_EQUIP);

		}

        /// <summary>ユーザーデータリクエストを開始.</summary>
        void StartDataLoad()
        {
			// The returned flag is kept so that UpdateUI hides this same loading display at the
			// end of the chain.
			loadingFlag = LoadingUITask.Show ();


            // ここから独自データの読込を記述.
            loadState = eLOADSTATE.WAITING_REQUEST_EQUIPSMENTET;

            //CharacterEquipチームのコントローラ
            topControl = new CharacterEquipTopContoller(currentClassCode);
			// The tab comes from EntryArgs when they were given; otherwise it is MAIN.
			topControl.currnetTab = GetCurrentTab();
            topControl.OnInitialize();

			//装備リストのキャッシュクリア
			G.taskScheduler.PostMessage(TaskType.CommonUI, CommonUITask.MessageID_ClearCache_EquipmentList);

			//キャラクター非表示
			G.taskScheduler.PostMessage (TaskType.CommonUI, CommonUITask.MessageID_ShowCharacter, false);
		}

		CharacterEquipTopComponent.eTAB GetCurrentTab(){
			if (args != null)
				return args.currentTab;

			return CharacterEquipTopComponent.eTAB.MAIN;
		}
        /// <summary>ユーザーデータリクエストが全部完了したのか監視.</summary>
        /// <returns>完了したかどうか</returns>
        bool UpdateDataLoadState()
        {
            // Logs the state on every frame of the load.
            TriLogger.Log("loadState: " + loadState);
            // Each call does at most one step. Request states issue a call and move to a waiting
            // state, and the response callbacks move the state on, so a request and its answer can
            // span several frames.
            switch (loadState)
            {
                case eLOADSTATE.WAITING_REQUEST_EQUIPSMENTET: 
                    Request_ApiEquipmentSetList();
                    break;
				case eLOADSTATE.WAITING_REQUEST_INVENTORY_JEWELS: 
					Request_ApiInventoryJewels();
                    break;
				case eLOADSTATE.WAITING_CHARACTER_LOAD: 
					loadCharacter();
                    break;
				case eLOADSTATE.WAITING_CHARACTER_SPAWN: 
					spawnCharacter();
                    break;
				case eLOADSTATE.WAITING_UI: 
					createUI();
                    break;
                case eLOADSTATE.UPDATE_UI: 
					UpdateUI();
                    break;
                case eLOADSTATE.LOAD_ERROR:
					TriLogger.Log ("load error!!!!!!!!!!!!");
					// The caller's loop in LoadTaskData also stops on this state.
					return false; // エラー終了.
                case eLOADSTATE.LOAD_COMPLETE:
                    return true;
                default:
                    // Reached by INITIALIZE and both waiting-for-response states; a fatal API
                    // error there ends the load instead of waiting forever.
                    if (WebRequestManager.IsEmergenceFatalApiError)
                        loadState = eLOADSTATE.LOAD_ERROR;
                    break;
            }
            return false;
        }

        void Request_ApiEquipmentSetList()
        {
            RequestEquipmentSet.Request(
                ApiErrorConfig.eSCREENID.EQUIP_TOP,
                OnComplete_ApiEquipmentSetList, OnError_ApiEquipmentSetList);
            // From now on the default branch runs each frame until a callback changes the state.
            loadState = eLOADSTATE.WAITING_RESPONSE_EQUIPSMENTET;
        }

        void OnComplete_ApiEquipmentSetList(List<LANRIVEX.Api.EquipmentSet> equipmentSets)
        {
        	// Wraps each API record in the local EquipmentSet type before giving the list to the
        	// top controller; an empty list passes through as an empty list.
        	OnUpdateEquipmentSetList(equipmentSets
				.Select(equipmentSet => new EquipmentSet(equipmentSet))
				.ToList());
            // The next frame then starts the jewel request.
            loadState = eLOADSTATE.WAITING_REQUEST_INVENTORY_JEWELS;
        }

        void OnError_ApiEquipmentSetList(ApiBase data, ApiErrorConfig.eACTION reaction)
        {
            // リトライ選択.
            if (reaction == ApiErrorConfig.eACTION.REFRESH)
            {
                // Returning to the request state makes the next frame send the request again.
                loadState = eLOADSTATE.WAITING_REQUEST_EQUIPSMENTET;
            }
            else
            {
                // Any reaction other than REFRESH ends the load as an error.
                loadState = eLOADSTATE.LOAD_ERROR;
            }
        }

        void Request_ApiInventoryJewels()
        {
            // Set before the call, so the state the callback sets stands even if the callback runs
            // before UpdateInventory returns.
            loadState = eLOADSTATE.WAITING_RESPONSE_INVENTORY_JEWELS;
            G.JewelInventory.UpdateInventory((List<JewelInfo> jewels, InventoryBase<JewelInfo>.eResponseType res) =>
            {
                // A cached result is handled the same as a fresh one.
                if (res == InventoryBase<JewelInfo>.eResponseType.Success ||
                res == InventoryBase<JewelInfo>.eResponseType.UseChached)
                {
                    //宝石の取得結果
                    OnUpdateJewels(jewels);
					
                    //キャラクターロード.
					createCharacter();
					// Any response type other than these three leaves the state waiting, and only
					// the fatal-error check in the default branch can then end it.
					loadState = eLOADSTATE.WAITING_CHARACTER_LOAD;
                }
                else if (res == InventoryBase<JewelInfo>.eResponseType.Error)
                {
                    loadState = eLOADSTATE.LOAD_ERROR;
                }
            });
        }



        void OnError_ApiInventoryJewels(ApiBase data, ApiErrorConfig.eACTION reaction)
        {
            // リトライ選択.
            if (reaction == ApiErrorConfig.eACTION.REFRESH)
            {
                loadState = eLOADSTATE.WAITING_REQUEST_EQUIPSMENTET;
            }
            else
            {
                loadState = eLOADSTATE.LOAD_ERROR;
            }
        }



		void createCharacter(){

		}

		void loadCharacter(){
		

			// Moves to the spawn step; the next frame runs spawnCharacter.
			loadState = eLOADSTATE.WAITING_CHARACTER_SPAWN;
		}




		void spawnCharacter(){


			// The next frame builds the UI.
			loadState = eLOADSTATE.WAITING_UI;
		}

		/// <summary>ｗUIを作成</summary>
		void createUI(){

			// Builds the UI only after the equipment sets and jewels have reached topControl
			// through the callbacks above.
			topControl.MakeUI ();
			// The next frame shows the header, footer and character and finishes the load.
			loadState = eLOADSTATE.UPDATE_UI;
		}


		/// <summary>UIを更新する</summary>
        public void UpdateUI()
        {
			// フッターとヘッダーの表示.
			G.taskScheduler.PostMessage(TaskType.Scene, ItemEnhanceMenuTask.MessageID_DispBackSideButton, null);
			// The back button is wired to OnClickBackButton, which lets topControl handle it
			// first.
			HeaderFooterTask.SetTask(new HeaderFooterTask.HeaderFooterSetting(this, true, true, OnClickBackButton));

			//キャラクター表示.
			G.taskScheduler.PostMessage (TaskType.CommonUI, CommonUITask.MessageID_ShowCharacter, true);

			// Uses the flag from StartDataLoad to close the overlay opened there.
			LoadingUITask.Hide (loadingFlag);
			
            // Ends the wait in LoadTaskData.
            loadState = eLOADSTATE.LOAD_COMPLETE;
        }

        /// <summary>
        /// タスクの独自データ読込.
        /// 実装クラス固有の 設定/ローカルデータ/通信 などの
        /// 読込もこのコルーチンの中で行う.
        /// </summary>
        public override IEnumerator LoadTaskData()
        {
            // 基底クラスのデータ読込.
            yield return G.dataloadManager.StartCoroutine(base.LoadTaskData());
            
            // ここから独自データの読込を記述.
            // Apiを叩いてUserデータを更新
            if (WebRequestManager.IsEmergenceFatalApiError)
                yield break;
            // Sets the first request state; from here OnLoadingLateUpdate drives each step.
            StartDataLoad();
            // Yields one frame per pass until the state machine reports completion or an error.
            while(loadState !=eLOADSTATE.LOAD_COMPLETE && loadState!=eLOADSTATE.LOAD_ERROR)
            {
                yield return null;
            }
            yield break;
        }
		
		
        public override void OnLoadingLateUpdate()
        {
			// Advances the load by one step per frame; the result is not used, since LoadTaskData
			// checks loadState itself.
			UpdateDataLoadState();
        }

        public override void OnAddTask()
        {
            // The header and footer are set here as well as in UpdateUI, both with the same back
            // handler.
            base.OnAddTask();
            // フッターとヘッダーの表示.
            HeaderFooterTask.SetTask(new HeaderFooterTask.HeaderFooterSetting (this, true, true, OnClickBackButton));
        }


        /// <summary>タスクの初期化.</summary>
        public override void OnInitialize()
        {
            base.OnInitialize();

			LoadTaskManager.FadeIn (null);


			// Opens the top controller built in StartDataLoad and filled during the load.
			topControl.Open ();
			
			
			//遷移時に応じてタブを開く
			args = null;
        }

        /// <summary>遅延更新処理</summary>
        public override void OnLateUpdate()
        {
            base.OnLateUpdate();
        }


        /// <summary>何かしらのメッセージを待ち受ける.</summary>
        /// <returns>The message.</returns>
        /// <param name="message">Message.</param>
        public override System.Object HandleMessage(Message message)
        {
            // Each case expects a specific param type, set by the code that posts that ID.
            switch (message.ID)
            {
                case MessageID_SendEquipmentSetToCharacter:
                    TriLogger.LogWarning("MessageID_SendEquipmentSetToCharacter");
                    break;
                case MessageID_SendCharacterToEquipmentSet:
                    TriLogger.LogWarning("MessageID_SendCharacterToEquipmentSet");
                    break;

				case MessageID_SelectEquipChange:	//置き換え用装備一覧が選択された
                    // Unboxes the struct built by SelectEquipChangeItemMessage; any other param
                    // type throws InvalidCastException.
                    var selected = (SelectedItemInfoAndRegionSlot)message.param;
                    topControl.OpenEquipChangeList(selected.SelectedItemInfo, selected.SelectedRegionSlot);
					break;

				case MessageID_EquipChangeConfirm:
                    // The param must be an ItemInfo, the candidate item to compare against the
                    // current one.
                    var itemAfterInfo = (ItemInfo) message.param;    //選択してきた比較情報
                    topControl.OpenChangeDetail(itemAfterInfo);
					break;
				case MessageID_ChangeEquip:
                    // Reached after OK on the detail panel.
                    topControl.ApiChangeEquipment();
					break;
				case MessageID_RemoveEquip:
                    // Same API path as ChangeEquip, but with an explicit 0 argument.
                    topControl.ApiChangeEquipment(0);
					break;
				case MessageID_ChangeCurrentClass :
				// Unboxes as byte before converting, so the param must be a boxed byte; a boxed
				// int or eCLASS throws InvalidCastException.
				currentClassCode = (LANRIVEX.Tables.eCLASS) (byte)message.param;
					break;

				case MessageID_RemoveSubEquipmentItemAll :
				// Uses topControl's class rather than currentClassCode.
				CharacterUtil.ApiRemoveSubEquipmentAll (topControl.currentClass);
					break;

				case MessageID_AutoSubEquipmentItemAll :
				CharacterUtil.ApiAutoSubEquipmentAll (topControl.currentClass);
					break;

				case  MessageID_OpenCharacterEdit:
					// Forwards the class from OpenCharacterEdit unchanged, so HeaderFooterTask
					// performs the screen switch.
					G.taskScheduler.SendMessage (TaskType.HeaderFooterTask, HeaderFooterTask.MessageID_GoToCharacterEdit, message.param);
					break;

                default:
                    break;
            }
            return null;
        }

        /// <summary>タスクのリリース.</summary>
        public override void OnRelease()
        {
            base.OnRelease();
            
            // ここから独自リリース処理を記述.
            if (topControl != null)
            {
                // Null check and reset keep this safe if OnRelease runs before StartDataLoad or
                // runs twice.
                topControl.OnFinalize();
                topControl = null;
            }
        }

        /// <summary>所持キャラクター一覧を受け取ったとき.</summary>
        void OnUpdateEquipmentSetList(List<EquipmentSet> equipmentSetList)
        {
            // Returns early, with no effect, when no top controller exists.
            if (topControl != null)
                topControl.OnUpdateEquipmentSetList(equipmentSetList);
        }

        /// <summary>
        /// 宝石の取得を終えたとき.
        /// </summary>
        void OnUpdateJewels(List<JewelInfo> jewels)
        {
            if (topControl != null)
                topControl.OnUpdateJewels(jewels);
        }

        /// <summary>
        /// 戻るボタンを押したとき
        /// </summary>
        void OnClickBackButton()
        {
            // If topControl reports that it handled the back press (for example by closing a sub
            // panel), the task stays on screen.
            if (topControl != null && topControl.OnClickBackButton())
                return;

			// Leaves for the menu with the current class, which may have changed through
			// MessageID_ChangeCurrentClass; the load skips the fade-out.
			LoadTask.LoadSetting loadSetting = new LoadTask.LoadSetting (this, new CharacterMenuTask (currentClassCode));
			loadSetting.isFadeOut = false;
			LoadTaskManager.Load (loadSetting);
        }

        //▲onclickから呼ぶ関数

        /// <summary>置き換える装備一覧を提示するdaMesssageを送る</summary>
        public struct SelectedItemInfoAndRegionSlot
        {
            public ItemInfo SelectedItemInfo;
            public RegionSlot SelectedRegionSlot;
        }

        /// <summary>
        /// Packs slot and item into one param for HandleMessage, which opens the replacement list.
        /// </summary>
        public static void SelectEquipChangeItemMessage(RegionSlot regionSlot, ItemInfo selectedItem)
        {
            var message = new SelectedItemInfoAndRegionSlot()
            {
                SelectedItemInfo = selectedItem,
                SelectedRegionSlot = regionSlot
            };

            //現在選択しているButtonInfoを渡して、ステータス変更画面も変更する
            G.taskScheduler.PostMessage(TaskType.CharacterEquipTask,
                CharacterEquipTask.MessageID_SelectEquipChange, message);
        }

        /// <summary>楔文字全外し処理（毒、眠り等）</summary>
        public static void RemoveSubEquipmentAll()
        {
            // The removal runs later, when HandleMessage receives the message and calls
            // CharacterUtil with topControl's class.
            G.taskScheduler.PostMessage(TaskType.CharacterEquipTask, 
				CharacterEquipTask.MessageID_RemoveSubEquipmentItemAll);
        }
		
		/// <summary>楔文字おまかせ全はめ処理 </summary>
		public static void AutoSubEquipmentAll()
		{
			// Handled the same way as the removal message, but calls the automatic fill instead.
			G.taskScheduler.PostMessage(TaskType.CharacterEquipTask, 
				CharacterEquipTask.MessageID_AutoSubEquipmentItemAll);
		}


		/// <summary>編集画面に行く </summary>
		/// <param name="activeClass">Active class.現在・表示中のキャラ</param>
		public static void OpenCharacterEdit(eCLASS activeClass)
		{
			// The class travels as the message param and is forwarded to HeaderFooterTask.
			G.taskScheduler.PostMessage(TaskType.CharacterEquipTask, 
				CharacterEquipTask.MessageID_OpenCharacterEdit, activeClass);
		}

	}

}
