using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using LANRIVEX.Api;
using LANRIVEX.Tables;

namespace LANRIVEX.Controller
{
	public class GachaController
	{
		private enum eMODE
		{
			Normal,
			Produce,
		}

		private UIManager uiManager;
		private GameObject gachaWorldRoot;
		private GachaAltarComponent altarAnimation;
		private GachaProducer producer;
		private GachaTopUIController topUIController;
		private GachaPlayerModelHolder pickupDataHolder;

		private GachaData drawingGachaInfo;
		private bool IsContinueDrawing;

		private BackKeyEventCallback BackEvent;
		private eMODE nowMode;

		private List<IGachaViewData> contentInfoList = new List<IGachaViewData>();

		public GachaController()
		{
			gachaWorldRoot = new GameObject("GachaWorldRoot");

			producer = new GachaProducer();
			producer.Initialize();
			topUIController = new GachaTopUIController();
			pickupDataHolder = new GachaPlayerModelHolder(gachaWorldRoot);
		}

		public void SetActiveGachaList(List<GachaGroup> activeGachaGroup)
		{
			contentInfoList.Clear();

			foreach (GachaGroup group in activeGachaGroup)
			{
				// Draws with a total limit and no draws left are removed from the server list in
				// place. A group that ends up empty gets no tab.
				group.GachaInfo.RemoveAll(info => info.LimitType == Constants.STORE_LIMIT_TYPE_TOTAL && info.RemainingCount == 0);

				if(group.GachaInfo.Count == 0)
					continue;

				contentInfoList.Add(new GachaTypeGroupData(group, OnSwitchTab, DrawingSingleGacha, DrawingMultipleGacha));
			}

			// The cast assumes every entry is a GachaTypeGroupData, which holds because the loop
			// above only adds that type.
			contentInfoList.ForEach((item) =>
			{
				GachaTypeGroupData _item = item as GachaTypeGroupData;
				_item.Setup();
			});
		}

		public void OnLateUpdate()
		{
			pickupDataHolder.OnLateUpdate();
		}

		public void MakeUI()
		{
			uiManager = new UIManager();

			GameObject gachaPrefab = G.dataloadManager.LoadAsGameObject("UiMovie/UiMovie_Gacha_00/UiMovie_Gacha_00");
			GameObject altarInstRoot = UnityEngine.Object.Instantiate(gachaPrefab, Vector3.zero, Quaternion.identity) as GameObject;
			G.dataloadManager.RepairMaterialOfInstantiatedObject(altarInstRoot);
			altarInstRoot.transform.SetParentAndReset(gachaWorldRoot.transform);

			altarAnimation = altarInstRoot.AddComponent<GachaAltarComponent>();

			producer.SetAltarAnimation(altarAnimation);
			producer.MakeUI(uiManager, gachaWorldRoot.transform);

			topUIController.MakeUI(uiManager);
		}

		IGachaViewData GetGachaInfoFromType(int gachaType)
		{
			if (contentInfoList.Count == 0)
			{
				return null;
			}

			// An unknown gacha type falls back to the first tab, so a draw that has gone away
			// still opens a page. An empty list gives null.
			var viewData = contentInfoList.Find(item => item.GachaType == gachaType);
			if (viewData == null)
			{
				viewData = contentInfoList[0];
			}
			return viewData;
		}

		List<GachaPlayerModelHolder.ModelAndItem> GetPickup(int gachaType)
		{
			return pickupDataHolder.Get(gachaType);
		}

		public void Open()
		{
			BackEvent = new BackKeyEventCallback(OnReceivedBackEvent);
			altarAnimation.PlayAnimation(GachaAltarComponent.eANIMATION.Standby, null);
			OpenTopUIComponent(GetFirstOpenGachaType());
		}

		/// <summary>
		/// The lowest FirstOpenPagePriorityOrder wins, and on a tie the earlier entry wins because
		/// the test is strict. With an empty list the result is type 0.
		/// </summary>
		private int GetFirstOpenGachaType()
		{
			int outputGachaType = 0;
			int minimumOrder = int.MaxValue;

			foreach (var data in contentInfoList)
			{
				if (data.FirstOpenPagePriorityOrder < minimumOrder)
				{
					minimumOrder = data.FirstOpenPagePriorityOrder;
					outputGachaType = data.GachaType;
				}
			}

			return outputGachaType;
		}

