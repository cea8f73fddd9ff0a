/*
 * Holds one icon slot that can show an equipment item, a stacked or other item, a jewel or a
 * package. Each Setup first hides every icon through Clear. It then creates the needed icon on
 * first use or reactivates the one made before, so at most one of the three is visible and each is
 * built once per holder. Every new icon also gets a UIDragScrollView. SetupPackage reuses the
 * other-item icon and replaces its tap handlers with empty ones.
 */
using UnityEngine;
using System;
using LANRIVEX;

public class MultipleItemIconComponent : MonoBehaviour
{

    private ItemIconComponent equipmentItemIcon;
    private EtcItemIconComponent etcItemIcon;
    private JewelIconComponent jewelItemIcon;

    public void Setup(ItemInfo item)
    {
        Clear();

        if (this.equipmentItemIcon == null)
        {
            // The prefab instance gets ItemIconComponent added at runtime here rather than taken
            // from the prefab.
            var itemIconComponent = GameObject.Instantiate(ItemIconComponent.ItemIconPrefab) as GameObject;

            itemIconComponent.transform.SetParentAndReset(this.transform);
            this.equipmentItemIcon = itemIconComponent.AddComponent<ItemIconComponent>();
            itemIconComponent.AddComponent<UIDragScrollView>();
        }
        else
        {
            this.equipmentItemIcon.gameObject.SetActive(true);
        }

        this.equipmentItemIcon.Initialize(item);
    }

    public void Setup(StackedItemInfo item)
    {
        // Looks up master data by the stacked item's master id and forwards its count.
        this.Setup(EtcItemData.Get(item.MasterStackedItemId), item.Count);
    }

    public void Setup(EtcItemData data, uint count)
    {
        Clear();

        if (etcItemIcon == null)
        {
            etcItemIcon = EtcItemIconComponent.MakeIcon(this.transform);
            etcItemIcon.gameObject.AddComponent<UIDragScrollView>();
        }
        else
        {
            etcItemIcon.gameObject.SetActive(true);
        }

        // A count of zero uses the overload that takes no count.
        if (count != 0)
        {
            etcItemIcon.Setup(data, count);
        }
        else
        {
            etcItemIcon.Setup(data);
        }
    }

    public void Setup(JewelInfo item)
    {
        Clear();

        if (jewelItemIcon == null)
        {
            jewelItemIcon = JewelIconComponent.InstantiateComponent(this.gameObject, true);
            jewelItemIcon.gameObject.AddComponent<UIDragScrollView>();
        }
        else
        {
            jewelItemIcon.gameObject.SetActive(true);
        }

        jewelItemIcon.Initialize(item);
    }


    public void SetupPackage(string packageIconName, byte rarity)
    {
        Clear();

        if (etcItemIcon == null)
        {
            etcItemIcon = EtcItemIconComponent.MakeIcon(this.transform);
            etcItemIcon.gameObject.AddComponent<UIDragScrollView>();
        }
        else
        {
            etcItemIcon.gameObject.SetActive(true);
        }

        etcItemIcon.SetupPackage(packageIconName, rarity);

        // Applies to every icon created so far, hidden ones included, so their handlers remain
        // no-ops until new ones are assigned.
        InvalidateIconTap();
    }

    public void LockLongTap(bool isActive)
    {
        // GetComponentsInChildren without includeInactive skips inactive objects, so icons hidden
        // by Clear are left unchanged.
        UIButtonLongTapComponent[] comps = transform.GetComponentsInChildren<UIButtonLongTapComponent>();

        foreach (UIButtonLongTapComponent comp in comps) 
        {
            comp.enabled = isActive;
        }
    }

    public void Clear()
    {
        if (this.equipmentItemIcon != null)
        {
            this.equipmentItemIcon.gameObject.SetActive(false);
        }

        if (this.etcItemIcon != null)
        {
            this.etcItemIcon.gameObject.SetActive(false);
        }

        if (this.jewelItemIcon != null)
        {
            this.jewelItemIcon.gameObject.SetActive(false);
        }
    }

    public void InvalidateIconTap()
    {
        if (this.equipmentItemIcon != null)
        {
            // Empty lambdas instead of null keep the handler fields non-null while doing nothing
            // on tap.
            this.equipmentItemIcon.OnLongTapItemButton = (info) => { };
            this.equipmentItemIcon.OnTapItemButton = (info) => { };
        }

        if (this.etcItemIcon != null)
        {
            this.etcItemIcon.OnLongTapItemButton = (info) => { };
            this.etcItemIcon.OnShortTapItemButton = (info) => { };
        }

        if (this.jewelItemIcon != null)
        {
            this.jewelItemIcon.OnTapItemButton = (info) => { };
        }
    }
}
