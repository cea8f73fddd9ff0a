/*
 * Shows a message box under the UI camera with only the center footer button visible, and removes
 * itself once the close animation ends. ShowDialog sets the text and wires the button. Pressing
 * the button plays the close tween. When the Label's second TweenPosition finishes, RemoveDialog
 * destroys the object and then calls the two optional callbacks.
 */
using UnityEngine;
using System;

public class ErrorDialogComponent : MonoBehaviour
{
	public Action OnRemoveAction;
	public Action OnDelete;

	private void Awake()
	{
	}

	private void Start()
	{
		// The opening tween is played in Start, so it begins when the component first runs rather
		// than inside ShowDialog.
		Art_UIPlayTweens tweenIn = transform.Find("PlayTweens/PlayTween_open").GetComponent<Art_UIPlayTweens>();
		tweenIn.Play();
	}

	public void ShowDialog(string message)
	{
		// Reparented to the UI camera and reset to zero position, no rotation and unit scale, so
		// the dialog sits at the camera's origin.
		transform.parent = G.g_uiCamera.transform;
		transform.localPosition = new Vector3(0, 0, 0);
		transform.localRotation = Quaternion.Euler(0, 0, 0);
		transform.localScale = new Vector3(1, 1, 1);

		Art_UIPlayTweens tweenClose = transform.Find("PlayTweens/PlayTween_close").GetComponent<Art_UIPlayTweens>();

		UILabel label = transform.Find("Label").GetComponent<UILabel>();
		label.text = message;

		NGUITools.SetActive(transform.Find("Grp_window/Grp_footerButtons/Btn_left").gameObject, false);
		NGUITools.SetActive(transform.Find("Grp_window/Grp_footerButtons/Btn_right").gameObject, false);

		var closeBtn = transform.Find("Grp_window/Grp_footerButtons/Btn_center").GetComponent<UIButton>();

		var btn_label = transform.Find("Grp_window/Grp_footerButtons/Btn_center/Label").GetComponent<UILabel>();
		btn_label.text = LANRIVEX.Tables.String.ConvertString(85561u);

		// The close tween is captured here so the button handler can play it later without
		// searching the hierarchy again.
		EventDelegate.Add(closeBtn.onClick, new EventDelegate.Callback(delegate ()
		{
			OnReturnButton(tweenClose);
		}));


		// Only tweens tagged with group 1 are played forward; tweens in other groups are not
		// started here.
		var tweens = transform.GetComponentsInChildren<UITweener>();
		foreach (var tween in tweens)
		{
			if (tween.tweenGroup == 1)
			{
				tween.PlayForward();
			}
		}
	}

	private void OnReturnButton(Art_UIPlayTweens tweenClose)
	{
		tweenClose.Play();
		// Removal waits for the second TweenPosition on Label (index 1), so the dialog is
		// destroyed only after that part of the close animation ends.
		EventDelegate.Add(transform.Find("Label").GetComponents<TweenPosition>()[1].onFinished, new EventDelegate.Callback(RemoveDialog));
	}

	public virtual void RemoveDialog()
	{
		NGUITools.Destroy(this.gameObject);
		// OnRemoveAction runs before OnDelete, and either one is skipped when null.
		if (OnRemoveAction != null)
		{
			OnRemoveAction();
		}
		if (OnDelete != null)
		{
			OnDelete();
		}
	}
}
