/*
 * Bounded stack of inactive UI components of type T, parked under a GUI-layer root that Initialize
 * creates beneath the given object. Push deactivates and stores a component while the stack is
 * below poolLimitCount. Pop reactivates the most recently pushed component under a new parent, or
 * returns null when the stack is empty.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIComponentPool<T> where T : MonoBehaviour
{
    Stack<T> stackIcons = new Stack<T>();
    UIWidget poolRoot;
    public int poolLimitCount;

    public void Initialize(int poolLimit, GameObject rootObj)
    {
        poolLimitCount = poolLimit;

        GameObject root = new GameObject();
        root.transform.SetParentAndReset(rootObj.transform);
        root.name = "ComponentPoolRoot";
        ChangeLayer.Change(root, ChangeLayer.eLAYER.GUI);

        poolRoot = root.AddComponent<UIWidget>();
    }

    public void Push(T icon)
    {
        if (icon == null)
        {
            TriLogger.LogError("UIComponentPool Push: this icon is null! ");
            return;
        }

        // Until Initialize sets the limit it is 0, so every push is refused. A refused component
        // is only logged and stays where it was, still active.
        if (stackIcons.Count < poolLimitCount)
        {
            stackIcons.Push(icon);

            icon.transform.parent = poolRoot.transform;
            icon.transform.position = Vector3.zero;
            icon.gameObject.SetActive(false);
        }
        else
        {
            TriLogger.LogWarning("UIComponentPool: poolLimit!!");
        }
    }

    public T Pop(Transform parent)
    {
        if (stackIcons.Count == 0)
        {
            return null;
        }

        T icon = stackIcons.Pop();
        icon.gameObject.transform.parent = parent;
        icon.gameObject.SetActive(true);
        return icon;
    }
}
