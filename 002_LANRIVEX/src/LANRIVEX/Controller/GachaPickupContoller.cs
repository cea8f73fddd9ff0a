/*
 * Cycles the pickup display for the current tab, through a timer and a next button. The coroutine
 * started in the constructor runs for the component's life. It counts pickupUpdateTime down and
 * advances when it goes negative, while the component's next button advances directly. The indexes
 * walk each model's ItemDatas and then move to the next model, wrapping at the end. Open restarts
 * from the first item, and Close pauses the cycle and rearms the timer.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace LANRIVEX.Controller
{
	public class GachaPickupContoller
	{
		private GachaPickupComponent pickupComponent;
		private float pickupUpdateTime;
		/// <summary>
		/// The first display after Open goes through SetupPickup, and later ones go through
		/// UpdatePickup.
		/// </summary>
		private bool isOpenPickup = false;
		private int showPickupIndex = 0;
		private int showPickupItemIndex = 0;

		public GachaPickupContoller(GachaPickupComponent component)
		{
			pickupComponent = component;
			pickupComponent.OnNextPickup = OnNextPickup;

			pickupComponent.StartCoroutine(AutoSwitchingPickup());
		}

		/// <summary>
		/// This is the delay, in seconds, that ResetAutoSwitchTime sets before the next automatic
		/// switch.
		/// </summary>
		private const float pickupSwitchPitch = 5.0f;

		private bool IsPausePickup
		{
			get;
			set;
		}

		private List<GachaPlayerModelHolder.ModelAndItem> categoryPickupDatas;

		public void Open(List<GachaPlayerModelHolder.ModelAndItem> _categoryPickupDatas)
		{
			pickupComponent.InitalizeHideUI();
			categoryPickupDatas = _categoryPickupDatas;
			showPickupIndex = 0;
			showPickupItemIndex = 0;
			// A timer of 0 makes the first pickup appear on the next unpaused frame, since 0 minus
			// deltaTime drops below zero.
			pickupUpdateTime = 0f;
			isOpenPickup = true;
			IsPausePickup = false;
		}

		public void Close()
		{
			IsPausePickup = true;
			pickupComponent.Close();
			ResetAutoSwitchTime();
		}

		private bool InvalidPickup()
		{
			return categoryPickupDatas == null || categoryPickupDatas.Count == 0;
		}

		private IEnumerator AutoSwitchingPickup()
		{
			while (true)
			{
				while (InvalidPickup() || IsPausePickup)
				{
					yield return null;
				}

				// A negative timer stays idle until the component calls the ResetAutoSwitchTime
				// callback. For example, at 0.016 seconds per frame, 5.0 goes negative after about
				// 313 frames; the pickup then switches and waits for a reset.
				if (0.0f <= pickupUpdateTime)
				{
					pickupUpdateTime -= UnityEngine.Time.deltaTime;
					if (pickupUpdateTime < 0.0f)
					{
						ShowNextPickup();
					}
				}

				yield return null;
			}
		}

		private void ResetAutoSwitchTime()
		{
			pickupUpdateTime = pickupSwitchPitch;
		}

		private void OnNextPickup()
		{
			if (InvalidPickup())
			{
				return;
			}

			ShowNextPickup();
		}

		private void ShowNextPickup()
		{
			if (categoryPickupDatas.Count == 0)
			{
				return;
			}

			var activePickup = categoryPickupDatas[showPickupIndex];

			if (isOpenPickup)
			{
				pickupComponent.SetupPickup(activePickup.ItemDatas[showPickupItemIndex], activePickup, ResetAutoSwitchTime);
				isOpenPickup = false;
			}
			else
			{
				pickupComponent.UpdatePickup(activePickup.ItemDatas[showPickupItemIndex], activePickup, ResetAutoSwitchTime);
			}

			SetNextIndex(activePickup);
		}

		/// <summary>
		/// For example, with models holding 2 and 1 items, the indexes step (0,0) → (0,1) → (1,0) →
		/// (0,0).
		/// </summary>
		private void SetNextIndex(GachaPlayerModelHolder.ModelAndItem activePickup)
		{
			showPickupItemIndex++;
			if (activePickup.ItemDatas.Count <= showPickupItemIndex)
			{
				showPickupIndex++;
				showPickupItemIndex = 0;
				if (categoryPickupDatas.Count <= showPickupIndex)
				{
					showPickupIndex = 0;
				}
			}
		}
	}
}
