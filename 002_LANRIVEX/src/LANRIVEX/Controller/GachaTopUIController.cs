/*
 * Drives the gacha top screen. It builds the top, confirmation and detail panels, tracks the
 * active gacha, and routes the panels' callbacks to that gacha's draw actions, the detail view or
 * the stone store. Open and OpenToConfirmation show the screen with a gacha and its pickup models
 * and start watching the user's stone count, which refreshes the displays; Close and OnRelease
 * stop that watch. SwitchTab changes the active gacha.
 */
using System;
using System.Collections.Generic;
using LANRIVEX;
using LANRIVEX.Task;
using UniRx;
using UnityEngine;

namespace LANRIVEX.Controller
{
    public class GachaTopUIController
    {
        private UIManager uiManager;
        /// <summary>
        /// Panel IDs in creation order; each component lookup right after addPanel reads the last
        /// ID added.
        /// </summary>
        private List<ushort> uiids = new List<ushort>();
        private GachaTopComponent topComponent;
        private GachaConfirmationComponent confirmationComponent;
        private GachaDetailComponent detailComponent;
        private GachaPickupContoller pickupControl;
        /// <summary>
        /// Gacha that the confirmation, detail and draw callbacks act on.
        /// </summary>
        private IGachaViewData activeView;
		/// <summary>
		/// Subscription to G.UserInfo.rpStone; null while not observing.
		/// </summary>
		private IDisposable stoneObserver;

        public GachaTopUIController()
        {
        }

        /// <summary>
        /// Must run before Open. Links the top and confirmation components' callbacks to this
        /// controller and wraps a pickup component added to the top panel.
        /// </summary>
        public void MakeUI(UIManager manager)
        {
            uiManager = new UIManager();
            uiids.Add(uiManager.addPanel("UI/Common/Component/pre_Pnl_GachaTop"));
            topComponent = uiManager.getTransform(uiids[uiids.Count - 1]).gameObject.AddComponent<GachaTopComponent>();
            topComponent.OnOpenConfirmation = OpenConfirmation;
            topComponent.OnOpenDetail = OpenDetail;	
            uiids.Add(uiManager.addPanel("UI/Common/Component/pre_Pnl_GachaConfirm"));
            confirmationComponent = uiManager.getTransform(uiids[uiids.Count - 1]).gameObject.AddComponent<GachaConfirmationComponent>();
			confirmationComponent.OnOpenDetail = OpenDetail;
            confirmationComponent.OnDrawSingle = DrawSingleGacha;
            confirmationComponent.OnDrawMultiple = DrawMultipleGacha;
			confirmationComponent.OnOpenShop = OpenShop;
            uiids.Add(uiManager.addPanel("UI/Common/Component/pre_Pnl_GachaDetail"));
            detailComponent = uiManager.getTransform(uiids[uiids.Count - 1]).gameObject.AddComponent<GachaDetailComponent>();
            pickupControl = new GachaPickupContoller(topComponent.gameObject.AddComponent<GachaPickupComponent>());
        }

        /// <summary>
        /// Removes every panel recorded in uiids and ends the stone subscription.
        /// </summary>
        public void OnRelease()
        {
            if (uiManager != null)
            {
                uiids.ForEach(id =>
                {
                    uiManager.remove(id);
                });
            }

			EndStoneObserve();			
            topComponent = null;
        }

        public void Open(List<IGachaViewData> contentInfoList, IGachaViewData firstOpenGacha, List<GachaPlayerModelHolder.ModelAndItem> firstPickupDatas)
        {
 			activeView = firstOpenGacha;
            topComponent.Setup(contentInfoList, firstOpenGacha);
            topComponent.Open();
            pickupControl.Open(firstPickupDatas);
			StartStoneObserve();
        }

        /// <summary>
        /// Same as Open, but also shows the confirmation for firstOpenGacha straight away.
        /// </summary>
        public void OpenToConfirmation(List<IGachaViewData> contentInfoList, IGachaViewData firstOpenGacha, List<GachaPlayerModelHolder.ModelAndItem> firstPickupDatas)
        {
			activeView = firstOpenGacha;
            topComponent.Setup(contentInfoList, firstOpenGacha);
            topComponent.Open();
            pickupControl.Open(firstPickupDatas);
            OpenConfirmation();
			StartStoneObserve();
        }

        public void Close()
        {
            topComponent.Close();
            pickupControl.Close();
            confirmationComponent.Close();
			EndStoneObserve();			
        }

		/// <summary>
		/// Subscribes only once, so repeated opens keep the existing subscription; every stone
		/// value it receives calls Refresh.
		/// </summary>
		private void StartStoneObserve()
		{
			if (stoneObserver == null)
			{
				stoneObserver = G.UserInfo.rpStone.Subscribe(stone => 
				{
					Refresh();	
				});
			}
		}

		private void EndStoneObserve()
		{
			if (stoneObserver != null)
			{
				stoneObserver.Dispose();
				stoneObserver = null;
			}
		}

        /// <summary>
        /// Choosing the tab that is already active does nothing, so its pickup models are not
        /// reopened.
        /// </summary>
        public void SwitchTab(IGachaViewData info, List<GachaPlayerModelHolder.ModelAndItem> categoryPickupDatas)
        {
            if (activeView != null && activeView.GachaType == info.GachaType)
                return;

			activeView = info;
            topComponent.SwitchCategory(info);
            pickupControl.Open(categoryPickupDatas);
        }

        /// <summary>
        /// Redraws the top panel for activeView and updates the stone amount on the confirmation
        /// panel.
        /// </summary>
        public void Refresh()
        {
            topComponent.Refresh(activeView);
			if (confirmationComponent != null)
			{
				confirmationComponent.RefreshStoneDisplay();
			}
        }

		void OpenShop()
		{
				G.taskScheduler.SendMessage(TaskType.StoreTask, StoreTask.MessageID_OpenSpecialStore, new CommonSpecialStoreData(eSTORE_TYPE.STONE, null));
		}

        void OpenConfirmation()
        {
            confirmationComponent.Setup(activeView);
            confirmationComponent.Open();
        }

        void OpenDetail()
        {
            G.audioManager.PlaySE(1000, eSOUNDPRIORITY.SYSTEM_SE);
            detailComponent.Setup(activeView.MasterGachaInfos);
            detailComponent.Open();
        }

        /// <summary>
        /// Draw requests are ignored while no gacha is active.
        /// </summary>
        void DrawSingleGacha()
        {
            if (activeView != null)
            {
                activeView.DrawingSingle();
            }
        }

        void DrawMultipleGacha()
        {
            if (activeView != null)
            {
                activeView.DrawingMultiple();
            }
        }
    }
}
