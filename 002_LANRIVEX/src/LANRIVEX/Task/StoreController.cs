/*
 * Builds and drives the store screens: a tabbed store top, a single-store top with no tabs, a
 * limited store, a revenge store, and package and item detail panels. MakeUI must run first; it
 * creates each panel through the UIManager and wires the panels' button callbacks back to this
 * controller. The owner supplies OnPushTab, OnPushBuy and OnPushAgeCheck; these are invoked
 * without null checks, so they must be assigned before any store is opened. Tab presses go out
 * through OnPushTab, and the owner answers by calling SwitchTab with the lineup. Every store
 * shares the single OnPushClose slot, which is filled by the Open call and fired once when the
 * store's close completes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX.Tables;

namespace LANRIVEX.Task
{
    public class StoreController
    {
        //-------------------------
        // Viewオブジェクト
        //-------------------------
        private eSTORE_TYPE activeStoreType;

        /// <summary>
        /// Held from MakeUI until OnRelease clears it; every panel operation goes through it.
        /// </summary>
        private UIManager uiManager;

        private StoreTopComponent topComponent = null;

        /// <summary>
        /// Each UIID field holds the id returned by addPanel; MakeUI treats 0 as a failed load.
        /// </summary>
        private ushort mainUIID;

        private StorePackageDetailComponent packageDetailComponent = null;

        private ushort packageDetailUIID;

        private StoreItemDetailComponent normalDetailComponent = null;

        private ushort normalDetailUIID;

        private LimitedStoreTopComponent limitedTopComponent = null;

        private ushort limitedTopUIID;

        /// <summary>
        /// Same component type as topComponent, but built from the no-tab prefab and used only by
        /// OpenSpecialStore.
        /// </summary>
        private StoreTopComponent specialComponent = null;

        private ushort specialUIID;

        private RevengeStoreTopComponent revengeComponent = null;

        private ushort revengeUIID;

        /// <summary>
        /// One close callback shared by all stores. Opening any store replaces it, and each close
        /// path calls it once and then clears it.
        /// </summary>
        private Action OnPushClose = null;

        //-------------------------
        // Function
        //-------------------------
        public Action<eSTORE_TYPE> OnPushTab = null;
        public Action<StoreItemData> OnPushBuy = null;
        public Action OnPushAgeCheck = null;
        /// <summary>
        /// Set by OpenLimitedStore and cleared only in CloseLimitedStore's close-completion
        /// callback.
        /// </summary>
        public bool IsLimitedStoreOpend { get; set; }
        /// <summary>
        /// Stays true while a close animation is running, because activeStoreTopComponent is
        /// cleared only in the Close callback.
        /// </summary>
        public bool IsStandardStoreOpened { get { return activeStoreTopComponent != null; } }
        public bool IsRevengeStoreOpened { get; private set; }

        public void MakeUI(UIManager uiManager)
        {
            this.uiManager = uiManager;
            
            // Creation is sequential, and any failed load returns at once, so the later panels
            // stay null. Both store tops are created before the detail panels.
            if (!MakeStoreTopComponent("pre_Pnl_Store_Top",         out topComponent,     out mainUIID))     { return; }
            if (!MakeStoreTopComponent("pre_Pnl_Store_Top_NoTab",  out specialComponent, out specialUIID))  { return; }


            // Both detail panels route Buy to PushBuyItem, so a purchase from any screen reaches
            // the owner through OnPushBuy.
            packageDetailUIID = uiManager.addPanel("UI/Common/Component/pre_Pnl_Store_Package_Check");
            if (packageDetailUIID == 0) {
                TriLogger.Log("pre_Pnl_Store_Package_Check load error"); return;
            }
            packageDetailComponent = uiManager.getTransform(packageDetailUIID).gameObject.AddComponent<StorePackageDetailComponent>();
            packageDetailComponent.OnPushBuy = PushBuyItem;
            packageDetailComponent.OnPushClose = ClosePackageDetail;

            normalDetailUIID = uiManager.addPanel("UI/Common/Component/pre_Pnl_Store_Check");
            if (normalDetailUIID == 0) {
                TriLogger.Log("pre_Pnl_Store_Check load error");
                return;
            }
            normalDetailComponent = uiManager.getTransform(normalDetailUIID).gameObject.AddComponent<StoreItemDetailComponent>();
            normalDetailComponent.OnPushBuy = PushBuyItem;
            normalDetailComponent.OnPushClose = CloseNormalDetail;

            // The limited store has no tabs or banners. It buys directly and has its own close
            // path that clears IsLimitedStoreOpend.
            limitedTopUIID = uiManager.addPanel("UI/Common/Component/pre_Pnl_Limited_Store");
            if (limitedTopUIID == 0) {
                TriLogger.Log("Pnl_Limited_Store load error");
                return;
            }
            limitedTopComponent = uiManager.getTransform(limitedTopUIID).gameObject.AddComponent<LimitedStoreTopComponent>();
            limitedTopComponent.OnPushCheckAge = OpenCheckAge;
            limitedTopComponent.OnPushCheckStackRecept = OpenCheckStackRecep;
            limitedTopComponent.OnPushHowToTrade = OpenHowToTrade;
            limitedTopComponent.OnPushBuy = PushBuyItem;
            limitedTopComponent.OnPushClose = PushCloseFromLimitedStore;

            // The revenge top shares PushTab and PushBanner with the standard tops, but closes
            // through the path that clears IsRevengeStoreOpened.
            revengeUIID = uiManager.addPanel("UI/Common/Component/pre_Pnl_revengeStore_Top");
            revengeComponent = uiManager.getTransform(revengeUIID).gameObject.AddComponent<RevengeStoreTopComponent>();
            revengeComponent.OnPushTab = PushTab;
            revengeComponent.OnPushBanner = PushBanner;
            revengeComponent.OnPushClose = PushCloseFromRevengeStoreTop;

            // The detail and limited panels start hidden. The two store tops are already hidden
            // inside MakeStoreTopComponent.
            uiManager.setActive(packageDetailUIID, false);
            uiManager.setActive(normalDetailUIID, false);
            uiManager.setActive(limitedTopUIID, false);
        }


        /// <summary>
        /// Loads one store-top prefab, attaches StoreTopComponent, wires its callbacks, and hides
        /// it. It returns false and logs if addPanel returns 0.
        /// </summary>
        private bool MakeStoreTopComponent(string prefabName, out StoreTopComponent component, out ushort uiid)
        {
            // An out parameter has to be assigned on the early-return path too, so it is set to
            // null before the load attempt.
            component = null;

            uiid = uiManager.addPanel("UI/Common/Component/" + prefabName);
            if (uiid == 0)
            {
                TriLogger.Log(prefabName + " load error");
                return false;
            }

            component = uiManager.getTransform(uiid).gameObject.AddComponent<StoreTopComponent>();
            component.OnPushCheckAge     = OpenCheckAge;
            component.OnPushCheckStackRecept     = OpenCheckStackRecep;
            component.OnPushHowToTrade   = OpenHowToTrade;
            component.OnPushTab          = PushTab;
            component.OnPushBanner       = PushBanner;
            component.OnPushClose        = PushCloseFromStoreTop;
            uiManager.setActive(uiid, false);
            return true;
        }

        /// <summary>
        /// Removes the five panels by id and drops the UIManager, after which any method that
        /// reaches uiManager would hit a null reference.
        /// </summary>
        public void OnRelease()
        {
            uiManager.remove(mainUIID);
            uiManager.remove(specialUIID);
            uiManager.remove(packageDetailUIID);
            uiManager.remove(normalDetailUIID);
            uiManager.remove(limitedTopUIID);

            uiManager = null;
        }

        /// <summary>
        /// ExistsItem decides whether a tab has goods and IsActiveAlert decides its alert badge;
        /// both are called once per tab in StoreTabItems order.
        /// </summary>
        public void OpenNormalStore(System.Action onPushClose, Func<eSTORE_TYPE,bool> ExistsItem, Func<eSTORE_TYPE, bool> IsActiveAlert)
        {
            OnPushClose = onPushClose;

            activeStoreTopComponent = topComponent;

            eSTORE_TYPE activeValidTab = eSTORE_TYPE.NONE; // 有効タブ
            for (int i = 0; i < StoreUIUtil.StoreTabItems.Count; i++)
            {
                var tabType = StoreUIUtil.StoreTabItems[i];
                var existsItem = ExistsItem(tabType);

                // A tab with no items is initialized with the disabled flag set (!existsItem) but
                // is still set up.
                activeStoreTopComponent.IntializeTab(tabType, !existsItem, IsActiveAlert(tabType));

                // 表示するべき有効タブ
                if (existsItem && activeValidTab == eSTORE_TYPE.NONE)
                {
                    activeValidTab = tabType;
                }
            }

            // The first tab that has items wins. For example, with tabs [A, B, C], where A is
            // empty and B and C have items, B is chosen. If all three are empty, A is chosen.
            if (activeValidTab != eSTORE_TYPE.NONE)
            {
                activeStoreType = activeValidTab;
            }
            else
            {
                activeStoreType = StoreUIUtil.StoreTabItems[0];
            }
            // Requests the lineup for the chosen tab before the panel opens; the owner is expected
            // to reply through SwitchTab.
            OnPushTab(activeStoreType);       // まず検索

            activeStoreTopComponent.Open();
        }

        /// <summary>ランク別報酬パネルをDialogで表示する</summary>
        private void pushRankReward()
        {
            // A fresh panel is added on each press. The OnClose handler removes it by the captured
            // uiid, so repeated presses do not pile up panels.
            var uiid = uiManager.addPanel(ArenaRankingRewardComponent.PrefabPath);
            var rank = uiManager.getGameObject(uiid).AddComponent<ArenaRankingRewardComponent>();
            rank.Setup();
            rank.Open();
            rank.OnClose = () => { uiManager.remove(uiid); };
        }

        public void OpenSpecialStore(eSTORE_TYPE onlyStore, System.Action onPushClose)
        {
            activeStoreTopComponent = specialComponent;
            // Only the ARENA store shows the rank-reward button. For other stores the button is
            // hidden, and PushRankReward is left as it was.
            if(onlyStore == eSTORE_TYPE.ARENA)
            {
                activeStoreTopComponent.SetActiveRankRewardButton(true);
                activeStoreTopComponent.PushRankReward = pushRankReward;
            }
            else
            {
                activeStoreTopComponent.SetActiveRankRewardButton(false);
            }
            OnPushClose      = onPushClose;
            activeStoreType  = onlyStore; 
            OnPushTab(activeStoreType);
            activeStoreTopComponent.Open();
        }
        /// <summary>
        /// Same tab-selection rule as OpenNormalStore, applied to RevengeStoreTabItems and
        /// revengeComponent. IsRevengeStoreOpened is set before OnPushTab, so a synchronous
        /// SwitchTab reply is routed to the revenge panel.
        /// </summary>
        public void OpenRevengeStore(System.Action onPushClose, Func<eSTORE_TYPE, bool> ExistsItem, Func<eSTORE_TYPE, bool> IsActiveAlert)
        {
            OnPushClose = onPushClose;

            eSTORE_TYPE activeValidTab = eSTORE_TYPE.NONE; // 有効タブ
            for (int i = 0; i < StoreUIUtil.RevengeStoreTabItems.Count; i++)
            {
                var tabType = StoreUIUtil.RevengeStoreTabItems[i];
                var existsItem = ExistsItem(tabType);

                revengeComponent.IntializeTab(tabType, !existsItem, IsActiveAlert(tabType));

                // 表示するべき有効タブ
                if (existsItem && activeValidTab == eSTORE_TYPE.NONE)
                {
                    activeValidTab = tabType;
                }
            }

            if (activeValidTab != eSTORE_TYPE.NONE)
            {
                activeStoreType = activeValidTab;
            }
            else
            {
                activeStoreType = StoreUIUtil.RevengeStoreTabItems[0];
            }
            IsRevengeStoreOpened = true;
            OnPushTab(activeStoreType);       // まず検索
            revengeComponent.Open();
        }

        private void PushCloseFromRevengeStoreTop()
        {
            PlaySE(1001);
            CloseRevengeStore();
        }

        public
            void CloseRevengeStore()
        {
            // The guard makes a close with no open revenge store a no-op. The flag is reset only
            // after the close completes.
            if (!IsRevengeStoreOpened) { return; }
            // Sends TITLE_FINISH to the Title task before the close animation, the same as the
            // other two close paths.
            G.taskScheduler.SendMessage(TaskType.Title, (ushort)TitleTask.eTASK_MESSAGE.TITLE_FINISH, null); // タイトルへ

            // OnPushClose is cleared after the call, so a later close cannot fire the same
            // callback twice.
            revengeComponent.Close(() =>
            {
                if (OnPushClose != null)
                {
                    OnPushClose();
                    OnPushClose = null;
                }
                IsRevengeStoreOpened = false;
            });
        }

        private void PushCloseFromStoreTop()
        {
            PlaySE(1001);
            CloseStoreTop();
        }
        /// <summary>
        /// The standard and special tops both close here, because activeStoreTopComponent points at
        /// whichever was opened.
        /// </summary>
        public void CloseStoreTop()
        {
            if (activeStoreTopComponent == null) { return; }
            G.taskScheduler.SendMessage(TaskType.Title, (ushort)TitleTask.eTASK_MESSAGE.TITLE_FINISH, null); // タイトルへ

            activeStoreTopComponent.Close(() =>
            {
                if (OnPushClose != null)
                {
                    OnPushClose();
                    OnPushClose = null;
                }
                activeStoreTopComponent = null;
            });
        }

        /// <summary>
        /// Unlike the other stores, the flag is set after Open, and no tab request is sent; the
        /// single limited item is passed straight to Setup.
        /// </summary>
        public void OpenLimitedStore(System.Action onPushClose, StoreItemData limitedItem)
        {
            OnPushClose = onPushClose;
            limitedTopComponent.Setup(limitedItem);
            limitedTopComponent.Open();
            IsLimitedStoreOpend = true;
        }

        private void PushCloseFromLimitedStore()
        {
            PlaySE(1001);
            CloseLimitedStore();
        }

        public void CloseLimitedStore()
        {
            if (!IsLimitedStoreOpend) { return; }
            G.taskScheduler.SendMessage(TaskType.Title, (ushort)TitleTask.eTASK_MESSAGE.TITLE_FINISH, null); // タイトルへ

            limitedTopComponent.Close(() =>
            {
                if (OnPushClose != null)
                {
                    OnPushClose();
                    OnPushClose = null;
                }
                IsLimitedStoreOpend = false;
            });
        }


        private void OpenCheckStackRecep()
        {
            PlaySE(1000);
			// The dialog text comes from the string table id 393831; only the OK path starts a
			// RestoreRoutine.
			CommonUITask.ShowBackOkDialog( LANRIVEX.Tables.String.ConvertString( 393831 ), null, () =>
			{
				// レシート復活処理
				var routine = new RestoreRoutine();
				routine.Run();
			} );
        }

        private void OpenHowToTrade()
        {
            PlaySE(1000);
            CommonUITask.OpenWebViewDialog(eWEBVIEW_MODE.Legalissue, null ,null );
        }

        private void OpenCheckAge()
        {
            PlaySE(1000);
            OnPushAgeCheck();
        }

        /// <summary>
        /// Plays the press sound and forwards to the owner. Tab state changes only when SwitchTab
        /// is called back.
        /// </summary>
        private void PushTab(eSTORE_TYPE type)
        {
            PlaySE(1000);
            OnPushTab(type);
        }

        /// <summary>
        /// Revenge takes priority over the standard top. If neither is open, only activeStoreType
        /// is updated.
        /// </summary>
        public void SwitchTab(eSTORE_TYPE type, List<StoreItemData> activeLineup)
        {
            activeStoreType = type;

            if(IsRevengeStoreOpened)
            {
                revengeComponent.SwitchList(activeStoreType, activeLineup);
            }
            else if(IsStandardStoreOpened)
            {
                activeStoreTopComponent.SwitchList(activeStoreType, activeLineup);
            }
        }

        private void PushBanner(StoreItemData data)
        {
            PlaySE(1000);
            // The IsPackage flag picks which detail panel opens. Both panels get the current tab
            // type with the item.
            if (data.IsPackage) {
                packageDetailComponent.Setup(activeStoreType, data);
                packageDetailComponent.Open();
            }
            else {
                normalDetailComponent.Setup(activeStoreType, data);
                normalDetailComponent.Open();
            }
        }

        /// <summary>
        /// Sound 1000 plays for opening and selecting presses and 1001 for close presses throughout
        /// this controller.
        /// </summary>
        private void PushBuyItem(StoreItemData data)
        {
            PlaySE(1000);
            OnPushBuy(data);
        }

        private void ClosePackageDetail()
        {
            PlaySE(1001);
            packageDetailComponent.Close();
        }


        private void CloseNormalDetail()
        {
            PlaySE(1001);
            normalDetailComponent.Close();
        }

        private void PlaySE(ushort id)
        {
            G.audioManager.PlaySE(id, eSOUNDPRIORITY.SYSTEM_SE);
        }


        /// <summary>
        /// Closes whichever detail panels report IsOpened, so it can be called when none, one or
        /// both are open.
        /// </summary>
        public void CloseDetailDialog()
        {
            if(packageDetailComponent.IsOpened)
            {
                packageDetailComponent.Close();
            }
            if(normalDetailComponent.IsOpened)
            {
                normalDetailComponent.Close();
            }
        }


        /// <summary>
        /// Points to topComponent or specialComponent while a store top is open, and is null
        /// otherwise. IsStandardStoreOpened and SwitchTab read it.
        /// </summary>
        private StoreTopComponent activeStoreTopComponent = null;
    }
}
