/*
 * Routes the back key to one on-screen target. Registered UIBackKeyEventComponents live in a
 * static list that is re-sorted after every add or remove. On any frame where Escape is pressed,
 * Update walks that order and posts the event to the first target that passes every check. A
 * hidden listener attached in Awake forwards its press to CallEvent, which offers the press to the
 * registered callbacks.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIBackKeyEventExecutor : MonoBehaviour
{
	/// <summary>
	/// Static, so every executor instance shares these lists.
	/// </summary>
	private static List<UIBackKeyEventComponent> TargetButtons = new List<UIBackKeyEventComponent>();
	private static List<BackKeyEventCallback> TargetEvents = new List<BackKeyEventCallback>();

	public static void AddButton(UIBackKeyEventComponent button)
	{
		TargetButtons.Add(button);

		TargetButtons.Sort(SortButtonByDepth);
	}

	public static void RemoveButton(UIBackKeyEventComponent button)
	{
		TargetButtons.Remove(button);

		TargetButtons.Sort(SortButtonByDepth);
	}

	public static void AddEvent(BackKeyEventCallback callbackEvent)
	{
		TargetEvents.Add(callbackEvent);
	}

	public static void RemoveEvent(BackKeyEventCallback callbackEvent)
	{
		TargetEvents.Remove(callbackEvent);
	}

	private static int SortButtonByDepth(UIBackKeyEventComponent x, UIBackKeyEventComponent y)
	{
		// Lower z sorts first. On a tie, higher raycastDepth comes first: depths 10 and 3 at the
		// same z sort as 10, then 3.
		int orderByZ = x.transform.position.z.CompareTo(y.transform.position.z);	// 카메라 DrawDepth에 따른 정렬

		if (orderByZ != 0)
		{
			return orderByZ;
		}
		return y.raycastDepth.CompareTo(x.raycastDepth);	// 버튼간 정렬
	}


	private void Awake()
	{
		this.AttachHiddenEventListener();
	}

	private void AttachHiddenEventListener()
	{
		GameObject hiddenObj = G.g_uiCamera.FindChild("HiddenBackEventListener");
		// This component's own Start registers it as a button, so the hidden object needs a
		// Collider and a UIWidget. Setting OnPostEvent makes it call CallEvent instead of sending
		// OnClick.
		UIBackKeyEventComponent backKey = hiddenObj.AddComponent<UIBackKeyEventComponent>();
		backKey.OnPostEvent = CallEvent;
	}

	private UIBackKeyEventComponent GenerateEventListenerObject()
	{
		GameObject hiddenObj = G.g_uiCamera.FindChild("HiddenBackEventListener");
		return hiddenObj.AddComponent<UIBackKeyEventComponent>();
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape) == true)
		{
			for (int i = 0; i < TargetButtons.Count; i++)
			{
				// Skips a target whose collider is off or whose object is inactive. Later checks
				// skip one with no drawing camera, one that is off screen, or one whose ray from
				// the camera is blocked.
				if (TargetButtons[i].HitCollider.enabled == false ||
					TargetButtons[i].HitCollider.gameObject.activeInHierarchy == false)
				{
					continue;
				}

				Camera cameraInstance = GUICameraUtils.GetDrawingCamera(TargetButtons[i].TargetObject);

				if (cameraInstance == null)
				{
					continue;
				}

				Vector3 targetPosition =
					GUICameraUtils.GetScrenPosition(TargetButtons[i].TargetObject, cameraInstance);

				if (GUICameraUtils.InScreen(targetPosition) == false)
				{
					continue;
				}

				if (GUICameraUtils.IsClearRaycastFromCamera(
					TargetButtons[i].HitCollider, cameraInstance, targetPosition) == false)
				{
					continue;
				}

				TargetButtons[i].PostEvent();
				// Only the first target in sorted order that passes every check receives the
				// press.
				break;
			}
		}
	}

	private void CallEvent()
	{
		for (int i = 0; i < TargetEvents.Count; i++)
		{
			// Callbacks run in registration order. One that returns true consumes the press, and
			// later callbacks never see it.
			if (TargetEvents[i].OnCallback() == true)
			{
				break;
			}
		}
	}
}