		private void OpenTopUIComponent(int gachaType)
		{
			topUIController.Open(
					contentInfoList,
					GetGachaInfoFromType(gachaType),
					GetPickup(gachaType)
				);
		}

		private void OpenConfirmationComponent(int gachaType)
		{
			topUIController.OpenToConfirmation(
					contentInfoList,
					GetGachaInfoFromType(gachaType),
					GetPickup(gachaType)
				);
		}

		public void Close()
		{
			topUIController.Close();
		}

		public void OnRelease()
		{
			producer.OnRelease();
			topUIController.OnRelease();
			pickupDataHolder.OnRelease();

			if (uiManager != null)
			{
				uiManager.cleanUp();
			}
			if (altarAnimation != null)
			{
				UnityEngine.Object.Destroy(altarAnimation.gameObject);
			}
			if (gachaWorldRoot != null)
			{
				UnityEngine.Object.Destroy(gachaWorldRoot);
			}
			if (BackEvent != null)
			{
				BackEvent.Dispose();
				BackEvent = null;
			}
		}

		void OnSwitchTab(IGachaViewData info)
		{
			G.audioManager.PlaySE((ushort)1002, eSOUNDPRIORITY.JINGLE_SE);
			topUIController.SwitchTab(info, pickupDataHolder.Get(info.GachaType));
		}

		void DrawingSingleGacha(GachaData info)
		{
			G.audioManager.PlaySE((ushort)1000, eSOUNDPRIORITY.JINGLE_SE);
			DrawingGacha(info, 1, OnCancelGachaDrawingReq);
		}

		void DrawingMultipleGacha(GachaData info, byte drawCount)
		{
			G.audioManager.PlaySE((ushort)1000, eSOUNDPRIORITY.JINGLE_SE);
			DrawingGacha(info, drawCount, OnCancelGachaDrawingReq);
		}

		private void OnCancelGachaDrawingReq()
		{
			topUIController.Refresh();
		}

		/// <summary>
		/// The draw info is kept in a field so the result playback and the error handler know which
		/// gacha was drawn after the asynchronous request.
		/// </summary>
		private void DrawingGacha(GachaData info, byte drawCount, Action onCancel)
		{
			drawingGachaInfo = info;

			var transition = new GachaDrawingCheckTransition();
			transition.StartTransition(
				info,
				drawCount,
				() =>
				{
					DrawGacha(info.Master, drawCount);
				},
				onCancel
			);
		}

		private IEnumerator PlayResult(List<ItemInfo> gottenItems)
		{
			if (drawingGachaInfo.IsStoneGacha == true)
			{
				// 石演出
				producer.StartStoneDirection(gottenItems);
			}
			else
			{
				// モノリス演出
				producer.StartMonolithDirection(gottenItems);
			}

			// The feed and the list refresh wait until the reveal has finished playing.
			while (producer.IsPlaying)
			{
				yield return null;
			}

			if (drawingGachaInfo.GachaType != Constants.GACHA_TYPE_TUTORIAL)
			{
				// Only the first top-rarity item posts a feed entry, even if several come out in
				// one draw. Tutorial draws never post one.
				foreach (var item in gottenItems)
				{
					if (item.Master.DisplayRarity == Constants.ITEM_RARITY_L)
					{
						var feed = new LANRIVEX.Task.FeedArgument(G.UserInfo.username, new LANRIVEX.Task.GachaFeedParameters(item.Master.item_id));
						G.taskScheduler.SendMessage(LANRIVEX.Task.TaskType.FeedTask, (ushort)LANRIVEX.Task.FeedTask.eMESSAGE_ID.FEED_REQUEST, feed);

						break;
					}
				}
			}

			int drawingGachaType = drawingGachaInfo.GachaType;
			// Cleared before the refresh, so a later lot error falls back to the first-open tab.
			drawingGachaInfo = null;

			bool isApiError = false;
			yield return G.dataloadManager.StartCoroutine(RequestActiveGachaList(() =>
			{
				isApiError = true;
			}));

			if (WebRequestManager.IsEmergenceFatalApiError)
			{
				yield break;
			}

			if (isApiError)
			{
				G.taskScheduler.PostMessage(
						LANRIVEX.Task.TaskType.HeaderFooterTask,
						(ushort)LANRIVEX.Task.HeaderFooterTask.eMESSAGE_ID.GOTO_HOME,
						false
					);
				yield break;
			}

			//ガチャの確認中に今引いているガチャが数量限定ガチャだった場合
			bool DoesLastDrawnGachaIsLost = contentInfoList.Exists((IGachaViewData item) => item.GachaType == drawingGachaType) == false;
			if (DoesLastDrawnGachaIsLost == true)
			{
				drawingGachaType = GetFirstOpenGachaType();
			}

			if (DoesLastDrawnGachaIsLost == true)
			{
				SetNormalMode(drawingGachaType);
			}
			else
			{
				SetNormalModeInConfirmation(drawingGachaType);
			}

		}

