/*
 * Provides an item icon for choosing the enhancement base. A tap plays a sound and sends the
 * tapped item's Id to the ItemEnhance task. A label overlay marks items at maximum level, at
 * maximum skill, or both. GenerateIcon creates the object on the GUI layer and attaches the
 * overlay from a prefab, and each icon replacement rebinds the tap and refreshes the overlay.
 */
using UnityEngine;


public class EnhanceBaseSelectItemIconComponent : RecyclableItemIconComponent
{
    private GameObject overlayIconObject;
    private UISprite overlayIconSprite;

    public static GameObject TwinkleLevelupPrefab
    {
        get
        {
            // Loads from Resources on every access; nothing is cached here.
            return Resources.Load("UI/Common/Component/pre_Grp_IconTwinkleLvMax") as GameObject;
        }
    }

    public static EnhanceBaseSelectItemIconComponent GenerateIcon(GameObject twinklePrefab)
    {
        GameObject baseObject = new GameObject("EnhanceBaseSelectItemIcon");
        ChangeLayer.Change(baseObject, ChangeLayer.eLAYER.GUI, false);
        EnhanceBaseSelectItemIconComponent replacer = baseObject.AddComponent<EnhanceBaseSelectItemIconComponent>();

        replacer.AttachOverlayIcon(twinklePrefab);

        return replacer;
    }

    protected override void OnReplaceItemIcon()
    {
        // Overrides whatever tap handler the icon had, so every tap on this icon goes to the
        // enhance task.
        Icon.OnTapItemButton = OnTapItemButton;

        UpdateOverlayIcon();
    }

    private void OnTapItemButton(ItemInfo info)
    {
        G.audioManager.PlaySE((ushort)1002, eSOUNDPRIORITY.SYSTEM_SE);

        G.taskScheduler.SendMessage(LANRIVEX.Task.TaskType.ItemEnhance, ItemEnhanceTask.MessageID_SetEnhanceBase, info.Id);
    }

    public void AttachOverlayIcon(GameObject prefab)
    {
        // The guard makes a second call a no-op, so the overlay is instantiated at most once per
        // icon.
        if (overlayIconObject == null)
        {
            overlayIconObject = (GameObject)UnityEngine.Object.Instantiate(prefab);
            overlayIconObject.transform.SetParentAndReset(this.transform);
            Art_GameObjectList artList = overlayIconObject.GetComponent<Art_GameObjectList>();
            overlayIconSprite = artList.FindByName("icon0").GetComponent<UISprite>();
        }
    }
    public void UpdateOverlayIcon()
    {
        // Returns early if no icon is set or the overlay was never attached.
        if (Icon == null || overlayIconObject == null)
        {
            return;
        }

        // Shown when either flag is set. With neither flag set, it is hidden and the sprite name
        // is left as it was. Both flags pick the _2 label, skill only picks _1, and level only
        // picks _0.
        overlayIconObject.SetActive(Icon.currentItemInfo.IsLevelMax() || Icon.currentItemInfo.IsLevelMaxSkill1());

        if(Icon.currentItemInfo.IsLevelMax() && Icon.currentItemInfo.IsLevelMaxSkill1())
        {
            overlayIconSprite.spriteName = "txt_itemIcon_label_LvSkillMax_2";
        }
        else if(Icon.currentItemInfo.IsLevelMaxSkill1())
        {
            overlayIconSprite.spriteName = "txt_itemIcon_label_LvSkillMax_1";
        }
        else if(Icon.currentItemInfo.IsLevelMax())
        {
            overlayIconSprite.spriteName = "txt_itemIcon_label_LvSkillMax_0";
        }
    }
}
