/*
 * Before a draw, a confirmation dialog is shown, then the checks run: inventory not full, enough
 * consumable item. Only if all pass is the start callback invoked, and a failed check shows a
 * dialog whose close routes to the cancel callback. The screen's task lifecycle is also defined
 * here. Loading shows a spinner, creates the controller, fetches the gacha list and builds the UI.
 * Adding the task configures the header and footer. Initializing either opens the screen or
 * redirects to quest when the fetch failed, and releasing frees the controller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX.Api;

public class GachaDrawingCheckTransition
{
	private Action OnGachaStart;
	private Action OnGachaCancel;
	private LANRIVEX.Controller.GachaData info;
	private byte drawCount;

	public GachaDrawingCheckTransition() {}

	public void StartTransition(LANRIVEX.Controller.GachaData info, byte drawCount, Action gachaStart, Action gachaCancel)
	{
		this.info = info;

		OnGachaStart = gachaStart;
		OnGachaCancel = gachaCancel;

		this.drawCount = drawCount;

		// ガチャ引く前確認
		LANRIVEX.Task.CommonUITask.ShowBackOkDialog(GetDrawingConfirmMessage(info, drawCount), OnGachaCancel, CheckUserStatus);
	}

	void CheckUserStatus()
	{
		if (G.ItemInventory.IsItemFull())
		{
			LANRIVEX.Task.CommonUITask.ShowItemOverflowDialog(G.taskScheduler.GetTask(LANRIVEX.Task.TaskType.GachaTask), OnGachaCancel);
			return;
		}

		// The required amount is the per-draw price times the draw count. For example, a price of
		// 5 with 10 draws needs 50, so holding 40 shows a shortage dialog.
		if (info.ConsumeItemAvailability < info.DrawingPriceForAPI * drawCount)
		{
			// 所持数不足警告
			if (info.Master.ConsumptionItem.IsStackedItem == false)
			{
				TriLogger.LogE("Gacha ConsumeItem : do not support gacha other than a stacked item.");
				// A non-stacked item only logs; neither callback runs.
				return;
			}

			if (info.Master.ConsumptionItem.Id == EtcItemData.Stone.IdForFree)
			{
				LANRIVEX.Task.CommonUITask.ShowStoneShortDialog(GetStoneShortMessage(), OnGachaCancel);
			}
			else
			{
				G.ShowCommonDialogMessage(GetMonolithShortMessage(), OnGachaCancel);
			}

			return;
		}

		OnGachaStart();
	}

	string GetDrawingConfirmMessage(LANRIVEX.Controller.GachaData info, byte drawCount)
	{
		if (info.Master.ConsumptionItem.IsStackedItem == false)
		{
			TriLogger.LogE("Gacha ConsumeItem : do not support gacha other than a stacked item.");
			return string.Empty;
		}

		EtcItemData consumeItem = EtcItemData.Get((uint)info.Master.ConsumptionItem.Id);
		string message;
		// Stone and ticket items choose an entry by view type and by whether the gacha is
		// charged-only, passing the per-draw price. Other items pass the total price and the
		// count; for example, price 3 with 10 draws passes 30 and 10.
		if (EtcItemData.IsStoneType((uint)info.Master.ConsumptionItem.Id) || EtcItemData.IsTicketType((uint)info.Master.ConsumptionItem.Id))
		{
			if (info.Master.ViewType != Constants.GACHA_VIEW_TYPE_MULTIPLE10)
			{
				if(info.Master.ChargedOnly)
				{
					message = LANRIVEX.Tables.String.Format(95581, consumeItem.name_str_id, info.DrawingPriceForAPI, consumeItem.name_str_id);
				}
				else
				{
					message = LANRIVEX.Tables.String.Format(95566, consumeItem.name_str_id, info.DrawingPriceForAPI);
				}
			}
			else
			{
				if (info.Master.ChargedOnly)
				{
					message = LANRIVEX.Tables.String.Format(95580, consumeItem.name_str_id, info.DrawingPriceForAPI, consumeItem.name_str_id);
				}
				else
				{
					message = LANRIVEX.Tables.String.Format(95565, consumeItem.name_str_id, info.DrawingPriceForAPI);
				}
			}
		}
		else
		{
			message = LANRIVEX.Tables.String.Format(95562, consumeItem.name_str_id, (info.DrawingPriceForAPI * drawCount), drawCount);
		}

		return message;
	}

	string GetMonolithShortMessage()
	{
		return G.stringsParamHolder.Param<string>(95560, 1);
	}

	string GetStoneShortMessage()
	{
		return G.stringsParamHolder.Param<string>(95559, 1);
	}
}

namespace LANRIVEX.Task
{
	public class GachaTask : TaskBase
	{
		public enum eLOADSTATE : byte
		{
			INITIALIZE,
			WAITING_LOAD_ALTER,
			WAITING_UI,
			UPDATE_UI,
			LOAD_COMPLETE,
			LOAD_ERROR,
		}

		/// <summary>
		/// This is the handle returned by LoadingUITask.Show. Zero means no spinner is shown, which
		/// makes HideLoading safe to call repeatedly.
		/// </summary>
		byte loadingFlag;
		/// <summary>
		/// This is set when the list fetch fails during loading, so that OnInitialize redirects
		/// instead of opening the controller.
		/// </summary>
		bool requestGotoHome;
		private Controller.GachaController controller;

		public GachaTask() : base(TaskType.GachaTask)
		{

		}

		private void ShowLoading()
		{
			loadingFlag = LoadingUITask.Show();
		}
		void HideLoading()
		{
			if (loadingFlag != 0)
			{
				LoadingUITask.Hide(loadingFlag);
				loadingFlag = 0;
			}
		}

		public override List<string> GetRequiredBundles()
		{
			List<string> retList = new List<string>();

			retList.Add("gacha_icons.unity3d");
			retList.AddRange(GetPCAssetList());

			return retList;
		}

		List<string> GetPCAssetList()
		{
			List<string> assets = new List<string>();
			foreach (var bundleName in G.dataloadManager.StartupBundleNames)
			{
				// An index of 0 means the bundle name starts with "pc_".
				if (bundleName.IndexOf("pc_") == 0)
				{
					assets.Add(bundleName);
				}
			}
			return assets;
		}

		public override IEnumerator LoadTaskData()
		{
			ShowLoading();

			yield return G.dataloadManager.StartCoroutine(base.LoadTaskData());

			// On a fatal error, loading stops before the controller is created.
			if (WebRequestManager.IsEmergenceFatalApiError)
			{
				yield break;
			}

			controller = new Controller.GachaController();

			bool isApiError = false;

			yield return G.dataloadManager.StartCoroutine(controller.RequestActiveGachaList(() =>
			{
				isApiError = true;
			}));

			if (WebRequestManager.IsEmergenceFatalApiError)
			{
				yield break;
			}

			if (isApiError)
			{
				requestGotoHome = true;
				yield break;
			}

			// The UI is built only after a successful list fetch.
			yield return G.dataloadManager.StartCoroutine(MakeUI());
		}

		IEnumerator MakeUI()
		{
			controller.MakeUI();
			// One fixed-update step passes before loading is treated as complete.
			yield return new WaitForFixedUpdate();
		}

		public override void OnAddTask()
		{
			base.OnAddTask();

			HeaderFooterTask.SetTask(new HeaderFooterTask.HeaderFooterSetting(this,
				true,
				true,
				null));

			G.taskScheduler.PostMessage(
					TaskType.HeaderFooterTask,
					LANRIVEX.Task.HeaderFooterTask.MessageID_LockFooterButton,
					HeaderFooterTask.FooterButtonType.GachaTop
				);

			G.taskScheduler.SendMessage(
				TaskType.MyProfileHeaderTask,
				(ushort)MyProfileHeaderTask.eMESSAGE_ID.SET_TYPE_TO_NORMAL,
				(object)0
			);

			G.taskScheduler.PostMessage(
				TaskType.HeaderFooterTask,
				(ushort)HeaderFooterTask.eMESSAGE_ID.SET_ENABLE,
				(object)false
			);
		}

		public override void OnInitialize()
		{
			base.OnInitialize();

			if (requestGotoHome == true)
			{
				G.taskScheduler.PostMessage(
						LANRIVEX.Task.TaskType.HeaderFooterTask,
						LANRIVEX.Task.HeaderFooterTask.MessageID_GoToQuest,
						false
					);
			}
			else
			{
				// Open relies on MakeUI having run during LoadTaskData.
				controller.Open();
			}

			// The spinner is hidden in both branches.
			HideLoading();
		}

		public override void OnLateUpdate()
		{
			base.OnLateUpdate();
			controller.OnLateUpdate();
		}

		public override void OnRelease()
		{
			if (controller != null)
			{
				// The controller can be null here because LoadTaskData may stop before creating
				// it.
				controller.OnRelease();
			}

			HideLoading();

			base.OnRelease();
		}
	}
}