		private void SetProduceMode()
		{
			nowMode = eMODE.Produce;

			topUIController.Close();

			G.taskScheduler.PostMessage(
				LANRIVEX.Task.TaskType.MyProfileHeaderTask,
				(ushort)LANRIVEX.Task.MyProfileHeaderTask.eMESSAGE_ID.CLOSE,
				null
			);

			G.taskScheduler.PostMessage(
				LANRIVEX.Task.TaskType.HeaderFooterTask,
				(ushort)LANRIVEX.Task.HeaderFooterTask.eMESSAGE_ID.OPEN_HEADER,
				null
			);
		}

		private void SetNormalMode(int drawingGachaType)
		{
			nowMode = eMODE.Normal;
			IsContinueDrawing = false;

			OpenTopUIComponent(drawingGachaType);

			G.taskScheduler.PostMessage(
				LANRIVEX.Task.TaskType.MyProfileHeaderTask,
				(ushort)LANRIVEX.Task.MyProfileHeaderTask.eMESSAGE_ID.OPEN,
				null
			);

			G.taskScheduler.PostMessage(
				LANRIVEX.Task.TaskType.HeaderFooterTask,
				(ushort)LANRIVEX.Task.HeaderFooterTask.eMESSAGE_ID.CLOSE_HEADER,
				null
			);
		}


		private void SetNormalModeInConfirmation(int drawingGachaType)
		{
			nowMode = eMODE.Normal;
			IsContinueDrawing = false;

			OpenConfirmationComponent(drawingGachaType);

			G.taskScheduler.PostMessage(
				LANRIVEX.Task.TaskType.MyProfileHeaderTask,
				(ushort)LANRIVEX.Task.MyProfileHeaderTask.eMESSAGE_ID.OPEN,
				null
			);

			G.taskScheduler.PostMessage(
				LANRIVEX.Task.TaskType.HeaderFooterTask,
				(ushort)LANRIVEX.Task.HeaderFooterTask.eMESSAGE_ID.CLOSE_HEADER,
				null
			);
		}

		private IEnumerator ShowMissingGachaDialog()
		{
			bool isClose = false;
			G.ShowCommonDialogMessage(
				G.stringsParamHolder.Param<string>(95564, 1),
				() =>
				{
					isClose = true;
				}
			);

			while (isClose == false)
			{
				yield return null;
			}
		}

		private ApiErrorConfig.eSCREENID GetErrorScreenId(GachaInfo info)
		{
			if (info.ConsumptionItem.IsStackedItem == false)
			{
				return ApiErrorConfig.eSCREENID.UNSUPPORTED;
			}

			if (info.ConsumptionItem.Id != EtcItemData.Stone.IdForFree)
			{
				return ApiErrorConfig.eSCREENID.GACHA_FEATHER;
			}
			else
			{
				return ApiErrorConfig.eSCREENID.GACHA_KNIGHT;
			}
		}

		/// <summary>
		/// Sorts tabs in ascending OrderNumber. The subtraction assumes the order numbers are small
		/// enough not to overflow.
		/// </summary>
		private int GachaTabSortOrder(GachaGroup x, GachaGroup y)
		{
			return x.OrderNumber - y.OrderNumber;
		}

