/*
 * Confirmation popup shown before a gacha draw, with the banner, the cost in stones or in an item,
 * and single and multiple draw buttons. SetupByGameObjectData replaces the children of node0 to
 * node2 with newly built draw buttons and a banner, binds the close and detail buttons, and wraps
 * list0 and list1 in the stone and item cost helpers; the panel then hides itself. Setup(data)
 * shows the panel and fills every part. Open enables the collision object and plays the open
 * tween, and Close hides both only after the close tween ends. Button presses are passed on to the
 * public Action fields, each only when set.
 */
using UnityEngine;
using System.Collections.Generic;
using LANRIVEX.Controller;
using LANRIVEX.Tables;

public class GachaConfirmationComponent : GameObjectListComponentBase
{
	private enum eANIMATION
	{
		OPEN,
		CLOSE,
	}

	/// <summary>
	/// Shows the player's charged and free stone counts and passes its shop button press on to
	/// OnOpenStoneShop.
	/// </summary>
	private class UIConsumeStone
	{
		private class UIStoneInfo
		{
			private UISprite iconSprite;
			private UILabel countLabel;

			public UIStoneInfo(Art_GameObjectList objList)
			{
				iconSprite = objList.FindByName("icon0").GetComponent<UISprite>();
				countLabel = objList.FindByName("text0").GetComponent<UILabel>();
			}

			public void Setup(int count)
			{
				// The #,0 format groups thousands and drops decimals, e.g. 12345 becomes 12,345 in
				// a culture that uses comma separators.
				countLabel.text = count.ToString("#,0");
			}
		}

		private GameObject root;
		private UIStoneInfo chargedStone;
		private UIStoneInfo freeStone;

		public System.Action OnOpenStoneShop;

		public UIConsumeStone(Art_GameObjectList objList)
		{
			root = objList.gameObject;
			chargedStone = new UIStoneInfo(objList.FindByName("list0").GetComponent<Art_GameObjectList>());
			freeStone = new UIStoneInfo(objList.FindByName("list1").GetComponent<Art_GameObjectList>());
			UIButton openStoneShopButton = objList.FindByName("button0").GetComponent<UIButton>();
			EventDelegate.Add(openStoneShopButton.onClick, PushStore);
		}

		public void Setup()
		{
			// Balances are read from G.UserInfo on every call, so calling Setup again picks up
			// changed counts.
			chargedStone.Setup(G.UserInfo.stone.GetChargedStone());
			freeStone.Setup(G.UserInfo.stone.free_stone);
		}

		public void SetActive(bool isActive)
		{
			root.SetActive(isActive);
		}

		private void PushStore()
		{
			G.audioManager.PlaySE((ushort)1002, eSOUNDPRIORITY.SYSTEM_SE);
			if (OnOpenStoneShop != null) OnOpenStoneShop.Invoke();
		}
	}

	/// <summary>
	/// Shows the item cost; the setupIcon delegate given to Setup decides how the sprite and
	/// texture are filled.
	/// </summary>
	private class UIConsumeItem
	{
		private GameObject root;
		private UISprite iconSprite;
		private UITexture iconTexture;
		private UILabel countLabel;

		public UIConsumeItem(Art_GameObjectList objList)
		{
			root = objList.gameObject;
			iconSprite = objList.FindByName("icon0").GetComponent<UISprite>();
			iconTexture = objList.FindByName("icon1").GetComponent<UITexture>();
			countLabel = objList.FindByName("text0").GetComponent<UILabel>();
		}

		public void Setup(uint counsumeCount, System.Action<UISprite, UITexture> setupIcon)
		{
			countLabel.text = counsumeCount.ToString("#,0");
			setupIcon(iconSprite, iconTexture);
		}

		public void SetActive(bool isActive)
		{
			root.SetActive(isActive);
		}
	}

	private GachaDrawButtonComponent singleButton;

	private GachaDrawButtonComponent multipleButton;

	private GachaBannerComponent banner;

	private GameObject uiCollision;

	private UIConsumeStone consumeStone;

	private UIConsumeItem consumeItem;

	private Dictionary<eANIMATION, Art_UIPlayTweens> anim = new Dictionary<eANIMATION, Art_UIPlayTweens>();

	public System.Action OnOpenDetail;

	public System.Action OnDrawSingle;

	public System.Action OnDrawMultiple;

