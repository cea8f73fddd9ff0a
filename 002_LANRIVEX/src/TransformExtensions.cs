/*
 * Reparents a transform while keeping its local values rather than its world position, then resets
 * local position, rotation and scale so the child sits exactly at its parent's origin.
 */
using UnityEngine;

public static class TransformExtensions
{
    /// <summary>
    /// 親を付け替えてローカル座標・回転・拡縮を初期値にする
    /// </summary>
    public static void SetParentAndReset(this Transform current, Transform parent)
    {
        current.SetParent(parent, false);
        current.ResetLocalTransform();
    }

    /// <summary>ローカル座標・回転・拡縮を初期値にする</summary>
    public static void ResetLocalTransform(this Transform current)
    {
        current.localPosition = Vector3.zero;
        current.localRotation = Quaternion.identity;
        current.localScale = Vector3.one;
    }
}
