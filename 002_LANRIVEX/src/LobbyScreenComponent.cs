/*
 * Drives the lobby top menu: quest, mission, board, message and three store buttons plus an event
 * banner, each click gated by an IsClickable flag. SetupByGameObjectData captures the quest list,
 * three tweens and the navigation object by name. InitializeAfterSetupGameObjectList then builds
 * the remaining buttons from the current list, so the OnOpen setters only work after both steps.
 * Open and Close play tweens, lock or unlock footer buttons through HeaderFooterTask, track
 * IsOpened, and switch every entry's clickability together, so taps are ignored while closed or
 * while the open tween runs.
 */
using LANRIVEX.Task;
using System;
using System.Collections.Generic;
using UnityEngine;

public class LobbyScreenComponent : GameObjectListComponentBase
{
	/// <summary>
	/// OPEN and CLOSE are played by Open and Close, INITIALIZE by StandbyPosition.
	/// </summary>
	private enum eANIMATION : byte
	{
		OPEN,
		CLOSE,
		INITIALIZE
	}

	/// <summary>
	/// Wraps one button and its alert icon. IsClickable starts false, so a tap does nothing until
	/// SetClickable(true) is reached through Open.
	/// </summary>
	public class UIMenuButton
	{
		private GameObject buttonRoot;

		private GameObject alertIcon;

		private UIButton button;

		public Action OnClick;

		public bool IsClickable
		{
			get;
			set;
		}

		public UIMenuButton(Art_GameObjectList objList, string alertName, string buttonName)
		{
			this.alertIcon = objList.FindByName(alertName);
			this.button = objList.FindByName(buttonName).GetComponent<UIButton>();
			// SetActive toggles this GameObject, the button's own, not the list the button came
			// from.
			this.buttonRoot = this.button.gameObject;
			EventDelegate.Add(this.button.onClick, new EventDelegate.Callback(this.click));
		}

		public void SetActive(bool isActive)
		{
			this.buttonRoot.SetActive(isActive);
		}

		public void SetAlertActive(bool isActive)
		{
			// A missing alert icon is tolerated here; the button itself is required by the
			// constructor.
			if (this.alertIcon != null)
			{
				this.alertIcon.SetActive(isActive);
			}
		}

		/// <summary>
		/// Replaces any earlier handler rather than adding to it.
		/// </summary>
		public void SetOnClick(Action click)
		{
			this.OnClick = click;
		}

		private void click()
		{
			// The click sound plays only when a handler is set and clicks are enabled, and it
			// plays before the handler runs.
			if (this.OnClick != null && this.IsClickable)
			{
				G.audioManager.PlaySE(1000, eSOUNDPRIORITY.SYSTEM_SE);
				this.OnClick();
			}
		}
	}

	/// <summary>
	/// Quest entry: the whole list root can be hidden, the appeal node is toggled separately, and
	/// clickability is forwarded to the inner button.
	/// </summary>
	public class UIQuestButton
	{
		private GameObject root;

		private LobbyScreenComponent.UIMenuButton button;

		private GameObject appealRoot;

		private UILabel appealLable;

		public bool IsClickable
		{
			get
			{
				return this.button.IsClickable;
			}
			set
			{
				this.button.IsClickable = value;
			}
		}

		public UIQuestButton(Art_GameObjectList objList)
		{
			this.root = objList.gameObject;
			this.button = new LobbyScreenComponent.UIMenuButton(objList, "node0", "button0");
			this.appealRoot = objList.FindByName("node1");
			this.appealLable = objList.FindByName("text1").GetComponent<UILabel>();
			// The appeal text is set once here; nothing later refreshes it.
			this.appealLable.text = G.stringsParamHolder.Param<string>(3932171u, 1);
		}

		public void SetActive(bool isActive)
		{
			this.root.SetActive(isActive);
		}

		public void SetAlertActive(bool isActive)
		{
			this.button.SetAlertActive(isActive);
		}

