/*
 * Keeps a stack of reusable ItemIconComponent objects so icon GameObjects can be recycled instead
 * of created and destroyed each time. The constructor registers the task in a static field, and
 * the static ActivateIconPool, GetIconObject and PoolIconObject calls forward to that task or do
 * nothing when none exists. Pooling is reference-counted: callers pair ActivateIconPool(true) with
 * ActivateIconPool(false), and while the count is zero, returned icons are destroyed and the stock
 * is emptied. OnInitialize must run before any icon is stocked, because stocked icons are parented
 * under the root object it creates beneath the UI camera. Icons can also be pre-generated in
 * batches spread across frames.
 */
using System;
using System.Collections.Generic;
using LANRIVEX;
using UnityEngine;

public class EquipIconPoolTask : LANRIVEX.Task.TaskBase
{
	#region Fields
	
	/// <summary>
	/// Icons waiting for reuse; each one is inactive and parented under EquipIconPoolRoot, as
	/// AddToStock leaves it.
	/// </summary>
	private Stack<ItemIconComponent> stockIcons = new Stack<ItemIconComponent>();
	private GameObject				 EquipIconPoolRoot;
	private GameObject 				 originalIconPrefab;
	/// <summary>
	/// Number of ActivateIconPool(true) calls minus ActivateIconPool(false) calls; the pool counts
	/// as enabled whenever this is not zero.
	/// </summary>
	private int                      EnableRequestCount;
	private bool IsEnable
	{
		get {
			return (EnableRequestCount != 0);
		}
	}
	/// <summary>
	/// Set by the constructor and cleared in OnRelease, so the static entry points reach the task
	/// that was constructed last.
	/// </summary>
	private static EquipIconPoolTask taskInstance;
	
	#endregion
	
	
	#region Constructors
	
	//--- EquipIconPoolTask ----------------------------------
	public EquipIconPoolTask()
		: base(LANRIVEX.Task.TaskType.EquipIconPoolTask)
	{
		EquipIconPoolTask.taskInstance = this;
	}
	
	#endregion
	
	#region Methods
	
	//--- OnInitialize ---------------------------------------
	public override void OnInitialize()
	{
		base.OnInitialize();
		
		// The root holds stocked icons. It is moved to the GUI layer and placed under the UI
		// camera, and it is destroyed together with its stocked children in OnRelease.
		EquipIconPoolRoot = new GameObject("EquipIconPoolRoot");
		ChangeLayer.Change(EquipIconPoolRoot, ChangeLayer.eLAYER.GUI, false);
		EquipIconPoolRoot.transform.SetParentAndReset(G.g_uiCamera.transform);
		
		// Get clones new icons from this prefab.
		originalIconPrefab = ItemIconComponent.ItemIconPrefab;
	}
	
	//--- OnRelease ------------------------------------------
	public override void OnRelease()
	{
		EquipIconPoolTask.taskInstance = null;
		base.OnRelease();
		
		GameObject.Destroy(EquipIconPoolRoot);
		EquipIconPoolRoot = null;
	}
	
	#region PublicInterface
	//--- PublicInterface ------------------------------------
	// ここから呼ぶ使う
	
	public static void ActivateIconPool(bool isActive)
	{
		if (taskInstance != null)
		{
			// When the count returns to zero, stocked icons are destroyed at once rather than
			// kept.
			taskInstance.EnableRequestCount += ((isActive) ? 1 : -1);
			if (!taskInstance.IsEnable)
			{
				taskInstance.ClearIcons();
			}
			TriLogger.LogD("ActivateIconPool : " + taskInstance.EnableRequestCount);
		}
	}
	
	public static ItemIconComponent GetIconObject()
	{
		// プールからIconを取得する
		if (taskInstance != null)
		{
			return taskInstance.Get();
		}
		// Null here means no pool task is running, so callers get no icon.
		return null;
	}
	
	public static void PoolIconObject(ItemIconComponent iconObject)
	{
		// プールにIconを登録する
		if (taskInstance != null)
		{
			taskInstance.Pool(iconObject);
		}
	}
	
