/*
 * Generic scroll list that clones one prefab per data item into a UIGrid. Initialize must run
 * first to supply the grid, the scroll view and the prefab. UpdateObjectList clears the grid, then
 * adds the clones one frame later, repositions the grid, scrolls back to the start and calls
 * OnComplete.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

public class StandardSinglePrefabScrollListView<T> : GameObjectListComponentBase
{
	private GameObject clonePrefab;

	protected UIGrid uiGrid;

	protected UIScrollView uiScrollView;

	public Action<T, GameObject> OnClonedPrefabDelegate;

	public Action OnComplete;

	public virtual void Initialize(UIGrid grid, UIScrollView scrollview, GameObject prefab)
	{
		uiGrid = grid;
		uiScrollView = scrollview;
		uiScrollView.disableDragIfFits = true;
		clonePrefab = prefab;
	}

	public virtual void UpdateObjectList(List<T> t)
	{
		// Clones appear one Update frame after the call, so callers should wait for OnComplete.
		// AddTo ties the subscription to this component's lifetime.
		uiGrid.gameObject.DestroyAllChildren();
		Observable.TimerFrame(1, FrameCountType.Update).FirstOrDefault().Subscribe(delegate
		{
			foreach (T item in t)
			{
				GameObject clone = NGUITools.AddChild(uiGrid.gameObject, clonePrefab);
				OnClonedPrefab(item, clone);
			}
			uiScrollView.ResetPosition();
			uiGrid.enabled = true;
			uiGrid.Reposition();
			uiScrollView.SetDragAmount(0f, 0f, updateScrollbars: true);
			if (OnComplete != null)
			{
				OnComplete();
			}
		}).AddTo(this);
	}

	public void SetDragAmountCenter(float x, float y)
	{
		Vector2 viewSize = uiScrollView.panel.GetViewSize();
		// Acts only when the content is taller than the view. For example, a 400 high view over
		// 1000 of content adds 0.4 / 2 = 0.2 to y.
		if (!(viewSize.y >= uiScrollView.bounds.size.y))
		{
			float offset = uiScrollView.panel.GetViewSize().y / uiScrollView.bounds.size.y;
			offset /= 2f;
			uiScrollView.SetDragAmount(x, y + offset, updateScrollbars: true);
		}
	}

	/// <summary>
	/// The default forwards each clone to OnClonedPrefabDelegate, and subclasses can override it.
	/// </summary>
	public virtual void OnClonedPrefab(T data, GameObject clone)
	{
		if (OnClonedPrefabDelegate != null)
		{
			OnClonedPrefabDelegate(data, clone);
		}
	}

	public void CleanupChild()
	{
		uiGrid.gameObject.DestroyAllChildren();
	}
}
