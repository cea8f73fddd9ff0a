/*
 * Runs the header and footer panel shared by all screens, taking numbered messages through the
 * task scheduler and turning them into view updates or screen changes. A screen that takes over
 * posts a HeaderFooterSetting through SetTask, which records the header and footer visibility, the
 * screen task and its back action, and clears the loading guard and any SetReturnButton override.
 * The footer's "go to" messages funnel into Wipe, which builds the next task, replaces currentTask
 * and passes the old and new tasks to LoadTaskManager. Whether the return button is enabled
 * depends on two things: the state the game asked for and whether the option menu is open.
 */
using System;
using LANRIVEX;
using UnityEngine;
using LANRIVEX.Tables;
using eLINK = LANRIVEX.Tables.Mission.eLINK;
using UniRx;

namespace LANRIVEX.Task
{
	public class HeaderFooterTask : TaskBase
	{
		/// <summary>
		/// Selects which footer button MessageID_LockFooterButton passes to the footer view; a null
		/// parameter uses the footer's current type instead.
		/// </summary>
		public enum FooterButtonType : byte
		{
			NONE = 0,
			LobbyTop = 1,
			ArenaTop = 2,
			GachaTop = 3,
			CharacterTop = 4,
			FellowTop = 5,
		}

		/// <summary>
		/// Setting of the active screen; Wipe and OnPushBack dereference it, so SetTask must arrive
		/// before any footer navigation or back press.
		/// </summary>
		public HeaderFooterSetting currentTask;

		/// <summary>
		/// Its setters are private, so a setting cannot change after construction; Wipe builds a
		/// new one rather than editing it.
		/// </summary>
		public class HeaderFooterSetting
		{
			// ヘッダーフッターの表示の有無
			public bool IsShowHeader { get; private set; }
			public bool IsShowFooter { get; private set; }
			// 続くTask
			public TaskBase Task { get; private set; }
			// 戻るボタンの動作(常にactiveになるのでNULLチェック)
			public Action BackAction { get; private set; }

			public HeaderFooterSetting(TaskBase task, bool showHeader, bool showFooter, Action action = null)
			{
				IsShowHeader = showHeader;
				IsShowFooter = showFooter;
				this.Task = task;
				this.BackAction = action;
			}

		}

		/// <summary>
		/// Message ids 1000x navigate to another screen, and ids 2000x change the panel's own
		/// state; each id that HandleMessage handles has its own case there.
		/// </summary>
		public const ushort MessageID_GoToQuest = 10000;

		public const ushort MessageID_GoToAreaCharacter = 10001;

		public const ushort MessageID_GoToGachaTop = 10003;

		public const ushort MessageID_GoToArenaTop = 10004;

		public const ushort MessageID_GoToItemEnhance = 10005;

		public const ushort MessageID_GoToJewelTop = 10006;

		public const ushort MessageID_GoToCompanyTop = 10007;

		public const ushort MessageID_GoToCharacterEdit = 10008;

		public const ushort MessageID_GoToEvolution = 10009;

		public const ushort MessageID_GoToAwakening = 10011;

		public const ushort MessageID_SetReturnButton = 10010;

		public const ushort MessageID_GoToCharacterEquipFromMission = 10100;

		public const ushort MessageID_GoToCharacterEnhanceFromMission = 10101;

		public const ushort MessageID_GoToCharacterEvolutionFromMission = 10102;

		public const ushort MessageID_GoToCharacterInventoryFromMission = 10103;

		public const ushort MessageID_GoToCharacterJewelFromMission = 10104;

		public const ushort MessageID_SetTask = 20000;

		public const ushort MessageID_RefreshHeaderFooter = 20001;

		public const ushort MessageID_SetUserName = 20002;

		public const ushort MessageID_CloseOptionMenu = 20004;

		public const ushort MessageID_LockFooterButton = 20010;

		public const ushort MessageID_LockFooterButtonAll = 20011;

		public const ushort MessageID_UnlockFooterButtonAll = 20012;

		public const ushort MessageID_HideHeaderFooterAll = 20013;

		public const ushort MessageID_HideHeaderFooterAllWithAnimation = 20015;

		public const ushort MessageID_ShowHeaderFooterAllWithAnimation = 20016;

		public const ushort MessageID_ShowOnlyIfHiddenHeaderFooterAllWithAnimation = 20018;

		public const ushort MessageID_SetArenaActive = 20019;

