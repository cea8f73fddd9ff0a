/*
 * Tells a long press from a short tap on an NGUI button. OnPress records when the press started,
 * and Update fires OnLongTap once if the pointer stays over the collider for more than
 * intervalAction seconds. OnClick fires OnShortTap only when no long tap fired during that press.
 * Moving off the collider cancels the pending long tap.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(UIButton))]
public class UIButtonLongTapComponent : MonoBehaviour {

	#region	FIELD

	private float intervalAction = 1.0f;
	private float firstTapTime = 0f;

	public Action OnLongTap;
	public Action OnShortTap;

	private bool isPressing = false;
	private bool longTapFired = false;
	private Collider uiCollider;

	#endregion

	#region	FUNCTION

	void Awake() {
		this.uiCollider = this.gameObject.GetComponent<Collider>();
	}

	private bool IsOver
	{
		// Casts a ray through the current pointer position and tests it against the collider's
		// bounding box.
		get { return this.uiCollider.bounds.IntersectRay(UICamera.currentCamera.ScreenPointToRay(Input.mousePosition)); }
	}

	void Update() {
		if (this.isPressing)
		{
			if (!this.IsOver)
			{
				this.isPressing = false;
			}
			else if (this.firstTapTime + this.intervalAction < Time.realtimeSinceStartup)
			{
				// With the default of 1.0 s, a press at 5.0 s fires at the first frame after 6.0
				// s. Clearing isPressing limits it to one fire per press.
				this.isPressing = false;
				this.longTapFired = true;
				this.LongTap();
			}
		}
	}

	void OnPress(bool isPress)
	{
		this.isPressing = isPress;
		if (isPress)
			this.longTapFired = false;
		// The time is also recorded on release, but Update reads it only while the button is
		// pressed.
		this.firstTapTime = Time.realtimeSinceStartup;
	}

	void OnClick()
	{
		this.isPressing = false;
		if (this.longTapFired)
			return;
		this.ShortTap();
	}

	public void SetButtonAction(Action shortTap, Action longTap)
	{
		this.OnLongTap	= longTap;
		this.OnShortTap	= shortTap;
	}

	public void LongTap()
	{
		if (this.OnLongTap != null)
			this.OnLongTap();
	}

	public void ShortTap()
	{
		if (this.OnShortTap != null)
			this.OnShortTap();
	}

	#endregion
}
