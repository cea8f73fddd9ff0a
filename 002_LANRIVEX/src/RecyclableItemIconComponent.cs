/*
 * Keeps an item icon slot that can give its visible icon back to EquipIconPoolTask and borrow one
 * again later. The Initialize overloads borrow an icon if none is attached, set it up for
 * drag-scrolling and horizontal swipes, initialise it and call the OnReplaceItemIcon hook.
 * DetachItemIcon saves the item and lock state, clears the swipe callbacks and returns the icon to
 * the pool. ReplaceIcon re-initialises from the saved state, and currentItemInfo reports the
 * attached icon's item or, failing that, the saved one.
 */
using System;
using UnityEngine;

public class RecyclableItemIconComponent : GameObjectListComponentBase, IItemInfomation
{
    ItemInfo info;
    UIDragScrollView iconDragScrollView;// アイコン用
    UISwipeComponent iconSwipe;// アイコン用
    public System.Action OnSwipePrevious;// アイコン用
    public System.Action OnSwipeNext;// アイコン用

    public ItemIconComponent Icon { get; private set; }

    /// <summary>
    /// アイコンがロックされているかどうか
    /// </summary>
    private bool IsLocked { get; set; }

    public static RecyclableItemIconComponent GenerateIcon()
    {
        GameObject obj = new GameObject("RecyclableItemIcon");
        // The new object is moved to the GUI layer before the component is added.
        ChangeLayer.Change(obj, ChangeLayer.eLAYER.GUI, false);
        RecyclableItemIconComponent recycleIcon = obj.AddComponent<RecyclableItemIconComponent>();

        return recycleIcon;
    }

    private void AttachItemIcon()
    {
        // If an icon is already held, re-initialising reuses it instead of borrowing another.
        if (Icon != null)
        {
            return;
        }

        Icon = EquipIconPoolTask.GetIconObject();
        // The borrowed icon is parented here with its local transform reset, and then activated.
        Icon.gameObject.transform.SetParentAndReset(transform);
        Icon.gameObject.SetActive(true);

        // ドラッグ用アイコンのセットアップ
        iconDragScrollView = Icon.gameObject.GetComponent<UIDragScrollView >();
        // A pooled icon may still carry these components from an earlier owner, so each one is
        // added only when it is missing.
        if (iconDragScrollView == null)
        {
            iconDragScrollView = Icon.gameObject.AddComponent<UIDragScrollView>();
        }

        iconSwipe = Icon.gameObject.GetComponent<UISwipeComponent>();
        if (iconSwipe == null)
        {
            iconSwipe = Icon.gameObject.AddComponent<UISwipeComponent>();
        }

        iconSwipe.Setup(UISwipeComponent.eMODE.HORIZONAL);
        // The handlers read OnSwipePrevious and OnSwipeNext at swipe time, so callbacks assigned
        // after attaching still fire.
        iconSwipe.OnSwipePrevious = () =>
        {
            if (this.OnSwipePrevious != null)
            {
                this.OnSwipePrevious();
            }
        };

        iconSwipe.OnSwipeNext = () =>
        {
            if (this.OnSwipeNext != null)
            {
                this.OnSwipeNext();
            }
        };
    }


    public void DetachItemIcon()
    {
        // Returns without doing anything when no icon is attached, when this object is gone or
        // when the task scheduler is missing.
        if (Icon == null || 
            this.gameObject == null ||
            G.taskScheduler == null)
        {
            return;
        }
        // Save data
        SaveIconData();

        // Set up UIDragScrollView
        iconDragScrollView.scrollView = null;
        iconDragScrollView = null;

        // Set up UISwipeComponent
        iconSwipe.OnSwipePrevious = null;
        iconSwipe.OnSwipeNext = null;
        iconSwipe = null;

        ItemIconComponent iconBackup = Icon;
        // The cover sprite is switched off before the icon goes back to the pool.
        Icon.SetCoverSprite(false);
        Icon = null;

        EquipIconPoolTask.PoolIconObject(iconBackup);
    }

    public virtual void Initialize(ItemInfo info)
    {
        AttachItemIcon();
        Icon.Initialize(info);
        OnReplaceItemIcon();
    }

    public virtual void Initialize(uint masterId)
    {
        AttachItemIcon();
        Icon.Initialize(masterId);
        OnReplaceItemIcon();   
    }

    public virtual void Initialize(ItemInfo info, bool isLocked)
    {
        AttachItemIcon();
        Icon.Initialize(info, isLocked);
        OnReplaceItemIcon();
    }

    public void ReplaceIcon()
    {
        // info is set only by DetachItemIcon, so until the first detach this does nothing.
        if (info != null)
        {
            Initialize(info, IsLocked);
        }
    }

    protected virtual void OnReplaceItemIcon()
    {
    }

    public void Refresh()
    {
        if (Icon != null)
        {
            // Re-runs the attached icon's setup with its own current item, then calls the subclass
            // hook.
            Icon.Initialize(Icon.currentItemInfo);
            OnReplaceItemIcon();
        }
    }

    private void SaveIconData()
    {
        info = Icon.currentItemInfo;
        IsLocked = Icon.IsLocked;
    }

    public ItemInfo currentItemInfo
    {
        get
        {
            if (Icon != null)
            {
                return Icon.currentItemInfo;
            }
            return info;
        }
    }
}
