/*
 * Casts a ray from a camera through a screen point and returns the hits on the masked layers,
 * nearest first.
 */
using UnityEngine;

/// <summary>
/// 画面のタッチ位置からの光線で当たりを取る
/// </summary>
public static class RayCheckModule
{
	/// <summary>
	/// カメラから画面上の点(x, y)を通る光線が当たったもの (layerMaskの層だけ、近い順)
	/// </summary>
	public static RaycastHit[] GetHitsByScreenPoint(float x, float y, int layerMask, Camera camera)
	{
		Ray ray = camera.ScreenPointToRay(new Vector3(x, y, 0.0f));
		RaycastHit[] hits = Physics.RaycastAll(ray, float.PositiveInfinity, layerMask);
		// `RaycastAll` gives no order, so the hits are sorted by distance.
		System.Array.Sort(hits, (a, b) => a.distance.CompareTo(b.distance));
		return hits;
	}
}
