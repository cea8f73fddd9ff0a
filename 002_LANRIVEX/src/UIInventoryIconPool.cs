/*
 * Pools inactive item icons on a stack under a GUI-layer root created in Awake. Initialize sets
 * the limit, and Push parks and hides icons while the stack is below it. Pop gives the newest icon
 * to a parent, initialises it with the given item and activates it, or returns null when the pool
 * is empty.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIInventoryIconPool : MonoBehaviour
{
    Stack<ItemIconComponent> stackIcons = new Stack<ItemIconComponent>();
    UIWidget poolRoot;
    public int poolLimitCount;

    public int Count
    {
        get
        {
            return stackIcons.Count;
        }
    }

    void Awake()
    {
        var root = new GameObject();
        root.transform.SetParentAndReset(transform);
        root.name = "InventoryIconPoolRoot";
        poolRoot = root.AddComponent<UIWidget>();

        ChangeLayer.Change(root, ChangeLayer.eLAYER.GUI);
    }

    public void Initialize(int poolLimit)
    {
        poolLimitCount = poolLimit;
    }

    public void Push(ItemIconComponent icon)
    {
        if (icon == null)
        {
            TriLogger.LogError("InventoryIconPool Push: this icon is null! ");
            return;
        }

        // With the default limit of 0 nothing is stored. Above the limit, the icon is only logged
        // and stays active where it was.
        if (stackIcons.Count < poolLimitCount)
        {
            stackIcons.Push(icon);

            icon.transform.parent = poolRoot.transform;
            icon.transform.position = Vector3.zero;
            icon.gameObject.SetActive(false);
        }
        else
        {
            TriLogger.LogWarning("UIInventoryIconPool: poolLimit!!");
        }
    }

    //pop an icon under the given parent transform
    public ItemIconComponent Pop(ItemInfo info, Transform parent)
    {
        if (stackIcons.Count == 0)
        {
            return null;
        }

        ItemIconComponent icon = stackIcons.Pop();
        icon.gameObject.transform.parent = parent;

        // The item is set before activation, so the icon first appears with its new content.
        icon.Initialize(info);

        icon.gameObject.SetActive(true);
        return icon;
    }
}
