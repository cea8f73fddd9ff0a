/*
 * Drives the confirmation panel for enhancing one jewel. AddPanel loads the prefab through
 * UIManager and attaches this component. SetupByGameObjectData binds named children to the
 * buttons, gold cost view, gauge and tween animations, and InitializeAfterSetupGameObjectList then
 * hides the panel. Open shows it for a jewel and enables the buttons. Pressing enhance sets state
 * to Wait, locks both buttons and raises OnEnhanceStart. The result must come back through
 * PlayLevelUp or PlayFailed, which run only in Wait, chain the gauge and result tweens, refresh
 * the UI and end in EnhanceFinish, which returns the panel to Ready.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UniRx;

public class ConfirmJewelEnhancementPanelComponent : GameObjectListComponentBase
{
	public enum eAnimationType
	{
		Open,
		Close,
		LevelUpStart,
		LevelUpStop,
		FailedStart,
		FailedStop,
		SuccessGaugeUp,
		FailedGaugeUp,
		ResetGaugeUp,
	}

	public enum ePanelState
	{
		Ready,
		Wait,
		Animate,
		Result,
	}

	public static string PrefabPath = "UI/Common/Component/pre_Pnl_GemPowerUp";

	private UIButton EnhanceButton;
	private UIButton CloseButton;
	private ConsumeGoldComponent goldConsumeUI;
	/// <summary>
	/// PlayResultAnimation only proceeds from Wait, so this value decides whether a result
	/// animation may start.
	/// </summary>
	private ePanelState CurrentState;
	private EnhanceJewelPanelJewelDetailComponent jewelDetail;
	private UISprite enhanceGauge;
	private GameObject enhanceBiribiri;
	private Collider backCollider;
	/// <summary>
	/// Filled by the "tweenN" cases in SetupByGameObjectData. Add throws on a duplicate key, and
	/// indexing throws if a tween child was missing from the prefab.
	/// </summary>
	private Dictionary<eAnimationType, Art_UIPlayTweens> animations = new Dictionary<eAnimationType, Art_UIPlayTweens>();

	public JewelInfo CurrentJewelInfo { get; private set; }
	/// <summary>
	/// EnhanceStart calls this with no null check, so it must be assigned before the enhance button
	/// can be pressed.
	/// </summary>
	public System.Action OnEnhanceStart;

	public static ConfirmJewelEnhancementPanelComponent AddPanel(UIManager uimanager)
	{
		var id = uimanager.addPanel(PrefabPath);
		return uimanager.getTransform(id).gameObject.AddComponent<ConfirmJewelEnhancementPanelComponent>();
	}


	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);
		switch(obj.name)
		{
		case "list0":
			jewelDetail = obj.obj.AddComponent<EnhanceJewelPanelJewelDetailComponent>();
			break;
		case "text0":
			obj.GetComponent<UILabel>().text = G.stringsParamHolder.Param<string>(328791u, 1);
			break;
		case "button0":
			CloseButton = obj.GetComponent<UIButton>();
			EventDelegate.Add(CloseButton.onClick, Close);
			break;
		case "button1":
			EnhanceButton = obj.GetComponent<UIButton>();
			EventDelegate.Add(EnhanceButton.onClick, PushEnhance);
			break;
		case "node0":
			// Removes any existing children so that exactly one freshly instantiated cost view
			// sits under this node.
			GameObjectExtensions.DestroyAllChildren(obj.obj);
			var costUIInstance = GameObject.Instantiate(ConsumeGoldComponent.UIPrefab) as GameObject;
			costUIInstance.transform.SetParentAndReset(obj.obj.transform);
			goldConsumeUI = costUIInstance.AddComponent<ConsumeGoldComponent>();
			break;
		case "collision":
			backCollider = obj.GetComponent<Collider>();
			break;
		case "tween0":
			animations.Add(eAnimationType.Open, obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "tween1":
			animations.Add(eAnimationType.Close, obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "tween2":
			animations.Add(eAnimationType.LevelUpStart, obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "tween3":
			animations.Add(eAnimationType.LevelUpStop, obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "tween4":
			animations.Add(eAnimationType.FailedStart, obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "tween5":
			animations.Add(eAnimationType.FailedStop, obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "tween6":
			animations.Add(eAnimationType.SuccessGaugeUp, obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "tween7":
			animations.Add(eAnimationType.FailedGaugeUp, obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "tween8":
			animations.Add(eAnimationType.ResetGaugeUp, obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "icon0":
			enhanceGauge = obj.GetComponent<UISprite>();
			break;
		case "node1":
			enhanceBiribiri = obj.obj;
			break;
		}
	}

	protected override void InitializeAfterSetupGameObjectList()
	{
		base.InitializeAfterSetupGameObjectList();

		// Runs once every child is bound, so the panel and its back collider start hidden until
		// Open is called.
		backCollider.gameObject.SetActive(false);
		foreach (var animation in animations.Values)
		{
			animation.AttachTweenObserver();
		}

		gameObject.SetActive(false);
	}

	public void Open(JewelInfo jewel, uint currentGold)
	{
		gameObject.SetActive(true);
		UpdateUI(jewel, currentGold);
		SetButtonEnable();
		CurrentState = ePanelState.Ready;

		//背面コライダーが邪魔
		backCollider.gameObject.SetActive(true);

		animations[eAnimationType.Open].Play();
	}


	/// <summary>
	/// UI更新
	/// </summary>
	/// <param name="jewel"></param>
	/// <param name="currentGold"></param>
	private void UpdateUI(JewelInfo jewel, uint currentGold)
	{
		CurrentJewelInfo = jewel;
		jewelDetail.gameObject.SetActive(CurrentJewelInfo != null);
		// A null jewel hides the detail view and shows a cost of 0.
		uint needGold = 0;
		if (CurrentJewelInfo != null)
		{
			jewelDetail.UpdateUI(jewel);
			needGold = G.JewelInventory.Util.EnhanceModel.CalcJewelEnhancePrice(CurrentJewelInfo);
		}

		goldConsumeUI.SetNeedGold(needGold);
	}

	/// <summary>
	/// ボタンの制御
	/// </summary>
	private void SetButtonEnable()
	{
		// The price is recomputed from the current jewel and compared with G.UserInfo.gold at call
		// time. For example, a price of 500 with 499 gold disables the enhance button.
		uint needGold = CurrentJewelInfo == null ? 0 : G.JewelInventory.Util.EnhanceModel.CalcJewelEnhancePrice(CurrentJewelInfo);
		var isEnoughGold = G.UserInfo.gold >= needGold;

		EnhanceButton.isEnabled = isEnoughGold && CurrentJewelInfo != null && CurrentJewelInfo.CanLevelUp();
		CloseButton.isEnabled = true;
	}

	private void SetButtonDisable()
	{
		EnhanceButton.isEnabled = false;
		CloseButton.isEnabled = false;
	}

	public void Close()
	{
		G.audioManager.PlaySE(1001, eSOUNDPRIORITY.SYSTEM_SE);

		// The collider and panel are deactivated only after the close tween finishes, so the tween
		// stays visible while it plays.
		animations[eAnimationType.Close].Play(() =>
		{
			backCollider.gameObject.SetActive(false);
			gameObject.SetActive(false);
		});
	}

	/// <summary>
	/// 強化ボタン
	/// </summary>
	private void PushEnhance()
	{
		G.audioManager.PlaySE(1000, eSOUNDPRIORITY.SYSTEM_SE);
		EnhanceStart();
	}


	private void EnhanceStart()
	{
		// The state is set before the callback, so a handler that calls PlayLevelUp or PlayFailed
		// synchronously still passes the Wait check.
		CurrentState = ePanelState.Wait;
		SetButtonDisable();
		OnEnhanceStart();
	}

	
	/// <summary>
	/// 強化成功アニメーション
	/// </summary>
	public void PlayLevelUp(JewelInfo jewel, uint currentGold, Action onComplete)
	{
		PlayResultAnimation(jewel, currentGold, true, onComplete);
	}

	/// <summary>
	/// 強化失敗アニメーション
	/// </summary>
	public void PlayFailed(JewelInfo jewel, uint currentGold)
	{
		PlayResultAnimation(jewel, currentGold, false);
	}

	
	/// <summary>
	/// アニメーション再生
	/// </summary>
	/// <param name="isSuccess"></param>
	/// <param name="currentGold"></param>
	private void PlayResultAnimation(JewelInfo jewel,uint currentGold, bool isSuccess, Action onComplete = null)
	{
		// Drops a result that arrives without a pending enhance, or a second result for the same
		// one.
		if (CurrentState != ePanelState.Wait)
			return;

		CurrentState = ePanelState.Animate;

		// Pause of 700 ms between a result's start tween and its stop tween.
		var waitAnimationTime = new TimeSpan(0,0,0,0, 700);
		if (isSuccess)
		{
			// Success order: gauge tween, jingle, UI refresh to the new jewel and price,
			// onComplete, level-up start tween, 700 ms wait, stop tween, then EnhanceFinish.
			animations[eAnimationType.SuccessGaugeUp].Play(() =>
			{
				G.audioManager.PlaySE(3003, eSOUNDPRIORITY.JINGLE_SE);
				UpdateUI(jewel, currentGold);

				if (onComplete != null)
					onComplete();

				animations[eAnimationType.LevelUpStart].Play(() =>
				{
					// AddTo(this) disposes the timer if the component is destroyed, so the stop
					// tween never fires on a dead panel.
					Observable.Timer(waitAnimationTime)
						.Subscribe(_=>
						{
							animations[eAnimationType.LevelUpStop].Play(EnhanceFinish);
						}).AddTo(this);
				});
			});
		}
		else 
		{
			// On failure the UI refresh waits until after the timer, so the old values stay
			// visible during the failure animation. Through PlayFailed, onComplete is always null.
			animations[eAnimationType.FailedGaugeUp].Play(() =>
			{
				animations[eAnimationType.FailedStart].Play(() =>
				{
					if (onComplete != null)
						onComplete();

					Observable.Timer(waitAnimationTime)
						.Subscribe(_ =>
						{
							UpdateUI(jewel, currentGold);
							animations[eAnimationType.FailedStop].Play(EnhanceFinish);
						}).AddTo(this);
				});
			});	
		}
	}

	public void EnhanceFinish()
	{
		CurrentState = ePanelState.Ready;
		// Empties the gauge for the next attempt, then re-checks the buttons against the new price
		// and gold.
		enhanceGauge.fillAmount = 0;
		SetButtonEnable();
	}
}