		public void SetAppealActive(bool isActive)
		{
			this.appealRoot.SetActive(isActive);
		}

		public void SetOnClick(Action onClick)
		{
			this.button.SetOnClick(onClick);
		}
	}

	public class UIArenaButton
	{
		private GameObject root;

		private LobbyScreenComponent.UIMenuButton button;

		private GameObject appealRoot;

		private UILabel appealLable;

		private UILabel appealTimeLable;

		public bool IsClickable
		{
			get
			{
				return this.button.IsClickable;
			}
			set
			{
				this.button.IsClickable = value;
			}
		}

		public UIArenaButton(Art_GameObjectList objList)
		{
			this.root = objList.gameObject;
			this.button = new LobbyScreenComponent.UIMenuButton(objList, "node0", "button0");
			this.appealRoot = objList.FindByName("node1");
			this.appealLable = objList.FindByName("text1").GetComponent<UILabel>();
			this.appealTimeLable = objList.FindByName("text2").GetComponent<UILabel>();
			this.appealLable.text = G.stringsParamHolder.Param<string>(3932172u, 1);
		}

		public void SetActive(bool isActive)
		{
			this.root.SetActive(isActive);
		}

		public void SetAlertActive(bool isActive)
		{
			this.button.SetAlertActive(isActive);
		}

		/// <summary>
		/// When shown, the end time is written as year then zero-padded two-digit month, day, hour
		/// and minute (month 3 becomes "03"); when hidden, the time label keeps its old text.
		/// </summary>
		public void SetAppealActive(bool isActive, DateTime endTime)
		{
			this.appealRoot.SetActive(isActive);
			if (isActive)
			{
				this.appealTimeLable.text = string.Format("{0}-{1:d2}-{2:d2} {3:d2}:{4:d2}", new object[]
				{
					endTime.Year,
					endTime.Month,
					endTime.Day,
					endTime.Hour,
					endTime.Minute
				});
			}
		}

		public void SetOnClick(Action onClick)
		{
			this.button.SetOnClick(onClick);
		}
	}

	/// <summary>
	/// Banner entry: unlike UIMenuButton it plays no sound on tap and carries a feature-lock
	/// filter.
	/// </summary>
	public class UIEventBanner
	{
		private GameObject root;

		private UIRestrictionFeatureFilter lockIcon;

		public Action PushBanner;

		private UIButton bannerButton;

		private BoxCollider bannerCollider;

		private UITexture texture1;

		public bool IsClickable
		{
			get;
			set;
		}

		public UIEventBanner(Art_GameObjectList objList)
		{
			// The filter is added as a new component on "unlock0" rather than looked up.
			this.lockIcon = objList.FindByName("unlock0").AddComponent<UIRestrictionFeatureFilter>();
			this.bannerButton = objList.FindByName("button4").GetComponent<UIButton>();
			this.bannerCollider = objList.FindByName("button4").GetComponent<BoxCollider>();
			EventDelegate.Add(this.bannerButton.onClick, new EventDelegate.Callback(this.OnPushBanner));
			this.texture1 = objList.FindByName("icon1").GetComponent<UITexture>();
			this.root = this.bannerButton.gameObject;
		}

		public void SetActive(bool isActive)
		{
			this.root.SetActive(isActive);
		}

		/// <summary>
		/// Locking passes the inverse flag to the filter with a fixed id and disables both the
		/// button and its collider, so a locked banner cannot be tapped at all.
		/// </summary>
		public void SetFeatureActive(bool isActive)
		{
			this.lockIcon.SetActive(3276851u, !isActive);
			this.bannerButton.enabled = isActive;
			this.bannerCollider.enabled = isActive;
		}

		private void OnPushBanner()
		{
			if (this.PushBanner != null && this.IsClickable)
			{
				this.PushBanner.Invoke();
			}
		}

		public void SetTexture1(Texture texture)
		{
			this.texture1.mainTexture = texture;
		}
	}

