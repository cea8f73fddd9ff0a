/*
 * Runs a task that owns one shared common-UI panel and turns numbered messages into calls on its
 * view: item, skill and socket details, modal, system and stone dialogs, and web views. Other code
 * calls the static helpers, which build a data object and send it through G.taskScheduler to
 * TaskType.CommonUI. HandleMessage then casts the message parameter back to the type that ID
 * expects. The view exists only after OnAddTask creates the UIManager and OnInitialize loads the
 * panel, so messages must not arrive before that. The data classes below describe a modal's title,
 * text and buttons. Most helpers wrap each button action so the dialog closes first and the
 * caller's callback is handed to that close.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using LANRIVEX.Tables;

namespace LANRIVEX.Task
{
	public class CommonUITask : TaskBase
	{
		/// <summary>
		/// Message ids handled by HandleMessage. Each id fixes the runtime type its parameter must
		/// have, as the casts there show, so a sender and the switch must agree.
		/// </summary>
		public const ushort MessageID_CloseAll = 10000;
		public const ushort MessageID_OpenItemDetail = 10010;
		public const ushort MessageID_OpenItemDetailLockGurdButton = 10012;
		public const ushort MessageID_OpenItemDetailLockSceneChangeButtons = 10013;
		public const ushort MessageID_CloseItemDetail = 10011;
		public const ushort MessageID_ShowModalDialog = 10020;
		public const ushort MessageID_CloseModalDialog = 10021;
		public const ushort MessageID_OpenSkillDetail = 10024;
		public const ushort MessageID_CloseSkillDetail = 10025;
		public const ushort MessageID_OpenSocketDetail = 10026;
		public const ushort MessageID_CloseSocketDetail = 10027;
		public const ushort MessageID_OpenModalStoneDialog = 10028;
		public const ushort MessageID_CloseModalStoneDialog = 10029;
		public const ushort MessageID_ShowSystemDialog = 10030;
		public const ushort MessageID_CloseSystemDialog = 10031;
		public const ushort MessageID_OpenWebViewDialog = 10032;
		public const ushort MessageID_CloseWebViewDialog = 10033;
		public const ushort MessageID_OpenFullSizeWebViewDialog = 10034;
		public const ushort MessageID_CloseFullSizeWebViewDialog = 10035;
		public const ushort MessageID_OpenMaintenanceDialog = 10036;
		public const ushort MessageID_CloseMaintenanceDialog = 10037;
		public const ushort MessageID_OpenNonEquipedItemDetail = 10038;

		// Ids the equipment screens send for the character display, which this task has no
		// handler for.
		public const ushort MessageID_ChangeCharacter = 10040;
		public const ushort MessageID_ShowCharacter = 10041;
		public const ushort MessageID_ClearCache_EquipmentList = 10042;

		public enum eCHARACTER_LAYER : byte
		{
			CHANGE_EQUIP,
			EDIT,
		}

		
		/// <summary>
		/// Created in OnAddTask and cleaned up in OnRelease. It owns the panel loaded in
		/// OnInitialize.
		/// </summary>
		private UIManager uiManager;
		private ushort commonUiId;
		/// <summary>
		/// View component added to the loaded panel. Every HandleMessage branch goes through it, so
		/// it must be set before any message arrives.
		/// </summary>
		private CommonUIComponent commonUIView;

		public CommonUITask() : base(TaskType.CommonUI) { }

		string ItemDetailPrefabPath { get { return "UI/Common/Component/pre_Pnl_CommonUI"; } }

		public override void OnAddTask()
		{
			base.OnAddTask();

			uiManager = new UIManager();
		}

		public override void OnInitialize()
		{
			base.OnInitialize();

			// Loads the prefab at ItemDetailPrefabPath as a panel and gets back an id. That id is
			// then used to find the panel's transform and attach the view component.
			commonUiId = uiManager.addPanel(ItemDetailPrefabPath);
			var transform = uiManager.getTransform(commonUiId);
			commonUIView = transform.gameObject.AddComponent<CommonUIComponent>();
		}

		public override void OnRelease()
		{
			base.OnRelease();

			uiManager.cleanUp();
		}

		/// <summary>
		/// Dispatches on message.ID. Ids with no case are ignored, and the method returns null in
		/// every case. A parameter of the wrong type makes the cast throw InvalidCastException.
		/// </summary>
		public override object HandleMessage(Message message)
		{
			switch (message.ID)
			{
				// CloseAll is handled here by closing the item detail, the same call as
				// MessageID_CloseItemDetail.
				case MessageID_CloseAll:
					commonUIView.CloseItemDetail();
					break;
				case MessageID_OpenItemDetail:
					commonUIView.OpenItemDetail((ItemInfo)message.param, CommonItemDetailComponent.eUIType.Default);
					break;
				case MessageID_OpenItemDetailLockGurdButton:
					commonUIView.OpenItemDetail((ItemInfo)message.param, CommonItemDetailComponent.eUIType.LockGuardButton);
					break;
				case MessageID_OpenItemDetailLockSceneChangeButtons:
					commonUIView.OpenItemDetail((ItemInfo)message.param, CommonItemDetailComponent.eUIType.LockSceneChangeButtons);
					break;
				case MessageID_CloseItemDetail:
					commonUIView.CloseItemDetail();
					break;
				case MessageID_ShowModalDialog:
					commonUIView.OpenCommonModalWindow((CommonModalWindowData)message.param);
					break;
				case MessageID_CloseModalDialog:
					commonUIView.CloseCommonModalWindow((System.Action)message.param);
					break;
				case MessageID_ShowSystemDialog:
					commonUIView.OpenSystemModalWindow((CommonModalWindowData)message.param);
					break;
				case MessageID_CloseSystemDialog:
					commonUIView.CloseSystemModalWindow((System.Action)message.param);
					break;
				// Web view requests carry a CommonWebViewDialogData. GetURL turns its mode into
				// the address, and OnClosed is handed to the view unchanged.
				case MessageID_OpenWebViewDialog:
					{
						var data = (CommonWebViewDialogData)message.param;
						commonUIView.OpenNormalWebView(data.Mode, GetURL(data), data.OnClosed);
					}
					break;
				case MessageID_CloseWebViewDialog:
					commonUIView.CloseNormalWebView();
					break;
				case MessageID_OpenFullSizeWebViewDialog:
					{
						var data = (CommonWebViewDialogData)message.param;
						commonUIView.OpenFullSizeWebView(data.Mode, GetURL(data), data.OnClosed);
					}
					break;
				case MessageID_CloseFullSizeWebViewDialog:
					commonUIView.CloseFullSizeWebView();
					break;
				// The maintenance page takes a bare URL string rather than a data object. It
				// reuses the full-size web view in Maintenance mode with no close callback, so
				// closing it closes the full-size web view too.
				case MessageID_OpenMaintenanceDialog:
					{
						var data = (string)message.param;
						commonUIView.OpenFullSizeWebView(eWEBVIEW_MODE.Maintenance, data, null);
					}
					break;
				case MessageID_CloseMaintenanceDialog:
					commonUIView.CloseFullSizeWebView();
					break;
				case MessageID_OpenSkillDetail:
					SkillDetailWindowData skillData = (SkillDetailWindowData)message.param;
					commonUIView.OpenSkillDetail(skillData.skill, skillData.level);
					break;
				case MessageID_CloseSkillDetail:
					commonUIView.CloseSkillDetail();
					break;
				case MessageID_OpenSocketDetail:
					commonUIView.OpenJewelSocketDetail((ItemInfo)message.param);
					break;
				case MessageID_CloseSocketDetail:
					commonUIView.CloseJewelSocketDetail();
					break;
				case MessageID_OpenModalStoneDialog:
					commonUIView.OpenCommonModalStoneWindow((CommonModalWindowData)message.param);
					break;
				case MessageID_CloseModalStoneDialog:
					commonUIView.CloseCommonModalStoneWindow((System.Action)message.param);
					break;
                // Expects an EtcItemData, as sent by ShowNonEquipedItemDetailDialog.
                case MessageID_OpenNonEquipedItemDetail:
                    commonUIView.PopupNonEquipedItemDetailWindow((EtcItemData)message.param);
                    break;
			}
			return null;
		}

		/// <summary>
		/// Builds the URL for a web view mode. The two title modes join the base address for
		/// G.currentWebViewDomain with a path, and the other fixed pages read a full address from
		/// G.WebUrls. The contact forms append the user info query string. Arena and EventBanner
		/// pass through the caller's URL, so their caller must supply one; any mode without a case
		/// returns string.Empty.
		/// </summary>
		private string GetURL(CommonWebViewDialogData data)
		{
			var mode = data.Mode;
			string url = string.Empty;
			switch (mode)
			{
				case eWEBVIEW_MODE.TitleInformation:
                    url = G.webViewUrl[G.currentWebViewDomain] + G.WebViewPath[G.eWebPath.TITLE_INFORMATION];
					break;
				case eWEBVIEW_MODE.TitleContactform:
                    url = G.webViewUrl[G.currentWebViewDomain] + G.WebViewPath[G.eWebPath.TITLE_CONTACTFORM] + OptionTopComponent.GetUserInfoQueryParams();
					break;
				case eWEBVIEW_MODE.Infomation:
					url = G.WebUrls[G.eWebPath.INFORMATION];
					break;
				case eWEBVIEW_MODE.Help:
					url = G.WebUrls[G.eWebPath.HELP];
					break;
				case eWEBVIEW_MODE.Inquiry:
					url = G.WebUrls[G.eWebPath.CONTACTFORM] + OptionTopComponent.GetUserInfoQueryParams();
					break;
				case eWEBVIEW_MODE.ServiceAgreement:
					url = G.WebUrls[G.eWebPath.AGREEMENT];
					break;
				case eWEBVIEW_MODE.Legalissue:
					url = G.WebUrls[G.eWebPath.LEGALISSUE];
					break;
				case eWEBVIEW_MODE.Arena:
				case eWEBVIEW_MODE.EventBanner:
					url = data.URL;
					break;
				case eWEBVIEW_MODE.EventSchedule:
					url = G.WebUrls[G.eWebPath.EVENT_SCHEDULE];
					break;
			}
			return url;
		}

		/// <summary>
		/// The static helpers from here on never touch the view directly; they only send messages
		/// to this task, so any task can call them.
		/// </summary>
		public static void OpenModalDialog(CommonModalWindowData data)
		{
			G.taskScheduler.SendMessage(TaskType.CommonUI, CommonUITask.MessageID_ShowModalDialog, data);
		}

		public static void CloseModalDialog()
		{
			CommonUITask.CloseModalDialog(null);
		}

		/// <summary>
		/// The callback travels as the message parameter to the view's close call. The helpers
		/// below pass their follow-up action here so it is handed over with the close request.
		/// </summary>
		public static void CloseModalDialog(System.Action onTweenEnd)
		{
			G.taskScheduler.SendMessage(TaskType.CommonUI, CommonUITask.MessageID_CloseModalDialog, onTweenEnd);
		}

		public static void OpenSystemDialog(CommonModalWindowData data)
		{
			G.taskScheduler.SendMessage(TaskType.CommonUI, CommonUITask.MessageID_ShowSystemDialog, data);
		}

		public static void CloseSystemDialog(System.Action onTweenEnd = null)
		{
			G.taskScheduler.SendMessage(TaskType.CommonUI, CommonUITask.MessageID_CloseSystemDialog, onTweenEnd);
		}

		/// <summary>
		/// Wraps mode, callback and optional URL in CommonWebViewDialogData. The url matters only
		/// for the modes that GetURL passes through.
		/// </summary>
		public static void OpenWebViewDialog(eWEBVIEW_MODE mode, System.Action onCloseCallback = null, string url = null)
		{
			G.taskScheduler.SendMessage(TaskType.CommonUI, CommonUITask.MessageID_OpenWebViewDialog, new CommonWebViewDialogData(mode, onCloseCallback, url));
		}

		public static void CloseWebViewDialog()
		{
			G.taskScheduler.SendMessage(TaskType.CommonUI, CommonUITask.MessageID_CloseWebViewDialog, null);
		}

		public static void OpenFullSizeWebViewDialog(eWEBVIEW_MODE mode, System.Action onCloseCallback, string url = null)
		{
			G.taskScheduler.SendMessage(TaskType.CommonUI, CommonUITask.MessageID_OpenFullSizeWebViewDialog, new CommonWebViewDialogData(mode, onCloseCallback, url));
		}

		public static void CloseFullSizeWebViewDialog()
		{
			G.taskScheduler.SendMessage(TaskType.CommonUI, CommonUITask.MessageID_CloseFullSizeWebViewDialog, null);
		}

		public static void OpenMaintenanceDialog(string url)
		{
			G.taskScheduler.SendMessage(TaskType.CommonUI, CommonUITask.MessageID_OpenMaintenanceDialog, url);
		}

		public static void CloseMaintenanceDialog()
		{
			G.taskScheduler.SendMessage(TaskType.CommonUI, CommonUITask.MessageID_CloseMaintenanceDialog, null);
		}

		/// <summary>
		/// Maps the UI type onto one of three open message ids. Default and any other value both
		/// use MessageID_OpenItemDetail.
		/// </summary>
		public static void OpenItemDetail(ItemInfo itemInfo, CommonItemDetailComponent.eUIType uiType)
		{
			switch (uiType)
			{
				case CommonItemDetailComponent.eUIType.LockGuardButton:
					G.taskScheduler.SendMessage(TaskType.CommonUI, CommonUITask.MessageID_OpenItemDetailLockGurdButton, itemInfo);
					break;
				case CommonItemDetailComponent.eUIType.LockSceneChangeButtons:
					G.taskScheduler.SendMessage(TaskType.CommonUI, CommonUITask.MessageID_OpenItemDetailLockSceneChangeButtons, itemInfo);
					break;
				case CommonItemDetailComponent.eUIType.Default:
				default:
					G.taskScheduler.SendMessage(TaskType.CommonUI, CommonUITask.MessageID_OpenItemDetail, itemInfo);
					break;
			}
		}

		public static void OpenSkillDetail(SkillDetailWindowData data)
		{
			G.taskScheduler.SendMessage(TaskType.CommonUI, CommonUITask.MessageID_OpenSkillDetail, data);
		}

		public static void CloseSkillDetail()
		{
			G.taskScheduler.SendMessage(TaskType.CommonUI, CommonUITask.MessageID_CloseSkillDetail, null);
		}

		public static void OpenItemSocketDetail(ItemInfo data)
		{
			G.taskScheduler.SendMessage(TaskType.CommonUI, CommonUITask.MessageID_OpenSocketDetail, data);
		}

		public static void CloseItemSocketDetail()
		{
			G.taskScheduler.SendMessage(TaskType.CommonUI, CommonUITask.MessageID_CloseSocketDetail, null);
		}

		public static void OpenModalStoneDialog(CommonModalWindowData data)
		{
			G.taskScheduler.SendMessage(TaskType.CommonUI, CommonUITask.MessageID_OpenModalStoneDialog, data);
		}

		public static void CloseModalStoneDialog(System.Action onTweenEnd)
		{
			G.taskScheduler.SendMessage(TaskType.CommonUI, CommonUITask.MessageID_CloseModalStoneDialog, onTweenEnd);
		}

		/// <summary>
		/// Sends to the store task rather than this one, with onClose carried inside
		/// CommonSpecialStoreData.
		/// </summary>
		public static void PopupSpecialStoreDialog(eSTORE_TYPE type, System.Action onClose)
		{
			G.taskScheduler.SendMessage(TaskType.StoreTask, StoreTask.MessageID_OpenSpecialStore, new CommonSpecialStoreData(type, onClose));
		}

		/// <summary>
		/// Each button closes the dialog and passes the caller's action as the close callback, so
		/// onBack or onDecide may be null.
		/// </summary>
		public static void ShowBackOkDialog(string text, System.Action onBack, System.Action onDecide)
		{
			CommonBackOkWindowData data = new CommonBackOkWindowData();
			data.text = text;
			data.onBack = () => CloseModalDialog(onBack);
			data.onOk = () => CloseModalDialog(onDecide);

			OpenModalDialog(data);
		}

		/// <summary>
		/// With isControllModalClose true and a non-null onTap, OK runs onTap without closing the
		/// dialog, leaving the close to onTap. Otherwise OK closes and hands onTap to the close.
		/// Back always just closes.
		/// </summary>
		public static void ShowBackOkDialog(string title, string text, System.Action onTap, bool isControllModalClose)
		{
			CommonModalWindowData data = new CommonModalWindowData();
			CommonModalWindowData.ButtonSetting rightButtonData = new CommonModalWindowData.ButtonSetting(CommonModalWindowData.eBUTTONCAPTION.ok, () =>
			{
				if (isControllModalClose && onTap != null)
				{
					onTap();
				}
				else
				{
					CloseModalDialog(onTap);
				}
			});
			CommonModalWindowData.ButtonSetting leftButtonData = new CommonModalWindowData.ButtonSetting(CommonModalWindowData.eBUTTONCAPTION.back, () => CloseModalDialog());
			// Back is the left button and OK the right.
			data.SetButton(leftButtonData, rightButtonData);
			data.text = text;
			data.title = title;

			CommonUITask.OpenModalDialog(data);
		}

		/// <summary>
		/// The shop button closes this dialog and only then, from the close callback, asks the
		/// store task to open the stone store. OnClose is carried into the store data.
		/// </summary>
		public static void ShowStoneShortDialog(string text, System.Action OnClose)
		{
			CommonTwoButtonWindowData stoneShortData = new CommonTwoButtonWindowData();
			stoneShortData.text = text;

			CommonModalWindowData.ButtonSetting button = new CommonModalWindowData.ButtonSetting(CommonModalWindowData.eBUTTONCAPTION.back, () => CloseModalDialog(OnClose));
			CommonModalWindowData.ButtonSetting button2 = new CommonModalWindowData.ButtonSetting(CommonModalWindowData.eBUTTONCAPTION.shop, () =>
				CloseModalDialog(() =>
					G.taskScheduler.SendMessage(TaskType.StoreTask, StoreTask.MessageID_OpenSpecialStore, new CommonSpecialStoreData(eSTORE_TYPE.STONE, OnClose))
				)
			);
			// SetButton replaces the two NONE placeholders the constructor made, so back is on the
			// left and shop on the right.
			stoneShortData.SetButton(button, button2);

			CommonUITask.OpenModalDialog(stoneShortData);
		}
        
		/// <summary>
		/// Uses an empty title and no callback, so OK just closes.
		/// </summary>
		public static void ShowOkDialog(string text)
		{
			ShowOkDialog(string.Empty, text, null);
		}

		public static void ShowOkDialog(string title, string text, System.Action onOK)
		{
			CommonModalWindowData data = new CommonModalWindowData();
			CommonModalWindowData.ButtonSetting button = new CommonModalWindowData.ButtonSetting(CommonModalWindowData.eBUTTONCAPTION.ok, () => CloseModalDialog(onOK));
			data.SetButton(button);
			data.text = text;
			data.title = title;

			CommonUITask.OpenModalDialog(data);
		}

		public static void ShowBackDialog(string msg)
		{
			ShowBackDialog(msg, null);
		}

		public static void ShowBackDialog(string msg, System.Action onBack)
		{
			// The title is cleared explicitly, and the single back button's action is replaced
			// through onBack.
			CommonBackWindowData movingErrorData = new CommonBackWindowData();
			movingErrorData.title = "";
			movingErrorData.text = msg;
			movingErrorData.onBack = () => CloseModalDialog(onBack);

			CommonUITask.OpenModalDialog(movingErrorData);
		}

		/// <summary>
		/// Offers three buttons: back, go to item enhance, and a third that depends on whether the
		/// item limit can still be extended. When it cannot, the third is sale and leads to the
		/// character inventory. When it can, it opens the stone-paid limit release confirmation.
		/// Each navigation is sent from this dialog's close callback.
		/// </summary>
		public static void ShowItemOverflowDialog(TaskBase nowTask, System.Action OnClose)
		{
			CommonModalWindowData windowData = new CommonModalWindowData();

			CommonModalWindowData.ButtonSetting back = new CommonModalWindowData.ButtonSetting(CommonModalWindowData.eBUTTONCAPTION.back, () => CloseModalDialog(OnClose));
			CommonModalWindowData.ButtonSetting enhance = new CommonModalWindowData.ButtonSetting(CommonModalWindowData.eBUTTONCAPTION.enhance, () =>
				CloseModalDialog(() => G.taskScheduler.SendMessage(TaskType.HeaderFooterTask, HeaderFooterTask.MessageID_GoToItemEnhance, null))
			);

			CommonModalWindowData.ButtonSetting correct;

			if (!G.UserInfo.ItemLimits.IsItemExtendable)
			{
				windowData.text = String.ConvertString(393718);
				correct = new CommonModalWindowData.ButtonSetting(CommonModalWindowData.eBUTTONCAPTION.sale, () =>
					CloseModalDialog(() => G.taskScheduler.SendMessage(TaskType.HeaderFooterTask, HeaderFooterTask.MessageID_GoToCharacterInventoryFromMission, null))
				);
			}
			else
			{
				windowData.text = String.ConvertString(393736);
				correct = new CommonModalWindowData.ButtonSetting(CommonModalWindowData.eBUTTONCAPTION.inventoryReleased, () =>
					CloseModalDialog(() => OpenInventoryReleasedItemLimits(OnClose))
				);
			}

			// With three buttons, SetButton stores the center first, so the list order is enhance,
			// back, then the third button.
			windowData.SetButton(back, enhance, correct);

			CommonUITask.OpenModalDialog(windowData);
		}

		/// <summary>
		/// Shows a confirmation whose text is formatted with the stone cost and the number of slots
		/// released. OK closes it and then checks the total stone: below the cost it shows the
		/// stone shortage dialog, otherwise it sends the release request. For example, with a cost
		/// of 100 and 80 stones held, the shortage dialog opens and no request is made.
		/// </summary>
		public static void OpenInventoryReleasedItemLimits(System.Action OnClose)
		{
			CommonBackOkWindowData data = new CommonBackOkWindowData();
			data.text = String.Format(393737, Constants.ITEM_LIMIT_STONE_USED_QUANTITY, Constants.ITEM_LIMIT_RELEASE_QUANTITY);
			data.onBack = () => CloseModalDialog(OnClose);
			data.onOk = () => CloseModalDialog(() =>
			{
				if (G.UserInfo.stone.GetTotalStone() < Constants.ITEM_LIMIT_STONE_USED_QUANTITY)
				{
					ShowStoneShortDialog(String.ConvertString(393738), OnClose);
					return;
				}
				RequestInventoryReleasedItemLimits(OnClose);
			});
			CommonUITask.OpenModalDialog(data);
		}

		/// <summary>
		/// Shows the loading overlay and keeps the flag it returns. Both the success and the error
		/// callback use that flag to hide the same overlay before handling the result.
		/// </summary>
		static void RequestInventoryReleasedItemLimits(System.Action OnClose)
		{
			var loadingFlag = LoadingUITask.Show();

			var api = new LANRIVEX.Api.ApiInventoryReleasedItemLimits();

			api.Initialize(LANRIVEX.Tables.ApiErrorConfig.eSCREENID.INVENTORY_TOP,
				(data) =>
				{
					LoadingUITask.Hide(loadingFlag);
					ApiInventoryReleasedItemLimitsComplete(data, OnClose);
				},
				(data, reaction) =>
				{
					LoadingUITask.Hide(loadingFlag);
					ApiInventoryReleasedItemLimitsError(data, reaction, OnClose);
				}
			);

			WebRequestManager.WebRequest(api);
		}

		/// <summary>
		/// Replaces the stone info and item limit with the server's values, then shows a message
		/// and passes OnClose on to it.
		/// </summary>
		static void ApiInventoryReleasedItemLimitsComplete(LANRIVEX.Api.ApiBase data, System.Action OnClose)
		{
			var api = data as LANRIVEX.Api.ApiInventoryReleasedItemLimits;

			G.UserInfo.stone = new UserInfo.StoneInfo(api.ApiResponse.Value.Stones);
			G.UserInfo.ItemLimits.Item = api.ApiResponse.Value.ItemLimitCount;
			G.ShowCommonDialogMessage(String.Format(393739, Constants.ITEM_LIMIT_RELEASE_QUANTITY), OnClose);
		}

		/// <summary>
		/// On any error only OnClose runs, if it is set; the data and the chosen reaction are not
		/// read here.
		/// </summary>
		static void ApiInventoryReleasedItemLimitsError(LANRIVEX.Api.ApiBase data, LANRIVEX.Tables.ApiErrorConfig.eACTION selecedAction, System.Action OnClose)
		{
			if (OnClose != null) OnClose();
		}

		/// <summary>
		/// The jewel button closes the dialog and then sends the leader job code to the
		/// header/footer task to go to the jewel screen.
		/// </summary>
		public static void ShowJewelOverflowDialog(TaskBase nowTask, string text, System.Action OnClose)
		{
			CommonModalWindowData jewelErrorData = new CommonModalWindowData();
			jewelErrorData.text = text;

			CommonModalWindowData.ButtonSetting back = new CommonModalWindowData.ButtonSetting(CommonModalWindowData.eBUTTONCAPTION.back, () => CloseModalDialog(OnClose));
			CommonModalWindowData.ButtonSetting jewel = new CommonModalWindowData.ButtonSetting(CommonModalWindowData.eBUTTONCAPTION.jewel, () =>
				CloseModalDialog(() =>
					G.taskScheduler.SendMessage(TaskType.HeaderFooterTask, HeaderFooterTask.MessageID_GoToCharacterJewelFromMission, G.UserInfo.leaderJobCode)
				)
			);
			jewelErrorData.SetButton(back, jewel);

			CommonUITask.OpenModalDialog(jewelErrorData);
		}

		/// <summary>
		/// This overload takes a title. It shares its name with ShowBackDialog(msg, onBack) but
		/// builds a plain modal data with one back button.
		/// </summary>
		public static void ShowBackDialog(string title, string text, System.Action OnClose = null)
		{
			CommonModalWindowData windowData = new CommonModalWindowData();
			CommonModalWindowData.ButtonSetting back = new CommonModalWindowData.ButtonSetting(CommonModalWindowData.eBUTTONCAPTION.back, () => CloseModalDialog(OnClose));
			windowData.SetButton(back);
			windowData.text = text;
			windowData.title = title;

			CommonUITask.OpenModalDialog(windowData);
		}

		/// <summary>
		/// Builds the text as a header line, a blank line, one line per item name, a blank line and
		/// a footer line. For names A and B that gives header, blank, A, B, blank, footer. An empty
		/// list leaves two blank lines between header and footer.
		/// </summary>
		public static void ShowStackItemOverflowDialog(List<string> overflowItemNames, System.Action OnClose, System.Action OnDecide)
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendLine(G.stringsParamHolder.Param<string>(393721, 1));
			sb.Append("\n");
			foreach (string str in overflowItemNames)
			{
				sb.AppendLine(str);
			}
			sb.Append("\n");
			sb.AppendLine(G.stringsParamHolder.Param<string>(393722, 1));

			var stackItemData = new CommonBackOkWindowData();
			stackItemData.text = sb.ToString();
			stackItemData.onBack = () => CloseModalDialog(OnClose);
			stackItemData.onOk = () => CloseModalDialog(OnDecide);

			CommonUITask.OpenModalDialog(stackItemData);
		}

		/// <summary>
		/// The equip button on the left closes the dialog, then opens character equipment on the
		/// main tab for showingClassCode. OK on the right closes and hands OnDecide to the close.
		/// </summary>
		public static void ShowMainSlotEmptyDialog(TaskBase nowTask, Tables.eCLASS showingClassCode, string text, System.Action OnDecide)
		{
			CommonModalWindowData jewelErrorData = new CommonModalWindowData();
			jewelErrorData.text = text;

			CommonModalWindowData.ButtonSetting back = new CommonModalWindowData.ButtonSetting(CommonModalWindowData.eBUTTONCAPTION.equip, () =>
				CloseModalDialog(() =>
					G.taskScheduler.SendMessage(TaskType.HeaderFooterTask, HeaderFooterTask.MessageID_GoToCharacterEquipFromMission, new CharacterEquipTask.EntryArgs(CharacterEquipTopComponent.eTAB.MAIN, showingClassCode))
				)
			);
			CommonModalWindowData.ButtonSetting jewel = new CommonModalWindowData.ButtonSetting(CommonModalWindowData.eBUTTONCAPTION.ok, () => CloseModalDialog(OnDecide));
			jewelErrorData.SetButton(back, jewel);

			CommonUITask.OpenModalDialog(jewelErrorData);
		}

		/// <summary>
		/// Uses the same button layout and navigation as ShowMainSlotEmptyDialog, with OnDecide
		/// optional.
		/// </summary>
		public static void ShowArenaStatusDialog(TaskBase nowTask, Tables.eCLASS showingClassCode, string text, System.Action OnDecide = null)
		{
			CommonModalWindowData modalData = new CommonModalWindowData();
			modalData.text = text;

			CommonModalWindowData.ButtonSetting equip = new CommonModalWindowData.ButtonSetting(CommonModalWindowData.eBUTTONCAPTION.equip, () =>
				CloseModalDialog(() =>
					G.taskScheduler.SendMessage(TaskType.HeaderFooterTask, HeaderFooterTask.MessageID_GoToCharacterEquipFromMission, new CharacterEquipTask.EntryArgs(CharacterEquipTopComponent.eTAB.MAIN, showingClassCode))
				)
			);
			CommonModalWindowData.ButtonSetting ok = new CommonModalWindowData.ButtonSetting(CommonModalWindowData.eBUTTONCAPTION.ok, () => CloseModalDialog(OnDecide));
			modalData.SetButton(equip, ok);

			CommonUITask.OpenModalDialog(modalData);
		}

		public static void ShowGameEscapeDialog()
		{
			// No back action is given, so back only closes. OK closes and then quits via
			// Application.Quit.
			CommonUITask.ShowBackOkDialog(String.ConvertString(393218), null, () => Application.Quit());
		}

		/// <summary>
		/// Coroutine that shows a system message and yields once per frame until its callback sets
		/// retrying, so it ends only after that callback runs. It does nothing unless a caller runs
		/// it as a coroutine.
		/// </summary>
		public static IEnumerator ShowReconnectWaitDialog()
		{
			var retrying = false;
			G.ShowSystemMessage(String.ConvertString(7), () => retrying = true);
			while (!retrying)
			{
				yield return null;
			}
		}

        public static void ShowNonEquipedItemDetailDialog(EtcItemData info)
        {
            G.taskScheduler.SendMessage(TaskType.CommonUI, CommonUITask.MessageID_OpenNonEquipedItemDetail, info);
        }
    }

	/// <summary>
	/// Describes a modal: its title, its text and the ordered button list the view reads.
	/// </summary>
	public class CommonModalWindowData
	{
		public string title = string.Empty;
		public string text = string.Empty;

		public List<ButtonSetting> ButtonSettings { get; private set; }

		/// <summary>
		/// Starts with one back button with no action, so a dialog opened without SetButton still
		/// shows a back button.
		/// </summary>
		public CommonModalWindowData()
		{
			this.SetButton(new ButtonSetting(eBUTTONCAPTION.back, null));
		}

		public enum eBUTTONCAPTION : byte
		{
			NONE = 0,

			ok,
			back,
			close,
			normal_dataTransfer,
			newPlay,
			title,
			retry,
			open_infopage,
			shop,
			enhance,
			sale,
			jewel,
			equip,
			serviceMessage,
			inventoryReleased,
			appStore,
			cancel,
		}

		public class ButtonSetting
		{
			public eBUTTONCAPTION caption;
			public System.Action action;

			public ButtonSetting(eBUTTONCAPTION defaultCaption, System.Action onTap)
			{
				caption = defaultCaption;
				action = onTap;
			}
		}

		/// <summary>
		/// Each SetButton overload replaces the whole list rather than adding to it.
		/// </summary>
		public void SetButton(ButtonSetting button)
		{
			this.ButtonSettings = new List<ButtonSetting>();
			this.ButtonSettings.Add(button);
		}

		public void SetButton(ButtonSetting left, ButtonSetting right)
		{
			this.ButtonSettings = new List<ButtonSetting>();
			this.ButtonSettings.Add(left);
			this.ButtonSettings.Add(right);
		}

		/// <summary>
		/// Stores center, left, right in that order, so index 0 is the center button.
		/// </summary>
		public void SetButton(ButtonSetting left, ButtonSetting center, ButtonSetting right)
		{
			this.ButtonSettings = new List<ButtonSetting>();
			this.ButtonSettings.Add(center);
			this.ButtonSettings.Add(left);
			this.ButtonSettings.Add(right);
		}
	}

	/// <summary>
	/// The write-only properties of the subclasses index ButtonSettings by the layout their
	/// constructors set. Calling SetButton with fewer buttons afterwards makes those setters throw
	/// ArgumentOutOfRangeException.
	/// </summary>
	public class CommonOkWindowData : CommonModalWindowData
	{
		public CommonOkWindowData()
		{
			this.SetButton(new ButtonSetting(eBUTTONCAPTION.ok, null));
		}

		public System.Action onOk
		{
			set
			{
				this.ButtonSettings[0].action = value;
			}
		}
	}

	public class CommonBackWindowData : CommonModalWindowData
	{
		public CommonBackWindowData()
		{
			this.SetButton(new ButtonSetting(eBUTTONCAPTION.back, null));
		}

		public System.Action onBack
		{
			set
			{
				this.ButtonSettings[0].action = value;
			}
		}
	}

	public class CommonBackOkWindowData : CommonModalWindowData
	{
		public CommonBackOkWindowData()
		{
			this.SetButton(new ButtonSetting(eBUTTONCAPTION.back, null), new ButtonSetting(eBUTTONCAPTION.ok, null));
		}

		public System.Action onBack
		{
			set
			{
				this.ButtonSettings[0].action = value;
			}
		}

		public System.Action onOk
		{
			set
			{
				this.ButtonSettings[1].action = value;
			}
		}
	}

	/// <summary>
	/// Both buttons start with NONE captions and no action. The setters fill in the caption and
	/// action for each side.
	/// </summary>
	public class CommonTwoButtonWindowData : CommonModalWindowData
	{
		public CommonTwoButtonWindowData()
		{
			this.SetButton(new ButtonSetting(eBUTTONCAPTION.NONE, null), new ButtonSetting(eBUTTONCAPTION.NONE, null));
		}

		public System.Action onLeftButton
		{
			set
			{
				this.ButtonSettings[0].action = value;
			}
		}

		public System.Action onRightButton
		{
			set
			{
				this.ButtonSettings[1].action = value;
			}
		}

		public eBUTTONCAPTION captionLeftButton
		{
			set
			{
				this.ButtonSettings[0].caption = value;
			}
		}

		public eBUTTONCAPTION captionRightButton
		{
			set
			{
				this.ButtonSettings[1].caption = value;
			}
		}
	}

	/// <summary>
	/// Back is on the left and an ok caption on the right; onNext sets the right button's action.
	/// </summary>
	public class CommonStoneModalWindowData : CommonModalWindowData
	{
		public CommonStoneModalWindowData()
		{
			this.SetButton(new ButtonSetting(eBUTTONCAPTION.back, null), new ButtonSetting(eBUTTONCAPTION.ok, null));
		}

		public System.Action onBack
		{
			set
			{
				this.ButtonSettings[0].action = value;
			}
		}

		public System.Action onNext
		{
			set
			{
				this.ButtonSettings[1].action = value;
			}
		}
	}

	/// <summary>
	/// Immutable payload for web view opens. URL may be null, and GetURL reads it only for Arena
	/// and EventBanner.
	/// </summary>
	public class CommonWebViewDialogData
	{
		public CommonWebViewDialogData(eWEBVIEW_MODE mode, System.Action onClosed, string url)
		{
			this.Mode = mode;
			this.OnClosed = onClosed;
			this.URL = url;
		}

		public eWEBVIEW_MODE Mode { get; private set; }
		public System.Action OnClosed { get; private set; }
		public string URL { get; private set; }
	}

	/// <summary>
	/// Payload for the store task's special store message.
	/// </summary>
	public class CommonSpecialStoreData
	{
		public CommonSpecialStoreData(eSTORE_TYPE type, System.Action onClose)
		{
			this.Type = type;
			this.OnClose = onClose;
		}

		public eSTORE_TYPE Type { get; private set; }
		public System.Action OnClose { get; private set; }
	}
}
