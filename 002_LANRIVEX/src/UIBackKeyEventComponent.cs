/*
 * Marks a UI widget as a target for the back key and registers it with UIBackKeyEventExecutor,
 * which chooses the registered target that receives the press. When this target is chosen,
 * PostEvent runs OnPostEvent if it is set, and otherwise sends "OnClick" to the object.
 */
using UnityEngine;
using System;

public class UIBackKeyEventComponent : MonoBehaviour
{
	public GameObject TargetObject
	{
		get
		{
			return this.gameObject;
		}
	}
	public Collider HitCollider { get; private set; }
	private UIWidget widget { get; set; }
	public int raycastDepth
	{
		get { return this.widget.raycastDepth; }
	}
	public System.Action OnPostEvent = null;

	private void Start()
	{
		if (Application.platform != RuntimePlatform.Android
			&& Application.platform != RuntimePlatform.WindowsEditor
			&& Application.platform != RuntimePlatform.OSXEditor
			)
		{
			// Destroying here still runs OnDestroy; removing a component that was never registered
			// just finds nothing in the list.
			Destroy(this);
			return;	// Only Android and the Windows/Mac editors.
		}

		this.HitCollider = TargetObject.GetComponent<Collider>();
		this.widget = TargetObject.GetComponent<UIWidget>();
		// The executor needs both components: the collider for its visibility and raycast checks,
		// and the widget for the raycastDepth used in sorting.
		if (this.HitCollider == null || this.widget == null)
		{
			TriLogger.LogE("Back Event Target is non attached Collider/UIWidget. : " + TargetObject.name);
			Destroy(this);
			return;
		}

		UIBackKeyEventExecutor.AddButton(this);
	}

	private void OnDestroy()
	{
		UIBackKeyEventExecutor.RemoveButton(this);
	}

	public void PostEvent()
	{
		if (this.OnPostEvent == null)
		{
			TargetObject.SendMessage("OnClick");
		}
		else
		{
			this.OnPostEvent();
		}
	}
}
