/*
 * Pools jewel icon GameObjects under a hidden root attached to the UI camera, shared through one
 * static instance. Users raise and lower a request count through ActivateIconPool. While the count
 * is non-zero, returned icons are kept for reuse. When it drops to zero, every stocked icon is
 * destroyed, and any icon returned afterwards is destroyed at once. GetIconObject reuses a stocked
 * icon or instantiates the prefab taken in OnInitialize. GenerateReservedIcons fills the pool in
 * batches, one batch per frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX;
using LANRIVEX.Api;
using LANRIVEX.Task;

public class JewelIconPoolTask : TaskBase
{
	/// <summary>
	/// Set by the constructor and cleared in OnRelease. Every static entry point does nothing, or
	/// returns null, while it is null.
	/// </summary>
	static JewelIconPoolTask taskInstance;

	Stack<JewelIconWithParamComponent> stockIcons = new Stack<JewelIconWithParamComponent>();
	GameObject JewelIconPoolRoot;
	GameObject originalIconPrefab;

	/// <summary>
	/// A net count of activation requests, not a flag: two activations followed by one deactivation
	/// leave the pool enabled.
	/// </summary>
	int EnableRequestCount;

	public JewelIconPoolTask()
		: base(TaskType.JewelIconPoolTask)
	{
		taskInstance = this;
	}

	/// <summary>
	/// Gets a value indicating whether this instance is enable.
	/// </summary>
	/// <value><c>true</c> if this instance is enable; otherwise, <c>false</c>.</value>
	bool IsEnable { get { return EnableRequestCount != 0; } }

	#region TaskImplement
	public override void OnInitialize()
	{
		base.OnInitialize();

		//プール用のObject
		JewelIconPoolRoot = new GameObject("JewelIconPoolRoot");
		ChangeLayer.Change(JewelIconPoolRoot, ChangeLayer.eLAYER.GUI, false);
		JewelIconPoolRoot.transform.SetParentAndReset(G.g_uiCamera.transform);

		originalIconPrefab = JewelIconWithParamComponent.JewelIconPrefab;
	}

	public override void OnRelease()
	{
		taskInstance = null;

		base.OnRelease();

		GameObject.Destroy(JewelIconPoolRoot);
		JewelIconPoolRoot = null;
	}
	#endregion

	public static void ActivateIconPool(bool isActive)
	{

		if (taskInstance != null)
		{
			// A false call lowers the count and any other call raises it, so calls must be
			// balanced. Reaching zero clears the stock right away.
			taskInstance.EnableRequestCount += (isActive == false) ? -1 : +1;

			if (taskInstance.IsEnable == false)
			{
				taskInstance.ClearIcons();
			}
			TriLogger.LogD ("ActivateIconPool(Jewel) : " + taskInstance.EnableRequestCount.ToString());
		}
	}

	public static JewelIconWithParamComponent GetIconObject()
	{
		if (taskInstance != null)
		{
			return taskInstance.Get();
		}

		return null;
	}

	public static void PoolIconObject(JewelIconWithParamComponent iconObject)
	{
		if (taskInstance != null)
		{
			taskInstance.Pool(iconObject);
		}
	}


	#region private
	/// <summary>
	/// A popped icon comes back exactly as AddToStock left it, inactive and parented to the pool
	/// root. Get neither reactivates nor reparents it.
	/// </summary>
	JewelIconWithParamComponent Get()
	{
		JewelIconWithParamComponent iconObject = null;

		if (stockIcons.Count == 0)
		{
			//なかったらつくる
			var iconGo = GameObject.Instantiate(originalIconPrefab.gameObject);
			// The component is added to the fresh clone so that every pooled icon carries a
			// JewelIconWithParamComponent.
			iconObject = iconGo.AddComponent<JewelIconWithParamComponent>();
		}
		else
		{
			//1つ取り出す
			iconObject = stockIcons.Pop();
		}

		return iconObject;
	}

	List<JewelIconWithParamComponent> GetIconObjects( int count )
	{
		List<JewelIconWithParamComponent> iconObjects = new List<JewelIconWithParamComponent>() ;
		for( int i=0; i<count; i++ )
		{
			iconObjects.Add( Get() );
		}
		return iconObjects;
	}

	/// <summary>
	/// The enabled state is read at return time, so an icon returned after the count has reached
	/// zero is destroyed rather than stocked.
	/// </summary>
	void Pool(JewelIconWithParamComponent icon)
	{
		if (IsEnable == false)
		{
			UnityEngine.Object.Destroy(icon.gameObject);
		}
		else
		{
			AddToStock(icon);
		}
	}

	void PoolIconObjects(List<JewelIconWithParamComponent> icons)
	{
		if (IsEnable == false)
		{
			icons.ForEach(icon => UnityEngine.Object.Destroy(icon.gameObject));
		}
		else
		{
			icons.ForEach(icon => AddToStock(icon));
		}
	}
	void AddToStock(JewelIconWithParamComponent icon)
	{
		//Hierarchy上のPool Rootにぶら下げて非表示にする
		icon.transform.SetParentAndReset(JewelIconPoolRoot.transform);
		icon.gameObject.SetActive(false);
		stockIcons.Push(icon);
	}

	void ClearIcons()
	{
		// Destroys the pooled GameObjects through their parent root and then drops the stack's
		// references to them.
		JewelIconPoolRoot.DestroyAllChildren();
		stockIcons.Clear();
	}


	//フレームを分けてアイコンを作り置きする
	public void GenerateReservedIcons(int count, Action onComplete)
	{
		// IsEnable is checked only here. When the pool is disabled, onComplete runs at once on the
		// caller's frame.
		if (IsEnable==false)
		{
			onComplete();
		}
		else
		{
			G.dataloadManager.StartCoroutine(DevideGenerateReservedIcons(count, 100, onComplete));
		}
	}

	IEnumerator DevideGenerateReservedIcons(int maxCount, int devideCount, Action onComplete)
	{
		int stockedItemCount = stockIcons.Count;

		if (maxCount <= stockedItemCount)
		{
			onComplete();
			yield break;
		}

		// The shortfall is worked down in steps of devideCount, one batch per frame. For example,
		// maxCount 250 with 30 in stock gives 220, handled as batches of 100, 100 and 20, after
		// which the count is -80 and the loop ends. Each batch goes through Get, which pops
		// stocked icons before instantiating new ones, and is then pooled back.
		int generateIconCount = maxCount - stockedItemCount;

		while (0 < generateIconCount)
		{
			if (devideCount < generateIconCount)
			{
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
