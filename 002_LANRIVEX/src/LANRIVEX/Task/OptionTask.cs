/*
 * Drives the options menu. When the task is added it builds the top, profile and sound panels
 * through a UIManager, attaches their component scripts, and tells the header/footer task the menu
 * is open. Messages to this task then open and close those panels, open the web view, start
 * account linking and set the animation flag. It also keeps the top component's menu state in step
 * with those messages. On release it cleans up the panels, queues a save of the three volume
 * levels, and tells the header/footer task the menu has closed.
 */
namespace LANRIVEX.Task
{
	using LANRIVEX.Utils;
	using UnityEngine;

	public class OptionTask : TaskBase
	{
		/// <summary>
		/// Resource paths of the panel prefabs handed to UIManager.addPanel.
		/// </summary>
		private const string pnlOptionPath = "UI/Common/Component/Pre_Pnl_Menu_top";
		private const string pnlProfilePath = "UI/Common/Component/Pre_Pnl_Menu_profile";
		private const string pnlSoundPath = "UI/Common/Component/Pre_Pnl_Menu_sound";
		private const string pnlWebviewPath = "UI/Common/Component/Pre_Pnl_Menu_webView";

		public OptionTask()
			: base(TaskType.OptionTask)
		{
		}

		public const ushort MessageID_OpenTopMenu = 10001;
		public const ushort MessageID_OpenPresetChat = 10002;
		public const ushort MessageID_OpenProfile = 10003;
		public const ushort MessageID_OpenAccountRelation = 10004;
		public const ushort MessageID_OpenSound = 10005;
		public const ushort MessageID_OpenWebView = 10006;

		public const ushort MessageID_SaveSoundSettings = 10008;

		public const ushort MessageID_CloseTopMenu = 10020;
		public const ushort MessageID_CloseProfile = 10021;
		public const ushort MessageID_CloseSound = 10022;
		public const ushort MessageID_CloseWebView = 10024;

		public const ushort MessageID_ChangeIsAnimatedFlag = 10026;

		/// <summary>
		/// Created in InitializeProfilePrefabs, it owns every panel; OnRelease cleans it up.
		/// </summary>
		private UIManager uiManager;

		// ID
		private ushort pnl_optionTop;
		private ushort pnl_optionmenu;
		/// <summary>
		/// Handles returned by addPanel, used to reach each panel's transform.
		/// </summary>
		private ushort pnl_optionProfile;
		private ushort pnl_optionSound;

		// Component
		private OptionTopComponent topComponent;
		/// <summary>
		/// Set up when the task is added; the message handlers expect these components to exist.
		/// </summary>
		private OptionProfileComponent profileComponent;
		private OptionSoundComponent soundComponent;

		private bool BeforeReturnButtonStatus = false;

		public override void OnAddTask()
		{
			// Panels and components are created before base.OnAddTask runs.
			InitializeProfilePrefabs();
			base.OnAddTask();
		}

		public override void OnInitialize()
		{
			base.OnInitialize();
		}

		/// <summary>
		/// The volume save is posted to this same task as a message, not run inline. The
		/// header/footer task then gets false, matching the true sent when the menu was built.
		/// </summary>
		public override void OnRelease()
		{
			uiManager.cleanUp();
			G.taskScheduler.PostMessage(TaskType.OptionTask, MessageID_SaveSoundSettings);
			G.taskScheduler.SendMessage(TaskType.HeaderFooterTask, HeaderFooterTask.MessageID_OnMenuUIOpen, false);
			base.OnRelease();
		}

		private void InitializeProfilePrefabs()
		{
			uiManager = new UIManager();

			pnl_optionTop = uiManager.addPanel(pnlOptionPath);
			// Each component script is added at runtime to its panel's root GameObject, so the
			// prefabs do not need to carry it.
			topComponent = uiManager.getTransform(pnl_optionTop).gameObject.AddComponent<OptionTopComponent>();

			pnl_optionProfile = uiManager.addPanel(pnlProfilePath);
			profileComponent = uiManager.getTransform(pnl_optionProfile).gameObject.AddComponent<OptionProfileComponent>();

			pnl_optionSound = uiManager.addPanel(pnlSoundPath);
			soundComponent = uiManager.getTransform(pnl_optionSound).gameObject.AddComponent<OptionSoundComponent>();

			G.taskScheduler.SendMessage(TaskType.HeaderFooterTask, HeaderFooterTask.MessageID_OnMenuUIOpen, true);
		}