		public IEnumerator RequestActiveGachaList(Action onError)
		{
			bool isLoadingWait = true;
			bool isError = false;
			RequestGachaList((List<GachaGroup> list) =>
			{
				list.Sort(GachaTabSortOrder);
				SetActiveGachaList(list);
				isLoadingWait = false;
				isError = false;
			},
			() =>
			{
				isLoadingWait = false;
				isError = true;
			});

			while (isLoadingWait)
			{
				yield return null;
			}

			if (isError)
			{
				//エラー
				onError.Invoke();
				yield break;
			}

			// An empty list is treated as an error after the player dismisses the message, so the
			// caller leaves the screen.
			if (contentInfoList == null || contentInfoList.Count == 0)
			{
				bool closeWait = true;
				G.ShowSystemMessage(
					LANRIVEX.Tables.String.ConvertString(705),
					() =>
					{
						closeWait = false;
					}
				);

				while (closeWait)
				{
					yield return null;
				}

				onError.Invoke();
				yield break;
			}

			foreach (var viewData in contentInfoList)
			{
				foreach (var info in viewData.MasterGachaInfos)
				{
					pickupDataHolder.AddPickupData(viewData.GachaType, info.GachaItems);
					// Yields after each gacha's pickup data so loading is spread across frames.
					yield return null;
				}
			}
		}

		private void RequestGachaList(Action<List<GachaGroup>> onComplete, Action onError)
		{
			var api = new ApiGachaList();
			api.Initialize(
					ApiErrorConfig.eSCREENID.GACHA_TOP,
					(ApiBase data) => { ApiGachaListComplete(data, onComplete); },
					(ApiBase data, ApiErrorConfig.eACTION reaction) => { onError.Invoke(); }
				);

			WebRequestManager.WebRequest(api);
		}

		void ApiGachaListComplete(ApiBase data, Action<List<GachaGroup>> onComplete)
		{
			ApiGachaList api = data as ApiGachaList;
			onComplete(api.ApiResponse.Value.Gachas);
		}

		void DrawGacha(GachaInfo info, byte drawCount)
		{
			// During continuous drawing the screen is already in produce mode, so the header
			// switch is skipped.
			if (IsContinueDrawing == false)
			{
				SetProduceMode();
			}

			var request = new GachaLotRequest();
			request.GachaId = info.Id;
			request.Times = drawCount;

			var api = new ApiGachaLot(request);
			api.Initialize(
					LANRIVEX.Tables.ApiErrorConfig.eSCREENID.GACHA_FEATHER,
					ApiGachaLotComplete,
					ApiGachaLotError
				);
			WebRequestManager.WebRequest(api);
		}

		void ApiGachaLotComplete(ApiBase data)
		{
			TriLogger.Log("ApiGacha Complete");
			ApiGachaLot api = data as ApiGachaLot;

			GachaLotResponseData responseData = api.ApiResponse.Value;

			// Stones and currency are updated from the response before the items are added and the
			// reveal starts.
			if (responseData.Stones != null)
			{
				G.UserInfo.stone = new global::UserInfo.StoneInfo(responseData.Stones);
			}

			if (api.ApiResponse.Value.CurrencyItem.StackedItem != null)
			{
				G.StackedItemInventory.UpdateInventory(api.ApiResponse.Value.CurrencyItem.StackedItem);
			}

			G.UserInfo.AddItems(responseData.Result);

			List<ItemInfo> itemList = new List<ItemInfo>();
			foreach (AbstractItem abItem in responseData.Result)
			{
				if (abItem.Items != null)
				{
					foreach (LANRIVEX.Api.Item item in abItem.Items)
					{
						itemList.Add(new ItemInfo(item));
					}
				}
			}

			G.dataloadManager.StartCoroutine(PlayResult(itemList));
		}

		void ApiGachaLotError(ApiBase data, ApiErrorConfig.eACTION selecedAction)
		{
			if (WebRequestManager.IsEmergenceFatalApiError == false)
			{
				//API失敗
				if (drawingGachaInfo != null)
				{
					SetNormalMode(drawingGachaInfo.GachaType);
				}
				else
				{
					SetNormalMode(GetFirstOpenGachaType());
				}
			}
		}

		private bool OnReceivedBackEvent()
		{
			// During the reveal the back key is consumed and does nothing.
			if (nowMode == eMODE.Produce)
			{
				return true;
			}

			LANRIVEX.Task.CommonUITask.ShowGameEscapeDialog();

			return true;
		}
	}
}
