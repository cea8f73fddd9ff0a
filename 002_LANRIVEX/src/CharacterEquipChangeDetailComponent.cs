/*
 * Drives a confirmation panel for an equipment change. Named children found during setup are bound
 * to fields, the detail view is built from a prefab, and the OK button forwards to the PushOK
 * callback. Open and Close share the IsOpened flag, so a repeated call only runs its completion
 * callback. The Close tween deactivates the panel and its collider only when it finishes. Callers
 * fill the panel with SetData, which also scrolls the list back to the top.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterEquipChangeDetailComponent : GameObjectListComponentBase
{
	public enum eAnimationType : int
	{
		Open,
		Close,
	}

	private ItemOutlineBannerComponent currentItemBanner;
	private UIScrollView scrollView;

	public System.Action PushOK;

	private UIButton okButton;
	private UISprite okButtonSprite;

	private EquipDetailComponent equipDetailComponent;

	/// <summary>
	/// Hides an inherited member of the same name. This field holds the collider found under
	/// "node0", which is switched on and off together with the panel.
	/// </summary>
	private new Collider collision;

	private UILabel messageLabel;
	private UILabel titleLabel;

	private GameObject bannerNode;
	private GameObject messageNode;

	private	bool	IsOpened;

	private Dictionary<eAnimationType, Art_UIPlayTweens> animations = new Dictionary<eAnimationType, Art_UIPlayTweens>();

	public CharacterEquipChangeDetailComponent()
		: base()
	{
	}

	protected override void Awake()
	{
		base.Awake();
	}

	// Use this for initialization
	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);

		// Runs once per named child, and names that match no case are ignored. A missing child
		// therefore leaves its field null, and the later method that uses it throws.
		switch (obj.name)
		{
		case "node0":
			collision = obj.obj.GetComponent<Collider>();
			break;
		case "tween0":
			animations[eAnimationType.Open] = obj.obj.GetComponent<Art_UIPlayTweens>();
			animations[eAnimationType.Open].AttachTweenObserver();
			break;
		case "tween1":
			animations[eAnimationType.Close] = obj.obj.GetComponent<Art_UIPlayTweens>();
			animations[eAnimationType.Close].AttachTweenObserver();
			break;
		case "btn_item_now":
			this.currentItemBanner = ItemOutlineBannerComponent.InstantiateComponent(obj.obj);
			break;
		case "itemList_scrollView":
			this.scrollView = obj.obj.GetComponent<UIScrollView>();
			break;
		case "node1":
			{
				var prefab = EquipDetailComponent.Prefab;
				// The detail view is created as a new child under "node1", with
				// EquipDetailComponent attached at runtime.
				var go = NGUITools.AddChild(obj.obj, prefab);
				equipDetailComponent = go.AddComponent<EquipDetailComponent>();
			}
			break;
		case "text0":
			messageLabel = obj.obj.GetComponent<UILabel>();
			break;
		case "text1":	// 装備変更しますか
			titleLabel = obj.obj.GetComponent<UILabel>();
			titleLabel.text = G.stringsParamHolder.Param<string>(105555u, 1);
			break;
		case "button0":
			okButton = obj.obj.GetComponent<UIButton>();
			EventDelegate.Add(okButton.onClick, this.OnOkButton);
			// SE
			SoundTriggerComponent.AddSoundComponent(okButton, SoundTriggerComponent.eSoundType.SE_OK);
			break;
		case "button1":
			okButtonSprite = obj.obj.GetComponent<UISprite>();
			break;
		case "node2":
			bannerNode = obj.obj;
			break;
		case "node3":
			messageNode = obj.obj;
			break;
		default:
			break;
		}
	}

	protected override void InitializeAfterSetupGameObjectList()
	{
		// Starts hidden with IsOpened false, so the first Open call plays the open tween instead
		// of returning early.
		this.gameObject.SetActive(false);
		IsOpened = false;
	}

	#region イベント
	public void Open(System.Action onComplete = null)
	{
		// If the panel is already open, the callback runs right away and no tween replays.
		if (IsOpened)
		{
			if (onComplete != null)
			{
				onComplete();
			}
			return;
		}

		IsOpened = true;

		this.gameObject.SetActive(true);
		this.collision.gameObject.SetActive(true);

		// Indexing throws if no "tween0" child was found during setup.
		Art_UIPlayTweensExtensions.Play(animations[eAnimationType.Open], onComplete);
	}

	public void Close(System.Action onComplete = null)
	{
		if (!IsOpened)
		{
			if (onComplete != null)
			{
				onComplete();
			}
			return;
		}
		// IsOpened stays true until the close tween finishes, so an Open call made during the
		// close animation returns at once without reopening.
		this.gameObject.SetActive(true);
		this.collision.gameObject.SetActive(true);

		Art_UIPlayTweensExtensions.Play(animations[eAnimationType.Close], (System.Action)delegate()
		{
			this.collision.gameObject.SetActive(false);
			this.gameObject.SetActive(false);
			IsOpened = false;
			if (onComplete != null)
			{
				onComplete();
			}
		});
	}

	public void PlayAnimation(eAnimationType type, System.Action onComplete = null)
	{
		// Unlike Open and Close, this leaves IsOpened unchanged. An unknown type does nothing, and
		// onComplete is never called.
		if (animations.ContainsKey(type))
		{
			if (type == eAnimationType.Open)
			{
				this.gameObject.SetActive(true);
				this.collision.gameObject.SetActive(true);
			}
			Art_UIPlayTweensExtensions.Play(animations[type], (System.Action)delegate()
			{
				if (type == eAnimationType.Close)
				{
					this.collision.gameObject.SetActive(false);
					this.gameObject.SetActive(false);
				}
				if (onComplete != null)
				{
					onComplete();
				}
			});
		}
	}

	public void SetTitle(string title)
	{
		titleLabel.text = title;
	}

	public void SetMessage(string message)
	{
		messageLabel.text = message;
	}

	public void SetActiveChangeBanner(bool flag)
	{
		bannerNode.SetActive(flag);
	}

	private void SetActiveMessage(bool flag)
	{
		messageNode.SetActive(flag);
	}
	#endregion
	public void SetData(LANRIVEX.Utils.Equipment.RegionSlot regionSlot, ItemInfo afterItemInfo, LANRIVEX.Tables.eCLASS classcode)
	{
		currentItemBanner.SetData(afterItemInfo);
		equipDetailComponent.SetData(regionSlot, afterItemInfo, classcode);
		// Resets the scroll bar to 0 so each new item shows its detail from the top.
		scrollView.verticalScrollBar.value = 0f;
	}

	public void SetData(ItemInfo itemInfo)
	{
		currentItemBanner.SetData(itemInfo);
		equipDetailComponent.SetData(itemInfo);
		scrollView.verticalScrollBar.value = 0f;
	}

	#region イベント メソッド
	private void OnOkButton()
	{
		if (PushOK != null)
		{
			PushOK();
		}
	}

	#endregion

}
