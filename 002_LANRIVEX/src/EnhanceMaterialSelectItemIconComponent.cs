/*
 * Drives one recyclable icon in the material list: each time it is reused it turns its button back
 * on, covers items that cannot be materials and binds the tap handlers again. A tap sends a select
 * or unselect ItemEnhance command depending on IsSelected, which the panel's markers set through
 * SetSeleteced. The panel calls SetUnSelectableMode and UpdateOverlayIcon after each page or
 * selection change.
 */
using LANRIVEX;
using LANRIVEX.Task;
using UnityEngine;

public class EnhanceMaterialSelectItemIconComponent : RecyclableItemIconComponent
{
    private ItemInfo baseItem;

    private bool IsSelected
    {
        set;
        get;
    }

    private GameObject overlayIconObject;

    public static GameObject TwinkleLevelupPrefab
    {
        get
        {
            return Resources.Load("UI/Common/Component/pre_Grp_IconTwinkleLvMax") as GameObject;
        }
    }

    public static EnhanceMaterialSelectItemIconComponent GenerateIcon(GameObject twinklePrefab)
    {
        // A bare object on the GUI layer; the overlay from the given prefab is added as its child.
        GameObject saveData = new GameObject("EnhanceMatrialSelectItemIcon");
        ChangeLayer.Change(saveData, ChangeLayer.eLAYER.GUI, false);
        EnhanceMaterialSelectItemIconComponent icon = saveData.AddComponent<EnhanceMaterialSelectItemIconComponent>();
        icon.AttachOverlayIcon(twinklePrefab);

        return icon;
    }

    protected override void OnReplaceItemIcon()
    {
        // The icon turns its button off for rarity 0 (and a reused icon keeps that); every material
        // can be tapped here, so the button and its collider are turned on again first.
        Icon.SetActiveButton(true);
        Icon.IsEnabled = true;
        Icon.SetCoverSprite(!currentItemInfo.IsSelectableEnhanceMaterial());

        Icon.OnTapItemButton = OnTapItemButton;
        Icon.OnLongTapItemButton = OnLongTapItemButton;
    }

    private void OnTapItemButton(ItemInfo info)
    {
        if (!currentItemInfo.IsSelectableEnhanceMaterial())
        {
            return;
        }

        // An unselected icon that is covered but still enabled sends select; otherwise, and always
        // for selected icons, the tap sends unselect.
        if (IsSelected == false && Icon.IsEnabled)
        {
            G.taskScheduler.SendMessage(TaskType.ItemEnhance, CommandCode.ItemEnhance_MaterialSelect, info.Id);
        }
        else
        {
            G.taskScheduler.SendMessage(TaskType.ItemEnhance, CommandCode.ItemEnhance_MaterialUnSelect, info.Id);
        }
    }

    private void OnLongTapItemButton(ItemInfo info)
    {
        if (info != null)
        {
            // A chosen material opens with its lock button disabled, as on the enhance confirm panel.
            CommonUITask.OpenItemDetail(info, IsSelected == false ? CommonItemDetailComponent.eUIType.Default : CommonItemDetailComponent.eUIType.LockGuardButton);
        }
    }

    public void SetUnSelectableMode(bool isUnSelectable)
    {
        // Selected icons keep their look even when the selection is full.
        if (IsSelected == true)
        {
            return;
        }

        // Items that can never be materials are always covered; the others are covered only while
        // the selection is full.
        Icon.SetCoverSprite(currentItemInfo.IsSelectableEnhanceMaterial() ? isUnSelectable : true);
    }

    public void AttachOverlayIcon(GameObject prefab)
    {
        // The overlay is created once, and later calls keep the existing one.
        if (overlayIconObject == null)
        {
            overlayIconObject = GameObject.Instantiate(prefab);
            overlayIconObject.transform.SetParentAndReset(transform);
        }
    }

    public void SetSeleteced(bool isSelect)
    {
        IsSelected = isSelect;
    }

    public void UpdateOverlayIcon(ItemInfo baseItem)
    {
        if (Icon == null || overlayIconObject == null)
        {
            return;
        }

        if (baseItem == null)
        {
            overlayIconObject.SetActive(false);
            return;
        }

        // The sparkle shows only while the base item's first skill is below max and this material
        // can raise that skill.
        overlayIconObject.SetActive(!baseItem.IsLevelMaxSkill1() && baseItem.IsSkillLevelupItem(Icon.currentItemInfo, baseItem.GetProbabilityList()));
    }
}
