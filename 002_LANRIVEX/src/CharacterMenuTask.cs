/*
 * Runs the character top menu. On initialization it builds the character panel, locks the matching
 * footer button and plays the open animation. It then refreshes the item inventory, the stacked
 * item inventory and the character list in turn, each request started from the previous one's
 * callback. Posted messages send the player to the enhance, evolve, sell, jewel or equip task,
 * change the leader class through a server request, or apply recommended equipment to three
 * classes. currentClassCode is set at construction, replaced by MessageID_ChangeCurrentClass and
 * passed to the jewel and equip tasks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CharacterMenuTask : LANRIVEX.Task.TaskBase
{
	/// <summary>
	/// Message IDs read by HandleMessage. ChangeLeader and ChangeCurrentClass expect an eCLASS as
	/// param, RecommendEquip expects an Action or null, and the navigation IDs ignore param.
	/// </summary>
	public const ushort MessageID_GotoEnhance = 10001;
	public const ushort MessageID_GotoEvolve = 10002;
	public const ushort MessageID_GotoSell = 10003;
	public const ushort MessageID_GotoJewelInventory = 10004;
	public const ushort MessageID_GotoEquip = 10005;
	public const ushort MessageID_ChangeLeader = 10010;
	public const ushort MessageID_RecommendEquip = 10011;
	public const ushort MessageID_ChangeCurrentClass = 10012;

	private const string pnlChatPath = "UI/Common/Component/pre_Pnl_Chatacter-Top";

	private CharacterMenuTaskComponent taskComponent;
	private UIManager uiManager;
	/// <summary>
	/// Id returned by uiManager.addPanel for the character panel; it is used once, to reach the
	/// panel's CharacterMenuTaskComponent.
	/// </summary>
	private ushort pnl_characterMenuId;
	/// <summary>
	/// Class the jewel and equip tasks are opened for; it is overwritten whenever
	/// MessageID_ChangeCurrentClass arrives.
	/// </summary>
	private LANRIVEX.Tables.eCLASS currentClassCode;

	private BackKeyEventCallback BackEvent;
	/// <summary>
	/// Handle of the WaitTween coroutine, kept so OnRelease can stop it on taskComponent, the
	/// component that runs it.
	/// </summary>
	private Coroutine recommendEquipmentCoroutine;
	/// <summary>
	/// Set at the start of RecommendEquipment and cleared once its result is handled; while set,
	/// OnReceivedBackEvent ignores the back key.
	/// </summary>
	private bool IsRecommendEquipmentRunning = false;
	public CharacterMenuTask(LANRIVEX.Tables.eCLASS currentClass) : base(LANRIVEX.Task.TaskType.CharacterMenuTask)
	{
		currentClassCode = currentClass;

		// Turned on here and off in OnRelease, so the icon pool stays active for as long as this
		// task exists.
		EquipIconPoolTask.ActivateIconPool(true);
	}

	public override void LoadBackground()
	{
		G.taskScheduler.SendMessage(LANRIVEX.Task.TaskType.BATTLE, LANRIVEX.Task.BattleTask.MessageID_LoadMypageBackground, 2);
	}

	public override void OnAddTask()
	{
		base.OnAddTask();
		G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.Scene, LANRIVEX.Task.ItemEnhanceMenuTask.MessageID_DispBackSideButton, null);
		LANRIVEX.Task.HeaderFooterTask.SetTask(
			new LANRIVEX.Task.HeaderFooterTask.HeaderFooterSetting(
				this,
				true,
				true,
				() => G.taskScheduler.GotoQuestTask(this, null)
			)
		);
	}

	public override void OnInitialize()
	{
		base.OnInitialize();

		uiManager = new UIManager();
		pnl_characterMenuId = uiManager.addPanel(pnlChatPath);
		taskComponent = uiManager.getTransform(pnl_characterMenuId).GetComponent<CharacterMenuTaskComponent>();
		taskComponent.Initialize(currentClassCode);
		// The basic feature buttons are enabled only when the restriction flag reports the
		// character basic feature as unlocked.
		taskComponent.SetBasicFeatureButtonsEnable(G.RestrictionFeature.IsUnlockCharacterBasicFeature);

		G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.HeaderFooterTask, LANRIVEX.Task.HeaderFooterTask.MessageID_LockFooterButton, LANRIVEX.Task.HeaderFooterTask.FooterButtonType.CharacterTop);
		G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.HeaderFooterTask, LANRIVEX.Task.HeaderFooterTask.MessageID_RestorePotionVisible, false);

		taskComponent.PlayAnimation(CharacterMenuTaskComponent.eAnimationType.Open);

		// Starts the request chain: item inventory, then stacked item inventory, then character
		// list, each begun from the previous callback.
		requestInventoryItems();

		// Registers the back key handler; OnRelease disposes it.
		BackEvent = new BackKeyEventCallback(OnReceivedBackEvent);
	}

	public override void OnRelease()
	{
		// The coroutine runs on taskComponent, so it is stopped there before the UI is cleaned up.
		// This keeps WaitTween from touching the panel after release.
		if (recommendEquipmentCoroutine != null && taskComponent != null)
		{
			taskComponent.StopCoroutine(recommendEquipmentCoroutine);
		}

		if (BackEvent != null)
		{
			BackEvent.Dispose();
			BackEvent = null;
		}

		G.cachedObjectManager.RecoveryMyCharacterModel();
		uiManager.cleanUp();
		EquipIconPoolTask.ActivateIconPool(false);

		base.OnRelease();
	}

	public override void OnLateUpdate()
	{
		base.OnLateUpdate();
	}

	public override object HandleMessage(LANRIVEX.Task.Message message)
	{
		base.HandleMessage(message);

		switch (message.ID)
		{
			case MessageID_GotoEnhance:
				Wipe(LANRIVEX.Task.TaskType.ItemEnhance);
				break;

			case MessageID_GotoEvolve:
				Wipe(LANRIVEX.Task.TaskType.ItemEvolve);
				break;

			case MessageID_GotoSell:
				Wipe(LANRIVEX.Task.TaskType.ItemSell);
				break;

			case MessageID_GotoJewelInventory:
				WipeWithClasscode(LANRIVEX.Task.TaskType.JewelEnhancementTask, currentClassCode);
				break;

			case MessageID_GotoEquip:
				WipeWithClasscode(LANRIVEX.Task.TaskType.CharacterEquipTask, currentClassCode);
				break;

			case MessageID_ChangeLeader:
				// param is unboxed directly, so the sender must pass an eCLASS; any other type
				// throws InvalidCastException.
				RequestChangeLeader((LANRIVEX.Tables.eCLASS)message.param);
				break;

			case MessageID_RecommendEquip:
				// Collision waiting starts here. It ends in WaitTween or in the no-gain branch of
				// RecommendEquipment.
				taskComponent.SetWaitCollision(true);
				RecommendEquipment((Action)message.param);
				break;

			case MessageID_ChangeCurrentClass:
				// Only the stored class changes. The next jewel or equip transition uses the new
				// value.
				currentClassCode = (LANRIVEX.Tables.eCLASS)message.param;
				break;
		}
		return null;
	}

	/// <summary>
	/// While recommended equipment is being applied, this returns false and leaves the key
	/// unhandled. Otherwise it shows the escape dialog and reports the key as handled.
	/// </summary>
	private bool OnReceivedBackEvent()
	{
		if (IsRecommendEquipmentRunning)
		{
			return false;
		}
		LANRIVEX.Task.CommonUITask.ShowGameEscapeDialog();
		return true;
	}

	/// <summary>
	/// Builds the sub task for the given type and loads it with this task as the source and
	/// fade-out off. A type without a case returns without loading anything.
	/// </summary>
	private void Wipe(LANRIVEX.Task.TaskType type)
	{
		LANRIVEX.Task.TaskBase sub = null;
		switch (type)
		{
			case LANRIVEX.Task.TaskType.ItemEnhance:
				sub = new ItemEnhanceTask();
				break;

			case LANRIVEX.Task.TaskType.ItemEvolve:
				sub = new LANRIVEX.Task.ItemEvolveTask();
				break;

			case LANRIVEX.Task.TaskType.ItemSell:
				sub = new ItemMultipleSellTask();
				break;
			case LANRIVEX.Task.TaskType.JewelEnhancementTask:
				sub = new JewelEnhanceTask();
				break;

			default:
				return;
		}

		LANRIVEX.Task.LoadTask.LoadSetting setting = new LANRIVEX.Task.LoadTask.LoadSetting(this, sub);
		setting.isFadeOut = false;

		LoadTaskManager.Load(setting);
	}

	/// <summary>
	/// Works like Wipe, except that the equip task is built for classcode.
	/// </summary>
	private void WipeWithClasscode(LANRIVEX.Task.TaskType type, LANRIVEX.Tables.eCLASS classcode)
	{
		LANRIVEX.Task.TaskBase sub = null;
		switch (type)
		{
			case LANRIVEX.Task.TaskType.CharacterEquipTask:
				sub = new LANRIVEX.Task.CharacterEquipTask(classcode);
				break;

			case LANRIVEX.Task.TaskType.JewelEnhancementTask:
				sub = new JewelEnhanceTask();
				break;
			default:
				return;
		}

		LANRIVEX.Task.LoadTask.LoadSetting setting = new LANRIVEX.Task.LoadTask.LoadSetting(this, sub);
		setting.isFadeOut = false;

		LoadTaskManager.Load(setting);
	}

	private void requestCharacterList()
	{
		LANRIVEX.Api.ApiCharacterList req = new LANRIVEX.Api.ApiCharacterList();
		// Sent with the CHARACTER_TOP screen id. On error, RETRY opens a title/retry dialog,
		// GOTO_TITLE returns to the title, and any other action does nothing.
		req.Initialize(LANRIVEX.Tables.ApiErrorConfig.eSCREENID.CHARACTER_TOP, ApiCharacterListComplete, (data, selecedAction) =>
		{
			switch (selecedAction)
			{
				case LANRIVEX.Tables.ApiErrorConfig.eACTION.RETRY:
					{
						LANRIVEX.Task.CommonTwoButtonWindowData twoData = new LANRIVEX.Task.CommonTwoButtonWindowData();
						twoData.captionLeftButton = LANRIVEX.Task.CommonModalWindowData.eBUTTONCAPTION.title;
						twoData.captionRightButton = LANRIVEX.Task.CommonModalWindowData.eBUTTONCAPTION.retry;
						twoData.text = G.stringsParamHolder.Param<string>((uint)LANRIVEX.Tables.String.eID.COMMON_ERROR, 1);
						twoData.onRightButton = () =>
						{
							LANRIVEX.Task.CommonUITask.CloseModalDialog();
							// Retry issues a fresh request through this same method, so the player
							// can repeat a failing call as often as they choose.
							requestCharacterList();
						};
						twoData.onLeftButton = () =>
						{
							LANRIVEX.Task.CommonUITask.CloseModalDialog();
							LoadTaskManager.GotoTitle();
						};
						LANRIVEX.Task.CommonUITask.OpenModalDialog(twoData);
						break;
					}
				case LANRIVEX.Tables.ApiErrorConfig.eACTION.GOTO_TITLE:
					LoadTaskManager.GotoTitle();
					break;
			}
		});
		WebRequestManager.WebRequest(req);
	}

	private void ApiCharacterListComplete(LANRIVEX.Api.ApiBase data)
	{
		LANRIVEX.Api.ApiCharacterList apiData = (LANRIVEX.Api.ApiCharacterList)data;

		// Replaces the whole global equipment list with one CharacterInfoForEquipment per
		// character in the response, in response order.
		G.charactersEquipmentInfo =
			apiData.ApiResponse.Value.Characters
			.Select(character => new CharacterInfoForEquipment(character))
			.ToList();
	}

	private void RequestChangeLeader(LANRIVEX.Tables.eCLASS leaderClass)
	{
		LANRIVEX.Api.CharacterChangeLeaderRequest reqObj = new LANRIVEX.Api.CharacterChangeLeaderRequest();
		// The class is sent as its byte value.
		reqObj.JobCode = (byte)leaderClass;

		var req = new LANRIVEX.Api.ApiCharacterChangeLeader(reqObj);
		// The local leader changes only on success. On error, only GOTO_TITLE is acted on.
		req.Initialize(LANRIVEX.Tables.ApiErrorConfig.eSCREENID.CHARACTER_TOP, (apiBase) =>
		{
			// set leader class
			G.UserInfo.leaderJobCode = leaderClass;
		},
		(data, selecedAction) =>
		{
			switch (selecedAction)
			{
				case LANRIVEX.Tables.ApiErrorConfig.eACTION.GOTO_TITLE:
					// back title
					LoadTaskManager.GotoTitle();
					break;
			}
		});
		WebRequestManager.WebRequest(req);
	}

	private void requestInventoryItems()
	{
		G.ItemInventory.UpdateInventory((List<ItemInfo> items, InventoryBase<ItemInfo>.eResponseType responseType) =>
		{
			requestStackedItemInventory();
		});
	}

	private void requestStackedItemInventory()
	{
		G.StackedItemInventory.UpdateInventory((List<StackedItemInfo> items, InventoryBase<StackedItemInfo>.eResponseType responseType) =>
		{
			requestCharacterList();
		});
	}

	/// <summary>
	/// Runs RecommendEquipment with no callback.
	/// </summary>
	private void RecommendEquipment()
	{
		RecommendEquipment(null);
	}

	private void RecommendEquipment(Action callback)
	{
		IsRecommendEquipmentRunning = true;
		// The total before the change is compared with the total after the request. That
		// comparison picks either the power-up animation or the plain result dialog.
		uint beforeTotalPower = G.UserInfo.CalculateTotalBattlePower();

		// One recommended loadout each for KNIGHT, HEALER and HUNTER, all built before anything is
		// sent.
		List<CharacterInfoForEquipment> infoList = new List<CharacterInfoForEquipment>()
			{
				CharacterUtil.GetRecommendEquipment(LANRIVEX.Tables.eCLASS.KNIGHT),
				CharacterUtil.GetRecommendEquipment(LANRIVEX.Tables.eCLASS.HEALER),
				CharacterUtil.GetRecommendEquipment(LANRIVEX.Tables.eCLASS.HUNTER),
			};

		// All three loadouts go in one call. Once it finishes, the cached character models are
		// refreshed so the new equipment shows.
		CharacterUtil.ApiChangeEquipmentAll(infoList, () =>
			{
				G.cachedObjectManager.RefreshMyCharacterModels();

				// Only a strict gain plays the power-up. For example, 1200 before and 1350 after
				// runs WaitTween, while 1200 and 1200 takes the else branch.
				if (G.UserInfo.CalculateTotalBattlePower() > beforeTotalPower)
				{
					recommendEquipmentCoroutine = taskComponent.StartCoroutine(WaitTween(beforeTotalPower, () =>
					{
						if (callback != null)
						{
							callback();
						}
						IsRecommendEquipmentRunning = false;
					}));
				}
				else
				{

					// With no gain, collision waiting ends at once, and a dialog shows the before
					// and after totals.
					taskComponent.SetWaitCollision(false);
					if (callback != null)
					{
						// When a callback was given, the flag is cleared and the callback runs
						// straight away, without waiting for the dialog to close.
						LANRIVEX.Task.CommonUITask.ShowBackDialog(LANRIVEX.Tables.String.Format(393338, beforeTotalPower.ToString(), G.UserInfo.CalculateTotalBattlePower()),
							() => { /* とくになし */ });
						IsRecommendEquipmentRunning = false;
						callback();
					}
					else
					{
					// Here the flag is cleared only when the dialog closes, so the back key stays
					// blocked until then.
					LANRIVEX.Task.CommonUITask.ShowBackDialog(LANRIVEX.Tables.String.Format(393338, beforeTotalPower.ToString(), G.UserInfo.CalculateTotalBattlePower()),
						() => {
							if (callback != null) {
								callback();
							}
							IsRecommendEquipmentRunning = false;
						});
					}
				}
			});
	}

	/// <summary>
	/// Plays the power-up animation and waits two seconds before showing the before and after
	/// totals. It then ends collision waiting and, when a callback was given, runs it half a second
	/// later.
	/// </summary>
	private IEnumerator WaitTween(uint before, Action callback)
	{
		taskComponent.PlayAnimation(CharacterMenuTaskComponent.eAnimationType.Powerup);
		yield return new WaitForSeconds(2.0f);

		Color color = G.ArtParams.OtherColor.FirstOrDefault(item => item.name == "DIALOG_PLUS").color;
		// The new total is prefixed with a bracketed hex colour tag, taken from the art colour
		// named DIALOG_PLUS.
		string upstatus = "[" + ColorX.RGBToHex(color) + "]" + G.UserInfo.CalculateTotalBattlePower();

		LANRIVEX.Task.CommonModalWindowData setting = new LANRIVEX.Task.CommonModalWindowData();
		setting.text = LANRIVEX.Tables.String.Format(393337, before.ToString(), upstatus);
		LANRIVEX.Task.CommonUITask.OpenModalDialog(setting);

		taskComponent.SetWaitCollision(false);
		if (callback != null)
		{
			yield return new WaitForSeconds(0.5f);
			callback();
		}
	}
}
