/*
 * Runs the lobby screen as a task, from loading through post-battle follow-ups to menu navigation.
 * While loading, LoadData is called every frame and walks m_LoadState through the server requests,
 * scene building, map and NPC loading, and data refreshes, then builds the UI. After loading, the
 * InitializeProgress coroutine plays the steps that follow a return from battle: the scenario,
 * login bonuses, mission dialogs and the result panel. It then opens the lobby menu or jumps
 * straight to a linked screen. Each tween or close callback goes through OnFinishedPlayTween,
 * which moves m_State on. Other tasks reach this one through HandleMessage IDs, and it places
 * lobby members' models on stand positions ranked by relationship.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LANRIVEX.Api;
using LANRIVEX.Tables;
using LANRIVEX.Controller;
using LANRIVEX.Utils;


namespace LANRIVEX.Task
{
	/// <summary>
	/// Lobby task. It is built with optional EntryArgs that describe the stage the player is
	/// returning from or a content link to open on arrival.
	/// </summary>
	public class QuestTask : TaskBase
	{
		/// <summary>
		/// Load steps that LoadData runs one per loading frame. A WAITING_REQUEST_* state sends its
		/// request and moves to the matching WAITING_RESPONSE_* state, whose callback moves the
		/// machine on. LOAD_COMPLETE and LOAD_ERROR end the wait loop in LoadTaskData.
		/// </summary>
		public enum eLOADSTATE : byte
		{
			INITIALIZE,
			WAITING_REQUEST_AREAINFO,
			WAITING_RESPONSE_AREAINFO,
			WAITING_GOTOBATTLE_DIALOG,
			WAITING_GOTOARENA_DIALOG,
			WAITING_REQUEST_STAGELIST,
			WAITING_RESPONSE_STAGELIST,
			WAITING_REQUEST_MISSIONLIST,
			WAITING_RESPONSE_MISSIONLIST,
			WAITING_HIERARCHIE,
			WAITING_AREAMAP,
			WAITING_UPDATE_FRIEND,
			WAITING_REQUEST_UPDATE_GUILD,
			WAITING_RESPONSE_UPDATE_GUILD,
			WAITING_REQUEST_UPDATE_CAMPAIGN,
			WAITING_RESPONSE_UPDATE_CAMPAIGN,
			WAITING_UI,
			LOAD_COMPLETE,
			LOAD_ERROR
		}

		/// <summary>
		/// Screen transition states. A *_TW_WAIT state waits for a tween or close callback, and
		/// OnFinishedPlayTween turns it into the next state. IsUIOpenPlaying treats the open-tween
		/// states and START_TW_WAIT as busy, so button handlers return early while a menu is
		/// moving.
		/// </summary>
		enum eSTATE : byte
		{
			NONE,
			START,
			START_TW_WAIT,
			Q_CLOSE_TW_WAIT,
			MS_OPEN_TW_WAIT,
			MS_WAIT,
			MS_BACK_TW_WAIT,
			MT_OPEN_TW_WAIT,
			MT_WAIT,
			NS_OPEN_TW_WAIT,
			NS_WAIT,
			NS_BACK_TW_WAIT,
			AR_OPEN_TW_WAIT,
			AR_WAIT,
		}

		/// <summary>
		/// Cast to int and used as an index into Art_TownParams.townCameras. NpcCloseUp reads index
		/// 2 and ResetLongShot reads index 1 directly, so the order of these values must match
		/// CHARACTERTAP and DEFAULT.
		/// </summary>
		enum eTOWNCAMERA
		{
			OPEN,
			DEFAULT,
			CHARACTERTAP,
		}

		/// <summary>
		/// Arguments for entering the lobby. Every constructor funnels into Initialize. A
		/// FromStageId of 0 tells InitializeProgress that no stage was just played, so the scenario
		/// and result steps are skipped.
		/// </summary>
		public class EntryArgs 
		{
			public EntryArgs()
			{
				Initialize(0, eSTAGERESULT.NONE, false, false, eSTAGE_RESULT_TRANSITION.NONE, new List<string>(), Mission.eLINK.NONE, false, false);
			}
			
			/// <summary>
			/// Used when coming back from a stage. OpenContentType is fixed to NONE, so the link to
			/// open comes from mission dialogs or the result transition panel instead.
			/// </summary>
			public EntryArgs(ushort fromStageId, eSTAGERESULT result, bool isFirstPlay, bool isFirstWin, eSTAGE_RESULT_TRANSITION transitionType, List<string> fellowSoldierFriendCodes, bool isPortalMatching, bool isTransitionSkipBattle)
			{
				Initialize(fromStageId, result, isFirstPlay, isFirstWin, transitionType, fellowSoldierFriendCodes, Mission.eLINK.NONE, isPortalMatching, isTransitionSkipBattle);
			}

			/// <summary>
			/// Used to open a content link directly. InitializeProgress hands it to JumpContent
			/// when no mission dialog picked a link, and ARENA_TOP also keeps the player models
			/// hidden in CreateUI.
			/// </summary>
			public EntryArgs(Mission.eLINK openContentType)
			{
				Initialize(0, eSTAGERESULT.NONE, false, false, eSTAGE_RESULT_TRANSITION.NONE, new List<string>(), openContentType, false, false);
			}

			private void Initialize(ushort fromStageId, eSTAGERESULT result, bool isFirstPlay, bool isFirstWin, eSTAGE_RESULT_TRANSITION transitionType, List<string> fellowSoldierFriendCodes, Mission.eLINK openContentType, bool isPortalMatching, bool isTransitionSkipBattle)
			{
				FromStageId = fromStageId;
				StageResultType = result;
				IsFirstPlay = isFirstPlay;
				IsFirstWin = isFirstWin;
				TransitionType = transitionType;
				FellowSoldierFriendCodes = fellowSoldierFriendCodes;
				OpenContentType = openContentType;
				IsPortalMatching = isPortalMatching;
				IsTransitionSkipBattle = isTransitionSkipBattle;
			}

			public ushort FromStageId { get; private set; }
			public eSTAGERESULT StageResultType { get; private set; }
			public bool IsFirstPlay { get; private set; }
			/// <summary>
			/// Copied by the task constructor through OnReceiveArgsForTown. GetRelationship ranks
			/// these friend codes as FELLOWSOLDIER when placing lobby models.
			/// </summary>
			public List<string> FellowSoldierFriendCodes { get; private set; }
			public eSTAGE_RESULT_TRANSITION TransitionType { get; private set; }
			public Mission.eLINK OpenContentType { get; private set; }
			public bool IsPortalMatching { get; private set; }
			public bool IsFirstWin { get; private set; }
			public bool IsTransitionSkipBattle { get; private set; }
		}

		/*==========================================================================*/
		/* MESSAGE                                                                  */
		/*==========================================================================*/
		public const ushort MessageID_PushQuestSelectForTutorial = 10000;
		/// <summary>
		/// Like the other tutorial IDs except PushStageStartForTutorial, this one carries a
		/// System.Action in message.param. HandleMessage stores it in TutorialCallback before
		/// forwarding it to stage select.
		/// </summary>
		public const ushort MessageID_PushMatchingSelectForTutorial = 10001;
		public const ushort MessageID_PushAreaSelectForTutorial = 10002;
		public const ushort MessageID_PushStageSelectForTutorial = 10003;
		public const ushort MessageID_PushStageStartForTutorial = 10004;

		public const ushort MessageID_RefreshMissionList = 10100;
		/// <summary>
		/// The param is unboxed as a byte in HandleMessage and then cast to Mission.eLINK before
		/// the mission list is closed and the link followed.
		/// </summary>
		public const ushort MessageID_JumpContentFromMission = 10101;
		public const ushort MessageID_StartMissionClearDisplay = 10102;
		public const ushort MessageID_OpenMissionList = 10103;
		public const ushort MessageID_JoinInviteFeed = 10104;

		public const ushort MessageID_OpenServiceMessage = 10200;
		public const ushort MessageID_UpdateServiceMessage = 10201;

		public const ushort MessageID_OpenArenaMenu = 10300;
		public const ushort MessageID_ArenaStart = 10303;

		public const ushort MessageID_RefreshLimitedStoreButton = 10400;

		public const ushort MessageID_UpdateLobbyPlayerModels = 20000;
		public const ushort MessageID_UpdateMyPlayerModels = 20001;
		public const ushort MessageID_UpdateMyUserName = 20002;
		public const ushort MessageID_UpdateMyUserComment = 20003;
		public const ushort MessageID_ChannelConnected = 20004;
		public const ushort MessageID_ChannelChange = 20005;
		public const ushort MessageID_ChannelUnconnected = 20006;
		public const ushort MessageID_UpdateLobbyPlayerActiveTime = 20100;

		public const ushort MessageID_OpenCharacterDetailProfile = 30000;
		public const ushort MessageID_SetEnableCharacterClick = 30001;

		public const ushort MessageID_OpenTotalPowerRanking = 30010;
		public const ushort MessageID_CloseTotalPowerRanking = 30011;
		public const ushort MessageID_EnableOtherProfileScreenMode = 40000;
		public const ushort MessageID_ShowLobbyTop = 40101;
		public const ushort MessageID_SetLobbyItemLock = 40200;

		/// <summary>
		/// The param is a ushort master stage ID. HandleMessage ignores this message while
		/// LoadTaskManager reports a load in progress, so a second start cannot begin
		/// mid-transition.
		/// </summary>
		public const ushort MessageID_StageStartForFreeMatching = 50000;
		public const ushort MessageID_StageStartForScenarioToFreeMatching = 50001;
		public const ushort MessageID_StageStartForPortalMatchingFromOwner = 50010;
		public const ushort MessageID_StageStartForPortalMatchingFromMember = 50011;

		/// <summary>
		/// Roulette matching start and end; this task has no handler for them.
		/// </summary>
		public static class MessageId
		{
			public const ushort ROULETTE_MATCH_START = 60000;
			public const ushort ROULETTE_MATCH_END = 60001;
		}

		// messages for the lobby chat task
		const ushort ChatMessageID_LobbyUIReady = 10004;
		const ushort ChatMessageID_SetMessageType = 10006;
		const ushort ChatMessageID_PrepareLobby = 10010;
		const ushort ChatMessageID_PrepareBattleStart = 10020;
		const ushort ChatMessageID_SetExterior = 10101;
		const ushort ChatMessageID_RequestLobbyExteriors = 10103;
		const ushort ChatMessageID_SetLobbyItemLock = 10201;
		/// <summary>
		/// These two chat messages take a bool. They are turned off while full-screen menus such as
		/// the mission list or arena cover the lobby, and turned back on when OnFinishedPlayTween
		/// settles START_TW_WAIT.
		/// </summary>
		const ushort ChatMessageID_SetLobbyPlayerModelsActive = 20000;
		const ushort ChatMessageID_SetMyPlayerModelActive = 20001;
		const ushort ChatMessageID_SetPresetType = 20100;

		// messages for the header and footer task
		const ushort FooterMessageID_WipeToCharacterTop = 10001;
		const ushort FooterMessageID_OpenGacha = 10003;
		const ushort FooterMessageID_WipeToEquipment = 10100;
		const ushort FooterMessageID_WipeToCharacterEnhance = 10101;
		const ushort FooterMessageID_WipeToCharacterEvolution = 10102;
		const ushort FooterMessageID_WipeToCharacterInventory = 10103;
		const ushort FooterMessageID_WipeToCharacterJewel = 10104;
		const ushort FooterMessageID_UpdateHeader = 20001;
		const ushort FooterMessageID_SelectFooterButton = 20010;
		const ushort FooterMessageID_SetBackButtonActive = 20014;

		// messages for the mission clear task
		const ushort MissionClearMessageID_ClearedMissionsShown = 10003;
		const ushort MissionClearMessageID_GetClearedMissionIds = 10010;

		// messages for the store control task
		const ushort StoreMessageID_CloseNormal = 10001;
		const ushort StoreMessageID_CloseLimited = 10003;
		const ushort StoreMessageID_Release = 10008;

		/// <summary>
		/// Fixed area and stage looked up by the tutorial messages in HandleMessage through
		/// AreaData.Get and StageData.Get.
		/// </summary>
		const byte TutorialAreaId = 255;
		const ushort TutorialStageId = 65284;

		MissionClearController missionClearController;
		MissionTopController missionTopController;
		/// <summary>
		/// Open or close coroutine of the mission list, stepped by hand in
		/// OnLateUpdateForMissionList. While it is non-null, OpenMissionList, CloseMissionList and
		/// JumpContentFromMission return without starting another transition.
		/// </summary>
		IEnumerator uiProgress;
		/// <summary>
		/// Refresh coroutine for the mission list, also stepped in OnLateUpdateForMissionList and
		/// set to null once it ends.
		/// </summary>
		IEnumerator listRefreshProgress;
		/// <summary>
		/// True while a mission list request is in flight. RequestUpdateActiveMasterMission refuses
		/// to send a second request, and the coroutines spin on this flag until a callback clears
		/// it.
		/// </summary>
		bool isSendActiveMasterMissionApi;
		/// <summary>
		/// Reset when a mission list request starts and set by its error callback. The wait loops
		/// check it after the busy flag clears.
		/// </summary>
		bool isApiErrorOccurred;

		/// <summary>
		/// Current load step. It is read by LoadData each loading frame and also by the late-update
		/// handlers, which do nothing until it reaches LOAD_COMPLETE.
		/// </summary>
		eLOADSTATE m_LoadState;
		GameObject m_WorldRoot;
		GameObject m_LobbyMapRoot;
		GameObject m_CameraGroupRoot;
		GameObject m_CharacterFactoryRoot;
		GameObject m_PlayersRoot;
		GameObject m_LobbyMap;
		GameObject m_TownParams;
		Art_TownParams m_ArtTownParamsComponent;
		BattleStartBoss m_BattleStartBoss;
		/// <summary>
		/// Area info request kept after loading. InitializeProgress reads its LoginBonusReceipts,
		/// BattleInProgress and ArenaBattleInProgress fields once the lobby is up.
		/// </summary>
		RequestAreaInfo request;
		EventBanner activeEventBanner;
		/// <summary>
		/// Handle returned by LoadingUITask.Show. A value of 0 means this task holds no loading UI,
		/// so ShowLoading does not stack a second one and HideLoading is a no-op.
		/// </summary>
		byte loadingFlag;
		/// <summary>
		/// Current screen transition state. It is advanced by OnFinishedPlayTween, checked by
		/// IsUIOpenPlaying, and drives the header back button in HeaderBackDelegate.
		/// </summary>
		eSTATE m_State;

		UIManager m_UIManager;
		ushort m_PnlLobbyScreen;
		LobbyScreenComponent m_LobbyScreenComponent;
		ServiceMessageController m_ServiceMessageControl;
		ArenaSelectController m_ArenaSelectController;
		EventBannerController m_EventBannerController;
		TotalPowerRankingController totalPowerRankingController;
		BackKeyEventCallback BackEvent;
		RequestProfile requestProfile;
		/// <summary>
		/// Kept so OnRelease can stop the startup coroutine if the task is released part-way
		/// through. It is set to null as the coroutine's last step.
		/// </summary>
		IEnumerator initializeProgressRoutine;
		EntryArgs m_args;
		/// <summary>
		/// Non-null while CheckMissionAlert is running. UIOpenProgress waits on it through
		/// IsQuestInitCheckMissionAlert instead of starting a parallel account linkage check.
		/// </summary>
		IEnumerator checkMissionAlert;
		BattleResultTransitionComponent transitionComponent;
		ushort m_PnlLobbyPlayerProfile;
		LobbyPlayerProfileComponent profileUI;
		LobbyNavigatorNpcComponent navigatorNpc;

		
		/*==========================================================================*/
		/* CONSTRUCT                                                                */
		/*==========================================================================*/
		public QuestTask(EntryArgs args = null) : base(TaskType.QuestTask) 
		{
			// OnReceiveArgsForTown runs here, before loading starts, so fellow soldier codes are
			// already in place when lobby members' models are placed.
			m_UIManager = new UIManager();
			m_PnlLobbyScreen = 0;
			m_LobbyScreenComponent = null;

			m_args = args;

			OnReceiveArgsForTown(m_args);
		}

		/*==========================================================================*/
		/* PUBLIC                                                                   */
		/*==========================================================================*/
		
		
		public static string EventBannerCode = string.Empty;


		/// <summary>
		/// nowAppearNpcs is created in SetupTownWalkNpc and set to null in OnReleaseForTownWalkNpc.
		/// Asynchronous NPC loads check this after each wait to detect that the task was released
		/// meanwhile.
		/// </summary>
		bool IsTaskReleased_ForTownWalkNpc { get { return nowAppearNpcs == null; } }


		#region MissionClear

		/// <summary>
		/// Called at the end of CreateUI, so the mission clear controller exists only once loading
		/// has completed.
		/// </summary>
		void OnCreateUIForMissionClear()
		{
			missionClearController = new MissionClearController();
			missionClearController.OnInitialize();
		}

		void OnReleaseForMissionClear()
		{
			missionClearController.OnRelease();
		}

		/// <summary>
		/// Fetches the cleared mission IDs from the mission clear task, starts showing them, then
		/// tells that task they were shown. Both calls are SendMessage, so the list is read before
		/// it is acknowledged.
		/// </summary>
		void StartMissionClearDisplay()
		{
			var clearedMissionIds = (List<ushort>)G.taskScheduler.SendMessage(TaskType.MissionClearTask, MissionClearMessageID_GetClearedMissionIds, null);
			missionClearController.StartMissionDisplays(clearedMissionIds);
			G.taskScheduler.SendMessage(TaskType.MissionClearTask, MissionClearMessageID_ClearedMissionsShown, null);
		}

		bool IsMissionClearShowing()
		{
			return missionClearController.IsOpen;
		}

		bool IsJumpMissionList()
		{
			return missionClearController.IsJumpMissionList;
		}

		#endregion

		#region MissionList

		void OnCreateUIForMissionList()
		{
			missionTopController = new MissionTopController();
			missionTopController.OnInitialize();
		}

		/// <summary>
		/// Steps uiProgress once per late update. When it ends, the tween state is finished. Trace
		/// of a failed request: UIOpenProgress exits early in MT_OPEN_TW_WAIT, this call moves the
		/// state to MT_WAIT, and HeaderBackDelegate then posts ShowLobbyTop. On success
		/// UIOpenProgress has already reached MT_WAIT, and the extra OnFinishedPlayTween has no
		/// effect.
		/// </summary>
		void OnLateUpdateForMissionList()
		{
			if (uiProgress != null && !uiProgress.MoveNext())
			{
				uiProgress = null;
				OnFinishedPlayTween();
				if (isApiErrorOccurred)
				{
					HeaderBackDelegate();
				}
			}

			if (listRefreshProgress != null && !listRefreshProgress.MoveNext())
			{
				listRefreshProgress = null;
			}
		}

		void OnReleaseForMissionList()
		{
			missionTopController.OnRelease();
		}

		/// <summary>
		/// Returns early in three cases: a transition is running, the list UI is not built yet, or
		/// the list is already open. MT_OPEN_TW_WAIT makes IsUIOpenPlaying block other menus until
		/// the coroutine finishes.
		/// </summary>
		void OpenMissionList()
		{
			if (uiProgress != null)
			{
				return;
			}

			if (!missionTopController.IsUIMaked)
			{
				return;
			}

			if (missionTopController.IsOpend)
			{
				return;
			}

			uiProgress = UIOpenProgress();
			m_State = eSTATE.MT_OPEN_TW_WAIT;
		}

		/// <summary>
		/// Hides the lobby menu and player models and enables the back button. It then refreshes
		/// missions from the server, waits for the alert check, and opens the list. It runs only
		/// through OnLateUpdateForMissionList, one MoveNext per frame.
		/// </summary>
		IEnumerator UIOpenProgress()
		{
			missionTopController.SetLoadingActive(true);
			G.taskScheduler.SendMessage(TaskType.HeaderFooterTask, FooterMessageID_SetBackButtonActive, true);
			G.taskScheduler.SendMessage(TaskType.ChatTask, ChatMessageID_SetMyPlayerModelActive, false);
			G.taskScheduler.SendMessage(TaskType.ChatTask, ChatMessageID_SetLobbyPlayerModelsActive, false);
			m_LobbyScreenComponent.Close(null);

			// If a request is already in flight this call does nothing, and the loop below waits
			// for that request instead.
			RequestUpdateActiveMasterMission();
			while (isSendActiveMasterMissionApi)
			{
				yield return null;
			}

			if (isApiErrorOccurred)
			{
				missionTopController.SetLoadingActive(false);
				yield break;
			}

			// If the startup check is not running, the account linkage check is run inline by
			// stepping its enumerator here. Otherwise the code waits for that check to end and
			// then only refreshes the badge.
			if (!IsQuestInitCheckMissionAlert)
			{
				var waitAlertCheckEnd = CheckAndUpdateAccountLinkage(UpdateMissionAlert);
				while (waitAlertCheckEnd.MoveNext())
				{
					yield return waitAlertCheckEnd.Current;
				}
			}
			else
			{
				while (IsQuestInitCheckMissionAlert)
				{
					yield return null;
				}
				UpdateMissionAlert();
			}

			missionTopController.SetLoadingActive(false);
			missionTopController.Open();
			while (!missionTopController.IsOpend)
			{
				yield return null;
			}

			OnFinishedPlayTween();
		}

		/// <summary>
		/// The mission badge is lit when any active mission has CLEARED status. A null mission list
		/// leaves it off.
		/// </summary>
		void UpdateMissionAlert()
		{
			bool isAlert = false;
			if (G.UserInfo.ActiveMissions != null)
			{
				isAlert = G.UserInfo.ActiveMissions.Exists(item => item.Status == ActiveMasterMission.eSTATUS.CLEARED);
			}
			m_LobbyScreenComponent.MissionButton.SetAlertActive(isAlert);
		}

		/// <summary>
		/// If the list is not open, the callback runs at once. Otherwise the badge is refreshed,
		/// the list is closed, and the callback waits until IsClosed reports true.
		/// </summary>
		IEnumerator UICloseProgress(Action onFinished)
		{
			if (!missionTopController.IsOpend)
			{
				if (onFinished != null)
				{
					onFinished();
				}
				yield break;
			}

			UpdateMissionAlert();
			missionTopController.Close();
			while (!missionTopController.IsClosed)
			{
				yield return null;
			}

			if (onFinished != null)
			{
				onFinished();
			}
		}

		/// <summary>
		/// Replaces any running refresh. The new enumerator exits on its first step if a request is
		/// already in flight.
		/// </summary>
		void RefreshMissionList()
		{
			listRefreshProgress = RefreshMissionListProgress();
		}

		IEnumerator RefreshMissionListProgress()
		{
			if (isSendActiveMasterMissionApi)
			{
				yield break;
			}

			RequestUpdateActiveMasterMission();
			while (isSendActiveMasterMissionApi)
			{
				yield return null;
			}
		}

		/// <summary>
		/// Closes the mission list first and follows the link in the close callback. It is ignored
		/// while another open or close is running.
		/// </summary>
		void JumpContentFromMission(Mission.eLINK link)
		{
			if (uiProgress != null)
			{
				return;
			}

			uiProgress = UICloseProgress(() =>
				{
					JumpContent(link);
				});
		}

		/// <summary>
		/// Routes a mission link to its screen. Quest links pass through the stage menu checks, and
		/// training links open a fixed stage detail. Equipment and character links ask the header
		/// and footer task to wipe to that screen. Links that stay in the lobby post ShowLobbyTop
		/// so the menu reopens. Unknown links are logged and also show the lobby top.
		/// </summary>
		void JumpContent(Mission.eLINK link)
		{
			switch (link)
			{
			case Mission.eLINK.QUEST_TOP:
				OnPushMatchingSelect();
				break;
			case Mission.eLINK.QUEST_KNIGHT_FIRST_TRAINING:
				// The ID string is converted by NyIDParser.StageIDFromMultiID, and that stage's
				// detail is opened directly, skipping area selection.
				OnPushMatchingSelect(NyIDParser.StageIDFromMultiID("254_0_01"));
				break;
			case Mission.eLINK.QUEST_HEALER_FIRST_TRAINING:
				OnPushMatchingSelect(NyIDParser.StageIDFromMultiID("254_0_02"));
				break;
			case Mission.eLINK.QUEST_HUNTER_FIRST_TRAINING:
				OnPushMatchingSelect(NyIDParser.StageIDFromMultiID("254_0_03"));
				break;
			case Mission.eLINK.QUEST_KNIGHT_SECOND_TRAINING:
				OnPushMatchingSelect(NyIDParser.StageIDFromMultiID("254_0_05"));
				break;
			case Mission.eLINK.QUEST_HEALER_SECOND_TRAINING:
				OnPushMatchingSelect(NyIDParser.StageIDFromMultiID("254_0_06"));
				break;
			case Mission.eLINK.QUEST_HUNTER_SECOND_TRAINING:
				OnPushMatchingSelect(NyIDParser.StageIDFromMultiID("254_0_07"));
				break;
			case Mission.eLINK.QUEST_ROOM_SEARCH:
				OpenPortalMatchingRoomFind();
				break;
			case Mission.eLINK.EQUIPMENT_TOP_AND_MAIN_TAB:
				// The equipment tab and the leader's job code are packed into
				// CharacterEquipTask.EntryArgs for the header and footer task.
				Wipe(FooterMessageID_WipeToEquipment, new CharacterEquipTask.EntryArgs(CharacterEquipTopComponent.eTAB.MAIN, G.UserInfo.leaderJobCode));
				break;
			case Mission.eLINK.EQUIPMENT_TOP_AND_SUB_TAB:
				Wipe(FooterMessageID_WipeToEquipment, new CharacterEquipTask.EntryArgs(CharacterEquipTopComponent.eTAB.SUB, G.UserInfo.leaderJobCode));
				break;
			case Mission.eLINK.EQUIPMENT_TOP_AND_EQUIPMENT_SET:
				Wipe(FooterMessageID_WipeToEquipment, new CharacterEquipTask.EntryArgs(CharacterEquipTopComponent.eTAB.SET, G.UserInfo.leaderJobCode));
				break;
			case Mission.eLINK.CHARACTER_TOP:
				Wipe(FooterMessageID_WipeToCharacterTop, null);
				break;
			case Mission.eLINK.CHARACTER_ENHANCE:
				Wipe(FooterMessageID_WipeToCharacterEnhance, null);
				break;
			case Mission.eLINK.CHARACTER_EVOLUTION:
				Wipe(FooterMessageID_WipeToCharacterEvolution, null);
				break;
			case Mission.eLINK.CHARACTER_INVENTRY:
				Wipe(FooterMessageID_WipeToCharacterInventory, null);
				break;
			case Mission.eLINK.CHARACTER_JEWEL:
				Wipe(FooterMessageID_WipeToCharacterJewel, G.UserInfo.leaderJobCode);
				break;
			case Mission.eLINK.GACHA_TOP:
				G.taskScheduler.SendMessage(TaskType.HeaderFooterTask, FooterMessageID_OpenGacha, null);
				break;
			// ShowLobbyTop is sent to this same task through the scheduler, so it takes the
			// HandleMessage path, including its IsUIOpenPlaying check.
			case Mission.eLINK.ACCOUNT_LINKAGE:
				AccountLinkage();
				G.taskScheduler.SendMessage(TaskType.QuestTask, MessageID_ShowLobbyTop, null);
				break;
			case Mission.eLINK.STORE:
				// Reports the store review instant mission before opening the store URL. No
				// callbacks are passed, so the result is not awaited.
				SendMissionComplete((int)Constants.MASTER_MISSION_CONDITION_TYPE_INSTANT_MISSIONS_STORE_REVIEW);
				Application.OpenURL(G.storeURL);
				G.taskScheduler.SendMessage(TaskType.QuestTask, MessageID_ShowLobbyTop, null);
				break;
			case Mission.eLINK.ARENA_TOP:
				G.taskScheduler.SendMessage(TaskType.QuestTask, MessageID_OpenArenaMenu, null);
				break;
			case Mission.eLINK.LOBI:
				OnPushOpenBoard();
				G.taskScheduler.SendMessage(TaskType.QuestTask, MessageID_ShowLobbyTop, null);
				break;
			default:
				TriLogger.LogError("Mission JumpContent non support JumpType : " + link.ToString());
				G.taskScheduler.SendMessage(TaskType.QuestTask, MessageID_ShowLobbyTop, null);
				break;
			}
		}

		void Wipe(ushort messageId, object param)
		{
			G.taskScheduler.SendMessage(TaskType.HeaderFooterTask, messageId, param);
		}

		/// <summary>
		/// Allows one request at a time and returns if one is in flight. It clears the error flag
		/// and sets the busy flag before creating the request, whose callbacks clear the busy flag
		/// again.
		/// </summary>
		void RequestUpdateActiveMasterMission()
		{
			if (isSendActiveMasterMissionApi)
			{
				return;
			}

			isApiErrorOccurred = false;
			isSendActiveMasterMissionApi = true;
			new RequestListupMissionList(ApiErrorConfig.eSCREENID.MISSION_TOP, UpdateApiMissionListComplete, UpdateApiMissionListError);
		}

		/// <summary>
		/// The refreshed G.UserInfo.ActiveMissions is pushed into the list only when the controller
		/// reports its UI as built.
		/// </summary>
		void UpdateApiMissionListComplete()
		{
			isSendActiveMasterMissionApi = false;
			if (missionTopController.IsUIMaked)
			{
				missionTopController.UpdateMissionList(G.UserInfo.ActiveMissions);
			}
		}

		/// <summary>
		/// Changes no UI. The waiting coroutines read isApiErrorOccurred once the busy flag drops
		/// and stop early.
		/// </summary>
		void UpdateApiMissionListError(ApiBase data, ApiErrorConfig.eACTION selecedAction)
		{
			isSendActiveMasterMissionApi = false;
			isApiErrorOccurred = true;
		}

		void AccountLinkage()
		{
			TriLogger.Log("call LinkAuth.ConnectLinkAuthTokenWithProvider() ");
			LinkAuth.ConnectLinkAuthTokenWithProvider();
		}

		#endregion

		#region Load

		/// <summary>
		/// Starts the load machine at WAITING_REQUEST_AREAINFO and posts the lobby setup messages
		/// to chat and the header and footer. The item lock turned on here is released when the
		/// lobby menu first opens in InitializeProgress.
		/// </summary>
		void Initialize()
		{
			m_LoadState = eLOADSTATE.WAITING_REQUEST_AREAINFO;
			G.taskScheduler.PostMessage(TaskType.ChatTask, ChatMessageID_SetMessageType, eCHAT_MESSAGE_TYPE.CHANNEL);
			G.taskScheduler.PostMessage(TaskType.ChatTask, ChatMessageID_PrepareLobby, null);
			G.taskScheduler.PostMessage(TaskType.HeaderFooterTask, FooterMessageID_SelectFooterButton, HeaderFooterTask.FooterButtonType.LobbyTop);
			G.taskScheduler.PostMessage(TaskType.HeaderFooterTask, FooterMessageID_SetBackButtonActive, false);
			G.taskScheduler.PostMessage(TaskType.ChatTask, ChatMessageID_SetLobbyItemLock, true);
		}

		/// <summary>
		/// Chains three asynchronous loads, each inside the previous callback: jewel inventory,
		/// item inventory, then character equipment info. SendSetExterior therefore runs after all
		/// three have returned.
		/// </summary>
		void SetExterior()
		{
			var apiGetCharacterInfo = new ApiGetCharacterInfoForEquipmentList();
			G.JewelInventory.UpdateInventory((jewels, jewelUpdateMessage) =>
				{
					G.ItemInventory.UpdateInventory((items, res) =>
						{
							apiGetCharacterInfo.Request((infos) =>
								{
									SendSetExterior(items, infos);
								});
						});
				});
		}

		/// <summary>
		/// Finds the character of the leader's job and maps its equipped weapon item ID to a master
		/// item ID. It takes the visible body and head items, then posts that look with the user
		/// name to chat.
		/// </summary>
		void SendSetExterior(List<ItemInfo> items, List<CharacterInfoForEquipment> characterInfos)
		{
			var character = characterInfos.FirstOrDefault(item => item.ClassCode == (byte)G.UserInfo.leaderJobCode);
			var weaponMasterId = items.FirstOrDefault(item => item.Id == character.Equipment.Get(CharacterInfoForEquipment.eEQUIPMENT.WEAPON)).MasterItemId;
			var bodyMasterId = character.GetVisibleBodyItemMasterId(items);
			var headMasterId = character.GetVisibleHeadItemMasterId(items);
			var param = new SetExteriorRequestParam(character.HairCode, character.FaceCode, weaponMasterId, bodyMasterId, headMasterId, G.UserInfo.username);
			G.taskScheduler.PostMessage(TaskType.ChatTask, ChatMessageID_SetExterior, param);
		}

		void UpdateLobbyExteriors()
		{
			G.taskScheduler.PostMessage(TaskType.ChatTask, ChatMessageID_RequestLobbyExteriors, null);
		}

		/// <summary>
		/// Called every loading frame by OnLoadingLateUpdate. Each case either starts work and
		/// moves to a waiting state, or does nothing while a callback is pending. Trace: area info,
		/// stage list, mission list, WAITING_HIERARCHIE, WAITING_AREAMAP (coroutine), friends,
		/// guild, campaign, WAITING_UI, then CreateUI sets LOAD_COMPLETE. It returns true only at
		/// LOAD_COMPLETE.
		/// </summary>
		bool LoadData()
		{
			switch (m_LoadState)
			{
			case eLOADSTATE.WAITING_REQUEST_AREAINFO:
				RequestAreaInfo();
				break;
			case eLOADSTATE.WAITING_GOTOBATTLE_DIALOG:
				break;
			case eLOADSTATE.WAITING_GOTOARENA_DIALOG:
				break;
			case eLOADSTATE.WAITING_REQUEST_STAGELIST:
				RequestStageList();
				break;
			case eLOADSTATE.WAITING_REQUEST_MISSIONLIST:
				RequestQuestInitMissionList();
				break;
			case eLOADSTATE.WAITING_HIERARCHIE:
				CreateHierarchie();
				break;
			case eLOADSTATE.WAITING_AREAMAP:
				break;
			case eLOADSTATE.WAITING_UPDATE_FRIEND:
				// The friend and block list updates start without a callback, so the machine moves
				// on in the same frame without waiting for them.
				G.FriendModel.UpdateApprovalFriends(null);
				G.FriendModel.UpdateCurrentFriends(null);
				G.BlockListModel.UpdateBlockingUsers(null);
				m_LoadState = eLOADSTATE.WAITING_REQUEST_UPDATE_GUILD;
				break;
			case eLOADSTATE.WAITING_REQUEST_UPDATE_GUILD:
				// Guild data is loaded only for guild members. Everyone else goes straight to the
				// campaign step.
				if (G.UserInfo.IsGuild)
				{
					m_LoadState = eLOADSTATE.WAITING_RESPONSE_UPDATE_GUILD;
					G.GuildModel.UpdateCurrentAllForQuest(() =>
						{
							m_LoadState = eLOADSTATE.WAITING_REQUEST_UPDATE_CAMPAIGN;
						}, ApiErrorConfig.eSCREENID.LOBBY);
				}
				else
				{
					m_LoadState = eLOADSTATE.WAITING_REQUEST_UPDATE_CAMPAIGN;
				}
				break;
			case eLOADSTATE.WAITING_RESPONSE_UPDATE_GUILD:
				break;
			// The campaign callback logs every entry and moves to WAITING_UI. The line after the
			// call sets the waiting state for the frames in between.
			case eLOADSTATE.WAITING_REQUEST_UPDATE_CAMPAIGN:
				G.CampaignModel.UpdateCampaignList((list) =>
					{
						list.ForEach(item => TriLogger.LogDebug(item.ToString()));
						m_LoadState = eLOADSTATE.WAITING_UI;
					});
				m_LoadState = eLOADSTATE.WAITING_RESPONSE_UPDATE_CAMPAIGN;
				break;
			case eLOADSTATE.WAITING_RESPONSE_UPDATE_CAMPAIGN:
				break;
			case eLOADSTATE.WAITING_UI:
				CreateUI();
				break;
			case eLOADSTATE.LOAD_ERROR:
				TriLogger.Log("load error!!!!!!!!!!!!");
				return false;
			case eLOADSTATE.LOAD_COMPLETE:
				return true;
			// Response states without their own case land here: area info, stage list and mission
			// list responses, plus the states that do nothing. A fatal API error switches them to
			// LOAD_ERROR, which ends LoadTaskData's wait. Area info and stage list pass no error
			// callback, so this is their exit.
			default:
				if (WebRequestManager.IsEmergenceFatalApiError)
				{
					m_LoadState = eLOADSTATE.LOAD_ERROR;
				}
				break;
			}
			return false;
		}

		/// <summary>
		/// Resumes the boss battle reported by the area info response. It looks up the stage,
		/// builds a BossTask for its boss stage, and hands it to the loader with this task as the
		/// one being left.
		/// </summary>
		void GotoBattle()
		{
			var stage = StageData.Get((ushort)m_BattleStartBoss.MasterStageId);
			G.g_stageTask = new BossTask(stage.boss_stage_id, false, new StageChangeArgs(m_BattleStartBoss, false));
			LoadTaskManager.Load(new LoadTask.LoadSetting(this, G.g_stageTask, stage.boss_stage_id, Tips.eSTAGESTATE.PUSH_START));
		}

		/// <summary>
		/// Resumes the arena battle reported by the area info response. The arena's master ID
		/// serves as both the task ID and the next scene ID.
		/// </summary>
		void GotoArena(QueueInfo arena)
		{
			G.g_stageTask = new ArenaTask((ushort)arena.MasterArenaId, false, new StageChangeArgs(arena, true));
			var nextSceneId = (ushort)arena.MasterArenaId;
			LoadTaskManager.Load(new LoadTask.LoadSetting(this, G.g_stageTask, nextSceneId, Tips.eSTAGESTATE.PUSH_START));
		}

		/// <summary>
		/// Area info received: the header is refreshed with the new data and the stage list step is
		/// queued for the next frame.
		/// </summary>
		void ApiAreaInfoComplete()
		{
			G.taskScheduler.PostMessage(TaskType.HeaderFooterTask, FooterMessageID_UpdateHeader, null);
			m_LoadState = eLOADSTATE.WAITING_REQUEST_STAGELIST;
		}

		/// <summary>
		/// The state guard turns repeat calls into no-ops, since LoadData may reach here on later
		/// frames.
		/// </summary>
		void RequestAreaInfo()
		{
			if (m_LoadState != eLOADSTATE.WAITING_REQUEST_AREAINFO)
			{
				return;
			}

			request = new RequestAreaInfo(ApiErrorConfig.eSCREENID.UNSUPPORTED, ApiAreaInfoComplete, null);
			m_LoadState = eLOADSTATE.WAITING_RESPONSE_AREAINFO;
		}

		void ApiStageListComplete()
		{
			m_LoadState = eLOADSTATE.WAITING_REQUEST_MISSIONLIST;
		}

		void RequestStageList()
		{
			if (m_LoadState != eLOADSTATE.WAITING_REQUEST_STAGELIST)
			{
				return;
			}

			new RequestStageList(ApiErrorConfig.eSCREENID.UNSUPPORTED, ApiStageListComplete, null);
			m_LoadState = eLOADSTATE.WAITING_RESPONSE_STAGELIST;
		}

		void ApiMissionListComplete()
		{
			m_LoadState = eLOADSTATE.WAITING_HIERARCHIE;
		}

		/// <summary>
		/// A non-fatal mission list error does not stop loading; the machine goes on to build the
		/// scene. Only a fatal API error ends the load.
		/// </summary>
		void ApiMissionListError(ApiBase data, ApiErrorConfig.eACTION reaction)
		{
			if (WebRequestManager.IsEmergenceFatalApiError)
			{
				m_LoadState = eLOADSTATE.LOAD_ERROR;
			}
			else
			{
				m_LoadState = eLOADSTATE.WAITING_HIERARCHIE;
			}
		}

		void RequestQuestInitMissionList()
		{
			if (m_LoadState != eLOADSTATE.WAITING_REQUEST_MISSIONLIST)
			{
				return;
			}

			new RequestNormMissionList(ApiErrorConfig.eSCREENID.LOBBY, ApiMissionListComplete, ApiMissionListError);
			m_LoadState = eLOADSTATE.WAITING_RESPONSE_MISSIONLIST;
		}

		/// <summary>
		/// Builds or reuses the scene roots: WorldRoot, with Areamap, Characters and
		/// CharacterFactory under it. It also takes the main camera group and places its position
		/// and target. Each root is created only while null. It then hands off to LoadAreaMap as a
		/// coroutine.
		/// </summary>
		void CreateHierarchie()
		{
			if (m_LoadState != eLOADSTATE.WAITING_HIERARCHIE)
			{
				return;
			}

			if (m_WorldRoot == null)
			{
				m_WorldRoot = new GameObject("WorldRoot");
			}

			if (m_LobbyMapRoot == null)
			{
				m_LobbyMapRoot = new GameObject("Areamap");
				m_LobbyMapRoot.transform.localPosition = new Vector3(0, 0, 0);
				m_LobbyMapRoot.transform.localRotation = Quaternion.Euler(0, 0, 0);
				m_LobbyMapRoot.transform.localScale = new Vector3(1, 1, 1);
				m_LobbyMapRoot.transform.parent = m_WorldRoot.transform;
			}

			if (m_CameraGroupRoot == null)
			{
				m_CameraGroupRoot = GameMainObject.GetInstance().MainCameraGroup;
				var cameraPosition = m_CameraGroupRoot.transform.Find("MainCameraPosition");
				cameraPosition.transform.position = new Vector3(0, 2.5f, 8);
				var cameraTarget = m_CameraGroupRoot.transform.Find("MainCameraTarget");
				cameraTarget.transform.position = new Vector3(0, 0.5f, 0);
			}

			if (m_PlayersRoot == null)
			{
				m_PlayersRoot = new GameObject("Characters");
				m_PlayersRoot.transform.localPosition = new Vector3(0, 0, 0);
				m_PlayersRoot.transform.localRotation = Quaternion.Euler(0, 0, 0);
				m_PlayersRoot.transform.localScale = new Vector3(1, 1, 1);
				m_PlayersRoot.transform.parent = m_WorldRoot.transform;
				// Stored statically so lobby NPC components can reach the characters root without
				// a reference to this task.
				LobbyNpcComponent.LobbyPlayersRoot = m_PlayersRoot.transform;
			}

			if (m_CharacterFactoryRoot == null)
			{
				m_CharacterFactoryRoot = new GameObject("CharacterFactory");
				m_CharacterFactoryRoot.transform.SetParentAndReset(m_WorldRoot.transform);
				// The factory root sits 1000 units below the map, so models created under it start
				// far below the playable area until they are positioned.
				m_CharacterFactoryRoot.transform.localPosition = new Vector3(0, -1000f, 0);
			}

			m_LoadState = eLOADSTATE.WAITING_AREAMAP;
			G.dataloadManager.StartCoroutine(LoadAreaMap());
		}

		/// <summary>
		/// Loads the town map prefab, then TownParams from Resources, then the walking NPCs. A
		/// missing asset, instance or component sets LOAD_ERROR and stops. On success it sets the
		/// stand position cap, starts the OPEN camera, and moves to the friend step.
		/// </summary>
		IEnumerator LoadAreaMap()
		{
			if (m_LoadState != eLOADSTATE.WAITING_AREAMAP)
			{
				yield break;
			}

			GameObject prefab = null;
			yield return G.dataloadManager.StartCoroutine(G.dataloadManager.LoadAsGameObjectAsync("Towns/001/to_001", (loadedAsset) =>
				{
					prefab = loadedAsset;
				}));

			if (prefab == null)
			{
				m_LoadState = eLOADSTATE.LOAD_ERROR;
				yield break;
			}

			m_LobbyMap = UnityEngine.Object.Instantiate(prefab) as GameObject;
			if (m_LobbyMap == null)
			{
				m_LoadState = eLOADSTATE.LOAD_ERROR;
				yield break;
			}
			G.dataloadManager.RepairMaterialOfInstantiatedObject(m_LobbyMap);
			m_LobbyMap.transform.parent = m_LobbyMapRoot.transform;
			m_LobbyMap.transform.localPosition = new Vector3(0, 0, 0);
			m_LobbyMap.transform.localRotation = Quaternion.Euler(0, 0, 0);
			m_LobbyMap.transform.localScale = new Vector3(1, 1, 1);

			prefab = (GameObject)Resources.Load("System/TownParams");
			if (prefab == null)
			{
				m_LoadState = eLOADSTATE.LOAD_ERROR;
				yield break;
			}

			m_TownParams = UnityEngine.Object.Instantiate(prefab) as GameObject;
			if (m_TownParams == null)
			{
				m_LoadState = eLOADSTATE.LOAD_ERROR;
				yield break;
			}

			m_ArtTownParamsComponent = m_TownParams.GetComponent<Art_TownParams>();
			if (m_ArtTownParamsComponent == null)
			{
				m_LoadState = eLOADSTATE.LOAD_ERROR;
				yield break;
			}

			// Stand positions are capped by config parameter 4099. For example, 20 positions in
			// TownParams with a parameter of 12 gives MaxTownStandPosition 12. posindex restarts
			// at 1 because position 0 belongs to the player.
			posindex = 1;
			MaxTownStandPosition = m_ArtTownParamsComponent.playerPositions.Length;
			if (G.configParamHolder.Param<int>(4099) < MaxTownStandPosition)
			{
				MaxTownStandPosition = G.configParamHolder.Param<int>(4099);
			}

			// Walking NPCs are awaited here, so loading does not move on until each set has
			// loaded. PopNavigator at the end of setup starts its own load without waiting.
			yield return G.dataloadManager.StartCoroutine(SetupTownWalkNpc());

			CameraChange(eTOWNCAMERA.OPEN);
			m_LoadState = eLOADSTATE.WAITING_UPDATE_FRIEND;
		}

		/// <summary>
		/// Builds the lobby panel and its controllers, wires the buttons, and sets feature-gated
		/// visibility. It registers the header and footer, tells chat the UI is ready, then sets
		/// LOAD_COMPLETE. If the panel fails to load it returns without changing state, so LoadData
		/// calls it again the next frame.
		/// </summary>
		void CreateUI()
		{
			m_PnlLobbyScreen = m_UIManager.addPanel("UI/Common/Component/pre_Pnl_LobbyScreen");
			if (m_PnlLobbyScreen == 0)
			{
				TriLogger.Log("pre_Pnl_LobbyScreen load error");
				return;
			}

			m_LobbyScreenComponent = m_UIManager.getTransform(m_PnlLobbyScreen).gameObject.AddComponent<LobbyScreenComponent>();
			if (m_LobbyScreenComponent == null)
			{
				TriLogger.Log("pre_Pnl_LobbyScreen GameObjectList none");
				return;
			}

			m_ServiceMessageControl = new ServiceMessageController();
			m_ServiceMessageControl.MakeUI();
			m_ServiceMessageControl.OnMessageReceiveComplete = (isExists, isActiveAlert) =>
			{
				m_LobbyScreenComponent.MessageButton.SetActive(isExists);
				m_LobbyScreenComponent.MessageButton.SetAlertActive(isActiveAlert);
			};

			m_ArenaSelectController = new ArenaSelectController();
			m_ArenaSelectController.Initialize(m_UIManager);

			m_EventBannerController = new EventBannerController(UpdateEventBanner);
			m_EventBannerController.Initialize();

			m_LobbyScreenComponent.OnOpenQuest = OnPushMatchingSelect;
			m_LobbyScreenComponent.OnOpenMission = OpenMissionList;
			m_LobbyScreenComponent.OnOpenMessage = () => { m_ServiceMessageControl.Open(); };
			m_LobbyScreenComponent.OnOpenStore = OpenNormalStore;
			m_LobbyScreenComponent.OnOpenRevengeStore = OpenRevengeStore;
			m_LobbyScreenComponent.OnOpenlimitedStore = OpenLimitedStore;

			m_LobbyScreenComponent.MessageButton.SetAlertActive(false);
			m_LobbyScreenComponent.MissionButton.SetAlertActive(false);

			m_LobbyScreenComponent.BoardButton.SetActive(G.RestrictionFeature.IsUnlockLobiFeature);
			m_LobbyScreenComponent.MessageButton.SetActive(G.RestrictionFeature.IsUnlockMessageFeature);
			m_LobbyScreenComponent.MissionButton.SetActive(G.RestrictionFeature.IsUnlockLobbyMenuFeature);
			m_LobbyScreenComponent.StoreButton.SetActive(G.RestrictionFeature.IsUnlockLobbyMenuFeature);
			m_LobbyScreenComponent.RevengeStoreButton.SetActive(G.RestrictionFeature.IsUnlockLobbyMenuFeature);
			m_LobbyScreenComponent.EventBanner.SetFeatureActive(G.RestrictionFeature.IsUnlockLobbyMenuFeature);
			m_LobbyScreenComponent.OnOpenBoard = OnPushOpenBoard;

			// The quest button glows only when the lobby menu feature is unlocked and a
			// Quest-category campaign exists.
			if (G.RestrictionFeature.IsUnlockLobbyMenuFeature && G.CampaignModel.IsCampaignInfoByCategory(CampaignModel.eCampaignCategory.Quest))
			{
				m_LobbyScreenComponent.QuestButton.SetAppealActive(true);
			}
			else
			{
				m_LobbyScreenComponent.QuestButton.SetAppealActive(false);
			}

			m_LobbyScreenComponent.EventBanner.SetActive(false);
			m_LobbyScreenComponent.EventBanner.PushBanner = OnPushEventBanner;

			totalPowerRankingController = new TotalPowerRankingController();
			totalPowerRankingController.CreateUI();

			HeaderFooterTask.SetTask(new HeaderFooterTask.HeaderFooterSetting(this, true, true, HeaderBackDelegate));

			// Opening straight to the arena keeps both the player's model and other members'
			// models hidden behind the arena menu.
			if (m_args != null && m_args.OpenContentType == Mission.eLINK.ARENA_TOP)
			{
				G.taskScheduler.SendMessage(TaskType.ChatTask, ChatMessageID_SetMyPlayerModelActive, false);
				G.taskScheduler.SendMessage(TaskType.ChatTask, ChatMessageID_SetLobbyPlayerModelsActive, false);
			}
			else
			{
				G.taskScheduler.SendMessage(TaskType.ChatTask, ChatMessageID_SetMyPlayerModelActive, true);
				G.taskScheduler.SendMessage(TaskType.ChatTask, ChatMessageID_SetLobbyPlayerModelsActive, true);
			}
			G.taskScheduler.SendMessage(TaskType.ChatTask, ChatMessageID_LobbyUIReady, null);
			G.taskScheduler.SendMessage(TaskType.ChatTask, ChatMessageID_SetPresetType, ePRESETTYPE.LOBBY);

			m_LoadState = eLOADSTATE.LOAD_COMPLETE;

			CreatePlayerProfileUI();
			CameraChange(eTOWNCAMERA.DEFAULT);

			OnCreateUIForMissionList();
			OnCreateUIForMissionClear();
		}

		/// <summary>
		/// Callback from EventBannerController; a null banner hides the banner slot. The banner
		/// code is also kept in the static EventBannerCode and names the texture under HomeIcons/.
		/// </summary>
		void UpdateEventBanner(EventBanner banner)
		{
			activeEventBanner = banner;
			m_LobbyScreenComponent.EventBanner.SetActive(activeEventBanner != null);
			if (activeEventBanner != null)
			{
				EventBannerCode = activeEventBanner.BannerCode;
				m_LobbyScreenComponent.EventBanner.SetTexture1(G.dataloadManager.LoadAsTexture("HomeIcons/" + activeEventBanner.BannerCode));
			}
		}

		/// <summary>
		/// Ignored while a tween is playing or no banner is set. Otherwise it plays a sound and
		/// opens the banner's transition URL in a web view dialog.
		/// </summary>
		void OnPushEventBanner()
		{
			if (IsUIOpenPlaying() || activeEventBanner == null)
			{
				return;
			}

			G.audioManager.PlaySE(1002, eSOUNDPRIORITY.JINGLE_SE);
			CommonUITask.OpenWebViewDialog(eWEBVIEW_MODE.EventBanner, null, activeEventBanner.TransitionUrl);
		}

		void OnPushOpenBoard()
		{
			if (IsUIOpenPlaying())
			{
				return;
			}

			SendMissionComplete((int)Constants.MASTER_MISSION_CONDITION_TYPE_INSTANT_MISSIONS_LOBI_ENTRY);
			CommunityBridge.officialCommunityHandler();
		}

		void SendMissionComplete(int clearType)
		{
			SendMissionComplete(clearType, null, null);
		}

		/// <summary>
		/// Reports an instant mission condition to the server. Both callbacks are optional, and the
		/// Complete and Error helpers skip null ones.
		/// </summary>
		void SendMissionComplete(int clearType, Action onComplete, Action onError)
		{
			var request = new MissionCompleteRequest();
			request.ConditionType = clearType;
			var api = new ApiMissionComplete(request);
			api.Initialize(ApiErrorConfig.eSCREENID.LOBBY,
				(data) =>
				{
					ApiMissionCompleteComplete(data, onComplete);
				},
				(data, reaction) =>
				{
					ApiMissionCompleteError(data, reaction, onError);
				});
			WebRequestManager.WebRequest(api);
		}

		void ApiMissionCompleteComplete(ApiBase data, Action onComplete)
		{
			if (onComplete != null)
			{
				onComplete();
			}
		}

		void ApiMissionCompleteError(ApiBase data, ApiErrorConfig.eACTION selecedAction, Action onError)
		{
			if (onError != null)
			{
				onError();
			}
		}

		/// <summary>
		/// Runs the base loading, starts the load machine, then yields each frame until
		/// LOAD_COMPLETE or LOAD_ERROR. The machine itself is stepped by OnLoadingLateUpdate, not
		/// inside this coroutine.
		/// </summary>
		public override IEnumerator LoadTaskData()
		{
			ShowLoading();
			yield return G.dataloadManager.StartCoroutine(base.LoadTaskData());

			Initialize();
			while (m_LoadState != eLOADSTATE.LOAD_COMPLETE && m_LoadState != eLOADSTATE.LOAD_ERROR)
			{
				yield return null;
			}
		}

		/// <summary>
		/// Drives the load machine during loading; the bool that LoadData returns is not used here.
		/// </summary>
		public override void OnLoadingLateUpdate()
		{
			LoadData();
		}

		/// <summary>
		/// Shows the loading UI only if this task holds none and the load task is not already
		/// showing its own loading screen.
		/// </summary>
		void ShowLoading()
		{
			if (loadingFlag == 0)
			{
				var loadTask = G.taskScheduler.GetTask(TaskType.LoadTask) as LoadTask;
				if (loadTask == null || !loadTask.IsShowLoadingScreen)
				{
					loadingFlag = LoadingUITask.Show();
				}
			}
		}

		/// <summary>
		/// Releases the handle from ShowLoading and resets it to 0, so Show and Hide can be paired
		/// around each step of InitializeProgress.
		/// </summary>
		void HideLoading()
		{
			if (loadingFlag != 0)
			{
				LoadingUITask.Hide(loadingFlag);
				loadingFlag = 0;
			}
		}

		public override string ToString()
		{
			return base.ToString() + " state:" + m_State;
		}

		/// <summary>
		/// Header back button. Stage select handles its own back, the mission list returns to the
		/// lobby top, and the arena goes back one level. Other states ignore it.
		/// </summary>
		public void HeaderBackDelegate()
		{
			TriLogger.Log("call function:" + m_State);
			switch (m_State)
			{
			case eSTATE.MS_WAIT:
				OnTapBackButtonForStageSelect();
				break;
			case eSTATE.MT_WAIT:
				G.taskScheduler.PostMessage(TaskType.QuestTask, MessageID_ShowLobbyTop, null);
				break;
			case eSTATE.AR_WAIT:
				m_ArenaSelectController.PushBack();
				break;
			}
		}

		#endregion

		/*==========================================================================*/
		/* TASK COMMON                                                              */
		/*==========================================================================*/
		public override void OnInitialize()
		{
			// Starts InitializeProgress on the data load manager and keeps the enumerator so
			// OnRelease can stop it.
			initializeProgressRoutine = InitializeProgress();
			G.dataloadManager.StartCoroutine(initializeProgressRoutine);
		}
		
		/// <summary>
		/// Shows each login bonus receipt in turn. It picks the special or normal panel by bonus
		/// type, opens it, marks the day, then shows a get popup on top. OK on the popup closes it
		/// and shows the base panel's button. OK on the base panel ends the wait, and its close
		/// animation removes the panel before the next receipt.
		/// </summary>
		System.Collections.IEnumerator LoginBonusDirection(List<LANRIVEX.Api.LoginBonusReceipt> LoginBonusReceipts)
		{
			foreach (var receipt in LoginBonusReceipts)
			{
				ushort id = 0;
				LoginBonusBaseComponent component = null;

				if (receipt.LoginBonusSchedule.BonusType == LANRIVEX.Api.LoginBonusSchedule.LoginBonusType.Campaign)
				{
					id = m_UIManager.addPanel("UI/Common/Component/pre_Pnl_LoginBonus_Special");
					component = m_UIManager.getGameObject(id).AddComponent<LoginBonusSpecialComponent>();
					if (receipt.LoginBonusSchedule.BannerCodeNullable != null)
					{
						yield return G.dataloadManager.StartCoroutine(component.SetCharacterSprite(receipt.LoginBonusSchedule.BannerCodeNullable));
					}
				} else {
					id = m_UIManager.addPanel("UI/Common/Component/pre_Pnl_LoginBonus_Normal");
					component = m_UIManager.getGameObject(id).AddComponent<LoginBonusNormalComponent>();
				}
				// ShowEnd is reused for two waits: first it is set by the base panel's OK, then
				// reset and set again by the close animation's callback.
				bool ShowEnd = false;
				Action api = () => { G.audioManager.PlaySE(1000, eSOUNDPRIORITY.JINGLE_SE); ShowEnd = true; };
				component.PushOK = api;
				component.Setup(receipt);
				component.Play(LoginBonusBaseComponent.eAnimation.OPEN, null);
				yield return new WaitForSeconds(0.5f);
				component.ShowGet(receipt.Day);
				yield return new WaitForSeconds(0.5f);


				ushort getid = m_UIManager.addPanel("UI/Common/Component/pre_Pnl_LoginBonus_Get");
				var getComponent = m_UIManager.getGameObject(getid).AddComponent<LoginBonusGetComponent>();
				getComponent.Setup(receipt);
				Action api2 = () => {
					G.audioManager.PlaySE(1000, eSOUNDPRIORITY.JINGLE_SE);
					getComponent.Play(LoginBonusGetComponent.eAnimation.CLOSE, () =>
						{
							m_UIManager.remove(getid);
							// ClearAllGet runs only after the get popup of a Regular bonus on day
							// 7 has closed.
							if (receipt.LoginBonusSchedule.BonusType == LANRIVEX.Api.LoginBonusSchedule.LoginBonusType.Regular && receipt.Day == 7)
							{
								component.ClearAllGet();
							}
							component.ShowButton(true);
						});
				};
				getComponent.PushOK = api2;
				G.audioManager.PlaySE(3003, eSOUNDPRIORITY.JINGLE_SE);
				getComponent.Play(LoginBonusGetComponent.eAnimation.OPEN, null);
				while (!ShowEnd)
				{
					yield return null;
				}
				ShowEnd = false;
				component.Play(LoginBonusBaseComponent.eAnimation.CLOSE, () => { m_UIManager.remove(id); ShowEnd = true; });
				while (!ShowEnd)
				{
					yield return null;
				}
			}
			yield break;
		}	
		/// <summary>
		/// Startup sequence after loading, in order: back key hook, server time sync, standby
		/// tween, and the post-battle scenario. Then the feed, BGM and chat connects, fade-in and
		/// login bonuses follow. Next come mission link dialogs, the mission clear display, the
		/// result panel and background refreshes. It ends by opening the menu or jumping to a link,
		/// then any in-progress battle dialog. HideLoading and ShowLoading wrap each step that
		/// shows its own UI.
		/// </summary>
		IEnumerator InitializeProgress()
		{
			BackEvent = new BackKeyEventCallback(OnReceivedBackEvent);

			RequestSyncServerTime.Sync(null);

			var isCloseAnimPlaiyng = true;
			// Waits for the lobby screen's StandbyPosition callback. The screen component exists
			// because CreateUI ran during loading.
			m_LobbyScreenComponent.StandbyPosition(() =>
				{
					isCloseAnimPlaiyng = false;
					OnFinishedPlayTween();
				});

			while (isCloseAnimPlaiyng)
			{
				yield return null;
			}

			// Only when returning from a stage. A win looks up the win scenario, taking first win
			// into account; anything else looks up the lose scenario, taking first play into
			// account. A scenario ID of 0 means none is played.
			if ( m_args != null && m_args.FromStageId != 0 )
			{
				HideLoading();

				ushort scenarioId = 0;
				if(m_args.StageResultType == eSTAGERESULT.WIN)
				{
					scenarioId = ScenarioTiming.GetScenarioIdForStageWin(m_args.FromStageId, m_args.IsFirstWin);
				}
				else
				{
					scenarioId = ScenarioTiming.GetScenarioIdForStageLose(m_args.FromStageId, m_args.IsFirstPlay);
				}

				if(scenarioId != 0)
				{
					yield return G.dataloadManager.StartCoroutine(PlayFirstWinScenarioToTaskStart(m_args.FromStageId, scenarioId));
				}
				ShowLoading();

			}
			// A first win of the stage named by Constants.ADVANCED_LAHARL_MASTER_STAGE_ID sends a
			// story clear feed through the chat task.
			if (m_args != null && m_args.IsFirstWin && m_args.FromStageId == Constants.ADVANCED_LAHARL_MASTER_STAGE_ID)
			{
				var feed = new FeedArgument(G.UserInfo.username, new StoryClearFeedParameters());
				G.taskScheduler.SendMessage(TaskType.ChatTask, ChatTask.MessageID_SendFeed, feed);
			}

			G.audioManager.PlayBGM(1);

			// When the chat task does not use channel connections, this task sends itself
			// ChannelConnected, so lobby exteriors are still requested and set.
			if (UseChannelConnect) 
			{
				G.taskScheduler.SendMessage(TaskType.ChatTask, ChatTask.MessageID_ChatConnect, null);
			}
			else
			{
				G.taskScheduler.SendMessage(TaskType.QuestTask, QuestTask.MessageID_ChannelConnected, null);
			}
			G.taskScheduler.SendMessage(TaskType.ChatTask, ChatTask.MessageID_GuildChatConnect, null);

			G.taskScheduler.SendMessage(TaskType.ChatTask, ChatTask.MessageID_SelectChatChannel, null);
			
			LoadTaskManager.FadeIn();
			SendBattleReadRequest();

			// request is the area info request stored during loading. Its login bonus list decides
			// whether the bonus sequence plays.
			if (request.LoginBonusReceipts != null)
			{
				HideLoading();
				yield return G.dataloadManager.StartCoroutine(LoginBonusDirection(request.LoginBonusReceipts));
				ShowLoading();
			}

			Mission.eLINK selectedLink = Mission.eLINK.NONE;
			// Offers a dialog for each cleared mission that has a link. A followed link is stored
			// in selectedLink and stops the remaining dialogs.
			yield return G.dataloadManager.StartCoroutine(ResultClearMissionJumpTransition(
				HideLoading,
				ShowLoading,
				(link) =>
				{
					selectedLink = link;

				}));

			// The mission clear display runs only after training is finished and no link was
			// chosen. The loading UI is hidden only when something is actually showing.
			if (G.TutorialFlagControl.IsVisited(G.eTUTORIALFLAG.TRAINING_FINISH) && selectedLink == Mission.eLINK.NONE)
			{
				StartMissionClearDisplay();

				bool isMissionClearShowed = IsMissionClearShowing();
				if (isMissionClearShowed)
				{
					HideLoading();
				}
				while (IsMissionClearShowing())
				{
					yield return null;
				}
				if (isMissionClearShowed)
				{
					ShowLoading();
				}
			}

			// With no link chosen in the dialogs, the entry link from EntryArgs.OpenContentType is
			// used.
			if (m_args != null && selectedLink == Mission.eLINK.NONE)
			{
				selectedLink = m_args.OpenContentType;
			}
			HideLoading();

			bool blockLobbyMenuOpen = false;

			if (IsJumpMissionList())
			{
				blockLobbyMenuOpen = true;
			}

			// The result panel appears only with no chosen link, no mission list jump, no item
			// overflow and no skipped battle. Trace: a non-boss win shows it, a boss win skips it,
			// and a loss shows it. Making or finding a room sets blockLobbyMenuOpen, and the
			// character button sets CHARACTER_TOP.
			if (selectedLink == Mission.eLINK.NONE && m_args != null && !IsJumpMissionList() && !BattleResultController.IsItemOverflowForTransition() && !m_args.IsTransitionSkipBattle)
			{
				if (m_args.TransitionType == eSTAGE_RESULT_TRANSITION.WIN_BY_LOBBYSIDE)
				{
					//ボスは最終戦闘の表示演出で終わっている
					if(G.stageDataHolder[m_args.FromStageId].IsBossStage == false)
					{
						yield return G.dataloadManager.StartCoroutine(StartStageTransition(
							m_args.IsPortalMatching, 
							()=>{ blockLobbyMenuOpen = true; },
							()=>{ selectedLink = Mission.eLINK.CHARACTER_TOP; },
							true));
					}
				}
				else if (m_args.TransitionType == eSTAGE_RESULT_TRANSITION.LOSE_BY_LOBBYSIDE)
				{
					yield return G.dataloadManager.StartCoroutine(StartStageTransition(
						m_args.IsPortalMatching, 
						()=>{ blockLobbyMenuOpen = true; },
						()=>{ selectedLink = Mission.eLINK.CHARACTER_TOP; },
						false));
				}
			}

			// Equipment sets, mission alert, store lineup, service messages and the arena list are
			// refreshed in the background without waiting for their results.
			RequestEquipmentSet.Request(
				ApiErrorConfig.eSCREENID.LOBBY,
				null,
				null
				);

			RequestUpdateMissionAlert();
			RequesStoreLineupUpdate();

			m_LobbyScreenComponent.MessageButton.SetActive(false);
			m_ServiceMessageControl.UpdateInventoryMessages();

			m_ArenaSelectController.RequestArenaList();


			// The lobby menu opens only when nothing else has claimed the screen. Opening it also
			// releases the item lock set in Initialize.
			if (!blockLobbyMenuOpen && selectedLink == Mission.eLINK.NONE && !m_ArenaSelectController.IsOpend && !IsJumpMissionList())
			{
				m_State = eSTATE.START_TW_WAIT;
				m_LobbyScreenComponent.Open(OnFinishedPlayTween);
				G.taskScheduler.SendMessage(TaskType.ChatTask, ChatMessageID_SetLobbyItemLock, false);
			}

			// Priority order: a link jump first, then the overflow dialog after a return that had
			// a result transition, otherwise model taps are enabled unless the lobby menu was
			// blocked.
			if (selectedLink != Mission.eLINK.NONE)
			{
				JumpContent(selectedLink);
			}
			else if (BattleResultController.IsItemOverflowForTransition() && m_args != null && m_args.TransitionType != eSTAGE_RESULT_TRANSITION.NONE)
			{
				if (!IsJumpMissionList())
				{
					OpenOverflowDialog();
				}
			}
			else if (!blockLobbyMenuOpen)
			{
				G.taskScheduler.SendMessage(TaskType.QuestTask, MessageID_SetEnableCharacterClick, true);
			}

			// A boss battle in progress offers resume through GotoBattle or a forced retire. An
			// arena battle in progress offers only resume.
			if (request.BattleInProgress != null)
			{
				m_BattleStartBoss = request.BattleInProgress;
				OpenBattleInProgressDialog(330685, GotoBattle, ForceRetireAndGotoLobby);
			}
			else if (request.ArenaBattleInProgress != null)
			{
				OpenArenaBattleInProgressDialog(330687, () => GotoArena(request.ArenaBattleInProgress));
			}
			// Cleared so OnRelease does not try to stop a coroutine that has already finished.
			initializeProgressRoutine = null;
		}
		
		void onRetireComplete(Api.ApiBase data)
		{

		}
		
		void onRetireError(Api.ApiBase data, ApiErrorConfig.eACTION selecedAction)
		{
			
		}
		
		/// <summary>
		/// Sends a force retire request. Both callbacks are empty, so the lobby stays as it is
		/// afterwards.
		/// </summary>
		void ForceRetireAndGotoLobby()
		{
			var api = new ApiForceRetire();
			api.Initialize(ApiErrorConfig.eSCREENID.LOBBY, onRetireComplete, onRetireError);
			WebRequestManager.WebRequest(api);
		}
		
		/// <summary>
		/// The back button runs the retire action and OK runs the resume action. Each closes the
		/// modal after its action has run.
		/// </summary>
		void OpenBattleInProgressDialog(uint messageId, System.Action onDecide, System.Action onForceRetireToLogin)
		{
			var modal = new CommonBackOkWindowData();
			modal.text = LANRIVEX.Tables.String.ConvertString(messageId);
			modal.onBack = () => { onForceRetireToLogin(); CommonUITask.CloseModalDialog(); };
			modal.onOk = () => { onDecide(); CommonUITask.CloseModalDialog(); };
			CommonUITask.OpenModalDialog(modal);
		}
		
		/// <summary>
		/// A single OK button that runs the given action, then closes the modal.
		/// </summary>
		void OpenArenaBattleInProgressDialog(uint messageId, System.Action onDecide)
		{
			var modal = new CommonModalWindowData();
			modal.text = LANRIVEX.Tables.String.ConvertString(messageId);
			var onOk = new CommonModalWindowData.ButtonSetting(CommonModalWindowData.eBUTTONCAPTION.ok, () => { onDecide(); CommonUITask.CloseModalDialog(); });
			modal.SetButton(onOk);
			CommonUITask.OpenModalDialog(modal);
		}

		/// <summary>
		/// The item inventory is checked before the jewel inventory, so at most one dialog shows.
		/// Closing it re-enables model taps. If neither is full, nothing happens and taps keep
		/// their current setting.
		/// </summary>
		void OpenOverflowDialog()
		{
			if (G.ItemInventory.IsItemFull())
			{
				var task = G.taskScheduler.GetTask(TaskType.QuestTask);
				CommonUITask.ShowItemOverflowDialog(task, () => 
				{
					G.taskScheduler.SendMessage(TaskType.QuestTask, MessageID_SetEnableCharacterClick, true);
				});
				return;
			}
			if (G.JewelInventory.IsItemFull())
			{
				var task = G.taskScheduler.GetTask(TaskType.QuestTask);
				var title = G.stringsParamHolder.Param<string>(393719);
				CommonUITask.ShowJewelOverflowDialog(task, title, () => 
				{
					G.taskScheduler.SendMessage(TaskType.QuestTask, MessageID_SetEnableCharacterClick, true);
				});
				return;
			}
		}

		/// <summary>
		/// True while the startup alert check is running.
		/// </summary>
		bool IsQuestInitCheckMissionAlert
		{
			get { return checkMissionAlert != null; }
		}

		/// <summary>
		/// Starts CheckMissionAlert unless one is already running, and keeps its enumerator so
		/// IsQuestInitCheckMissionAlert can report it.
		/// </summary>
		void RequestUpdateMissionAlert()
		{
			if(checkMissionAlert != null)
			{
				return;
			}

			checkMissionAlert = CheckMissionAlert();
			G.dataloadManager.StartCoroutine(checkMissionAlert);
		}

		/// <summary>
		/// Refreshes missions, then runs the account linkage check. On a request error it finishes
		/// at once. Both paths end in FinishCheckMissionAlert, which updates the badge and clears
		/// checkMissionAlert.
		/// </summary>
		IEnumerator CheckMissionAlert()
		{
			RequestUpdateActiveMasterMission();

			while (isSendActiveMasterMissionApi)
			{
				yield return null;
			}

			if (isApiErrorOccurred)
			{
				FinishCheckMissionAlert();
				yield break;
			}

			yield return G.dataloadManager.StartCoroutine(CheckAndUpdateAccountLinkage(FinishCheckMissionAlert));
		}

		/// <summary>
		/// If an account is linked and its link mission is not yet completed, this reports the
		/// linkage condition and refreshes missions. Trace: not linked or check failed gives
		/// onFinish at once. Linked with the mission completed gives onFinish. A failed report
		/// gives onFinish. A successful report is followed by a refresh, then onFinish. Every path
		/// calls onFinish once.
		/// </summary>
		IEnumerator CheckAndUpdateAccountLinkage(Action onFinish)
		{
			bool isWaiting = true;
			bool isFinish = false;

			// アカウント連携完了チェック
			isWaiting = true;
			LinkAuth.CheckConnectedProvider((LinkErrorHandle.ResultCode resultCode, bool isConnected) =>
				{
					isWaiting = false;

					if(resultCode != LinkErrorHandle.ResultCode.SUCCESS || isConnected == false)
					{
						isFinish = true;
					}
				});

			while(isWaiting)
			{
				yield return null;
			}

			if(isFinish)
			{
			    onFinish();
				yield break;
			}

			// 実績クリア済みチェック
			var mission = G.UserInfo.ActiveMissions.Find(item => item.Master.link_type == Mission.eLINK.ACCOUNT_LINKAGE);
			if(mission != null && mission.Completed == true)
			{
				onFinish();
				yield break;
			}

			// 条件達成
			isWaiting = true;
			SendMissionComplete((int)Constants.MASTER_MISSION_CONDITION_TYPE_INSTANT_MISSIONS_ACCOUNT_LINKAGE, 
			() =>
			{
				isWaiting = false;
			},
			()=>
			{
				isWaiting = false;
				isFinish = true;
			});

			while(isWaiting)
			{
				yield return null;
			}

			if(isFinish)
			{
				onFinish();
				yield break;
			}

			// 実績状態更新
			RequestUpdateActiveMasterMission();
			while (isSendActiveMasterMissionApi)
			{
				yield return null;
			}

			if (isApiErrorOccurred)
			{
				onFinish();
				yield break;
			}

			onFinish();
		}

		void FinishCheckMissionAlert()
		{
			UpdateMissionAlert();
			checkMissionAlert = null;
		}

		/// <summary>
		/// Hides the store badges and the limited store button before requesting the lineup. The
		/// callback looks up the running QuestTask through the scheduler, so it updates whichever
		/// instance exists then and does nothing if none does.
		/// </summary>
		void RequesStoreLineupUpdate()
		{
			m_LobbyScreenComponent.LimitedStoreButton.SetActive(false);
			m_LobbyScreenComponent.LimitedStoreButton.SetAlertActive(false);
			m_LobbyScreenComponent.StoreButton.SetAlertActive(false);
			m_LobbyScreenComponent.RevengeStoreButton.SetAlertActive(false);

			Action onFinished = () =>
			{
				var task = G.taskScheduler.GetTask(TaskType.QuestTask) as QuestTask;
				if (task != null)
				{
					task.UpdateStoreAlert();
				}
			};

			G.taskScheduler.SendMessage(TaskType.StoreControlTask, StoreControlTask.MessageID_UpdateLineup, onFinished);
		}

		/// <summary>
		/// The limited store button is shown from the limited-medal check, and the normal store
		/// badge from the items-for-sale check. Both come from synchronous store task replies.
		/// </summary>
		void UpdateStoreAlert()
		{
			var isLimitedAlert = (bool)G.taskScheduler.SendMessage(TaskType.StoreControlTask, StoreControlTask.MessageID_HasMerdalForLimited, null);
			m_LobbyScreenComponent.LimitedStoreButton.SetActive(isLimitedAlert);

			var isHasMedal = (bool)G.taskScheduler.SendMessage(TaskType.StoreControlTask, StoreControlTask.MessageID_HasItemForSale, null);
			m_LobbyScreenComponent.StoreButton.SetAlertActive(isHasMedal);
		}

		bool UseChannelConnect
		{
			get { return ChatTask.g_theInstance.UseChannelConnect(); }
		}

		/// <summary>
		/// Plays the stage win scenario, then fades out and releases the scenario task, before the
		/// startup sequence continues.
		/// </summary>
		protected IEnumerator PlayFirstWinScenarioToTaskStart(ushort stageId, ushort scenarioId)
		{
			yield return G.dataloadManager.StartCoroutine(ScenarioTask.DirectPlayScenario(ScenarioTask.eSCENARIO_TYPE.STAGE_WIN, scenarioId));
			yield return G.dataloadManager.StartCoroutine(ScenarioTask.FadeOutToReleaseScenarioTask(stageId, Tips.eSTAGESTATE.NONE, true));
		}

		/// <summary>
		/// Both callbacks route to OnRecvBattleReadRequest, which is empty, so the response is not
		/// used here.
		/// </summary>
		void SendBattleReadRequest()
		{
			var api = new ApiBattleReadStageResult();
			api.Initialize(ApiErrorConfig.eSCREENID.LOBBY, OnBattleReadRequestComplete, OnBattleReadRequestError);
			WebRequestManager.WebRequest(api);
		}

		void OnBattleReadRequestComplete(ApiBase api)
		{
			OnRecvBattleReadRequest(api);
		}

		void OnBattleReadRequestError(ApiBase api, ApiErrorConfig.eACTION errorAction)
		{
			OnRecvBattleReadRequest(api);
		}

		void OnRecvBattleReadRequest(ApiBase api)
		{
		}

		/// <summary>
		/// Tears down in this order: back key hook, loading UI, the startup coroutine, store and
		/// chat notifications, controllers, scene objects, and the scenario. Then the member list,
		/// walking NPCs, mission and stage controllers, UI panels, and finally the base task.
		/// </summary>
		public override void OnRelease()
		{
			if (BackEvent != null)
			{
				BackEvent.Dispose();
				BackEvent = null;
			}
			HideLoading();
			if (initializeProgressRoutine != null)
			{
				G.dataloadManager.StopCoroutine(initializeProgressRoutine);
				initializeProgressRoutine = null;
			}
			G.taskScheduler.SendMessage(TaskType.StoreControlTask, StoreMessageID_Release, null);
			G.taskScheduler.SendMessage(TaskType.ChatTask, ChatMessageID_SetMyPlayerModelActive, false);
			G.taskScheduler.SendMessage(TaskType.ChatTask, ChatMessageID_SetLobbyPlayerModelsActive, false);
			G.taskScheduler.SendMessage(TaskType.ChatTask, ChatTask.MessageID_OnCloseQuestTask, null);

			m_ServiceMessageControl.OnRelease();
			m_ArenaSelectController.OnRelease();
			totalPowerRankingController.OnRelease();

			UnityEngine.GameObject.Destroy(m_TownParams);
			UnityEngine.GameObject.Destroy(m_LobbyMap);
			UnityEngine.GameObject.Destroy(m_PlayersRoot);
			// The camera group comes from GameMainObject's shared main camera, so only the
			// reference is dropped and the object is not destroyed.
			m_CameraGroupRoot = null;
			UnityEngine.GameObject.Destroy(m_LobbyMapRoot);
			UnityEngine.GameObject.Destroy(m_WorldRoot);
			
			ScenarioTask.DirectReleaseScenarioTask();

			OnReleaseForTown();
			// Sets nowAppearNpcs to null, so NPC loads still in flight destroy their models
			// instead of adding them.
			OnReleaseForTownWalkNpc();

			OnReleaseForMissionList();
			OnReleaseForMissionClear();
			OnReleaseForStageSelect();

			m_UIManager.cleanUp();
			base.OnRelease();
		}
		
		/// <summary>
		/// Per-frame work after loading: model taps, walking NPC replacement, mission list
		/// coroutines, and the arena controller once CreateUI has built it.
		/// </summary>
		public override void OnLateUpdate()
		{
			OnLateUpdate_CharacterSelect();
			OnLateUpdate_TownWalkNpc();
			OnLateUpdateForMissionList();
			if (m_ArenaSelectController != null)
			{
				m_ArenaSelectController.OnLateUpdate();
			}
		}
		
		/// <summary>
		/// Dispatches message IDs, casting message.param to the type each sender passes. Every path
		/// returns null, so SendMessage callers get no result from this task.
		/// </summary>
		public override object HandleMessage(Message message)
		{
			switch (message.ID)
			{
				case MessageID_PushQuestSelectForTutorial:
				{
					TutorialCallback = (System.Action)message.param;
					OpenPlayStyleSelectForTutorial(TutorialCallback);
					break;
				}
				case MessageID_PushMatchingSelectForTutorial:
				{
					TutorialCallback = (System.Action)message.param;
					OnPushFreePlayForTutorial(TutorialCallback);
					break;
				}
				case MessageID_PushAreaSelectForTutorial:
				{
					TutorialCallback = (System.Action)message.param;
					OnPushAreaSelectForTutorial(AreaData.Get(TutorialAreaId), TutorialCallback);
					break;
				}
				case MessageID_PushStageSelectForTutorial:
				{
					TutorialCallback = (System.Action)message.param;
					OnPushStageSelectForTutorial(StageData.Get(TutorialStageId), TutorialCallback);
					break;
				}

				case MessageID_PushStageStartForTutorial:
				{
					OnPushStartForTutorial(StageData.Get(TutorialStageId));
					break;
				}


				/// ステージ選択画面から
				/// ステージ開始:フリーマッチング
				case MessageID_StageStartForFreeMatching:
				{
					// A stage start is dropped while a scene load is running, so a repeated
					// request cannot start a second load.
					if (!LoadTaskManager.IsLoading())
					{
						ushort MasterStageId = (ushort)message.param;
						RequestFreeMatchingStageStartAPI(StageData.Get(MasterStageId));
					}
					break;
				}

				case MessageID_StageStartForScenarioToFreeMatching:
				{
					if (!LoadTaskManager.IsLoading())
					{
						ushort MasterStageId = (ushort)message.param;
						RequestFreeMatchingStageStartAPIFromScenario(StageData.Get(MasterStageId));
					}
					break;
				}


                /// ステージ選択画面から
				/// ステージ開始:ポータルマッチング成立者
				case MessageID_StageStartForPortalMatchingFromOwner:
				{
					RequestPortalMatchingFromOwner((BattleStartInfo)message.param);
					break;
				}


                /// ステージ選択画面から
				/// ステージ開始:ポータルマッチング非成立者
				case MessageID_StageStartForPortalMatchingFromMember:
				{
					RequestPortalMatchingFromMember((Room)message.param);
					break;
				}



				// true hides the lobby menu, footer and chat for the other-player profile view.
				// false restores the lobby top footer, hides the back button, and shows the menu
				// again.
				case MessageID_EnableOtherProfileScreenMode:
				{
					if (!(bool)message.param)
					{
						G.taskScheduler.PostMessage(TaskType.HeaderFooterTask, FooterMessageID_SelectFooterButton, HeaderFooterTask.FooterButtonType.LobbyTop);
						G.taskScheduler.PostMessage(TaskType.HeaderFooterTask, FooterMessageID_SetBackButtonActive, false);
						m_LobbyScreenComponent.gameObject.SetActive(true);
					}
					else
					{
						G.taskScheduler.PostMessage(TaskType.HeaderFooterTask, HeaderFooterTask.MessageID_HideFooter, null);
						G.taskScheduler.PostMessage(TaskType.HeaderFooterTask, FooterMessageID_SetBackButtonActive, false);
						G.taskScheduler.PostMessage(TaskType.ChatTask, ChatTask.MessageID_CloseChatControl, null);
						m_LobbyScreenComponent.gameObject.SetActive(false);
					}
					break;
				}
				
				
				case MessageID_UpdateLobbyPlayerModels:
				{
					var exteriors =  (IDictionary<string,Exterior>)message.param;
					UpdateLobbyPlayerModels(exteriors);
					break;
				}
				
				case MessageID_UpdateMyPlayerModels:
				{
					var exterior = (Exterior)message.param;
					UpdateMyPlayerModel(exterior);
					break;
				}
				
				case MessageID_UpdateMyUserName:
				{
					UpdateMyUserName();
					profileUI.UpdateMyUserName();
					break;
				}
				
				case MessageID_UpdateMyUserComment:
				{
					profileUI.UpdateMyUserComment();
					break;
				}
				
				case MessageID_ChannelConnected:
				{
					UpdateLobbyExteriors();
					SetExterior();
					break;
				}
				
				// A channel change hands this task to the scheduler's GotoQuestTask.
				case MessageID_ChannelChange:
				{
					G.taskScheduler.GotoQuestTask(this);
					break;
				}
				
				case MessageID_ChannelUnconnected:
				{
					SetExterior();
					break;
				}
				
				case MessageID_UpdateLobbyPlayerActiveTime:
				{
					var pair = (CodeAndExterior)message.param;

					OnReceivedAction(pair.friendCode, pair.exterior);
					break;
				}
				
				case QuestTask.MessageID_OpenCharacterDetailProfile:
				{
					OtherCharacterProfileComponent.PopupProfile(m_UIManager, (UserProfile)message.param);
					break;
				}
				
				case MessageID_SetEnableCharacterClick:
				{
					SetEnableCharacterClick((bool)message.param);
					break;
				}

				case MessageID_OpenTotalPowerRanking:
				{
					totalPowerRankingController.Open();
					break;
				}

				case MessageID_CloseTotalPowerRanking:
				{
					totalPowerRankingController.Close();
					break;
				}
				
				case MessageID_RefreshMissionList:
				{
					RefreshMissionList();
					break;
				}

				case MessageID_JumpContentFromMission:
				{
					JumpContentFromMission((Mission.eLINK)(byte)message.param);
					break;
				}

				case MessageID_StartMissionClearDisplay:
				{
					StartMissionClearDisplay();
					break;
				}

				case MessageID_OpenMissionList:
				{
					OpenMissionList();
					break;
				}

				case MessageID_JoinInviteFeed:
				{
					DirectJoinPortanMatchingRoomFromFeed((FeedMessageData)message.param);
					break;
				}
				
				case MessageID_OpenServiceMessage:
				{
					m_ServiceMessageControl.Open();
					break;
				}
				
				case MessageID_UpdateServiceMessage:
				{
					m_ServiceMessageControl.UpdateInventoryMessages();
					break;
				}
				
				case MessageID_OpenArenaMenu:
				{
					OpenArenaMenu();
					break;
				}

				case MessageID_RefreshLimitedStoreButton:
				{
					m_LobbyScreenComponent.LimitedStoreButton.SetActive((bool)G.taskScheduler.SendMessage(TaskType.StoreControlTask, StoreControlTask.MessageID_HasMerdalForLimited, null));
					break;
				}

				case MessageID_ArenaStart:
				{
					ChangeArenaTask((QueueInfo)message.param);
					break;
				}

				// Ignored while a tween runs. Otherwise it reopens the lobby menu and closes every
				// screen that can cover it: the mission list, profile, arena, both stores and
				// stage select.
				case MessageID_ShowLobbyTop:
				{
					if (!IsUIOpenPlaying())
					{
						m_State = eSTATE.START_TW_WAIT;
						m_LobbyScreenComponent.gameObject.SetActive(true);
						m_LobbyScreenComponent.Open(OnFinishedPlayTween);
						CloseMissionList();
						CloseProfile();
						CloseArenaMenu();
						G.taskScheduler.SendMessage(TaskType.StoreControlTask, StoreMessageID_CloseNormal, null);
						G.taskScheduler.SendMessage(TaskType.StoreControlTask, StoreMessageID_CloseLimited, null);
						StageSelectCloseToOtherUI();
					}
					break;
				}

				case MessageID_SetLobbyItemLock:
				{
					SetLobbyItemLock((bool)message.param);
					break;
				}
			}
			return null;
		}

		/// <summary>
		/// The back states MS_BACK_TW_WAIT and NS_BACK_TW_WAIT are not in this list, so they do not
		/// block the callers that check it.
		/// </summary>
		private bool IsUIOpenPlaying()
		{
			return (m_State == eSTATE.Q_CLOSE_TW_WAIT
				 || m_State == eSTATE.MS_OPEN_TW_WAIT
				 || m_State == eSTATE.AR_OPEN_TW_WAIT
				 || m_State == eSTATE.MT_OPEN_TW_WAIT
				 || m_State == eSTATE.NS_OPEN_TW_WAIT
				 || m_State == eSTATE.START_TW_WAIT);
		}

		/// <summary>
		/// Locking lobby items also turns off model taps, and unlocking turns them back on, through
		/// a message to this task.
		/// </summary>
		void SetLobbyItemLock(bool isLock)
		{
			G.taskScheduler.SendMessage(TaskType.ChatTask, ChatMessageID_SetLobbyItemLock, isLock);
			G.taskScheduler.SendMessage(TaskType.QuestTask, MessageID_SetEnableCharacterClick, !isLock);
		}
		
		/// <summary>
		/// Builds the arena task from the matchmaking queue info and hands it to the loader. The
		/// queue's group, address and port are logged first.
		/// </summary>
		void ChangeArenaTask(QueueInfo queueInfo)
		{
			TriLogger.Log("arena groupid:" + queueInfo.GroupId);
			TriLogger.Log("arena ip:" + queueInfo.IpAddress);
			TriLogger.Log("arena port:" + queueInfo.Port);
			G.g_stageTask = new ArenaTask((ushort)queueInfo.MasterArenaId, false, new StageChangeArgs(queueInfo, false));
			var nextSceneId = (ushort)queueInfo.MasterArenaId;
			// 現在シーンの離脱準備
			LoadTaskManager.Load(new LoadTask.LoadSetting(this, G.g_stageTask, nextSceneId, Tips.eSTAGESTATE.PUSH_START));
		}

		/// <summary>
		/// After the arena feature guide closes, or at once if none is due, this sets
		/// AR_OPEN_TW_WAIT and opens the arena top. It also hides models, locks items, and closes
		/// stage select, the mission list and the lobby menu.
		/// </summary>
		void OpenArenaMenu()
		{
			if (IsUIOpenPlaying())
			{
				return;
			}

			if (m_ArenaSelectController.IsOpend)
			{
				return;
			}

			FeatureGuideTask.CheckAndOpenFeatureGuide(FeatureGuideTask.eGUIDEID.ARENA,
			()=>
			{
				m_State = eSTATE.AR_OPEN_TW_WAIT;
				m_ArenaSelectController.ArenaListUpdateAndOpenArenaTop(OnFinishedPlayTween);
				G.taskScheduler.SendMessage(TaskType.QuestTask, MessageID_SetEnableCharacterClick, false);
				G.taskScheduler.SendMessage(TaskType.ChatTask, ChatMessageID_SetMyPlayerModelActive, false);
				G.taskScheduler.SendMessage(TaskType.ChatTask, ChatMessageID_SetLobbyPlayerModelsActive, false);
				G.taskScheduler.SendMessage(TaskType.ChatTask, ChatMessageID_SetLobbyItemLock, true);
				StageSelectCloseToOtherUI();
				CloseMissionList();

				m_LobbyScreenComponent.Close(null);
			});
		}

		void CloseArenaMenu()
		{
			m_ArenaSelectController.CloseArenaMenu();
		}

		/// <summary>
		/// Returns false while the arena is open, leaving the back key unhandled here. If a profile
		/// is open it closes the profile; otherwise it shows the quit dialog. Both cases return
		/// true.
		/// </summary>
		bool OnReceivedBackEvent()
		{
			if (m_ArenaSelectController.IsOpend)
			{
				return false;
			}
			if (IsOpenProfile())
			{
				CloseProfile();
				return true;
			}
			CommonUITask.ShowGameEscapeDialog();
			
			return true;
		}

		/// <summary>
		/// Allows one request at a time: requestProfile stays set until the response arrives, then
		/// is cleared. A null profile, which the error path produces, opens nothing.
		/// </summary>
		public void RequestAndOpenOtherProfile(string friendCode)
		{
			if(requestProfile != null)
			{
				return;
			}

			requestProfile = new RequestProfile(
				friendCode, 
				(UserProfile profile) =>
				{
					if (profile != null)
					{
						G.taskScheduler.SendMessage(TaskType.QuestTask, MessageID_OpenCharacterDetailProfile, profile);
					}

					requestProfile = null;
				});
		}

		/// <summary>
		/// The difficulty is saved per area under "questarea_" plus the area ID, for example
		/// "questarea_3" for area 3. With no saved value it is 0.
		/// </summary>
		public static eSTAGE_DIFFICULTY DefaultSelectedDifficulty(byte areaId)
		{
			return (eSTAGE_DIFFICULTY)(byte)TerminalStorageParamator.Load(StageAreaNameKeyString + areaId, 0);
		}

		public static void SetDefaultSelectedDifficulty(byte areaId, eSTAGE_DIFFICULTY difficulty)
		{
			TerminalStorageParamator.Save(StageAreaNameKeyString + areaId, (byte)difficulty);
		}

		/// <summary>
		/// The quest list tab defaults to NORMAL when nothing is saved.
		/// </summary>
		public static QuestAreaSelectController.eAREALISTTYPE DefaultSelectedQuestCategory()
		{
			return (QuestAreaSelectController.eAREALISTTYPE)TerminalStorageParamator.Load(QuestCategoryKeyString, (int)QuestAreaSelectController.eAREALISTTYPE.NORMAL);
		}

		public static void SetDefaultSelectedQuestCategory(QuestAreaSelectController.eAREALISTTYPE category)
		{
			TerminalStorageParamator.Save(QuestCategoryKeyString, (int)category);
		}

		static string StageAreaNameKeyString = "questarea_";
		static string QuestCategoryKeyString = "quest_tabcategory";
		static string QuestMainScenarioViewModeKeyString = "quest_viewmode";

		/// <summary>
		/// With no saved choice and training finished, the default is List. Before training ends
		/// the default is Episode. A saved value wins in both cases.
		/// </summary>
		public static QuestAreaSelectMainScenarioComponent.eViewMode MainScenarioViewMode()
		{
			if ( 
				!TerminalStorageParamator.HasKey(QuestMainScenarioViewModeKeyString) && 
				G.TutorialFlagControl.IsVisited(G.eTUTORIALFLAG.TRAINING_FINISH)
				)
			{
				return QuestAreaSelectMainScenarioComponent.eViewMode.List;
			}

			return (QuestAreaSelectMainScenarioComponent.eViewMode)(byte)TerminalStorageParamator.Load(QuestMainScenarioViewModeKeyString, 
				(int)QuestAreaSelectMainScenarioComponent.eViewMode.Episode);
		}

		public static void SetMainScenarioViewMode(QuestAreaSelectMainScenarioComponent.eViewMode viewmode)
		{
			TerminalStorageParamator.Save(QuestMainScenarioViewModeKeyString, (byte)viewmode);
		}

		#region LoadTask_LoaderTask
		/**
		 * @brief	タスク中で使用するリソースのロードを行うバンドルのリストを取得する
		 */
		public override List<string> GetRequiredBundles()
		{
			// Adds the face motion, home icon and quest icon bundles to the base task's list, so
			// they load before this task's resources are used.
			var list = base.GetRequiredBundles();
			list.Add("motion_to_face.unity3d");
			list.Add("home_icons.unity3d");
			list.Add("quest_icons.unity3d");

			return list;
		}

		/// <summary>
		/// Param of MessageID_UpdateLobbyPlayerActiveTime, pairing a member's friend code with
		/// their current look.
		/// </summary>
		public class CodeAndExterior
		{
			public string friendCode { get; private set; }
			public Exterior exterior { get; private set; }

			public CodeAndExterior( string _friendCode, Exterior _exterior )
			{
				friendCode = _friendCode;
				exterior = _exterior;
			}
		}

		#endregion
		#region StageSelect
		/// <summary>
		/// Next position handed out by GetNextSpawnPosition. It starts at 1 because position 0
		/// belongs to the player.
		/// </summary>
		int posindex = 1;

		/// <summary>
		/// Created with the task. OnReleaseForStageSelect sets it to null, which is why the helpers
		/// below check for null.
		/// </summary>
		QuestListController stageSelectControl = new QuestListController();

		void StartStageSelect()
		{
		}

		void OpenStageSelect(Action onTweenEnd)
		{
			stageSelectControl.Open(onTweenEnd, ClosedStageSelect);
		}

		/// <summary>
		/// Called when stage select closes. It sets MS_BACK_TW_WAIT and advances right away, which
		/// removes stage select and reopens the lobby menu.
		/// </summary>
		void ClosedStageSelect()
		{
			m_State = eSTATE.MS_BACK_TW_WAIT;
			OnFinishedPlayTween();
		}

		void OnTapBackButtonForStageSelect()
		{
			stageSelectControl.OnBack();
		}

		bool IsStageSelectCancel
		{
			get { return stageSelectControl.RequestRemove; }
		}

		void StageSelectCloseToOtherUI()
		{
			if (stageSelectControl != null)
			{
				stageSelectControl.CloseToOtherUI();
			}
		}

		void CloseToQuestTop()
		{
			if (stageSelectControl != null)
			{
				stageSelectControl.CloseToLobbyTop();
			}
		}

		void RemoveStageSelect()
		{
			if (stageSelectControl != null)
			{
				stageSelectControl.OnFinish();
			}
		}

		void OnReleaseForStageSelect()
		{
			if (stageSelectControl != null)
			{
				stageSelectControl.OnRelease();
				stageSelectControl = null;
			}
		}

		void OnPlayStartScenarioForBattleTransition(StageData nextStage, Action<StageData, bool> onComplete)
		{
			if (stageSelectControl != null)
			{
				stageSelectControl.PlayStartScenario(nextStage, onComplete);
			}
		}

		#endregion

		#region OtherTask

		/// <summary>
		/// Set by the tutorial messages. OnFinishedPlayTween calls it, if set, each time a stage
		/// select open finishes.
		/// </summary>
		System.Action TutorialCallback;

		void OpenPlayStyleSelectForTutorial(System.Action tutorialCallback)
		{
			stageSelectControl.Open(tutorialCallback, ClosedStageSelect);
		}
		
		void OnPushFreePlayForTutorial(System.Action tutorialCallback)
		{
			stageSelectControl.OnPushFreePlayForTutorial(tutorialCallback);
		}

		void OnPushAreaSelectForTutorial(AreaData area, System.Action tutorialCallback)
		{
			stageSelectControl.OnPushAreaSelectForTutorial(area, tutorialCallback);
		}

		void OnPushStageSelectForTutorial(StageData stageData, System.Action tutorialCallback)
		{
			stageSelectControl.OnPushStageSelectForTutorial(stageData, tutorialCallback);
		}

		void OnPushStartForTutorial(StageData stageData)
		{
			stageSelectControl.OnPushStartForTutorial(stageData);
		}

		void StageSelectForShortcut(StageData stageData)
		{
			stageSelectControl.StageSelectForShortcut(stageData, ClosedStageSelect);
		}

		void PortalMatchingRoomMakeForShortcut()
		{
			stageSelectControl.OpenMultiRangeSelectForShortcut(ClosedStageSelect);
		}

		void PortalMatchingRoomFindForShortcut()
		{
			stageSelectControl.OpenFindRoomForShortcut(ClosedStageSelect);
		}

		bool IsJoinRequest = false;

		/// <summary>
		/// Ignored while stage select is locked or a join is already pending. IsJoinRequest is
		/// cleared by the join callback.
		/// </summary>
		void PortalMatchingJoinRoomForShortcut(FeedMessageData feed)
		{
			if (stageSelectControl.IsLock)
			{
				return;
			}

			if (IsJoinRequest)
			{
				return;
			}

			var param = (InviteFeedParameters)feed.param;
			IsJoinRequest = true;
			stageSelectControl.JoinRoomForShortcut(param.RoomCode, () =>
			{
				IsJoinRequest = false;
			});
		}

		/// <summary>
		/// Searches rooms by code only, with no stage filter. OnEnd receives true with the room
		/// list, or false with null on an error.
		/// </summary>
		void RequestApiBattleRoomList(string roomCode, Action<bool, List<Room>> OnEnd)
		{
			var request = new BattleRoomListRequest();
			request.MasterStageIdNullable = null;
			request.RoomCodeNullable = roomCode;
			var api = new ApiBattleRoomList(request);
			api.Initialize(ApiErrorConfig.eSCREENID.INPUT_PARTYCODE,
				(data) =>
				{
					var temp = (ApiBattleRoomList)data;
					OnEnd(true, temp.ApiResponse.Value.Rooms);
				},
				(data,reaction) =>
				{
					OnEnd(false, null);
				});				
			WebRequestManager.WebRequest(api);

		}

		void RequestFreeMatchingStageStartAPIFromScenario(StageData stage)
		{
			new RequestFreeMatchingStageStart(ApiErrorConfig.eSCREENID.FREEMATCHING_STAGEDETAIL, this, OnApiBattleStartError, stage, true);
		}

		void RequestFreeMatchingStageStartAPI(StageData stage)
		{
			new RequestFreeMatchingStageStart(ApiErrorConfig.eSCREENID.FREEMATCHING_STAGEDETAIL, this, OnApiBattleStartError, stage, false);
		}

		/// <summary>
		/// On a non-fatal failure, fades out any scenario and sends stage select back to the lobby
		/// top. On a fatal error it does nothing.
		/// </summary>
		void OnApiBattleStartError(ApiBase api)
		{
			if (!WebRequestManager.IsEmergenceFatalApiError)
			{
				G.dataloadManager.StartCoroutine(ScenarioTask.FadeOutToReleaseScenarioTask(0, Tips.eSTAGESTATE.NONE, true));
				CloseToQuestTop();
			}
		}

		void RequestPortalMatchingFromOwner(BattleStartInfo battleStartInfo)
		{
			G.taskScheduler.PostMessage(TaskType.ChatTask, ChatMessageID_PrepareBattleStart, null);
			new RequestPortalMatchingStageStart(ApiErrorConfig.eSCREENID.FREEMATCHING_STAGEDETAIL, this, OnApiPotalMatchingError, battleStartInfo);
		}

		/// <summary>
		/// Stage select stays open when the error is a fatal API error or
		/// ERROR_CODE_MEMBERS_NOT_READY. Any other error sends it back to the lobby top.
		/// </summary>
		void OnApiPotalMatchingError(ApiBase api)
		{
			if (!WebRequestManager.IsEmergenceFatalApiError && api.m_errorCode != Constants.ERROR_CODE_MEMBERS_NOT_READY)
			{
				CloseToQuestTop();
			}
		}

		/// <summary>
		/// A member of a filled portal room goes straight to the boss stage, passing the room's
		/// stage and room ID as portal matching args.
		/// </summary>
		void RequestPortalMatchingFromMember(Room joinedRoom)
		{
			G.taskScheduler.PostMessage(TaskType.ChatTask, ChatMessageID_PrepareBattleStart, null);
			var stageId = (ushort)joinedRoom.MasterStageId;
			G.g_stageTask = new BossTask(stageId, true, new PortalMatchingArgs(stageId, (uint)joinedRoom.Id));
			LoadTaskManager.Load(new LoadTask.LoadSetting(this, G.g_stageTask, stageId, false, Tips.eSTAGESTATE.PUSH_START));
		}
		#endregion

		#region BattleResultTransition

		/// <summary>
		/// Builds the result transition panel and opens it for the stage just played. It waits
		/// until the panel reports IsDone, then closes it.
		/// </summary>
		IEnumerator StartStageTransition(bool isPortalMatching, Action jumpDirectPortalMatchig, Action jumpCharacterTop, bool isWin)
		{
			transitionComponent = Transition(jumpDirectPortalMatchig, jumpCharacterTop);
			transitionComponent.OpenForLobby(G.stageDataHolder[m_args.FromStageId], isPortalMatching, isWin);
			while (!transitionComponent.IsDone)
			{
				yield return null;
			}
			transitionComponent.Close();
		}

		/// <summary>
		/// Wires the panel's callbacks. Making or finding a room runs the local action, then the
		/// caller's jump callback. The character button calls only the caller's callback.
		/// </summary>
		BattleResultTransitionComponent Transition(Action jumpDirectPortalMatchig, Action jumpCharacterTop)
		{
			ushort panelId = m_UIManager.addPanel("UI/Global/Component/pre_Pnl_Result_Transition_Lobby");
			if (panelId == 0)
			{
				TriLogger.Log("Pre_Pnl_Result_Transition ui error!!");
				return null;
			}

			var component = m_UIManager.getGameObject(panelId).AddComponent<BattleResultTransitionComponent>();
			component.SetCloser(panelId, m_UIManager);
			component.OnClose = StageTransitionClose;
			component.OnSelectStage = StageTransitionOnSelectStage;
			component.OnGotoCharacter = () =>
			{
				if (jumpCharacterTop != null)
				{
					jumpCharacterTop();
				}
			};
			component.OnMakeRoom = () =>
			{
				StageTransitionRoomMake();
				if (jumpDirectPortalMatchig != null)
				{
					jumpDirectPortalMatchig();
				}
			};
			component.OnFindRoom = () =>
			{
				StageTransitionRoomFind();
				if (jumpDirectPortalMatchig != null)
				{
					jumpDirectPortalMatchig();
				}
			};
			return component;
		}

		void StageTransitionClose()
		{
			transitionComponent.Close();
		}

		/// <summary>
		/// Closes the panel, plays the next stage's start scenario through stage select, then
		/// starts free matching. The screen ID for error handling follows whether the stage just
		/// left was a boss stage. The error callback is empty.
		/// </summary>
		void StageTransitionOnSelectStage(StageData gotoStage)
		{
			StageTransitionClose();
			OnPlayStartScenarioForBattleTransition(gotoStage, (stage, isScenarioPlaying) =>
			{
				var fromStage = G.stageDataHolder[m_args.FromStageId];
				var screenId = fromStage.IsBossStage ? ApiErrorConfig.eSCREENID.BOSS_RESULT : ApiErrorConfig.eSCREENID.ZAKO_RESULT;
				new RequestFreeMatchingStageStart(screenId, this, (api) => { }, stage, isScenarioPlaying);
			});
		}

		void StageTransitionRoomMake()
		{
			StageTransitionClose();
			OpenPortalMatchingRoomMake();
		}

		void StageTransitionRoomFind()
		{
			StageTransitionClose();
			OpenPortalMatchingRoomFind();
		}

		#endregion

		#region Transition

		/// <summary>
		/// Lobby quest button. After the stage menu checks pass, OpenStageSelect closes the lobby
		/// menu in Q_CLOSE_TW_WAIT, and the end of that close opens stage select.
		/// </summary>
		void OnPushMatchingSelect()
		{
			if (IsUIOpenPlaying())
			{
				return;
			}

			StageMenuOpenCheckTransition.Start(OpenStageSelect);
		}

		/// <summary>
		/// Trace: Q_CLOSE_TW_WAIT ends in OnFinishedPlayTween, which opens stage select and sets
		/// MS_OPEN_TW_WAIT. That open ends in MS_WAIT.
		/// </summary>
		void OpenStageSelect()
		{
			StartStageSelect();
			m_State = eSTATE.Q_CLOSE_TW_WAIT;
			m_LobbyScreenComponent.Close(OnFinishedPlayTween);
		}

		/// <summary>
		/// This overload skips the IsUIOpenPlaying check and opens a stage detail directly once the
		/// stage menu checks pass.
		/// </summary>
		void OnPushMatchingSelect(ushort directOpenStageId)
		{
			StageMenuOpenCheckTransition.Start(()=>
				{
					OpenStageDetail(directOpenStageId);
				});
		}

		/// <summary>
		/// Opens the stage detail through stage select and sets MS_OPEN_TW_WAIT right away. The
		/// lobby close callback then settles it into MS_WAIT and runs TutorialCallback if set.
		/// </summary>
		void OpenStageDetail(ushort directOpenStageId)
		{
			StageSelectForShortcut(StageData.Get(directOpenStageId));
			G.taskScheduler.PostMessage(TaskType.HeaderFooterTask, FooterMessageID_SetBackButtonActive, true);
			m_State = eSTATE.MS_OPEN_TW_WAIT;
			m_LobbyScreenComponent.Close(OnFinishedPlayTween);
		}

		void DirectJoinPortanMatchingRoomFromFeed(FeedMessageData feed)
		{
			var param = (InviteFeedParameters)feed.param;
			StageMenuOpenCheckTransition.Start(()=>
				{
					PortalMatchingJoinRoomForShortcut(feed);
				});
		}

		void OnPushPortalMatchingRoomMake()
		{
			StageMenuOpenCheckTransition.Start(OpenPortalMatchingRoomMake);
		}


		void OpenPortalMatchingRoomMake()
		{
			PortalMatchingRoomMakeForShortcut();
			
			G.taskScheduler.PostMessage(TaskType.HeaderFooterTask, FooterMessageID_SetBackButtonActive, true);
			m_State = eSTATE.MS_OPEN_TW_WAIT;
			m_LobbyScreenComponent.Close(OnFinishedPlayTween);
		}

		void OnPushPortalMatchingRoomList()
		{
			StageMenuOpenCheckTransition.Start(OpenPortalMatchingRoomMake);
		}

		void OpenPortalMatchingRoomFind()
		{
			PortalMatchingRoomFindForShortcut();
			
			G.taskScheduler.PostMessage(TaskType.HeaderFooterTask, FooterMessageID_SetBackButtonActive, true);
			m_State = eSTATE.MS_OPEN_TW_WAIT;
			m_LobbyScreenComponent.Close(OnFinishedPlayTween);
		}

		/// <summary>
		/// The store task gets a close callback. The state goes NS_OPEN_TW_WAIT, then NS_WAIT when
		/// the lobby close ends. On close, CloseNormalStore switches to NS_BACK_TW_WAIT and reopens
		/// the lobby.
		/// </summary>
		void OpenNormalStore()
		{
			if (IsUIOpenPlaying())
			{
				return;
			}

			m_State = eSTATE.NS_OPEN_TW_WAIT;

			G.taskScheduler.SendMessage(TaskType.StoreControlTask, StoreControlTask.MessageID_OpenNormal, new Action(RequestCloseNormalStore));

			m_LobbyScreenComponent.Close(OnFinishedPlayTween);
		}

		void RequestCloseNormalStore()
		{
			var task = G.taskScheduler.GetTask(TaskType.QuestTask) as QuestTask;
			if (task != null)
			{
				task.CloseNormalStore();
			}
		}

		/// <summary>
		/// Advances at once: the NS_BACK_TW_WAIT case reopens the lobby menu and sets
		/// START_TW_WAIT, then the store badges are refreshed.
		/// </summary>
		void CloseNormalStore()
		{
			m_State = eSTATE.NS_BACK_TW_WAIT;
			OnFinishedPlayTween();
			UpdateStoreAlert();
		}

		void OpenRevengeStore()
		{
			if (IsUIOpenPlaying())
			{
				return;
			}

			m_State = eSTATE.NS_OPEN_TW_WAIT;

			G.taskScheduler.SendMessage(TaskType.StoreControlTask, StoreControlTask.MessageID_OpenRevenge, new Action(RequestCloseRevengeStore));

			m_LobbyScreenComponent.Close(OnFinishedPlayTween);
		}

		void RequestCloseRevengeStore()
		{
			var task = G.taskScheduler.GetTask(TaskType.QuestTask) as QuestTask;
			if (task != null)
			{
				task.CloseRevengeStore();
			}
		}

		void CloseRevengeStore()
		{
			m_State = eSTATE.NS_BACK_TW_WAIT;
			OnFinishedPlayTween();
			UpdateStoreAlert();
		}

		/// <summary>
		/// Clears the limited store badge on open. The close callback goes straight to
		/// CloseLimitedStore, without the scheduler lookup or the badge refresh the other stores
		/// use.
		/// </summary>
		void OpenLimitedStore()
		{
			if (IsUIOpenPlaying())
			{
				return;
			}

			m_LobbyScreenComponent.LimitedStoreButton.SetAlertActive(false);
			m_State = eSTATE.NS_OPEN_TW_WAIT;

			G.taskScheduler.SendMessage(TaskType.StoreControlTask, StoreControlTask.MessageID_OpenLimited, new Action(CloseLimitedStore));

			m_LobbyScreenComponent.Close(OnFinishedPlayTween);
		}

		void CloseLimitedStore()
		{
			m_State = eSTATE.NS_BACK_TW_WAIT;
			OnFinishedPlayTween();
		}

		/// <summary>
		/// Single place where m_State advances after a tween or close. Open states settle into
		/// their WAIT state. Q_CLOSE opens stage select. The back states reopen the lobby menu in
		/// START_TW_WAIT, which settles into START with models shown. States without a case, such
		/// as MT_WAIT, are left unchanged.
		/// </summary>
		void OnFinishedPlayTween()
		{
			switch (m_State)
			{
				case eSTATE.START_TW_WAIT:
				{
					m_State = eSTATE.START;
					G.taskScheduler.SendMessage(TaskType.ChatTask, ChatMessageID_SetMyPlayerModelActive, true);
					G.taskScheduler.SendMessage(TaskType.ChatTask, ChatMessageID_SetLobbyPlayerModelsActive, true);
					G.taskScheduler.SendMessage(TaskType.HeaderFooterTask, FooterMessageID_SetBackButtonActive, false);
					break;
				}
				case eSTATE.Q_CLOSE_TW_WAIT:
				{
					// Passes itself as the callback for the end of the tween, so the end of the
					// stage select open comes back here as MS_OPEN_TW_WAIT.
					OpenStageSelect(OnFinishedPlayTween);
					G.taskScheduler.SendMessage(TaskType.HeaderFooterTask, FooterMessageID_SetBackButtonActive, true);
					m_State = eSTATE.MS_OPEN_TW_WAIT;
					break;
				}
				case eSTATE.MS_OPEN_TW_WAIT:
				{
					if(TutorialCallback != null)
					{
						TutorialCallback();
					}
					m_State = eSTATE.MS_WAIT;
					break;
				}

				case eSTATE.MS_BACK_TW_WAIT:
				{
					RemoveStageSelect();
					m_LobbyScreenComponent.Open(OnFinishedPlayTween);
					m_State = eSTATE.START_TW_WAIT;
					break;
				}
				case eSTATE.MT_OPEN_TW_WAIT:
				{
					m_State = eSTATE.MT_WAIT;
					break;
				}

				case eSTATE.NS_OPEN_TW_WAIT:
				{
					m_State = eSTATE.NS_WAIT;
					break;
				}

				case eSTATE.NS_BACK_TW_WAIT:
				{
					m_LobbyScreenComponent.Open(OnFinishedPlayTween);
					G.taskScheduler.SendMessage(TaskType.HeaderFooterTask, FooterMessageID_SetBackButtonActive, false);
					m_State = eSTATE.START_TW_WAIT;
					break;
				}

				case eSTATE.AR_OPEN_TW_WAIT:
				{
					m_State = eSTATE.AR_WAIT;
					break;
				}
			}
		}

		/// <summary>
		/// Starts closing the mission list unless a transition is running or the list is already
		/// closed.
		/// </summary>
		public void CloseMissionList()
		{
			if (uiProgress != null)
			{
				return;
			}

			if (!missionTopController.IsOpend)
			{
				return;
			}

			uiProgress = UICloseProgress(null);
		}

		/// <summary>
		/// Asks the mission clear task for missions with links and shows each one as a dialog in
		/// turn. It stops at the first link the player follows. The list is reset in the mission
		/// clear task after the loop, whether or not a link was chosen.
		/// </summary>
		IEnumerator ResultClearMissionJumpTransition(Action onLinkOpen, Action onLinkClose, Action<Mission.eLINK> onSelectLink)
		{
			var clearedMissions = (List<Mission>)G.taskScheduler.SendMessage(TaskType.MissionClearTask, MissionClearTask.MessageID_GetClearedLinkMissions, null);
			if (clearedMissions.Count == 0)
			{
				TriLogger.LogDebug("ResultClearMissionJumpTransition : CleardMissionId is zero");
			}

			foreach (Mission mission in clearedMissions)
			{
				Mission.eLINK selectedLink = Mission.eLINK.NONE;
				var waitClose = OpenMissionTransitionDialog(mission,
					(select) =>
					{
						selectedLink = select;
					});

				onLinkOpen();

				while (waitClose.MoveNext())
				{
					yield return waitClose.Current;
				}

				onLinkClose();

				if (selectedLink != Mission.eLINK.NONE)
				{
					onSelectLink(selectedLink);
					break;
				}

			}

			G.taskScheduler.SendMessage(TaskType.MissionClearTask, MissionClearTask.MessageID_ResetClearedLinkMissions, null);
		}

		/// <summary>
		/// TRANSITION_OK rewards show only OK; other rewards show Close and OK. OK reports the
		/// mission's link after the dialog closes, and Close only ends the wait. The coroutine runs
		/// until showDialog clears.
		/// </summary>
		IEnumerator OpenMissionTransitionDialog(Mission mission, Action<Mission.eLINK> onJump)
		{
			var showDialog = true;

			var modal = new CommonModalWindowData();
			modal.text = mission.TransitionMessage;

			var onOk = new CommonModalWindowData.ButtonSetting(
				(CommonModalWindowData.eBUTTONCAPTION.ok), 
				() => 
				{
					CommonUITask.CloseModalDialog(() => 
						{
							onJump(mission.TransitionLink);
							showDialog = false;
						});
				});

			if(mission.reward_type == Mission.eREWARD_TYPE.TRANSITION_OK)
			{
				modal.SetButton(onOk);
			}
			else
			{
				modal.SetButton(
					new CommonModalWindowData.ButtonSetting(
						(CommonModalWindowData.eBUTTONCAPTION.close), 
						() => 
						{
							CommonUITask.CloseModalDialog(() => 
								{
									showDialog = false;
								});
						}),
					onOk);
			}

			CommonUITask.OpenModalDialog(modal);

			while(showDialog)
			{
				yield return null;
			}
		}
		#endregion
		#region Task_Detail

		/// <summary>
		/// Number of usable stand positions: the length of TownParams playerPositions, capped by
		/// config parameter 4099 in LoadAreaMap.
		/// </summary>
		public int MaxTownStandPosition { get; private set; }
		/// <summary>
		/// The order matters. The placement search treats a lower value as higher priority: MYSELF,
		/// then FELLOWSOLDIER, then FRIEND_OR_GUILD, then OTHER.
		/// </summary>
		public enum eRELATIONSHIP : byte
		{
			MYSELF,
			FELLOWSOLDIER,
			FRIEND_OR_GUILD,
			OTHER,
		}

		/// <summary>
		/// One lobby member's look, relationship, last action time and stand position.
		/// HiddenPosition (-1) means the member currently has no model placed.
		/// </summary>
		public class RoomMemberInfo
		{
			public RoomMemberInfo( string friendCode, Exterior exterior, eRELATIONSHIP relationship )
			{
				this.FriendCode = friendCode;
				SetExterior(exterior);
				this.Relationship = relationship;
				UpdateActionTime();
				StandPosition = HiddenPosition;
			}
			public string FriendCode { get; private set; }
			public eRELATIONSHIP Relationship { get; private set; }
			public Exterior exterior { get; private set; }
			public DateTime LastActionTime { get; private set; } 
			public int StandPosition { get; private set; }
			public LobbyNpcComponent Component { get; private set; }

			public void SetExterior( Exterior exterior )
			{
				this.exterior = exterior;
			}

			public void UpdateActionTime()
			{
				LastActionTime = G.gameDateTime.Now;
			}

			/// <summary>
			/// True when the last action was more than NoReactionTime (5) minutes ago. For example,
			/// an action 6 minutes ago gives true, and such a member can be replaced at their
			/// position.
			/// </summary>
			public bool IsNoReaction
			{
				get
				{
					return ( G.gameDateTime.Now - LastActionTime ).TotalMinutes > NoReactionTime;
				}
			}

			/// <summary>
			/// A member counts as placed only with a live component and a real stand position.
			/// RemoveModel clears both.
			/// </summary>
			public bool IsSpawned
			{
				get 
				{
					return (Component != null && StandPosition != HiddenPosition);
				}
			}

			public bool CanPopBalloon
			{
				get
				{
					return (BalloonPopTransform != null);
				}
			}

			/// <summary>
			/// Head node of the model, used as the balloon anchor. It is null when the member is
			/// not placed, has no model, or the model has expired.
			/// </summary>
			public Transform BalloonPopTransform
			{
				get
				{
					if(IsSpawned == false || Component.Model == null || Component.Model.State == LANRIVEX.Units.eUNITSTATE.EXPIRE)
					{
						return null;
					}
					return Component.Model.GetNodeTransform(LANRIVEX.Units.eMODELNODES.HEAD);
				}
			}

			/// <summary>
			/// Records the stand position before creating the model. positionData gives the XZ
			/// position and Y rotation, and the height is fixed at 0.
			/// </summary>
			public void SpawnModel( int position, GameObject factoryRoot, TownCharacterPosition positionData, Action<string> onSpawnComplete )
			{
				StandPosition = position;
				Component = LobbyNpcComponent.InstantiateNpc
					(
							factoryRoot.transform, 
							FriendCode, 
							exterior, 
							new Vector3( positionData.posXZ.x, 0, positionData.posXZ.y ), 
							Quaternion.Euler( 0, positionData.rotY, 0 ),
							onSpawnComplete
					);
			}
			/// <summary>
			/// Resets to hidden only when a component exists, so calling it on an unplaced member
			/// changes nothing.
			/// </summary>
			public void RemoveModel()
			{
				if ( Component != null )
				{
					StandPosition = HiddenPosition;
					Component.Remove();
					Component = null;
				}
			}

			/// <summary>
			/// Positions past config parameters 4100 plus 4101 count as small-balloon positions.
			/// For example, with a sum of 8, positions 9 and up.
			/// </summary>
			public bool IsSmallBalloonPosition
			{
				get 
				{
					int maxSlotCount = G.configParamHolder.Param<int>(4100) + G.configParamHolder.Param<int>(4101);
					return StandPosition > maxSlotCount; 
				}
			}
		}

		/// <summary>
		/// NoReactionTime is in minutes and read by IsNoReaction. HiddenPosition marks an unplaced
		/// member. PlayerTownPosition is the slot kept for the player's own model.
		/// </summary>
		static readonly float NoReactionTime = 5;
		static readonly int HiddenPosition = -1;
		static readonly int PlayerTownPosition = 0;

		/// <summary>
		/// Lobby members keyed by friend code, including the player. Entries stay until
		/// OnReleaseForTown clears the dictionary.
		/// </summary>
		Dictionary<string, RoomMemberInfo> m_LobbyMemberList = new Dictionary<string, RoomMemberInfo>();
		List<string> fellowSoldierFriendCodes = new List<string>();

		void OnReceiveArgsForTown(EntryArgs args)
		{
			if (args != null && args.FellowSoldierFriendCodes != null)
			{
				fellowSoldierFriendCodes = args.FellowSoldierFriendCodes;
			}
		}

		void OnReleaseForTown()
		{
			this.m_LobbyMemberList.Clear();
		}

		/// <summary>
		/// The checks run in order and the first match wins, so a fellow soldier who is also a
		/// friend ranks as FELLOWSOLDIER. Friends and guild members share FRIEND_OR_GUILD.
		/// </summary>
		public eRELATIONSHIP GetRelationship( string friendCode )
		{
			// 自分自身か？
			if (friendCode == G.UserInfo.FriendCode)
			{
				return eRELATIONSHIP.MYSELF;
			}
			 
			//戦友登録？
			if( fellowSoldierFriendCodes.Exists( (code) => code == friendCode ) )
			{
				return eRELATIONSHIP.FELLOWSOLDIER;
			}
			// 誰カの フレンド登録 ?
			if( G.FriendModel.IsFriend(friendCode) )
			{
				return eRELATIONSHIP.FRIEND_OR_GUILD;
			}
			// 同じギルドのメンバー ? 
			if(G.GuildModel.IsMyGuildMember(friendCode)) 
			{
				return eRELATIONSHIP.FRIEND_OR_GUILD;
			}
			
			return eRELATIONSHIP.OTHER;
		}

		/// <summary>
		/// Cycles through 1 to MaxTownStandPosition - 1. For example, with a max of 4 it returns 1,
		/// 2, 3, 1, and so on.
		/// </summary>
		int GetNextSpawnPosition()
		{
			if( posindex >= MaxTownStandPosition  )
			{
				posindex = 1;
			}
			return posindex++;
		}

		/// <summary>
		/// The player's model goes to position 0 on every call. It is removed and spawned again
		/// with the new look each time.
		/// </summary>
		void UpdateMyPlayerModel(Exterior exterior)
		{
			exterior.ToString();
			var friendCode = G.UserInfo.FriendCode;

			if (!m_LobbyMemberList.ContainsKey(friendCode))
			{
				m_LobbyMemberList.Add(friendCode, new RoomMemberInfo(friendCode, exterior, GetRelationship(friendCode)));
			}
			else
			{
				m_LobbyMemberList[friendCode].UpdateActionTime();
			}

			m_LobbyMemberList[friendCode].RemoveModel();
			m_LobbyMemberList[friendCode].SetExterior(exterior);
			m_LobbyMemberList[friendCode].SpawnModel( PlayerTownPosition, m_CharacterFactoryRoot, m_ArtTownParamsComponent.playerPositions[PlayerTownPosition], null);
		}

		void UpdateLobbyPlayerModels( IDictionary<string, Exterior> exteriors )
		{
			foreach (var pair in exteriors)
			{
				OnReceivedAction(pair.Key, pair.Value);
			}
		}

		/// <summary>
		/// Adds an unknown member with this look, or refreshes the action time of a known one; a
		/// known member keeps the look stored earlier. An unplaced member is spawned and its
		/// position is sent to chat once the model is ready. A placed member's position is sent at
		/// once.
		/// </summary>
		void OnReceivedAction(string friendCode, Exterior exterior )
		{
			if ( !m_LobbyMemberList.ContainsKey( friendCode) )
			{
				m_LobbyMemberList.Add( friendCode, new RoomMemberInfo( friendCode, exterior, GetRelationship( friendCode ) ));
			}
			else
			{
				m_LobbyMemberList[friendCode].UpdateActionTime();
			}
			
			if ( !m_LobbyMemberList[friendCode].IsSpawned )
			{
				Spawn( m_LobbyMemberList[friendCode], GetTownPositionState(),
					(playerFriendCode) =>
					{
						G.taskScheduler.SendMessage(TaskType.ChatTask, ChatTask.MessageID_UpdatePlayerPosition, m_LobbyMemberList[playerFriendCode]);
					} );
			}
			else
			{
				G.taskScheduler.SendMessage(TaskType.ChatTask, ChatTask.MessageID_UpdatePlayerPosition, m_LobbyMemberList[friendCode]);
			}
		}

		/// <summary>
		/// Occupancy by stand position, built from the members currently placed and sized to
		/// MaxTownStandPosition.
		/// </summary>
		bool[] GetTownPositionState()
		{
			var currentStates = new bool[MaxTownStandPosition];
			foreach (var roomMember in m_LobbyMemberList.Values)
			{
				if (roomMember.IsSpawned)
				{
					currentStates[roomMember.StandPosition] = true;
				}
			}
			return currentStates;
		}

		/// <summary>
		/// Fellow soldiers use positions 1 and 2. Friends and guild members start at 3, for config
		/// parameters 4100 plus 4101 positions. Others, and the player, scan from 1 to the end;
		/// with a max of 12 that is 1 to 11.
		/// </summary>
		void GetStandPositionRange(eRELATIONSHIP relationship, out int startIndex, out int maxMember)
		{
			startIndex = 0;
			maxMember = 0;
			switch (relationship)
			{
			case eRELATIONSHIP.FELLOWSOLDIER:
				startIndex = 1;
				maxMember = 2;
				break;
			case eRELATIONSHIP.FRIEND_OR_GUILD:
				startIndex = 3;
				maxMember = G.configParamHolder.Param<int>(4100) + G.configParamHolder.Param<int>(4101);
				break;
			default:
				startIndex = 1;
				maxMember = MaxTownStandPosition - startIndex;
				break;
			}
		}

		/// <summary>
		/// Finds a free or replaceable position in the member's range. The member being replaced is
		/// removed before the new model is spawned. If no position is found, the member stays
		/// hidden.
		/// </summary>
		void Spawn( RoomMemberInfo activatedExterior, bool[] positionState, Action<string> onSpawnComplete )
		{
			int startIndex = 0;
			int maxMember = 0;
			GetStandPositionRange(activatedExterior.Relationship, out startIndex, out maxMember);

			int spawnPosition;
			RoomMemberInfo swapTarget;

			if (activatedExterior.Relationship != eRELATIONSHIP.OTHER)
			{// ゾーン範囲で表示座標の入れ替え
				FindSpawnPositionForZone(activatedExterior, positionState, startIndex, maxMember, out swapTarget, out spawnPosition);
			}
			else
			{// プレイヤーの立ち位置全体から入れ替え
				FindSpawnPositionForOtherMember(activatedExterior, positionState, startIndex, maxMember, out swapTarget, out spawnPosition);
			}

			if (spawnPosition != HiddenPosition)
			{
				if (swapTarget != null)
				{
					swapTarget.RemoveModel();
				}

				activatedExterior.SpawnModel(spawnPosition, m_CharacterFactoryRoot, m_ArtTownParamsComponent.playerPositions[spawnPosition], onSpawnComplete);
			}
		}

		/// <summary>
		/// Scans the range in order, and the first free position wins. Failing that, it replaces
		/// the lowest-priority member ranked below the newcomer, oldest action first among equals,
		/// or else the oldest idle member past NoReactionTime. Example: a fellow soldier facing
		/// positions 1 and 2 held by an OTHER and a friend replaces the OTHER.
		/// </summary>
		void FindSpawnPositionForZone(RoomMemberInfo activatedExterior, bool[] positionState, int startIndex, int maxMember, out RoomMemberInfo swapTarget, out int spawnPosition)
		{
			spawnPosition = HiddenPosition;
			swapTarget = null;
			for (int i = 0; i < maxMember; i++)
			{
				var pos = startIndex + i;
				if (!positionState[pos])
				{
					spawnPosition = pos;
					break;
				}
				var other = m_LobbyMemberList.First(item => item.Value.StandPosition == pos).Value;
				if (swapTarget != null && swapTarget.Relationship > other.Relationship)
				{
					continue;
				}
				if (activatedExterior.Relationship < other.Relationship)
				{
					if (swapTarget == null)
					{
						swapTarget = other;
						spawnPosition = pos;
					}
					else if (swapTarget.Relationship < other.Relationship)
					{
						swapTarget = other;
						spawnPosition = pos;
					}
					else if (other.LastActionTime < swapTarget.LastActionTime)
					{
						swapTarget = other;
						spawnPosition = pos;
					}
				}
				else
				{
					if (other.IsNoReaction)
					{
						if (swapTarget == null)
						{
							swapTarget = other;
							spawnPosition = pos;
						}
						else if (other.LastActionTime < swapTarget.LastActionTime)
						{
							swapTarget = other;
							spawnPosition = pos;
						}
					}
				}
			}
		}

		/// <summary>
		/// First free position wins. Otherwise members ranked above the newcomer are skipped, but
		/// no rank is above OTHER, so any member idle past NoReactionTime can be replaced. The
		/// oldest action time wins.
		/// </summary>
		void FindSpawnPositionForOtherMember(RoomMemberInfo activatedExterior, bool[] positionState, int startIndex, int maxMember, out RoomMemberInfo swapTarget, out int spawnPosition)
		{
			spawnPosition = HiddenPosition;
			swapTarget = null;
			for (int i = 0; i < maxMember; i++)
			{
				var pos = startIndex + i;
				if (!positionState[pos])
				{
					spawnPosition = pos;
					break;
				}
				var other = m_LobbyMemberList.First(item => item.Value.StandPosition == pos).Value;
				if (activatedExterior.Relationship < other.Relationship)
				{
					continue;
				}

				if (other.IsNoReaction)
				{
					if (swapTarget == null)
					{
						swapTarget = other;
						spawnPosition = pos;
					}
					else if (other.LastActionTime < swapTarget.LastActionTime)
					{
						swapTarget = other;
						spawnPosition = pos;
					}
				}
			}
		}

		/// <summary>
		/// Renames the player's placed model after a user name change, if the player is in the
		/// member list.
		/// </summary>
		void UpdateMyUserName()
		{
			var component = GetMyRoomMemberInfo();
			if (component != null)
			{
				component.Component.UpdateUserName(G.UserInfo.username);
			}
		}

		public RoomMemberInfo GetMyRoomMemberInfo()
		{
			if (m_LobbyMemberList != null && m_LobbyMemberList.ContainsKey(G.UserInfo.FriendCode))
			{
				return m_LobbyMemberList[G.UserInfo.FriendCode];
			}
			return null;
		}

		public List<RoomMemberInfo> GetRoomMemberInfo(Func<RoomMemberInfo, bool> IsTarget)
		{
			var Targets = new List<RoomMemberInfo>();
			foreach (var item in m_LobbyMemberList.Values)
			{
				if(IsTarget(item))
				{
					Targets.Add(item);
				}
			}
			return Targets;
		}

		void RefrehRoomMembersNameColor()
		{
			foreach (var roomMember in m_LobbyMemberList.Values)
			{
				roomMember.Component.RefreshNamePlateColor();
			}
		}
		#endregion
		#region Sub

		void CameraChange(eTOWNCAMERA camIndex)
		{
			CameraChange(camIndex, Vector3.zero);
		}

		/// <summary>
		/// Reads townCameras at camIndex. A field of view below 1 or above 179 is replaced with 60,
		/// and both the camera and target points are shifted by targetOffset. It then starts a
		/// timed move. Missing camera data or a missing Art_CameraControll ends the call without a
		/// move.
		/// </summary>
		void CameraChange(eTOWNCAMERA camIndex, Vector3 targetOffset)
		{
			var m_MainCamera = m_CameraGroupRoot.transform.Find(LANRIVEX.C.CAMERAGROUP_MAINCAMERA_PATH).gameObject;

			if( (int)camIndex > m_ArtTownParamsComponent.townCameras.Length )
			{
				return;
			}

			var cameraData = m_ArtTownParamsComponent.townCameras[(int)camIndex];
			if ( cameraData == null )
			{
				return;
			}
			TriLogger.Log("camera info:" + cameraData.animationName);

			var cameramove = m_CameraGroupRoot.GetComponent<Art_CameraControll>();
			if( cameramove == null )
			{
				return;
			}

			var fieldOfView = cameraData.fieldOfView;
			// For example, camera data with a field of view of 0 gets 60.
			if( fieldOfView < 1 || fieldOfView > 179 )
			{
				fieldOfView = 60f;
			}

			m_MainCamera.GetComponent<Camera>().fieldOfView = fieldOfView;

			Vector3 toPosition = cameraData.targetPosition + targetOffset;
			Vector3 fromPosition = cameraData.cameraPosition + targetOffset;
			Debug.Log("camera:" + fromPosition.x + "," + fromPosition.y + "," + fromPosition.z);
			Debug.Log("target:" + toPosition.x + "," + toPosition.y + "," + toPosition.z);
			cameramove.setTimeCamera(fromPosition, toPosition, cameraData.moveTime, cameraData.easeType);
		}

		#endregion

		#region Select

		/// <summary>
		/// Gates model taps. It is toggled through MessageID_SetEnableCharacterClick, and turning
		/// it off closes any open profile.
		/// </summary>
		bool EnableCharacterClick { get; set; }

		void SetEnableCharacterClick(bool isEnable)
		{
			EnableCharacterClick = isEnable;
			if ( !EnableCharacterClick && selectedNpc != null)
			{
				CloseProfile();
			}
		}

		/// <summary>
		/// Non-null while a member's profile is open. ResetLongShot sets it back to null.
		/// </summary>
		private LobbyNpcComponent selectedNpc = null; // クリックした先にいたキャラ
		Camera townCamera;

		void CreatePlayerProfileUI()
		{
			// handle player profile panel
			m_PnlLobbyPlayerProfile = m_UIManager.addPanel("UI/Common/Component/pre_Pnl_LobbyPlayerProfile");
			if (m_PnlLobbyPlayerProfile == 0)
			{
				TriLogger.Log("pre_Pnl_LobbyPlayerProfile load error");
				return;
			}
			profileUI = m_UIManager.getTransform(m_PnlLobbyPlayerProfile).gameObject.AddComponent<LobbyPlayerProfileComponent>();
			m_UIManager.setActive(m_PnlLobbyPlayerProfile, false);
		}

		/// <summary>
		/// On a tap, opens the tapped member's profile, or closes the open one when nothing is hit.
		/// Taps are ignored before loading completes, while taps are disabled, over UI, or while
		/// the profile is closing.
		/// </summary>
		void OnLateUpdate_CharacterSelect()
		{
			if (m_LoadState != eLOADSTATE.LOAD_COMPLETE)
			{
				return; // まだロード完了してないよ
			}
			if ( !EnableCharacterClick )
			{
				return; // タッチ処理サボり
			}
			if (Input.GetMouseButtonDown(0))
			{
				if ( CantPickupNPC() )
				{
					return; // タッチ処理サボり
				}


				var newNpc = PickupNpc();
				if (newNpc != null)
				{
					OpenProfile(newNpc);
				}
				else if (selectedNpc != null)
				{
					CloseProfile();
				}
			}
		}

		/// <summary>
		/// Hides the lobby menu, fades out other models and zooms in, then requests the profile.
		/// The result is shown only if the same member is still selected, so a late answer for an
		/// earlier tap is dropped.
		/// </summary>
		void OpenProfile(LobbyNpcComponent newNPC)
		{
			selectedNpc = newNPC;
			G.taskScheduler.SendMessage(TaskType.QuestTask, QuestTask.MessageID_EnableOtherProfileScreenMode, true);
			SetCameraZoomHide();
			NpcCloseUp();
			profileUI.PreOpen(selectedNpc.profile.Name);
			G.dataloadManager.StartCoroutine(selectedNpc.RequestProfile(
				(LobbyNpcComponent result) =>
				{
					if (selectedNpc != null && result.FriendCode == selectedNpc.FriendCode)
					{
						profileUI.Open(result);
					}
				}));
		}

		/// <summary>
		/// ResetCameraZoomHide runs before ResetLongShot, because ResetLongShot sets selectedNpc to
		/// null.
		/// </summary>
		void CloseProfile()
		{
			if (selectedNpc != null)
			{
				G.taskScheduler.SendMessage(TaskType.QuestTask, QuestTask.MessageID_EnableOtherProfileScreenMode, false);
				ResetCameraZoomHide();
				ResetLongShot();
			}
		}

		/// <summary>
		/// Caches the town camera and raycasts the Player layer at the tap point. The first hit on
		/// a different member is returned. Hits on the navigator along the way play a random
		/// animation. Tapping the selected member returns null.
		/// </summary>
		LobbyNpcComponent PickupNpc()
		{
			if (townCamera == null)
			{
				var m_MainCamera = m_CameraGroupRoot.transform.Find(LANRIVEX.C.CAMERAGROUP_MAINCAMERA_PATH).gameObject;
				townCamera = m_MainCamera.GetComponent<Camera>();
			}
			if (townCamera == null)
			{// 見えないことにする
				return null;
			}
			var touch = Input.mousePosition;
			var hits = RayCheckModule.GetHitsByScreenPoint(touch.x, touch.y, 1 << LayerMask.NameToLayer("Player"), townCamera);
			foreach (var hit in hits)
			{
				var target = hit.collider.gameObject.GetComponent<LobbyNpcComponent>();
				if (target != null)
				{
					if (selectedNpc == null || selectedNpc.FriendCode != target.FriendCode)
					{
						return target;
					}
				}
				var navi = hit.collider.gameObject.GetComponent<LobbyNavigatorNpcComponent>();
				if (navi != null)
				{
					navi.PlayRandomAnimation();
				}
			}
			return null;
		}

		/// <summary>
		/// The camera moves to the close-up view offset by the member's position. The member turns
		/// to zero rotation over the close-up camera's move time.
		/// </summary>
		void NpcCloseUp()
		{
			CameraChange(eTOWNCAMERA.CHARACTERTAP, selectedNpc.transform.position);
			var from = m_ArtTownParamsComponent.townCameras[2];
			iTween.RotateTo(selectedNpc.gameObject, Vector3.zero, from.moveTime);
		}

		/// <summary>
		/// IsProfileUIClosing blocks new taps until the profile panel's close callback clears it.
		/// </summary>
		void ResetLongShot()
		{
			CameraChange(eTOWNCAMERA.DEFAULT);
			var from = m_ArtTownParamsComponent.townCameras[1];
			iTween.RotateTo(selectedNpc.gameObject, selectedNpc.standEulerRotation, from.moveTime);
			selectedNpc = null;
			IsProfileUIClosing = true;
			profileUI.Close(() => IsProfileUIClosing = false);
		}

		/// <summary>
		/// Turns off every placed member's name plate. The other models get the selected member's
		/// depth for their hide logic.
		/// </summary>
		void SetCameraZoomHide()
		{
			float targetZpos = selectedNpc.transform.position.z;
			foreach (var roomMemberInfo in m_LobbyMemberList.Values)
			{
				if (!roomMemberInfo.IsSpawned)
				{
					continue;
				}
				roomMemberInfo.Component.NamePlate.SetActive(false);
				if (roomMemberInfo.Component == selectedNpc)
				{
					continue;
				}
				roomMemberInfo.Component.SetCameraZoomHide( targetZpos );
			}
		}

		void ResetCameraZoomHide()
		{
			foreach (var roomMemberInfo in m_LobbyMemberList.Values)
			{
				if (!roomMemberInfo.IsSpawned)
				{
					continue;
				}
				roomMemberInfo.Component.ResetCameraZoomHide();
			}
		}

		bool IsProfileUIClosing { get; set; }

		/// <summary>
		/// True while the profile is closing or the tap lands on NGUI UI, so taps on buttons do not
		/// also pick a model.
		/// </summary>
		bool CantPickupNPC()
		{
			if (IsProfileUIClosing)
			{
				return true;
			}
			if (UICamera.Raycast(Input.mousePosition))
			{
				return true;
			}
			return false;
		}

		public bool IsOpenProfile()
		{
			return selectedNpc != null;
		}

		#endregion

		#region Town Walk NPC

		/// <summary>
		/// Current walking NPC per set index. The value is null while a replacement loads, and the
		/// dictionary itself is null before setup and after release.
		/// </summary>
		Dictionary<byte, NowApperWalkNpc> nowAppearNpcs;

		/// <summary>
		/// For each walking NPC set, picks a random prefab and loads it, one set at a time, then
		/// places the navigator. The lambda captures setIndex, but each load is awaited before
		/// setIndex is incremented, so the add uses the current set.
		/// </summary>
		IEnumerator SetupTownWalkNpc()
		{
			nowAppearNpcs = new Dictionary<byte, NowApperWalkNpc>(m_ArtTownParamsComponent.walkNpcSets.Length);
			byte setIndex = 0;
			byte popNpcIndex;
			while (setIndex < m_ArtTownParamsComponent.walkNpcSets.Length)
			{
				var npcSet = m_ArtTownParamsComponent.walkNpcSets[setIndex];
				// UnityEngine.Random.Range with int arguments excludes the max, so the index stays
				// within prefabName.
				popNpcIndex = (byte)UnityEngine.Random.Range(0, npcSet.prefabName.Length);
				Action<LobbyWalkNpcComponent> addNPC = (loadedNpc) => { nowAppearNpcs.Add(setIndex, new NowApperWalkNpc(popNpcIndex, loadedNpc)); };
				yield return G.dataloadManager.StartCoroutine(LoadWalkNpc(npcSet.prefabName[popNpcIndex], addNPC));

				setIndex++;
			}

			PopNavigator();
		}

		void OnReleaseForTownWalkNpc()
		{
			nowAppearNpcs.Clear();
			nowAppearNpcs = null;
			navigatorNpc = null;
		}

		/// <summary>
		/// Destroys the finished walker and loads the next prefab in its set, wrapping to 0. For
		/// example, with 3 prefabs, index 2 becomes 3 and wraps to 0. The entry is null while
		/// loading, so the late update skips it.
		/// </summary>
		void SwitchWalkNpc(byte setIndex, int nowIndex)
		{
			var npcSet = m_ArtTownParamsComponent.walkNpcSets[setIndex];
			var current = nowAppearNpcs[setIndex];

			byte nextIndex = 0;
			if (current.npc != null)
			{
				nextIndex = (byte)(current.npcIndex + 1);
				UnityEngine.Object.Destroy(current.npc.gameObject);
			}
			nowAppearNpcs[setIndex] = null;
			if (npcSet.prefabName.Length <= nextIndex)
			{
				nextIndex = 0;
			}

			G.dataloadManager.StartCoroutine(LoadWalkNpc(npcSet.prefabName[nextIndex], 
				(LobbyWalkNpcComponent loadedNpc) =>
				{
					nowAppearNpcs[setIndex] = new NowApperWalkNpc(nextIndex, loadedNpc);
				}));
		}

		/// <summary>
		/// Collects finished walkers during the scan, so nowAppearNpcs is not changed while it is
		/// being enumerated.
		/// </summary>
		Dictionary<byte, byte> switchWalker = new Dictionary<byte, byte>();

		/// <summary>
		/// The folder is the third '_'-separated part of the prefab name; for example, "a_b_c_d"
		/// loads Towns/mobs/c/a_b_c_d. A released task stops without calling back. A missing prefab
		/// or instance sets LOAD_ERROR. The model goes under the factory root, or 1000 units below
		/// the map if that root is null.
		/// </summary>
		IEnumerator LoadTownNpcModel(string prefabName, Action<GameObject> OnComplete)
		{
			string[] splitCode = prefabName.Split('_');
			string prefabPath = "Towns/mobs/" + splitCode[2] + "/" + prefabName;

			GameObject prefab = null;
			yield return G.dataloadManager.StartCoroutine(G.dataloadManager.LoadAsGameObjectAsync(prefabPath, (loadedAsset) => 
				{
					prefab = loadedAsset as GameObject;
				}));
			
			if (IsTaskReleased_ForTownWalkNpc)
			{
				yield break;
			}
			
			if (prefab == null)
			{
				m_LoadState = eLOADSTATE.LOAD_ERROR;
				yield break;
			}
			
			var lobbyNpc = UnityEngine.Object.Instantiate(prefab) as GameObject;
			
			if (lobbyNpc == null)
			{
				m_LoadState = eLOADSTATE.LOAD_ERROR;
				yield break;
			}
			G.dataloadManager.RepairMaterialOfInstantiatedObject(lobbyNpc);
			
			// モデルのルートの位置を変更
			if (m_CharacterFactoryRoot != null)
			{
				lobbyNpc.transform.SetParentAndReset(m_CharacterFactoryRoot.transform);
			}
			else
			{
				lobbyNpc.transform.SetParentAndReset(m_LobbyMap.transform);
				lobbyNpc.transform.localPosition = new Vector3(0, -1000f, 0);
			}
			OnComplete(lobbyNpc);
		}

		/// <summary>
		/// Adds the walker component in the load callback and waits one fixed update. It destroys
		/// the model if the task was released meanwhile; otherwise it moves the model under the map
		/// and calls back.
		/// </summary>
		IEnumerator LoadWalkNpc(string prefabName, Action<LobbyWalkNpcComponent> OnComplete)
		{
			LobbyWalkNpcComponent component = null;
			yield return G.dataloadManager.StartCoroutine(LoadTownNpcModel(prefabName,
				(LobbyNpc) =>
				{
					component = LobbyNpc.AddComponent<LobbyWalkNpcComponent>();
				}));
			
			// Waits one physics step after creation, then checks again whether the task was
			// released during the wait.
			yield return new WaitForFixedUpdate();
			
			if (IsTaskReleased_ForTownWalkNpc)
			{
				if (component != null && component.gameObject != null)
				{
					UnityEngine.Object.Destroy(component.gameObject);
				}
				yield break;
			}
			
			component.gameObject.transform.SetParentAndReset(m_LobbyMap.transform);
			
			OnComplete(component);
		}

		/// <summary>
		/// Once loading is complete, replaces every walker whose route is done. A null entry, still
		/// loading, is skipped.
		/// </summary>
		void OnLateUpdate_TownWalkNpc()
		{
			if (m_LoadState != eLOADSTATE.LOAD_COMPLETE)
			{
				return; // まだロード完了してないよ
			}

			// ゴールを迎えたWalkNpcを検出し、インデックスを記録
			var targetEnumerator = nowAppearNpcs.GetEnumerator();
			while (targetEnumerator.MoveNext())
			{
				var pair = targetEnumerator.Current;
				if (pair.Value == null || pair.Value.npc == null)
				{
					continue;
				}
				if (!pair.Value.npc.IsRouteDone())
				{
					continue;
				}

				switchWalker.Add(pair.Key, pair.Value.npcIndex);
			}

			var walkerEnumerator = switchWalker.GetEnumerator();
			while (walkerEnumerator.MoveNext())
			{
				var pair = walkerEnumerator.Current;
				SwitchWalkNpc(pair.Key, pair.Value);
			}
			switchWalker.Clear();
		}

		/// <summary>
		/// Uses system position 1 or 0 depending on Mission.IsCassNavigation, then places the
		/// loaded navigator at that position's XZ and Y rotation.
		/// </summary>
		void PopNavigator()
		{
			var npcSet = m_ArtTownParamsComponent.systemPositions[LANRIVEX.Tables.Mission.IsCassNavigation() ? 1 : 0];

			G.dataloadManager.StartCoroutine(LoadNavigator(npcSet.prefabName, (LobbyNpc) =>
				{
					navigatorNpc = LobbyNpc;
					navigatorNpc.transform.localPosition = new Vector3(npcSet.posXZ.x, 0, npcSet.posXZ.y);
					navigatorNpc.transform.localRotation = Quaternion.AngleAxis(npcSet.rotY, Vector3.up);
				}));
		}

		IEnumerator LoadNavigator(string prefabName, Action<LobbyNavigatorNpcComponent> OnComplete)
		{
			LobbyNavigatorNpcComponent component = null;
			
			yield return G.dataloadManager.StartCoroutine(LoadTownNpcModel(prefabName,
				(LobbyNpc) =>
				{
					//生成した瞬間に追加するタイミングをいれないと、そのまま削除される可能性がある
					component = LobbyNpc.AddComponent<LobbyNavigatorNpcComponent>();
				}));

			yield return new WaitForFixedUpdate();

			if (IsTaskReleased_ForTownWalkNpc)
			{
				if (component != null && component.gameObject != null)
				{
					UnityEngine.Object.Destroy(component.gameObject);
				}
				yield break;
			}

			component.gameObject.transform.SetParentAndReset(m_LobbyMap.transform);
			
			OnComplete(component);
		}




		/// <summary>
		/// Which prefab of its set a walker uses, and the live component. SwitchWalkNpc uses the
		/// index to choose the next prefab.
		/// </summary>
		private class NowApperWalkNpc
		{
			public byte npcIndex;
			public LobbyWalkNpcComponent npc;
			
			public NowApperWalkNpc(byte npcIndex, LobbyWalkNpcComponent npc)
			{
				this.npcIndex = npcIndex;
				this.npc = npc;
			}
		}

		
		
		
		#endregion
		#region Profile
		
		/// <summary>
		/// Shows a loading UI for the duration of a profile request. It calls OnFinished with the
		/// profile, or with null on an error, then hides the loading UI.
		/// </summary>
		class RequestProfile
		{
			private byte loadingFlag;
			private System.Action<UserProfile> OnFinished;

			public RequestProfile(string friendCode, System.Action<UserProfile> onFinished)
			{
				OnFinished = onFinished;
				loadingFlag = LoadingUITask.Show();
				RequestApiUserProfile(friendCode);
			}

			public void RequestApiUserProfile(string FriendCode)
			{
				var request = new UserProfileRequest();
				request.FriendCode = FriendCode;
				var api = new ApiUserProfile(request);
				api.Initialize(ApiErrorConfig.eSCREENID.LOBBY_OTHERPROFILE,
				               (data) =>
						{
							UserProfileRequestComplete(data);
						},
				               UserProfileRequestError);
				               
				WebRequestManager.WebRequest( api );
			}

			private void UserProfileRequestComplete(LANRIVEX.Api.ApiBase data)
			{
				var api = data as LANRIVEX.Api.ApiUserProfile;
				OnFinished(new UserProfile(api));
                LoadingUITask.Hide(loadingFlag);
			}

			private void UserProfileRequestError(LANRIVEX.Api.ApiBase data, LANRIVEX.Tables.ApiErrorConfig.eACTION selecedAction)
			{
				OnFinished(null);
                LoadingUITask.Hide(loadingFlag);
			}
		}

		/// <summary>
		/// Runs before any stage menu opens and first disables model taps. A full item or jewel
		/// inventory shows its dialog and returns to the lobby top without opening the menu.
		/// Otherwise an empty main slot dialog may show before continuing. The BET, matching and
		/// shuffle feature guides then run in turn, each only if unlocked, and the callback runs
		/// last.
		/// </summary>
		static class StageMenuOpenCheckTransition
		{
			public static void Start(Action onStageStartCheckComplete)
			{
				CheckItemOverflowForMatchingSelect(onStageStartCheckComplete);
			}

			static void CheckItemOverflowForMatchingSelect(Action onStageStartCheckComplete)
			{
				G.taskScheduler.SendMessage(TaskType.QuestTask, QuestTask.MessageID_SetEnableCharacterClick, false);
	
				if (G.ItemInventory.IsItemFull())
				{
					CommonUITask.ShowItemOverflowDialog(G.taskScheduler.GetTask(TaskType.QuestTask),
						() => 
						{
							G.taskScheduler.SendMessage(TaskType.QuestTask, QuestTask.MessageID_SetEnableCharacterClick, true);
							G.taskScheduler.SendMessage(TaskType.QuestTask, QuestTask.MessageID_ShowLobbyTop, true);
						});
				}
				else if (G.JewelInventory.IsItemFull())
				{
					var title = G.stringsParamHolder.Param<string>(393719);
					CommonUITask.ShowJewelOverflowDialog(G.taskScheduler.GetTask(TaskType.QuestTask), title,
						() => 
						{
							G.taskScheduler.SendMessage(TaskType.QuestTask, QuestTask.MessageID_SetEnableCharacterClick, true);
							G.taskScheduler.SendMessage(TaskType.QuestTask, QuestTask.MessageID_ShowLobbyTop, true);
						});
				}
				else
				{
					CheckMainSlotEmptyForMatchingSelect(onStageStartCheckComplete);
				}
			}

			static void CheckMainSlotEmptyForMatchingSelect(Action onStageStartCheckComplete)
			{
				var emptyClass = G.UserInfo.GetMainSlotEmptyClass();
				if (emptyClass == eCLASS.NONE)
				{
					CheckQuestFeatureGuide(onStageStartCheckComplete);
				}
				else
				{
					CommonUITask.ShowMainSlotEmptyDialog(G.taskScheduler.GetTask(TaskType.QuestTask), emptyClass, G.stringsParamHolder.Param<string>(394117), () =>
					{
						CheckQuestFeatureGuide(onStageStartCheckComplete);
					});

				}

			}

			static void CheckQuestFeatureGuide(Action onStageStartCheckComplete)
			{
				CheckBETFeatureGuide(
					()=>
					{
						CheckMatcingFeatureGuide(
							()=>
							{
								CheckShuffleFeatureGuide(onStageStartCheckComplete);		
							});
					});
			}

			static void CheckBETFeatureGuide(Action onClose)
			{
				if(G.RestrictionFeature.IsUnlockBETFeature)
				{
					FeatureGuideTask.CheckAndOpenFeatureGuide(FeatureGuideTask.eGUIDEID.BET, onClose);
				}
				else
				{
					onClose();
				}
			}

			static void CheckMatcingFeatureGuide(Action onClose)
			{
				if(G.RestrictionFeature.IsUnlockStageSelectFeature)
				{
					FeatureGuideTask.CheckAndOpenFeatureGuide(FeatureGuideTask.eGUIDEID.MATCHING, onClose);
				}
				else
				{
					onClose();
				}
			}

			static void CheckShuffleFeatureGuide(Action onClose)
			{
				if(G.RestrictionFeature.IsUnlockShuffleFeature)
				{
					FeatureGuideTask.CheckAndOpenFeatureGuide(FeatureGuideTask.eGUIDEID.SHUFFLE, onClose);
				}
				else
				{
					onClose();
				}
			}
		}
		#endregion
	}
}