	public System.Action OnOpenShop;

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);
		switch (obj.name)
		{
			case "node0":
				{
					// The placeholder node's existing children are destroyed before the new button
					// is parented there, so only the new button remains in the slot.
					obj.obj.DestroyAllChildren();
					singleButton = GachaDrawButtonComponent.MakeButton(obj.obj.transform);
					singleButton.OnClick = PushDrawSingle;
					break;
				}
			case "node1":
				{
					obj.obj.DestroyAllChildren();
					multipleButton = GachaDrawButtonComponent.MakeButton(obj.obj.transform);
					multipleButton.OnClick = PushDrawMultiple;
					break;
				}
			case "node2":
				{
					obj.obj.DestroyAllChildren();
					banner = GachaBannerComponent.MakeBanner(obj.obj.transform);
					break;
				}
			case "button0":
				{
					UIButton closeButton = obj.obj.GetComponent<UIButton>();
					EventDelegate.Add(closeButton.onClick, new EventDelegate.Callback(PushClose));
					break;
				}
			case "button1":
				{
					UIButton detailButton = obj.obj.GetComponent<UIButton>();
					EventDelegate.Add(detailButton.onClick, new EventDelegate.Callback(PushDetail));
					break;
				}
			case "list0":
				{
					consumeStone = new UIConsumeStone(obj.obj.GetComponent<Art_GameObjectList>());
					consumeStone.OnOpenStoneShop = PushStoneShop;
					break;
				}
			case "list1":
				consumeItem = new UIConsumeItem(obj.obj.GetComponent<Art_GameObjectList>());
				break;
			case "collision":
				uiCollision = obj.obj;
				break;
			case "tween0":
				anim.Add(eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
				anim[eANIMATION.OPEN].AttachTweenObserver();
				break;
			case "tween1":
				anim.Add(eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
				anim[eANIMATION.CLOSE].AttachTweenObserver();
				break;
		}
	}

	protected override void InitializeAfterSetupGameObjectList()
	{
		gameObject.SetActive(false);
	}

	public void Setup(IGachaViewData data)
	{
		gameObject.SetActive(true);
		banner.Setup(data);
		// Exactly one cost display is active: the stone display when IsStoneConsume is true and
		// the item display otherwise. Only the visible one is refreshed.
		consumeStone.SetActive(data.IsStoneConsume);
		consumeItem.SetActive(!data.IsStoneConsume);
		if (data.IsStoneConsume)
		{
			consumeStone.Setup();
		}
		else
		{
			consumeItem.Setup(data.ConsumedItemAvailability, data.SetupConsumeItemIcon);
		}
		// The first argument selects the single (true) or multiple (false) draw. Each button gets
		// its normal setup or its locked state depending on IsButtonLocked.
		GachaButtonDisplayData buttonDisplayData = new GachaButtonDisplayData(true, data);
		if (!buttonDisplayData.IsButtonLocked)
		{
			singleButton.Setup(buttonDisplayData);
		}
		else
		{
			singleButton.Lock(buttonDisplayData);
		}
		buttonDisplayData = new GachaButtonDisplayData(false, data);
		if (!buttonDisplayData.IsButtonLocked)
		{
			multipleButton.Setup(buttonDisplayData);
		}
		else
		{
			multipleButton.Lock(buttonDisplayData);
		}
	}

	public void Open()
	{
		// The collision object is enabled before the open tween, and Close disables it only in the
		// tween's completion callback, so it stays active through both animations.
		uiCollision.SetActive(true);
		anim[eANIMATION.OPEN].Play();
	}

	public void Close()
	{
		anim[eANIMATION.CLOSE].Play(() =>
		{
			uiCollision.SetActive(false);
			gameObject.SetActive(false);
		});
	}

	private void PushClose()
	{
		G.audioManager.PlaySE((ushort)1001, eSOUNDPRIORITY.SYSTEM_SE);
		Close();
	}

	private void PushDetail()
	{
		G.audioManager.PlaySE((ushort)1002, eSOUNDPRIORITY.SYSTEM_SE);
		if (OnOpenDetail != null) OnOpenDetail();
	}

	private void PushDrawSingle()
	{
		if (OnDrawSingle != null) OnDrawSingle();
	}

	private void PushDrawMultiple()
	{
		if (OnDrawMultiple != null) OnDrawMultiple();
	}

	private void PushStoneShop()
	{
		if (OnOpenShop != null) OnOpenShop();
	}

	/// <summary>
	/// Returns empty text when the limit is unlimited or some count remains. A null remaining count
	/// falls through to the limit-type text: e.g. daily with null or 0 gives the daily reset
	/// string, while daily with 3 gives empty text.
	/// </summary>
	private string GetLimitedResetText(int type, int? remainingCount)
	{
		if (type == Constants.STORE_LIMIT_TYPE_UNLIMITED
			|| (remainingCount != null && 0 != remainingCount.Value))
		{
			return string.Empty;
		}
		else if (type == Constants.STORE_LIMIT_TYPE_DAILY)
		{
			return String.ConvertString(95577u);
		}
		else if (type == Constants.STORE_LIMIT_TYPE_WEEKLY)
		{
			return String.ConvertString(95578u);
		}
		else if (type == Constants.STORE_LIMIT_TYPE_MONTHLY)
		{
			return String.ConvertString(95579u);
		}
		return string.Empty;
	}

	/// <summary>
	/// Unlimited gives empty text. For the daily, weekly and monthly types a null limit is shown as
	/// 0, and any other type gives empty text.
	/// </summary>
	private string GetLimitedCountText(int type, int? limitCount)
	{
		if (type == Constants.STORE_LIMIT_TYPE_UNLIMITED)
		{
			return string.Empty;
		}
		else
		{
			var count = null == limitCount ? 0 : limitCount.Value;
			if (type == Constants.STORE_LIMIT_TYPE_DAILY)
			{
				return String.Format(95582u, count);
			}
			else if (type == Constants.STORE_LIMIT_TYPE_WEEKLY)
			{
				return String.Format(95583u, count);
			}
			else if (type == Constants.STORE_LIMIT_TYPE_MONTHLY)
			{
				return String.Format(95584u, count);
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// Refreshes only the stone counts, using the helper built from list0.
	/// </summary>
	public void RefreshStoneDisplay()
	{
		consumeStone.Setup();
	}
}