		public const ushort MessageID_SetEnableReturnButton = 20014;

		public const ushort MessageID_OnMenuUIOpen = 20020;

		public const ushort MessageID_SetNoticeIcon = 20017;

		// Ids other screens send that this task has no handler for.
		public const ushort MessageID_RestorePotionVisible = 30000;
		public const ushort MessageID_HideFooter = 30001;

		public enum eMESSAGE_ID : ushort
		{
			OPEN_HEADER = 30010,
			CLOSE_HEADER,
			SET_ENABLE,
		}

		public enum MessageId : ushort
		{
			WINDOW_BASE_SYNC_BUTTON = 30020,
			FOOTER_BUTTON,
		}

		private UIManager uiManager;
		private ushort pnl_headerfooter;
		private UIButton returnButton;

		/// <summary>
		/// Per-screen override of the back action, set by MessageID_SetReturnButton and cleared
		/// whenever a new setting arrives.
		/// </summary>
		private Action OnReturnButton;

		// ビュー
		private FooterViewComponent footerView;
		private HeaderViewComponent headerView;
		// アニメーションはこっち
		private HeaderFooterViewComponent headerFooterView;

		// ロード中のinputを止めるために使用
		private bool isLoading;

		/// <summary>
		/// Holds the last state the game asked for, so the button can be restored to it after the
		/// option menu has forced it off.
		/// </summary>
		private bool IsActiveReturnButtonFromGame; // MenuViewが戻るボタンを有効にするかどうか

		public HeaderFooterTask() : base(TaskType.HeaderFooterTask)
		{
		}

		/// <summary>
		/// Builds the panel, finds the return button through the nested "header" then "button1"
		/// object lists, and attaches the header, footer and animation view components that
		/// HandleMessage later drives.
		/// </summary>
		public override void OnAddTask()
		{
			uiManager = new UIManager();
			pnl_headerfooter = uiManager.addPanel("UI/Common/Component/Pnl_HeaderFooter");

			uiManager.setLabel(pnl_headerfooter, "Grp_header/Grp_playerName/Lbl_name", G.UserInfo.username);

			// アニメーションコンポーネント追加
			var parent = uiManager.getTransform(pnl_headerfooter);
			headerFooterView = parent.gameObject.AddComponent<HeaderFooterViewComponent>();

			// 戻るボタンはHader側だけど、メニュー表示の影響でActiveを切り替えたいので
			Art_GameObjectList gol = uiManager.getTransform(pnl_headerfooter).GetComponent<Art_GameObjectList>()	;
			returnButton = gol.FindByName("header").GetComponent<Art_GameObjectList>().FindByName("button1").GetComponent<UIButton>();
			EventDelegate.Add(returnButton.onClick, OnPushBack);
			// ついでに押した時の音
			SoundTriggerComponent.AddSoundComponent(returnButton, SoundTriggerComponent.eSoundType.SE_CANCEL);
			
			var footer = uiManager.getTransform(pnl_headerfooter, "Grp_footer").gameObject;
			footerView = footer.AddComponent<FooterViewComponent>();

			var header = uiManager.getTransform(pnl_headerfooter, "Grp_header").gameObject;
			headerView = header.AddComponent<HeaderViewComponent>();
			headerView.GetNewMessageAlert();
		}

		/// <summary>
		/// Subscribes to the user name property and pushes its current value straight away, so the
		/// label follows later renames.
		/// </summary>
		public override void OnInitialize()
		{
			// プロパティの更新の検知
			G.UserInfo.rpUserName.Subscribe(name =>
			{
				headerView.SetUserName(name);
			});
			headerView.SetUserName(G.UserInfo.rpUserName.Value);
		}

		/// <summary>
		/// Releases the panel through the UI manager before base cleanup.
		/// </summary>
		public override void OnRelease()
		{
			uiManager.cleanUp();
			base.OnRelease();
		}

		public override void OnLateUpdate()
		{
		}

		/// <summary>
		/// ヘッダーフッターの設定(表示/非表示、終了時のタスク、アクション)
		/// </summary>
		/// <param name="task"></param>
		public static void SetTask(HeaderFooterSetting task)
		{
			G.taskScheduler.PostMessage(TaskType.HeaderFooterTask, MessageID_SetTask, task);
		}

		/// <summary>
		/// A following SetTask clears this override, so a screen must send this after its SetTask.
		/// </summary>
		public static void SetReturnButton(Action onReturnButton)
		{
			G.taskScheduler.PostMessage(TaskType.HeaderFooterTask, MessageID_SetReturnButton, onReturnButton);
		}

