/*
 * Resident store task that keeps the store lineup per tab and drives the StoreController screen.
 * UpdateLineup fetches paid products and then exchange items, and only when both have arrived does
 * it rebuild every tab's list and sort it. HandleMessage builds the UI lazily for the open
 * messages, closes screens, refreshes the lineup, or answers the two yes/no queries. The
 * controller's callbacks come back here: switching a tab marks it read and shows its lineup.
 * Buying runs a purchase routine, then refreshes the lineup and shows the active tab again. The UI
 * is torn down on the Release message or when the task is released.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LANRIVEX.Api;
using LANRIVEX.Tables;

namespace LANRIVEX.Task
{
	/// <summary>
	/// ストア(通常・リベンジ・期間限定)の常駐タスク(StoreTask が置く)。ラインナップ(有償の商品と交換所の品)をタブ別に持ち、
	/// ロビーのボタンから StoreController の画面を開く。購入・交換の後はラインナップを取り直す。
	/// </summary>
	public class StoreControlTask : TaskBase
	{
		/// <summary>
		/// StoreTask, a subclass, takes 10004 for its own message before these cases are reached.
		/// </summary>
		public const ushort MessageID_OpenNormal = 10000;
		public const ushort MessageID_CloseNormal = 10001;
		public const ushort MessageID_OpenLimited = 10002;
		public const ushort MessageID_CloseLimited = 10003;
		public const ushort MessageID_OpenRevenge = 10004;
		public const ushort MessageID_UpdateLineup = 10005;
		public const ushort MessageID_HasMerdalForLimited = 10006;
		public const ushort MessageID_HasItemForSale = 10007;
		public const ushort MessageID_Release = 10008;

		protected UIManager uiManager;
		protected StoreController controller;

		/// <summary>
		/// Written only by UpdateLineup, which clears it and rebuilds it from the server data each
		/// time.
		/// </summary>
		Dictionary<eSTORE_TYPE, List<StoreItemData>> lineups = new Dictionary<eSTORE_TYPE, List<StoreItemData>>();
		/// <summary>
		/// Stays NONE until the first tab switch; Buy uses it to show the same tab again.
		/// </summary>
		eSTORE_TYPE activeType = eSTORE_TYPE.NONE;

		public StoreControlTask()
			: this(TaskType.StoreControlTask)
		{
		}

		protected StoreControlTask(TaskType type)
			: base(type)
		{
		}

		/// <summary>
		/// The open and update messages expect an Action in param. The two query messages return a
		/// bool, and every other id, known or not, returns null.
		/// </summary>
		public override object HandleMessage(Message message)
		{
			switch (message.ID)
			{
				case MessageID_OpenNormal:
					MakeUI();
					// ExistsItem and IsActiveAlert are passed as delegates, so the controller
					// reads the current lineup whenever it asks.
					controller.OpenNormalStore((Action)message.param, ExistsItem, IsActiveAlert);
					break;
				case MessageID_OpenRevenge:
					MakeUI();
					controller.OpenRevengeStore((Action)message.param, ExistsItem, IsActiveAlert);
					break;
				case MessageID_OpenLimited:
					MakeUI();
					// Passes the first unsold limited item, or null when every item is sold out or
					// the tab has no lineup.
					controller.OpenLimitedStore((Action)message.param, GetLineup(eSTORE_TYPE.LIMITED).FirstOrDefault(item => !item.IsSoldOut));
					break;
				case MessageID_CloseNormal:
					// Closing does nothing if the UI has not been made yet.
					if (controller != null)
					{
						controller.CloseStoreTop();
					}
					break;
				case MessageID_CloseLimited:
					if (controller != null)
					{
						controller.CloseLimitedStore();
					}
					break;
				case MessageID_UpdateLineup:
					UpdateLineup((Action)message.param);
					break;
				case MessageID_HasMerdalForLimited:
					return GetLineup(eSTORE_TYPE.LIMITED).Any(item => !item.IsSoldOut);
				case MessageID_HasItemForSale:
					// True when any tab in StoreTabItems has an item updated after that tab was
					// last read.
					return StoreUIUtil.StoreTabItems.Any(type => IsActiveAlert(type));
				case MessageID_Release:
					ReleaseUI();
					break;
			}
			return null;
		}

		public override void OnRelease()
		{
			ReleaseUI();
			base.OnRelease();
		}

		protected void MakeUI()
		{
			// Calling MakeUI again while the UI exists does nothing, so each open message can call
			// it.
			if (controller != null)
			{
				return;
			}
			uiManager = new UIManager();
			controller = new StoreController();
			controller.OnPushTab = SwitchTab;
			controller.OnPushBuy = Buy;
			// The result of the age input is discarded.
			controller.OnPushAgeCheck = () => LinkPurchase.InputAge(result => { });
			controller.MakeUI(uiManager);
		}

		void ReleaseUI()
		{
			if (controller == null)
			{
				return;
			}
			controller.OnRelease();
			uiManager.cleanUp();
			// Both references are cleared so that the next open builds the UI again.
			controller = null;
			uiManager = null;
		}

		protected List<StoreItemData> GetLineup(eSTORE_TYPE type)
		{
			List<StoreItemData> lineup;
			// A tab with no lineup gets a fresh empty list, so adding to the returned list is not
			// stored.
			return lineups.TryGetValue(type, out lineup) ? lineup : new List<StoreItemData>();
		}

		bool ExistsItem(eSTORE_TYPE type)
		{
			return GetLineup(type).Count > 0;
		}

		/// <summary>
		/// そのタブを最後に開いた後に更新された品があるか
		/// </summary>
		bool IsActiveAlert(eSTORE_TYPE type)
		{
			// The tab's index selects its slot among the saved read times; a tab not in
			// StoreTabItems never alerts.
			int index = StoreUIUtil.StoreTabItems.IndexOf(type);
			if (index < 0)
			{
				return false;
			}
			int lastReadTime = StoreUIUtil.LoadLastReadTimes()[index];
			// Example: last read at 1000 and an item with UpdateAt 1200 gives an alert, while
			// UpdateAt 1000 does not.
			return GetLineup(type).Any(item => item.UpdateAt > lastReadTime);
		}

		/// <summary>
		/// 有償の商品、続けて交換所の品を取り直し、タブ別に並べ替えてから onFinished を呼ぶ。
		/// </summary>
		protected void UpdateLineup(Action onFinished)
		{
			new ListRoutine(products =>
			{
				// Exchange items are requested only after the products have arrived, and the old
				// lineup stays in place until both have.
				new ListExchangeRoutine(exchanges =>
				{
					lineups.Clear();
					foreach (Product product in products)
					{
						AddLineup(StoreUIUtil.ProductCategoryToStoreType(product.StoreCategory, 0), new StoreItemData(product));
					}
					foreach (ExchangeStoreLineup exchange in exchanges)
					{
						// For exchange items, the currency item's id also decides which tab they
						// go to.
						AddLineup(StoreUIUtil.ExchangeCategoryToStoreType(exchange.StoreCategory, (uint)exchange.CurrencyItem.Id), new StoreItemData(exchange));
					}
					foreach (List<StoreItemData> lineup in lineups.Values)
					{
						// Each tab is sorted by ascending OrderNumber after all items are in.
						lineup.Sort((a, b) => a.OrderNumber.CompareTo(b.OrderNumber));
					}
					if (onFinished != null)
					{
						onFinished();
					}
				}).Run();
			}).Run();
		}

		void AddLineup(eSTORE_TYPE type, StoreItemData item)
		{
			// The list for a tab is created when its first item arrives.
			if (!lineups.ContainsKey(type))
			{
				lineups.Add(type, new List<StoreItemData>());
			}
			lineups[type].Add(item);
		}

		/// <summary>
		/// タブを開いたら既読にする。
		/// </summary>
		void SwitchTab(eSTORE_TYPE type)
		{
			activeType = type;
			int index = StoreUIUtil.StoreTabItems.IndexOf(type);
			if (index >= 0)
			{
				// Saves the current game clock as Unix seconds in the tab's slot. IsActiveAlert
				// then stays false for that tab until an item with a later UpdateAt arrives.
				StoreUIUtil.SaveLastReadTime(index, (int)G.gameDateTime.Now.DateTimeToUnixTime());
			}
			controller.SwitchTab(type, GetLineup(type));
		}

		/// <summary>
		/// 有償の商品は BuyRoutine、交換所の品は BuyExchangeRoutine。買えたら詳細を閉じ、成否に関わらずラインナップを取り直して表示し直す。
		/// </summary>
		void Buy(StoreItemData item)
		{
			Action<bool> onFinish = succeeded =>
			{
				// The controller may have been released while the purchase ran, so it is checked
				// again here.
				if (succeeded && controller != null)
				{
					controller.CloseDetailDialog();
				}
				UpdateLineup(() =>
				{
					// The lineup is shown again only if a tab has been opened.
					if (controller != null && activeType != eSTORE_TYPE.NONE)
					{
						controller.SwitchTab(activeType, GetLineup(activeType));
					}
				});
			};
			// A non-null product entry selects the paid purchase; otherwise the item is treated as
			// an exchange item.
			if (item.MasterProductItem != null)
			{
				new BuyRoutine(item.MasterProductItem, onFinish).Run();
			}
			else
			{
				new BuyExchangeRoutine(item.MasterExchangeItem, onFinish).Run();
			}
		}
	}
}
