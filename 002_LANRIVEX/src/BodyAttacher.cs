/*
 * Matches nodes anywhere in the unit's hierarchy, inactive ones included, by exact name.
 */
using UnityEngine;

/// <summary>
/// プレイヤーモデルに貼り付けた部位 (Head・Hair・Faceノードの下) の付け外し
/// </summary>
public static class BodyAttacher
{
	static readonly string[] FaceAndHairNodes = { "Head", "Hair", "Face" };

	/// <summary>
	/// 頭・髪・顔に貼り付けた部位を外す (ノードは残す)
	/// </summary>
	public static void DetachFaceAndHairParts(GameObject unit)
	{
		foreach (Transform node in unit.GetComponentsInChildren<Transform>(true))
		{
			if (System.Array.IndexOf(FaceAndHairNodes, node.name) < 0)
			{
				continue;
			}
			for (int i = node.childCount - 1; i >= 0; i--)
			{
				Transform child = node.GetChild(i);
				// Unparented first because Destroy waits until the frame ends; this way the node
				// is empty at once.
				child.parent = null;
				Object.Destroy(child.gameObject);
			}
		}
	}
}
