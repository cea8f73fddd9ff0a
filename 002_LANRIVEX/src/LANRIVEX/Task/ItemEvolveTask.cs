/*
 * Before building any UI, reloads the item inventory and then the stacked inventory. It then
 * builds a base-item list, an evolve detail panel and a material inventory panel. Selection
 * messages open the detail for items that can still evolve, and the exec message sends one evolve
 * request at a time. On success it stores the server's gold, reloads both inventories, refreshes
 * the list and reopens or closes the detail. Back closes the innermost open panel first.
 */
using System;
using System.Collections.Generic;
using LANRIVEX.Api;
using LANRIVEX.ItemUI;
using LANRIVEX.Tables;

namespace LANRIVEX.Task
{
	/// <summary>
	/// アイテム進化画面のタスク。進化させるアイテムを一覧から選ぶと詳細(必要なレベル・ゴールド・素材)を出し、
	/// 進化ボタンで item/evolve を送る。進化の後は所持金をサーバーの値にし、アイテムと素材を取り直す。
	/// </summary>
	public class ItemEvolveTask : TaskBase
	{
		/// <summary>進化の実行(param: アイテムID)。EvolveMixDetailComponent が送る。</summary>
		public const ushort MessageID_ExecEvolve = 10001;

		/// <summary>
		/// Prefab of the detail panel that EvolveMixDetailComponent is attached to.
		/// </summary>
		const string pnlEvolveMixPath = "UI/Common/Component/pre_Pnl_EvolveMix";

		UIManager uiManager;
		EquipItemSelectListComponent baseSelectPanel;
		EvolveMixDetailComponent detailComponent;
		EvolveItemInventoryComponent materialInventory;
		/// <summary>
		/// 0 means start on the list with no detail open.
		/// </summary>
		ulong firstItemId;
		/// <summary>
		/// Set while an evolve request is in flight. It is cleared after the post-success reloads
		/// or in the error callback.
		/// </summary>
		bool isRequesting;

		public ItemEvolveTask()
			: this(0)
		{
		}

		/// <summary>
		/// itemId が0でなければ、そのアイテムの詳細を開いた状態で始める。
		/// </summary>
		public ItemEvolveTask(ulong itemId)
			: base(TaskType.ItemEvolve)
		{
			firstItemId = itemId;
		}

		public override void OnAddTask()
		{
			base.OnAddTask();
			// Paired with the deactivation in OnRelease.
			EquipIconPoolTask.ActivateIconPool(true);
			var loadingFlag = LoadingUITask.Show();
			// The callbacks nest so the UI is built only after both inventories are loaded. The
			// loading indicator is hidden only when the list setup completes.
			G.ItemInventory.UpdateInventory((items, itemResponse) =>
			{
				G.StackedItemInventory.UpdateInventory((stackedItems, stackedResponse) =>
				{
					MakeUI(() =>
					{
						LoadingUITask.Hide(loadingFlag);
						G.taskScheduler.PostMessage(TaskType.Scene, ItemEnhanceMenuTask.MessageID_DispBackSideButton, null);
						HeaderFooterTask.SetTask(new HeaderFooterTask.HeaderFooterSetting(this, true, true, Back));
						// The detail for the starting item opens only if it can still evolve;
						// otherwise the list stays in front.
						if (firstItemId != 0 && CanEvolveFurther(firstItemId))
						{
							detailComponent.Open(firstItemId);
						}
					});
				});
			});
		}

		public override void OnRelease()
		{
			base.OnRelease();
			EquipIconPoolTask.ActivateIconPool(false);
			// uiManager is set only in MakeUI, which runs after both inventory loads, so a release
			// before then has nothing to clean up.
			if (uiManager != null)
			{
				baseSelectPanel.OnRelease();
				uiManager.cleanUp();
			}
		}

		void MakeUI(Action onComplete)
		{
			uiManager = new UIManager();
			var selectPanel = uiManager.addPanel(EquipItemSelectListComponent.GetPrefabPath);
			baseSelectPanel = uiManager.getTransform(selectPanel).gameObject.AddComponent<EquipItemSelectListComponent>();
			var detailPanel = uiManager.addPanel(pnlEvolveMixPath);
			detailComponent = uiManager.getTransform(detailPanel).gameObject.AddComponent<EvolveMixDetailComponent>();
			materialInventory = EvolveItemInventoryComponent.AddPanel(uiManager);
			// The list's material button opens the material inventory panel over the others.
			baseSelectPanel.PushEvolveMaterial = () => materialInventory.Open();
			// The list is filled and onComplete is run from Setup's callback, so the completion
			// step waits until the list is ready.
			baseSelectPanel.Setup(EquipItemSelectListComponent.eUIMODE.EVOLVE_BASESELECT, eCLASS.ALL, LANRIVEX.Tables.String.ConvertString(85587), () =>
			{
				baseSelectPanel.UpdateItemList(GetBaseItems());
				baseSelectPanel.Open(null);
				onComplete();
			});
		}