	#endregion
	
	#endregion
	
	#region Get,Return
	
	//--- Get ------------------------------------------------
	private ItemIconComponent Get()
	{
		ItemIconComponent icon = null;
		// On an empty stack a fresh clone of the prefab is made and a new ItemIconComponent is
		// attached; the clone is not parented under the pool root.
		if (stockIcons.Count == 0)
		{
			var iconInstance = UnityEngine.Object.Instantiate(originalIconPrefab.gameObject) as GameObject;
			icon = iconInstance.AddComponent<ItemIconComponent>();
		}
		else
		{
			// Popped icons come back inactive and still under the pool root, so the caller has to
			// reparent and activate them to show them.
			icon = stockIcons.Pop();
		}
		return icon;
	}
	
	//--- Get ------------------------------------------------
	private List<ItemIconComponent> GetIconObjects(int count)
	{
		List<ItemIconComponent> dataList = new List<ItemIconComponent>();
		for (int i = 0; i < count; i++)
		{
			dataList.Add(Get());
		}
		return dataList;
	}
	
	//--- Return ---------------------------------------------
	private void Pool(ItemIconComponent icon)
	{
		// While the pool is disabled, returned icons are destroyed instead of stocked, so nothing
		// is kept alive after the count drops to zero.
		if (IsEnable == false)
		{
			GameObject.Destroy(icon.gameObject);
			return;
		}
		AddToStock(icon);
	}
	
	//--- Return ---------------------------------------------
	private void PoolIconObjects(List<ItemIconComponent> icons)
	{
		if (IsEnable == false)
		{
			icons.ForEach((icon) => {
				GameObject.Destroy(icon.gameObject);
			});
		}
		else
		{
			icons.ForEach((icon) => {
				AddToStock(icon);
			});
		}
	}
	
	//--- AddToStock -----------------------------------------
	private void AddToStock(ItemIconComponent icon)
	{
		icon.transform.SetParentAndReset(EquipIconPoolRoot.transform);
		icon.gameObject.SetActive(false);
		stockIcons.Push(icon);
	}
	
	//--- ClearIcons -----------------------------------------
	private void ClearIcons()
	{
		EquipIconPoolRoot.DestroyAllChildren();
		stockIcons.Clear();
	}
	
	#endregion
	
	#region PreGenerateIcons
	//--- ReserveIcons ---------------------------------------
	public void GenerateReservedIcons(int count, Action onComplete)
	{
		// When the pool is disabled nothing is generated and onComplete runs synchronously;
		// otherwise the coroutine calls it later and works in batches of 100.
		if (IsEnable)
		{
			G.dataloadManager.StartCoroutine(
				DevideGenerateReservedIcons(count,100,onComplete)
			);
		}
		else
		{
			onComplete();
		}
	}
	
	//--- DevideGenerateReservedIcons ------------------------
	private System.Collections.IEnumerator DevideGenerateReservedIcons(int maxCount, int devideCount, Action onComplete)
	{
		// If the stock already holds maxCount icons, onComplete runs without waiting a frame.
		var stockedItemCount = stockIcons.Count;
		if (maxCount <= stockedItemCount)
		{
			onComplete();
			yield break;
		}
		
		int generateIconCount = maxCount - stockedItemCount;
		
		// Work is split into batches of at most devideCount, with one frame between batches. For
		// maxCount 250 and 20 stocked, 230 remain, so the batches are 100, 100 and 30; the counter
		// then reaches -70 and the loop ends.
		while (0 < generateIconCount)
		{
			if (devideCount < generateIconCount)
			{
				// Get pops stocked icons before cloning new ones. Every icon taken is pushed back
				// to the stock, or destroyed if the pool was disabled between frames.
				PoolIconObjects(GetIconObjects(devideCount));
			}
			else
			{
				PoolIconObjects(GetIconObjects(generateIconCount));
			}
			
			generateIconCount -= devideCount;
			
			yield return null;
		}
		
		onComplete();
	}
	#endregion
}
