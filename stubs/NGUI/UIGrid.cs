// Stand-in for NGUI 3.x: UIGrid, which lays its children out in cells of cellWidth by cellHeight,
// maxPerLine to a line, in the order the sorting gives. It repositions at Start, at the Update after it is enabled, and when asked.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public delegate void OnReposition();

    public enum Arrangement
    {
        Horizontal,
        Vertical,
        CellSnap,
    }

    public enum Sorting
    {
        None,
        Alphabetic,
        Horizontal,
        Vertical,
        Custom,
    }

    public Arrangement arrangement = Arrangement.Horizontal;
    public Sorting sorting = Sorting.None;
    /// <summary>Cells to a line before the next line starts (0: one line).</summary>
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool hideInactive;
    public OnReposition onReposition;
    public Comparison<Transform> onCustomSort;

    /// <summary>Set to reposition at the next Update.</summary>
    public bool repositionNow
    {
        set
        {
            if (value)
                enabled = true;
        }
    }

    protected virtual void Start()
    {
        Reposition();
        enabled = false;
    }

    /// <summary>Runs while enabled: enabling the grid (or repositionNow) lays it out again at the next Update.</summary>
    protected virtual void Update()
    {
        Reposition();
        enabled = false;
    }

    /// <summary>The children the grid places (inactive ones only without hideInactive), sorted.</summary>
    public List<Transform> GetChildList()
    {
        Transform myTrans = transform;
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < myTrans.childCount; ++i)
        {
            Transform t = myTrans.GetChild(i);
            if (!hideInactive || (t != null && t.gameObject.activeSelf))
                list.Add(t);
        }
        if (sorting != Sorting.None && arrangement != Arrangement.CellSnap)
        {
            if (sorting == Sorting.Alphabetic)
                list.Sort(SortByName);
            else if (sorting == Sorting.Horizontal)
                list.Sort(SortHorizontal);
            else if (sorting == Sorting.Vertical)
                list.Sort(SortVertical);
            else if (onCustomSort != null)
                list.Sort(onCustomSort);
            else
                Sort(list);
        }
        return list;
    }

    public static int SortByName(Transform a, Transform b)
    {
        return string.Compare(a.name, b.name);
    }

    public static int SortHorizontal(Transform a, Transform b)
    {
        return a.localPosition.x.CompareTo(b.localPosition.x);
    }

    public static int SortVertical(Transform a, Transform b)
    {
        return b.localPosition.y.CompareTo(a.localPosition.y);
    }

    protected virtual void Sort(List<Transform> list)
    {
    }

    public virtual void Reposition()
    {
        ResetPosition(GetChildList());
        if (onReposition != null)
            onReposition();
    }

    protected virtual void ResetPosition(List<Transform> list)
    {
        int x = 0;
        int y = 0;
        foreach (Transform t in list)
        {
            Vector3 pos = t.localPosition;
            float depth = pos.z;
            if (arrangement == Arrangement.CellSnap)
            {
                if (cellWidth > 0)
                    pos.x = Mathf.Round(pos.x / cellWidth) * cellWidth;
                if (cellHeight > 0)
                    pos.y = Mathf.Round(pos.y / cellHeight) * cellHeight;
            }
            else
            {
                pos = arrangement == Arrangement.Horizontal
                    ? new Vector3(cellWidth * x, -cellHeight * y, depth)
                    : new Vector3(cellWidth * y, -cellHeight * x, depth);
            }
            t.localPosition = pos;
            if (++x >= maxPerLine && maxPerLine > 0)
            {
                x = 0;
                ++y;
            }
        }
    }
}