		public static void SetEnableReturnButton(bool isEnable)
		{
			G.taskScheduler.SendMessage(TaskType.HeaderFooterTask, MessageID_SetEnableReturnButton, isEnable);
		}

		/// <summary>
		/// Handles the message by ID and always returns null; an unknown ID does nothing.
		/// </summary>
		public override object HandleMessage(Message message)
		{
			switch(message.ID)
			{
				case MessageID_GoToQuest:
				{
					G.audioManager.PlaySE(1000, eSOUNDPRIORITY.SYSTEM_SE);
					GotoQuest();
					break;
				}
				case MessageID_GoToAreaCharacter:
				{
					G.audioManager.PlaySE(1000, eSOUNDPRIORITY.SYSTEM_SE);
					Wipe(TaskType.CharacterMenuTask);
					break;
				}
				case MessageID_GoToGachaTop:
				{
					G.audioManager.PlaySE(1000, eSOUNDPRIORITY.SYSTEM_SE);
					Wipe(TaskType.GachaTask);
					break;
				}
				case MessageID_GoToArenaTop:
				{
					GotoArenaTop();
					break;
				}
				case MessageID_GoToItemEnhance:
				{
					G.audioManager.PlaySE(1000, eSOUNDPRIORITY.SYSTEM_SE);
					// The parameter may be null, and Wipe then builds ItemEnhanceTask with no
					// item.
					Wipe(TaskType.ItemEnhance, (ItemInfo)message.param);
					break;
				}
				case MessageID_GoToJewelTop:
				{
					G.audioManager.PlaySE(1000, eSOUNDPRIORITY.SYSTEM_SE);
					Wipe(TaskType.JewelEnhancementTask, (ItemInfo)message.param);
					break;
				}

				case MessageID_GoToCompanyTop:
				{
					G.audioManager.PlaySE(1000, eSOUNDPRIORITY.SYSTEM_SE);
					Wipe(TaskType.CompanyTask);
					break;
				}
				case MessageID_GoToCharacterEdit:
				{
					// The parameter is passed on unconverted; Wipe later unboxes it as a byte and
					// converts it to eCLASS.
					Wipe(TaskType.CharacterEditTask, message.param);
					break;
				}
				case MessageID_GoToEvolution:
				{
					// The parameter must be a boxed UInt64; a value of 0 opens ItemEvolveTask with
					// no item.
					Wipe(TaskType.ItemEvolve, (UInt64)message.param);
					break;
				}
				case MessageID_GoToAwakening:
					break;
				case MessageID_SetReturnButton:
				{
					OnReturnButton = (Action)message.param;
					break;
				}
				case MessageID_GoToCharacterEquipFromMission:
				{
					Wipe(TaskType.CharacterEquipTask, (CharacterEquipTask.EntryArgs)message.param);
					break;
				}
				case MessageID_GoToCharacterEnhanceFromMission:
				{
					Wipe(TaskType.ItemEnhance);
					break;
				}
				case MessageID_GoToCharacterEvolutionFromMission:
				{
					// Passes 0ul so that Wipe chooses the parameterless ItemEvolveTask
					// constructor.
					Wipe(TaskType.ItemEvolve, 0ul);
					break;
				}
				case MessageID_GoToCharacterInventoryFromMission:
				{
					Wipe(TaskType.ItemSell);
					break;
				}
				case MessageID_GoToCharacterJewelFromMission:
				{
					Wipe(TaskType.JewelEnhancementTask);
					break;
				}
				case MessageID_SetTask:
				{
					// Clearing the guard here lets navigation run again: after a Wipe, all further
					// Wipes are ignored until the new screen posts its setting.
					isLoading = false;
					currentTask = (HeaderFooterSetting)message.param;
					headerView.Hide(!currentTask.IsShowHeader);
					footerView.Hide(!currentTask.IsShowFooter);
					// Dropped so that an override from the previous screen cannot run on the new
					// one.
					OnReturnButton = null;
					break;
				}
				case MessageID_RefreshHeaderFooter:
				{
					headerView.Refresh();
					footerView.Refresh();
					break;
				}
				case MessageID_SetUserName:
				{
					headerView.SetUserName((string)message.param);
					break;
				}
				case MessageID_CloseOptionMenu:
				{
					headerView.ResetOptionMenuSettings();
					break;
				}
				case MessageID_LockFooterButton:
				{
					if (message.param == null)
						footerView.SetEnableOtherButtonCurrentType();
					else
						footerView.SetEnableOtherButtonsThisType((HeaderFooterTask.FooterButtonType)message.param);
					break;
				}
				case MessageID_LockFooterButtonAll:
				{
					// Both lock messages go through SetReturnButtonState, so the stored game state
					// changes even when an open menu keeps the button as it is.
					SetReturnButtonState(false);
					footerView.SetEnableAll(false);
					break;
				}
				case MessageID_UnlockFooterButtonAll:
				{
					SetReturnButtonState(true);
					footerView.SetEnableAll(true);
					break;
				}
				case MessageID_HideHeaderFooterAll:
				{
					// Changes only the views, not currentTask's flags, so the next SetTask applies
					// that setting's visibility again.
					bool isHide = (bool)message.param;
					headerView.Hide(isHide);
					footerView.Hide(isHide);
					break;
				}
				case MessageID_SetEnableReturnButton:
				{
					SetReturnButtonState((bool)message.param);
					break;
				}
				case MessageID_HideHeaderFooterAllWithAnimation:
				{
					headerFooterView.HideHeaderFooterAllWithAnimation();
					break;
				}
				case MessageID_ShowHeaderFooterAllWithAnimation:
				{
					headerFooterView.ShowHeaderFooterAllWithAnimation();
					break;
				}
				case MessageID_ShowOnlyIfHiddenHeaderFooterAllWithAnimation:
				{
					// Checks IsShow first so that the show animation is not replayed when the
					// panel is already visible.
					if (!headerFooterView.IsShow)
						headerFooterView.ShowHeaderFooterAllWithAnimation();
					break;
				}
				case MessageID_OnMenuUIOpen:
				{
					// A true parameter means the option menu opened and disables the return
					// button; false restores the state stored by SetReturnButtonState.
					UpdateReturnButtonFromMenu((bool)message.param);
					break;
				}
				case MessageID_SetNoticeIcon:
				{
					headerView.SetNoticeIcon((bool)message.param);
					break;
				}
				case MessageID_SetArenaActive:
				{
					footerView.SetArenaActive((bool)message.param);
					break;
				}
			}

			return null;
		}

