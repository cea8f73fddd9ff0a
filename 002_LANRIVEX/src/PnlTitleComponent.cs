/*
 * Wires the title panel's named children to buttons, two labels and a tween as the base class
 * hands each one to SetupByGameObjectData. Each button click is forwarded to a public Action that
 * the owner assigns, and a back-key component added to "button5" is routed to BackEvent. The owner
 * sets the ID and version text and plays the tween only after setup has stored those components.
 */
using System;
using LANRIVEX;
using UnityEngine;

public class PnlTitleComponent : GameObjectListComponentBase
{
	/// <summary>
	/// Assigned by the owner and run when the title button is clicked; a null value makes the click
	/// do nothing, as with the other Push actions.
	/// </summary>
	public Action PushTitle;

	private UIButton titleButton;
	private BoxCollider titleCollider;

	public Action PushCacheClear;
	private UIButton cacheClearButton;
	private BoxCollider cacheClearCollider;

	public Action PushContact;
	private UIButton contactButton;
	private BoxCollider contactCollider;

	public Action PushDataTransfer;
	private UIButton dataTransferButton;
	private BoxCollider dataTransferCollider;

	public Action PushOld;
	private UIButton oldButton;
	private BoxCollider oldCollider;

	public Action BackEvent;

	private Art_UIPlayTweens tween;

	private UILabel idLabel;
	private UILabel verLabel;

	/// <summary>
	/// Called through the UIBackKeyEventComponent added to "button5"; does nothing while BackEvent
	/// is unassigned.
	/// </summary>
	private void OnBackEvent()
	{
		if(BackEvent != null)
		{
			BackEvent();
		}
	}

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void SetupByGameObjectData (GameObjectData obj)
	{
		base.SetupByGameObjectData (obj);
		// Each child name maps to one role; names not listed here are handled by the base call
		// only.
		switch(obj.name)
		{
		case "button0":
			titleButton = obj.obj.GetComponent<UIButton>();
			titleCollider = obj.obj.GetComponent<BoxCollider>();
			EventDelegate.Add(titleButton.onClick, OnPushTitle);
			break;
		case "text0":
			idLabel = obj.obj.GetComponent<UILabel>();
			break;
		case "text1":
			verLabel = obj.obj.GetComponent<UILabel>();
			break;
		case "button1":
			cacheClearButton = obj.obj.GetComponent<UIButton>();
			cacheClearCollider = obj.obj.GetComponent<BoxCollider>();
			EventDelegate.Add(cacheClearButton.onClick, OnPushCacheClear);
			break;
		case "button2":
			contactButton = obj.obj.GetComponent<UIButton>();
			contactCollider = obj.obj.GetComponent<BoxCollider>();
			EventDelegate.Add(contactButton.onClick, OnPushContact);
			break;
		case "button3":
			dataTransferButton = obj.obj.GetComponent<UIButton>();
			dataTransferCollider = obj.obj.GetComponent<BoxCollider>();
			EventDelegate.Add(dataTransferButton.onClick, OnPushDataTransfer);
			break;
		case "button4":
			oldButton = obj.obj.GetComponent<UIButton>();
			oldCollider = obj.obj.GetComponent<BoxCollider>();
			EventDelegate.Add(oldButton.onClick, OnPushOld);
			// The button is wired but hidden at setup, so PushOld can fire only if other code
			// activates this object again.
			obj.obj.SetActive(false);
			break;
		case "tween0":
			tween = obj.obj.GetComponent<Art_UIPlayTweens>();
			break;
		case "button5":
			{
				// The back-key component is added at runtime rather than looked up, and its
				// post-event hook is pointed at OnBackEvent.
				var c = obj.obj.AddComponent<UIBackKeyEventComponent>();
				c.OnPostEvent = OnBackEvent;
			}
			break;
		}
	}

	private void OnPushTitle()
	{
		if (this.PushTitle != null) {
			this.PushTitle();
		}
	}

	private void OnPushCacheClear()
	{
		if (this.PushCacheClear != null) {
			this.PushCacheClear();
		}
	}

	private void OnPushContact()
	{
		if (this.PushContact != null) {
			this.PushContact();
		}
	}

	private void OnPushDataTransfer()
	{
		if (this.PushDataTransfer != null) {
			this.PushDataTransfer();
		}
	}

	private void OnPushOld()
	{
		if (this.PushOld != null) {
			this.PushOld();
		}
	}

	/// <summary>
	/// Needs a child named "tween0" to have been set up, since tween is only assigned there.
	/// </summary>
	public void PlayTween()
	{
		tween.Play();
	}

	/// <summary>
	/// Writes into the "text0" label, so it must be called after setup; SetVersion likewise needs
	/// "text1".
	/// </summary>
	public void SetID(string id)
	{
		idLabel.text = id;
	}
	public void SetVersion(string version)
	{
		verLabel.text = version;
	}

}
