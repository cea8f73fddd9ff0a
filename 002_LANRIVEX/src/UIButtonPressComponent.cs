/*
 * Forwards NGUI press and release events on its button to the OnTap and OnRelease actions,
 * skipping either one when it is unset.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(UIButton))]
public class UIButtonPressComponent : MonoBehaviour {

	#region	FIELD

	public Action OnTap = null;
	public Action OnRelease = null;

	#endregion

	#region	FUNCTION

	void OnPress(bool pressed)
	{
		if (pressed)
		{
			// 押された
			if (this.OnTap != null)
				this.OnTap();
		}
		else
		{
			// 離された
			if (this.OnRelease != null)
				this.OnRelease();
		}
	}

	/// <summary>
	/// Replaces both actions at once, and passing null for one turns that event into a no-op.
	/// </summary>
	public void SetButtonAction(Action tap, Action release)
	{
		this.OnTap		= tap;
		this.OnRelease	= release;
	}
	#endregion
}