	/// <summary>
	/// The icon sprite is picked once at construction from the feature flag; a later unlock does
	/// not change it.
	/// </summary>
	public class UIMissionButton : LobbyScreenComponent.UIMenuButton
	{
		private UISprite iconSprite;

		public UIMissionButton(Art_GameObjectList objList, string alertName, string buttonName) : base(objList, alertName, buttonName)
		{
			this.iconSprite = objList.FindByName("icon0").GetComponent<UISprite>();
			if (G.RestrictionFeature.IsUnlockCassNavigation)
			{
				this.iconSprite.spriteName = "spr_missionButtonIcon_1";
			}
			else
			{
				this.iconSprite.spriteName = "spr_missionButtonIcon_0";
			}
		}
	}

	private Dictionary<LobbyScreenComponent.eANIMATION, Art_UIPlayTweens> anim = new Dictionary<LobbyScreenComponent.eANIMATION, Art_UIPlayTweens>();

	private GameObject navigationObject;

	public LobbyScreenComponent.UIQuestButton QuestButton
	{
		get;
		private set;
	}

	public LobbyScreenComponent.UIMissionButton MissionButton
	{
		get;
		private set;
	}

	public LobbyScreenComponent.UIMenuButton BoardButton
	{
		get;
		private set;
	}

	public LobbyScreenComponent.UIMenuButton MessageButton
	{
		get;
		private set;
	}

	public LobbyScreenComponent.UIMenuButton StoreButton
	{
		get;
		private set;
	}

	public LobbyScreenComponent.UIMenuButton LimitedStoreButton
	{
		get;
		private set;
	}

	public LobbyScreenComponent.UIMenuButton RevengeStoreButton
	{
		get;
		private set;
	}

	public LobbyScreenComponent.UIEventBanner EventBanner
	{
		get;
		private set;
	}