		// ReturnButtonが押せるかどうか
		private void SetReturnButtonState(bool isActive)
		{
			// The stored state is applied at once only when OptionTask is not running; otherwise
			// UpdateReturnButtonFromMenu applies it when the menu closes. For example, locking all
			// while the menu is open stores false, and closing the menu then leaves the button
			// disabled.
			IsActiveReturnButtonFromGame = isActive;
			
			if (!G.taskScheduler.IsTask(TaskType.OptionTask))
				returnButton.isEnabled = isActive;
		}


		// ReturnButtonの有効化を更新
		private void UpdateReturnButtonFromMenu(bool isMenuOpen)
		{
			// メニューが閉じるときはゲームから要求された有効設定にする
			if (!isMenuOpen)
				returnButton.isEnabled = IsActiveReturnButtonFromGame;
			// メニューが開いているときは戻れないようにする
			else
				returnButton.isEnabled = false;
		}

		/// <summary>
		/// Builds the target task from type and param, then starts a load from the current screen
		/// task to it.
		/// </summary>
		private void Wipe(TaskType type, object param = null)
		{
			// Ignored while this task or LoadTaskManager is already loading, so repeated taps
			// start only one transition.
			if (isLoading || LoadTaskManager.IsLoading()) return;

			isLoading = true;

			// メニュー開いていたら閉じる
			CloseMenu();

			TaskBase task = null;

			switch (type)
			{
				case TaskType.QuestTask:
				{
					// The parameter is unboxed as a byte and converted to eLINK, which sets where
					// QuestTask opens; null opens it with no entry arguments.
					if (param != null)
						task = G.taskScheduler.GetQuestTask(new QuestTask.EntryArgs((eLINK)(byte)param));
					else
						task = G.taskScheduler.GetQuestTask(null);
					break;
				}
				case TaskType.CharacterMenuTask:
				{
					// 未訪問ならチュートリアル専用のCharacterMenu
					if (!G.TutorialFlagControl.IsVisited(G.eTUTORIALFLAG.AUTO_EQUIP))
						task = new TutorialCharacterMenuTask(G.UserInfo.leaderJobCode);
					else
						task = new CharacterMenuTask(G.UserInfo.leaderJobCode);
					break;
				}
				case TaskType.GachaTask:
				{
					task = new GachaTask();
					break;
				}
				case TaskType.ItemEnhance:
				{
					if ((ItemInfo)param != null)
						task = new ItemEnhanceTask((ItemInfo)param);
					else
						task = new ItemEnhanceTask();
					break;
				}
				case TaskType.CharacterEquipTask:
				{
					task = new CharacterEquipTask((CharacterEquipTask.EntryArgs)param);
					break;
				}
				case TaskType.ItemEvolve:
				{
					if ((UInt64)param != 0)
						task = new ItemEvolveTask((UInt64)param);
					else
						task = new ItemEvolveTask();
					break;
				}
				case TaskType.ItemSell:
				{
					task = new ItemMultipleSellTask();
					break;
				}
				case TaskType.CompanyTask:
				{
					task = new CompanyTask();
					break;
				}
				case TaskType.JewelEnhancementTask:
				{
					// The mission path passes null here, and the footer path passes an ItemInfo.
					task = new JewelEnhanceTask((ItemInfo)param);
					break;
				}
				case TaskType.CharacterEditTask:
				{
					task = new CharacterEditTask((eCLASS)(byte)param);
					break;
				}
				default:
					TriLogger.LogWarning("HeaderFooterTask.Wipe : non supported Type : " + type);

					return;
			}

			// The header is forced visible and its new-message alert is refreshed before the load,
			// whatever the outgoing setting asked for.
			headerView.Hide(false);
			headerView.GetNewMessageAlert();
			if (!headerView.menuButton.isEnabled) headerView.ResetOptionMenuSettings();

			// The outgoing task is read before currentTask is replaced, because the load setting
			// needs both the old and the new task.
			var currentTask = this.currentTask.Task;

			// Keeps the visibility flags but not the back action, which stays null until the new
			// screen sends its own setting.
			this.currentTask = new HeaderFooterSetting(task, this.currentTask.IsShowHeader, this.currentTask.IsShowFooter);
			LoadTask.LoadSetting loadSetting = new LoadTask.LoadSetting(currentTask, task);
			loadSetting.isFadeOut = false;
			// Only quest transitions use the home fade; all other transitions load with isFadeOut
			// turned off.
			if(type == TaskType.QuestTask)
			{
				loadSetting.isFadeOutForHome = true;
			}
			LoadTaskManager.Load(loadSetting);
		}

