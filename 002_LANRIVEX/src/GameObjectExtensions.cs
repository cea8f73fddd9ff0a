/*
 * GameObject extension helpers for hierarchy work. They find a child by relative path with an
 * error log, find a descendant by name, and destroy all children. They also add an NGUI child with
 * a disabled fixed-size box collider and switch the layer of an object and its children through
 * ChangeLayer.
 */
using System;

using UnityEngine;

public static class GameObjectExtensions
{
	public static GameObject FindChild(this GameObject parent, string name)
	{
		// name is a path relative to parent, such as "A/B"; a miss logs an error and returns null.
		Transform tranHit = parent.transform.Find(name);

		if(tranHit == null)
		{
			TriLogger.LogError("**対象のゲームオブジェクトが見つかりません。Hierarchyが変更されているかパスを間違えています。 ("+parent.name+", "+name+")");
		}

		return (tranHit == null) ? null : tranHit.gameObject;
	}

	public static void DestroyAllChildren(this GameObject current)
	{
		// Destroy is deferred to the end of the frame, so the children still exist until then and
		// iterating them here is not disturbed.
		foreach(Transform child in current.transform)
		{
			UnityEngine.Object.Destroy(child.gameObject);
		}
	}

	public static GameObject AddChildAndAttachBoxCollider(this GameObject parent, GameObject prefab)
	{
		GameObject go = NGUITools.AddChild(parent, prefab);
		BoxCollider bc = go.AddComponent<BoxCollider>();
		bc.size = new Vector3(640.0f, 961.0f, 0.0f);	// fix values
		bc.enabled = false;

		return go;
	}

	public static Transform FindChildTransformByName(this GameObject targetObject, string name)
	{
		// Includes targetObject itself and only active objects, in hierarchy order; the first name
		// match wins.
		Transform[] tran_arr = targetObject.GetComponentsInChildren<Transform>();
		foreach(Transform tran in tran_arr)
		{
			if(tran.name == name)
			{
				return tran;
			}
		}
		return null;
	}

	/// <summary>
	/// 子供も含めてレイヤーを変更する
	/// </summary>
	public static void Change(this GameObject current, int layer)
	{
		ChangeLayer.Change(current, layer, true);
	}
}