		private void OnAccountLinkButton()
		{
			Debug.Log("push account linkage");
			LinkAuth.ConnectLinkAuthTokenWithProvider();
		}

		private void OnPushOpenPresetChat()
		{
		}

		/// <summary>
		/// Maps only the five web-page menu states. Any other state logs an error and yields
		/// eWEBVIEW_MODE.None, which is still passed to the dialog.
		/// </summary>
		private eWEBVIEW_MODE MenuStateToWebViewMode(OptionTopComponent.eCurrentMenuState currentMenuState)
		{
			switch (currentMenuState)
			{
				case OptionTopComponent.eCurrentMenuState.Infomation: return eWEBVIEW_MODE.Infomation;
				case OptionTopComponent.eCurrentMenuState.Help: return eWEBVIEW_MODE.Help;
				case OptionTopComponent.eCurrentMenuState.Inquiry: return eWEBVIEW_MODE.Inquiry;
				case OptionTopComponent.eCurrentMenuState.ServiceAgreement: return eWEBVIEW_MODE.ServiceAgreement;
				case OptionTopComponent.eCurrentMenuState.EventSchedule: return eWEBVIEW_MODE.EventSchedule;
				default:
					TriLogger.LogError("Option call WebView : type non supported : " + currentMenuState.ToString());
					return eWEBVIEW_MODE.None;
			}
		}

		/// <summary>
		/// Dialog close callback: it goes through the scheduler to MessageID_CloseWebView, which
		/// sets the menu state back to Top.
		/// </summary>
		private void OnClosedWebView()
		{
			G.taskScheduler.SendMessage(TaskType.OptionTask, OptionTask.MessageID_CloseWebView);
		}

		public override object HandleMessage(Message message)
		{
			switch (message.ID)
			{
				case MessageID_OpenTopMenu:
					topComponent.Open();
					break;
				case MessageID_OpenPresetChat:
					OnPushOpenPresetChat();
					break;
				case MessageID_OpenProfile:
					profileComponent.Open();
					break;
				case MessageID_OpenAccountRelation:
					OnAccountLinkButton();
					break;
				case MessageID_OpenSound:
					soundComponent.Open();
					break;
				case MessageID_OpenWebView:
					// The page shown depends on the top menu's current state, so that state must
					// be set before this message is sent.
					CommonUITask.OpenWebViewDialog(MenuStateToWebViewMode(topComponent.currentMenuState), OnClosedWebView);
					break;

				case MessageID_SaveSoundSettings:
					// Each volume is stored under its own key, using the audio manager's current
					// value at the time the message is handled.
					TerminalStorageParamator.Save("BGMVolume", G.audioManager.GetVolume(eVOLUME.BGM));
					TerminalStorageParamator.Save("SEVolume", G.audioManager.GetVolume(eVOLUME.SE));
					TerminalStorageParamator.Save("VOICEVolume", G.audioManager.GetVolume(eVOLUME.VOICE));
					break;
				case MessageID_CloseTopMenu:
					// Closing the top menu sets the state to Close. Closing a sub-panel or the web
					// view returns it to Top.
					topComponent.currentMenuState = OptionTopComponent.eCurrentMenuState.Close;
					topComponent.Close();
					break;
				case MessageID_CloseProfile:
					topComponent.currentMenuState = OptionTopComponent.eCurrentMenuState.Top;
					profileComponent.Close();
					break;
				case MessageID_CloseSound:
					topComponent.currentMenuState = OptionTopComponent.eCurrentMenuState.Top;
					soundComponent.Close();
					break;
				case MessageID_CloseWebView:
					topComponent.currentMenuState = OptionTopComponent.eCurrentMenuState.Top;
					break;
				case MessageID_ChangeIsAnimatedFlag:
					// message.param must be a boxed bool, or the cast throws.
					topComponent.isAnimated = (bool)message.param;
					break;
			}
			return null;
		}
	}
}