		private void GotoQuest()
		{
			// もしクエスト画面だったらクエスト画面のヘッダーボタン押したときと同じ挙動になるように
			if (G.taskScheduler.IsTask(TaskType.QuestTask))
			{
				CloseMenu();
				G.taskScheduler.SendMessage(TaskType.QuestTask, QuestTask.MessageID_ShowLobbyTop, null);
			}
			else
			{
				Wipe(TaskType.QuestTask);
			}
		}

		/// <summary>
		/// If the quest screen is already running, the arena menu is opened inside it; otherwise
		/// the quest screen is loaded with the ARENA_TOP link.
		/// </summary>
		private void GotoArenaTop()
		{
			G.audioManager.PlaySE(1000, eSOUNDPRIORITY.SYSTEM_SE);

			if(G.taskScheduler.IsTask(TaskType.QuestTask))
			{
				CloseMenu();
				G.taskScheduler.PostMessage(TaskType.QuestTask, QuestTask.MessageID_OpenArenaMenu, null);
			}
			else
			{
				Wipe(TaskType.QuestTask, eLINK.ARENA_TOP);
			}
		}

		/// <summary>
		/// メニュー開いていたら閉じる
		/// </summary>
		private void CloseMenu()
		{
			// Only posts a close request when OptionTask is running, so it does nothing when no
			// menu is open.
			if (G.taskScheduler.IsTask(TaskType.OptionTask))
			{
				G.taskScheduler.PostMessage(TaskType.OptionTask, OptionTask.MessageID_CloseTopMenu, null);
			}
		}

		/// <summary>
		/// 戻る時のアクション
		/// </summary>
		private void OnPushBack()
		{
			// The SetReturnButton override takes priority over the setting's BackAction, and
			// nothing runs when neither is set.
			if (OnReturnButton != null)
				OnReturnButton();
			else if (currentTask.BackAction != null)
				currentTask.BackAction();
		}
	}
}