	/// <summary>
	/// Unlike the profile component this does not call the base method. Repeating a tween name
	/// would make Dictionary.Add throw, and names that match no case are ignored.
	/// </summary>
	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		switch (obj.name)
		{
		case "list0":
			this.QuestButton = new LobbyScreenComponent.UIQuestButton(obj.obj.GetComponent<Art_GameObjectList>());
			return;
		case "tween0":
			this.anim.Add(LobbyScreenComponent.eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
			return;
		case "tween1":
			this.anim.Add(LobbyScreenComponent.eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
			return;
		case "tween2":
			this.anim.Add(LobbyScreenComponent.eANIMATION.INITIALIZE, obj.obj.GetComponent<Art_UIPlayTweens>());
			return;
		case "tutorial0":
			this.navigationObject = obj.obj;
			return;
		default:
			return;
		}
	}

	/// <summary>
	/// Runs after the list is set up. Note the pairings, e.g. the limited store uses "node3" and
	/// "button3". A missing "tutorial0" leaves navigationObject null, and the SetActive calls below
	/// then throw.
	/// </summary>
	protected override void InitializeAfterSetupGameObjectList()
	{
		Art_GameObjectList currentGameObjectList = base.CurrentGameObjectList;
		this.MissionButton = new LobbyScreenComponent.UIMissionButton(currentGameObjectList, "node1", "button1");
		this.BoardButton = new LobbyScreenComponent.UIMenuButton(currentGameObjectList, "node2", "button2");
		this.MessageButton = new LobbyScreenComponent.UIMenuButton(currentGameObjectList, "node5", "button5");
		this.StoreButton = new LobbyScreenComponent.UIMenuButton(currentGameObjectList, "node6", "button6");
		this.LimitedStoreButton = new LobbyScreenComponent.UIMenuButton(currentGameObjectList, "node3", "button3");
		this.RevengeStoreButton = new LobbyScreenComponent.UIMenuButton(currentGameObjectList, "node7", "button7");
		this.EventBanner = new LobbyScreenComponent.UIEventBanner(currentGameObjectList);
		if (G.RestrictionFeature.IsUnlockNavigationDisableId)
		{
			this.navigationObject.SetActive(false);
			return;
		}
		this.navigationObject.SetActive(true);
	}

	/// <summary>
	/// These write-only setters forward handlers to the buttons and throw if the buttons have not
	/// been built yet.
	/// </summary>
	public Action OnOpenQuest
	{
		set
		{
			this.QuestButton.SetOnClick(value);
		}
	}

	public Action OnOpenBoard
	{
		set
		{
			this.BoardButton.SetOnClick(value);
		}
	}

	public Action OnOpenMission
	{
		set
		{
			this.MissionButton.SetOnClick(value);
		}
	}

	public Action OnOpenMessage
	{
		set
		{
			this.MessageButton.SetOnClick(value);
		}
	}

	public Action OnOpenStore
	{
		set
		{
			this.StoreButton.SetOnClick(value);
		}
	}

	public Action OnOpenlimitedStore
	{
		set
		{
			this.LimitedStoreButton.SetOnClick(value);
		}
	}

	public Action OnOpenRevengeStore
	{
		set
		{
			this.RevengeStoreButton.SetOnClick(value);
		}
	}

	public bool IsOpened
	{
		get;
		private set;
	}

	/// <summary>
	/// When already open, no tween or footer message happens; clicks are re-enabled and the
	/// callback runs at once. Otherwise IsOpened is set before the tween, so an Open during the
	/// tween takes the first branch. The footer is locked to LobbyTop and clicks are enabled only
	/// after the tween ends.
	/// </summary>
	public void Open(Action onTweenEnd = null)
	{
		if (this.IsOpened)
		{
			this.SetClickable(true);
			if (onTweenEnd != null)
			{
				onTweenEnd();
			}
		}
		else
		{
			this.IsOpened = true;
			G.taskScheduler.PostMessage(TaskType.HeaderFooterTask, HeaderFooterTask.MessageID_LockFooterButton, HeaderFooterTask.FooterButtonType.LobbyTop);
			this.anim[LobbyScreenComponent.eANIMATION.OPEN].Play(delegate
			{
				this.SetClickable(true);
				if (onTweenEnd != null)
				{
					onTweenEnd();
				}
			});
		}
	}

	/// <summary>
	/// Clicks are disabled at once in both branches. IsOpened is cleared only when the close tween
	/// ends, so a second Close during the tween posts the unlock and plays the tween again.
	/// </summary>
	public void Close(Action onTweenEnd = null)
	{
		this.SetClickable(false);
		if (!this.IsOpened)
		{
			if (onTweenEnd != null)
			{
				onTweenEnd();
			}
		}
		else
		{
			G.taskScheduler.PostMessage(TaskType.HeaderFooterTask, HeaderFooterTask.MessageID_UnlockFooterButtonAll, null);
			this.anim[LobbyScreenComponent.eANIMATION.CLOSE].Play(delegate
			{
				this.IsOpened = false;
				if (onTweenEnd != null)
				{
					onTweenEnd();
				}
			});
		}
	}

	/// <summary>
	/// Plays the INITIALIZE tween and marks the screen closed, without touching clickability or the
	/// footer.
	/// </summary>
	public void StandbyPosition(Action onTweenEnd = null)
	{
		this.anim[LobbyScreenComponent.eANIMATION.INITIALIZE].Play(delegate
		{
			this.IsOpened = false;
			if (onTweenEnd != null)
			{
				onTweenEnd();
			}
		});
	}

	/// <summary>
	/// All eight entries share this one flag.
	/// </summary>
	private void SetClickable(bool isClickable)
	{
		this.QuestButton.IsClickable = isClickable;
		this.MissionButton.IsClickable = isClickable;
		this.BoardButton.IsClickable = isClickable;
		this.MessageButton.IsClickable = isClickable;
		this.StoreButton.IsClickable = isClickable;
		this.LimitedStoreButton.IsClickable = isClickable;
		this.RevengeStoreButton.IsClickable = isClickable;
		this.EventBanner.IsClickable = isClickable;
	}
}
