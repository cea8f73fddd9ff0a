/*
 * Draws a five-element graph by moving each element's transform along its local z axis. The
 * distance is set by that element's share of the largest value in the combined base and jewel
 * status.
 */
using LANRIVEX.Tables;
using UnityEngine;

public class ElementGraphComponent : MonoBehaviour
{
    public Transform Fire;          // 火
    public Transform Water;         // 水
    public Transform Tree;          // 木
    public Transform Light;         // 光
    public Transform Dark;          // 闇

    public void Initialize(Transform fire, Transform tree, Transform dark, Transform light, Transform water)
    {
        Fire = fire;
        Tree = tree;
        Dark = dark;
        Light = light;
        Water = water;
    }

    public void UpdateView(ItemBattleStatus basicStatus, ItemBattleStatus jewelStatus)
    {
        var status = basicStatus + jewelStatus;

        ushort max = 0;

        if (max < status.element_fire) max = status.element_fire;
        if (max < status.element_water) max = status.element_water;
        if (max < status.element_tree) max = status.element_tree;
        if (max < status.element_light) max = status.element_light;
        if (max < status.element_dark) max = status.element_dark;
        // If every element is 0, max becomes 1, so the divisions below give 0 instead of dividing
        // by zero.
        if (max == 0) max = 1;

        UpdateTransformZ(Fire.transform, (float)status.element_fire / max);
        UpdateTransformZ(Water.transform, (float)status.element_water / max);
        UpdateTransformZ(Light.transform, (float)status.element_light / max);
        UpdateTransformZ(Dark.transform, (float)status.element_dark / max);
        UpdateTransformZ(Tree.transform, (float)status.element_tree / max);
    }

    private void UpdateTransformZ(Transform t, float rate)
    {
        Vector3 v = t.localPosition;
        // The largest element reaches -0.09. For fire 50 with max 100, rate 0.5 gives z = -0.045.
        // The x and y values are kept.
        v.z = -0.09f * rate;
        t.localPosition = v;
    }

}
