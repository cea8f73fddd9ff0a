using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One strip of the character edit screen (hair, face or item icons), in a scroll view. Icons are
/// reused between setups; tapping one selects it and reports its index.
/// </summary>
public class CharacterEditScrollPartsComponent : MonoBehaviour
{
    const string IconPrefabPath = "UI/Common/Component/pre_Btn_characterEditIcon";

    UIScrollView scrollView;
    UIGrid grid;
    List<CharacterEditItemIconComponent> icons = new List<CharacterEditItemIconComponent>();

    /// <summary>
    /// True for the main strip, false for the sub strip (hair colours, owned items).
    /// </summary>
    public bool IsMain { get; private set; }

    public Action<int> OnPushIcon;

    public void Initialize(bool isMain)
    {
        IsMain = isMain;
    }

    public void Attach(UIScrollView scrollView, UIGrid grid)
    {
        this.scrollView = scrollView;
        this.grid = grid;
        grid.gameObject.DestroyAllChildren();
    }

    public void SetupHairIcons(List<uint> ids)
    {
        PrepareIcons(ids.Count);
        for (int i = 0; i < ids.Count; i++)
        {
            icons[i].SetHairIcon(ids[i]);
        }
        grid.Reposition();
    }

    public void SetupFaceIcons(List<uint> ids)
    {
        PrepareIcons(ids.Count);
        for (int i = 0; i < ids.Count; i++)
        {
            icons[i].SetFaceIcon(ids[i]);
        }
        grid.Reposition();
    }

    public void SetupVisualItemIcons(List<ItemInfo> items)
    {
        PrepareIcons(items.Count);
        for (int i = 0; i < items.Count; i++)
        {
            icons[i].SetItemIcon(items[i]);
        }
        grid.Reposition();
    }

    public void SetupRealItemIcons(List<ItemInfo> items)
    {
        PrepareIcons(items.Count);
        for (int i = 0; i < items.Count; i++)
        {
            icons[i].SetRealItemIcon(items[i]);
        }
        grid.Reposition();
    }

    /// <summary>
    /// Selects the icon and scrolls the strip back to its start.
    /// </summary>
    public void SetInitalizePosition(int index)
    {
        SetActiveIcon(index);
        scrollView.ResetPosition();
    }

    /// <summary>
    /// Selects the icon of the index; -1 selects none.
    /// </summary>
    public void SetActiveIcon(int index)
    {
        for (int i = 0; i < icons.Count; i++)
        {
            icons[i].SetSelect(i == index);
        }
    }

    public void ClearIcons()
    {
        foreach (CharacterEditItemIconComponent icon in icons)
        {
            icon.Clear();
        }
    }

    /// <summary>
    /// Makes enough icons for count and hides those beyond it.
    /// </summary>
    void PrepareIcons(int count)
    {
        GameObject prefab = Resources.Load(IconPrefabPath) as GameObject;
        while (icons.Count < count)
        {
            int index = icons.Count;
            CharacterEditItemIconComponent icon = NGUITools.AddChild(grid.gameObject, prefab).AddComponent<CharacterEditItemIconComponent>();
            icon.OnSelectButton = () => PushIcon(index);
            icons.Add(icon);
        }
        for (int i = count; i < icons.Count; i++)
        {
            icons[i].Clear();
        }
    }

    void PushIcon(int index)
    {
        SetActiveIcon(index);
        if (OnPushIcon != null)
        {
            OnPushIcon(index);
        }
    }
}
