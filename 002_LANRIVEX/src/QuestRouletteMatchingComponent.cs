/*
 * Shows the roulette-matching start screen with battle power, ticket count and a live countdown to
 * the auto lock-in time. Setup fills the labels from the battle start info. LateUpdate redraws the
 * remaining seconds each frame and disables the back button once the deadline passes. Play drives
 * the open and close tweens and keeps the collision object active from the start of opening until
 * closing finishes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX;

/// <summary>
/// クエストルームのルーレットマッチング開始表示
/// </summary>
public class QuestRouletteMatchingComponent : GameObjectListComponentBase 
{
	public enum eAnimation : byte
	{
		OPEN,
		CLOSE
	}

	private Dictionary<eAnimation, Art_UIPlayTweens> tweens = new Dictionary<eAnimation, Art_UIPlayTweens>();
	private UILabel numLabel;
	private DateTime leftTime;
	private UILabel leftTimeLabel;
	private UILabel messageLabel;
	public  Action PushBack;

	private UIButton backButton;

	private UITotalPowerLabel totalPower;
	private UITotalPowerLabel syncPower;


	private GameObject collision;

	//============================================================
	protected override void Awake ()
	{
		base.Awake ();
	}

	void SetupPower(Art_GameObjectList objlist)
	{
		this.totalPower = new UITotalPowerLabel(objlist.FindByName("list0").GetComponent<Art_GameObjectList>(), "text0","text1");
		this.syncPower = new UITotalPowerLabel(objlist.FindByName("list1").GetComponent<Art_GameObjectList>(), "text0","text1");
	}

	protected override void SetupByGameObjectData (GameObjectData obj)
	{
		switch (obj.name) {
		case "text0":
			obj.obj.GetComponent<UILabel>().text = LANRIVEX.Tables.String.ConvertString(329181);
			break;

		case "text1":
			numLabel = obj.obj.GetComponent<UILabel>();
			break;

		case "text2":
			leftTimeLabel = obj.obj.GetComponent<UILabel>();
			break;

		case "text3":
			messageLabel = obj.obj.GetComponent<UILabel>();
			break;

		case "list0":
			SetupPower(obj.obj.GetComponent<Art_GameObjectList>());
			break;

		case "button0":
			backButton = obj.obj.GetComponent<UIButton>();
			EventDelegate.Add(backButton.onClick, OnPushBack);
			break;

		case "tween0":
			tweens.Add(eAnimation.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
			tweens[eAnimation.OPEN].AttachTweenObserver();
			break;

		case "tween1":
			tweens.Add(eAnimation.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
			tweens[eAnimation.CLOSE].AttachTweenObserver();
			break;

		case "collision":
			collision = obj.obj;
			break;
		}
	}

	/// <summary>
	/// Disabling the button before PushBack is invoked keeps the back button from triggering it
	/// twice.
	/// </summary>
	void OnPushBack()
	{
		SetActiveButton(false);
		if (PushBack != null) { PushBack.Invoke(); }
	}

	/// <summary>
	/// OPEN enables the collision object before the tween. CLOSE disables it only inside the
	/// completion callback, before onComplete runs.
	/// </summary>
	public void Play(eAnimation type, Action onComplete = null)
	{
		if (type == eAnimation.OPEN) { collision.SetActive(true); }

		tweens[type].Play(() =>
		{
			if (type == eAnimation.CLOSE) {collision.SetActive(false); }
			if (onComplete != null) { onComplete.Invoke(); }
		});
	}

	public void Setup(LANRIVEX.Api.BattleStartInfo info)
	{
		this.totalPower.Setup(G.UserInfo.CalculateTotalBattlePower());
		this.syncPower.SetSync();

		// AutoLockInAt is a Unix time, converted to the DateTime that LateUpdate counts down to.
		leftTime = DateTimeExtensions.UnixTimeToDateTime(info.AutoLockInAt);
		numLabel.text = G.LimitedItemInventory.Get(Constants.STACKED_ITEM_MASTER_ID_EVENT_TICKET_REVENGE_TICKET).Count + "/" + G.LimitedItemInventory.Get(Constants.STACKED_ITEM_MASTER_ID_EVENT_TICKET_REVENGE_TICKET).LimitCount;

		messageLabel.text = LANRIVEX.Tables.String.ConvertString(394718);
	}

	/// <summary>
	/// Set once the countdown has disabled the back button, so LateUpdate calls
	/// SetActiveButton(false) at most once.
	/// </summary>
	private bool isEnable = false;
	public void LateUpdate()
	{
		// Until Setup assigns leftTime, it holds DateTime's default value, so the else branch is
		// taken. The int cast truncates, so 4.7 seconds left shows "4".
		if (leftTime > G.gameDateTime.Now) {
			var ts = (leftTime - G.gameDateTime.Now);
			leftTimeLabel.text = ((int)ts.TotalSeconds).ToString();

			if (!isEnable) {
				if (ts.TotalSeconds <= 0) {
					SetActiveButton(false);
					isEnable = true;
				}
			}

		} else {
			if (!isEnable) {
				SetActiveButton(false);
				isEnable = true;
			}
			leftTimeLabel.text = "0";
		}
	}

	/// <summary>
	/// Passing true to SetState applies the normal or disabled look immediately, alongside
	/// isEnabled.
	/// </summary>
	private void SetActiveButton(bool flag)
	{
		backButton.isEnabled = flag;
		if (flag) {
			backButton.SetState(UIButtonColor.State.Normal, true);
		} else {
			backButton.SetState(UIButtonColor.State.Disabled, true);
		}
	}
}
