/*
 * Drives first-time character creation. A startup bundle task downloads in the background while
 * the first battle scenario plays; then a name input panel is shown, the name is sent to the
 * server and the second scenario plays. m_State tracks the steps, and the tween, API and button
 * callbacks check it so that each acts only in its own step. Leaving for the quest task needs both
 * isDownloadComplete and isNameInputComplete. OnCheckNextTask runs when either is set, so the
 * order in which they finish doesn't matter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Managers.AssetBundleFeature;
using UnityEngine;

namespace LANRIVEX.Task
{
	public class CharacterCreateTask : TaskBase
	{
		/// <summary>
		/// Steps of the creation flow. Callbacks check the current value and ignore calls made in
		/// any other step.
		/// </summary>
		private enum eSTATE : byte
		{
			INITIALIZE = 0,					// 初期化完了
			BEORE_SCENARIO_PLAY,			// シナリオ再生中
			INPUT_CREATE,					// 入力UI生成、演出開始
			INPUT_TW_WAIT,					// 入力演出待ち
			INPUT_WAIT,						// 入力待ち
			USERNAME_API_REQUEST,			// API通信リクエスト中
			USERNAME_API_RESPONSE,			// API通信レスポンス
			INPUT_CLOSE_TW_WAIT,			// 入力関係演出待ち
			AFTER_SCENARIO_PLAY,			// シナリオ再生中
			END								// 他タスクへ移動
		}

		UIManager m_UIManager;						// UI管理
		Art_GameObjectList m_GameObjectList;		// 生成されたUIのゲームオブジェクトリスト
		eSTATE m_State = eSTATE.INITIALIZE;		// ステート
		/// <summary>
		/// Set when the startup bundle download finishes; it is one of the two conditions
		/// OnCheckNextTask waits for.
		/// </summary>
		bool isDownloadComplete;
		bool isNameInputComplete;
		StartupBundleTask startupBundleTask;

        /// <summary>
        /// Plays both battle scenarios. Its bundles are requested in GetRequiredBundles and its
        /// data is loaded in LoadTaskData, both before PlayScenario runs.
        /// </summary>
        ScenarioController scenarioController = new ScenarioController(ScenarioController.eMODE.TUTORIAL_BATTLE);
        public CharacterCreateTask() : base(TaskType.CharacterCreateTask) { }

        // ランダムバトルシナリオ再生に利用するシナリオID
        public static readonly List<ushort> BattleScenarioIds = new List<ushort>() { 10, 11 };

        public override List<string> GetRequiredBundles()
        {
            // 親クラスの設定に加えて、シナリオデータが必要
            var requiredBundles = base.GetRequiredBundles();

            // ランダムバトルシナリオ再生に必要なバンドルを積む
            requiredBundles.AddRange(scenarioController.GetRequiredBundles());

            return requiredBundles;
        }

        public override IEnumerator LoadTaskData()
        {
            yield return G.dataloadManager.StartCoroutine(base.LoadTaskData());

            // Loads the data for both ids in BattleScenarioIds, then hides the window until a
            // scenario plays.
            yield return G.dataloadManager.StartCoroutine(scenarioController.LoadData(BattleScenarioIds));
            scenarioController.ShowWindow(false);
        }

        public override void UnloadTaskData()
        {
            scenarioController.UnloadTaskData();
            base.UnloadTaskData();
        }

        /// <summary>
        /// Shows the window and starts the scenario. It polls IsDone once per frame, then hides the
        /// window before calling onScenarioEnd.
        /// </summary>
        IEnumerator PlayScenario(ushort scenarioId, Action onScenarioEnd)
        {
            scenarioController.ShowWindow(true);

            scenarioController.Play(scenarioId);
            while (!scenarioController.IsDone)
            {
                yield return null;
            }
            scenarioController.ShowWindow(false);

            onScenarioEnd();
        }

        public override void OnAddTask()
		{
			AddStartupBundleTask();
		}

		private void AddStartupBundleTask()
		{
			var setting = new StartupBundleTask
				.Setting(OnStartupBundleInitialized, OnStartupBundleDownloadComplete);
			startupBundleTask = new StartupBundleTask(setting);
			G.taskScheduler.AddTask(startupBundleTask, 50);
		}

		/// <summary>
		/// Called by the startup bundle task once it has initialized. It asks the battle task to
		/// show its background and fades the screen in.
		/// </summary>
		void OnStartupBundleInitialized()
		{
			G.taskScheduler.PostMessage(TaskType.BATTLE, (ushort)10011, null);
			// バトルのバックグラウンド出す
			G.taskScheduler.PostMessage(TaskType.BATTLE, BattleTask.MessageID_LoadBackground, null);
			// フェードイン
			LoadTaskManager.FadeIn();
		}

		void OnStartupBundleDownloadComplete(){
			isDownloadComplete = true;
			OnCheckNextTask();
		}

		/// <summary>
		/// Moves on only when both flags are set. Both the download callback and the scenario end
		/// call this, so whichever finishes last triggers the move.
		/// </summary>
		private void OnCheckNextTask()
		{
			if(isNameInputComplete && isDownloadComplete)
			{
				// 問題なければHomeへ
				G.taskScheduler.GotoQuestTask(this, new QuestTask.EntryArgs());
			}
		}

        public override void OnInitialize()
		{
			m_UIManager = new UIManager();

            PlayNameInputBeforeScenario();

			AssetBundlePathManager.IsTutorial = false;
		}

        private void PlayNameInputBeforeScenario()
        {
            m_State = eSTATE.BEORE_SCENARIO_PLAY;

            // The battle view stays blinded while the scenario plays and is unblinded in the end
            // callback.
            G.taskScheduler.PostMessage(TaskType.BATTLE, BattleTask.MessageID_BlindBattle, true);

            G.dataloadManager.StartCoroutine(PlayScenario(BattleScenarioIds[0], () => {
                // ブラインドオフ
                G.taskScheduler.PostMessage(TaskType.BATTLE, BattleTask.MessageID_BlindBattle, false);
                m_State = eSTATE.INPUT_CREATE;
                MakeNameInputUI();
            }));
        }

		// 初回ユーザー名入力UI生成
		void MakeNameInputUI()
		{
			// パネル作成
			ushort panelId = m_UIManager.addPanel("UI/Chat/Component/pre_Pnl_nameInput");
			// On a missing panel or object list, this returns with m_State left at INPUT_CREATE,
			// so no input is accepted.
			if(panelId == 0)
			{
				TriLogger.Log("pre_Pnl_nameInput load error");
				return;
			}

			// GameObjectListを取得
			m_GameObjectList = m_UIManager.getTransform(panelId).GetComponent<Art_GameObjectList>();
			if(m_GameObjectList == null)
			{
				TriLogger.Log("pre_Pnl_nameInput GameObjectList none");
				return;
			}

			// テキスト変更
			m_GameObjectList.FindByName("text0").GetComponent<UILabel>().text = LANRIVEX.Tables.String.ConvertString(393367);	// 10011
			m_GameObjectList.FindByName("text2").GetComponent<UILabel>().text = LANRIVEX.Tables.String.ConvertString(393368);	// 10012
			// The field allows up to 8 characters on one line; OnPushOK also requires at least 2.
			m_GameObjectList.FindByName("button1").GetComponent<UIInput>().characterLimit = 8;	// 8文字まで
			m_GameObjectList.FindByName("button1").GetComponent<UIInput>().onReturnKey = UIInput.OnReturnKey.Default;
			m_GameObjectList.FindByName("button1").GetComponent<UIInput>().label.maxLineCount = 1;

			// OKボタン
			EventDelegate.Add(m_GameObjectList.FindByName("button0").GetComponent<UIButton>().onClick, OnPushOK);

			// ライン伸びて文字浮かび上がる演出
			m_GameObjectList.FindByName("tween0").GetComponent<Art_UIPlayTweens>().Play(OnFinishedPlayTween);
			// Input is accepted only after this opening tween ends and OnFinishedPlayTween moves
			// the state to INPUT_WAIT.
			m_State = eSTATE.INPUT_TW_WAIT;
		}



		// タスク終了
		public override void OnRelease()
		{
			G.taskScheduler.ReleaseTask(startupBundleTask);
			m_UIManager.cleanUp();
			base.OnRelease();
		}

		// タスクの処理
		public override void OnLateUpdate()
		{
		}

		// タスクのメッセージ処理
		public override object HandleMessage(Message message)
		{
			return null;
		}




		// Tweenアニメ終了時のコールバック関数
		private void OnFinishedPlayTween()
		{
			// Both tweens share this callback. m_State tells whether the opening or the closing
			// tween finished; other states are ignored.
			switch(m_State)
			{
				case eSTATE.INPUT_TW_WAIT:
					// 入力TweenAnimation
					m_State = eSTATE.INPUT_WAIT;
					break;
				case eSTATE.INPUT_CLOSE_TW_WAIT:
					// 入力Tweenの後処理
                    PlayNameInputAfterScenario();
					break;
			}
		}

        void OnApiUserNameComplete(LANRIVEX.Api.ApiBase data)
        {
            // 通信中でなければ終わる
            if(m_State != eSTATE.USERNAME_API_REQUEST)
                return;

            // 入力の操作終了Tweenアニメ
            m_GameObjectList.FindByName("tween1").GetComponent<Art_UIPlayTweens>().Play(OnFinishedPlayTween);

            m_State = eSTATE.INPUT_CLOSE_TW_WAIT;
        }

        /// <summary>
        /// Any API error returns to INPUT_WAIT so the player can submit a name again; reaction is
        /// not read.
        /// </summary>
        void OnApiErrorUserName(LANRIVEX.Api.ApiBase apibase, LANRIVEX.Tables.ApiErrorConfig.eACTION reaction)
        {
            m_State = eSTATE.INPUT_WAIT;
        }


		 // OKボタン押下
       private void OnPushOK()
       {
           // Presses outside INPUT_WAIT are ignored, which also blocks a second submission while a
           // request is pending.
           if(m_State != eSTATE.INPUT_WAIT){
               return;
           }

           // A name shorter than 2 characters, or one the naming filter matches, gets the same
           // message, and the state stays INPUT_WAIT.
           if(m_GameObjectList.FindByName("button1").GetComponent<UIInput>().value.Length < 2) {
               CommonUITask.ShowBackDialog(LANRIVEX.Tables.String.ConvertString(65546));
               return;
           }
           if(G.namingDirtyWordManager.Contains(m_GameObjectList.FindByName("button1").GetComponent<UIInput>().value))
           {
               // NGワードが入っていたらメッセージ出して入力状態に戻す
               CommonUITask.ShowBackDialog(LANRIVEX.Tables.String.ConvertString(65546));
               return;
           }

           // APIと通信開始
           var userNameRequest = new LANRIVEX.Api.UserNameRequest();
           userNameRequest.Name = m_GameObjectList.FindByName("button1").GetComponent<UIInput>().value;

           var req = new LANRIVEX.Api.ApiUserName( userNameRequest );
           // The name is set on the request object and also added as the post field "name".
           req.addPostData("name", userNameRequest.Name);
           TriLogger.Log("name:" + userNameRequest.Name);
           req.Initialize(LANRIVEX.Tables.ApiErrorConfig.eSCREENID.CHARACTER_CREATE, OnApiUserNameComplete, OnApiErrorUserName);
           WebRequestManager.WebRequest(req);

           // OnApiUserNameComplete acts only while the state is USERNAME_API_REQUEST.
           m_State = eSTATE.USERNAME_API_REQUEST;
       }

        /// <summary>
        /// 初回名前登録後のシナリオを再生
        /// </summary>
        private void PlayNameInputAfterScenario()
        {
            // The closing scenario runs in BEORE_SCENARIO_PLAY, so the input callbacks do nothing
            // while it plays.
            m_State = eSTATE.BEORE_SCENARIO_PLAY;

            G.taskScheduler.PostMessage(TaskType.BATTLE, BattleTask.MessageID_BlindBattle, true);

            // When the second scenario ends, the battle is unblinded and faded out, and only then
            // is the naming marked complete.
            G.dataloadManager.StartCoroutine(PlayScenario(BattleScenarioIds[1], () => {
                G.taskScheduler.PostMessage(TaskType.BATTLE, BattleTask.MessageID_BlindBattle, false);
                G.taskScheduler.PostMessage(TaskType.BATTLE, BattleTask.MessageID_FadeOut, null);
                // The naming counts as complete once its closing scenario has ended, so a download
                // that ends during the scenario waits for it.
                isNameInputComplete = true;
                OnCheckNextTask();
                m_State = eSTATE.END;
            }));
       }
	}
}