		/// <summary>
		/// 戻る: 開いている素材一覧か詳細を閉じ、一覧からはキャラクタートップへ
		/// </summary>
		void Back()
		{
			// The material inventory is checked first because it sits over the detail. With
			// neither open, the scene task is told to finish.
			if (materialInventory.gameObject.activeSelf)
			{
				materialInventory.Close();
			}
			else if (detailComponent.gameObject.activeSelf)
			{
				detailComponent.Close();
			}
			else
			{
				G.taskScheduler.PostMessage(TaskType.Scene, SceneTask.MessageID_TaskFinish, null);
			}
		}

		/// <summary>
		/// 素材と、進化の上限でないのに進化パターンのない装備を除いた所持アイテム
		/// </summary>
		List<ItemInfo> GetBaseItems()
		{
			// Keeps non-material items that are either at the evolve limit (still listed) or have
			// a next evolve pattern. An item with neither is left out.
			return G.ItemInventory.Inventory.FindAll(info => !info.Master.IsMaterial && (info.IsEvolveLimit() || info.GetRequiredEvolveItem() != null));
		}

		public override object HandleMessage(Message message)
		{
			base.HandleMessage(message);
			// Messages that arrive before MakeUI has created the panels are ignored.
			if (detailComponent == null)
			{
				return null;
			}
			switch (message.ID)
			{
				case (ushort)TaskEventId.SELECT_ITEM:
					// The message param must be a boxed ulong item ID for this unboxing to work.
					if (CanEvolveFurther((ulong)message.param))
					{
						detailComponent.Open((ulong)message.param);
					}
					break;
				case MessageID_ExecEvolve:
					RequestEvolve((ulong)message.param);
					break;
			}
			return null;
		}

		/// <summary>
		/// 進化の上限になく、次の進化パターンのある装備か (上限の装備は一覧で無効表示、詳細は開かない)
		/// </summary>
		bool CanEvolveFurther(ulong itemId)
		{
			ItemInfo item = G.ItemInventory.Inventory.GetItemInfoById(itemId);
			// An ID not found in the inventory gives false.
			return item != null && !item.IsEvolveLimit() && item.GetRequiredEvolveItem() != null;
		}

		/// <summary>
		/// 一度に一つだけ送る。
		/// </summary>
		void RequestEvolve(ulong itemId)
		{
			// A second exec while a request is running is dropped.
			if (isRequesting)
			{
				return;
			}
			isRequesting = true;
			ItemEvolveRequest request = new ItemEvolveRequest();
			request.ItemId = itemId;
			ApiItemEvolve api = new ApiItemEvolve(request);
			api.Initialize(ApiErrorConfig.eSCREENID.INVENTORY_TOP, data =>
			{
				// Gold is overwritten with the server's value from the response rather than
				// computed locally.
				G.UserInfo.gold = (uint)((ApiItemEvolve)data).ApiResponse.Value.Gold;
				// Both inventories are flagged before the reloads below so the evolved item and
				// the used materials are fetched again.
				G.ItemInventory.IsUpdate = true;
				G.StackedItemInventory.IsUpdate = true;
				G.ItemInventory.UpdateInventory((items, itemResponse) =>
				{
					G.StackedItemInventory.UpdateInventory((stackedItems, stackedResponse) =>
					{
						// The flag is cleared only after both reloads, so a new request cannot
						// start against the old inventory.
						isRequesting = false;
						baseSelectPanel.UpdateItemList(GetBaseItems());
						// 上限まで進化したら一覧に戻る
						if (CanEvolveFurther(itemId))
						{
							detailComponent.Open(itemId);
						}
						else
						{
							detailComponent.Close();
						}
					});
				});
			}, (data, action) =>
			{
				// On error, clearing the flag lets the user try again.
				isRequesting = false;
			});
			WebRequestManager.WebRequest(api);
		}
	}
}
