/*
 * Keeps two panels of status views under one switch button. AttachArtGameObject collects each
 * panel's views, hooks the button and starts on the total panel; Setup then fills every view of a
 * panel with the same status. isJewelMode records which panel is shown, and each press flips it.
 */
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX.Tables;

/// <summary>
/// Two status lists in one place, the total status and the status the jewels add; the switch
/// button shows one or the other.
/// </summary>
public class CharacterEquipSwitchableParameterComponent : MonoBehaviour
{
    const string ModeSpriteNameFormat = "txt_paramSwitch_{0}";

    GameObject statusRoot;
    GameObject jewelRoot;
    ItemStatusParamViewComponent[] statusViews;
    ItemStatusParamViewComponent[] jewelViews;
    UISprite modeSprite;
    bool isJewelMode;

    public void AttachArtGameObject(Art_GameObjectList statusList, Art_GameObjectList jewelList, UISprite modeSprite, UIButton switchButton)
    {
        statusRoot = statusList.gameObject;
        jewelRoot = jewelList.gameObject;
        // Views are gathered here once, inactive ones included, so Setup must come after this
        // call.
        statusViews = statusRoot.GetComponentsInChildren<ItemStatusParamViewComponent>(true);
        jewelViews = jewelRoot.GetComponentsInChildren<ItemStatusParamViewComponent>(true);
        this.modeSprite = modeSprite;
        EventDelegate.Add(switchButton.onClick, SwitchMode);
        ShowMode(false);
    }

    public void Setup(ItemBattleStatus totalStatus, ItemBattleStatus jewelStatus)
    {
        foreach (ItemStatusParamViewComponent view in statusViews)
        {
            view.SetData(totalStatus, new ItemBattleStatus());
        }
        foreach (ItemStatusParamViewComponent view in jewelViews)
        {
            view.SetData(jewelStatus, new ItemBattleStatus());
        }
    }

    void SwitchMode()
    {
        ShowMode(!isJewelMode);
    }

    void ShowMode(bool isJewelMode)
    {
        this.isJewelMode = isJewelMode;
        statusRoot.SetActive(!isJewelMode);
        jewelRoot.SetActive(isJewelMode);
        // The sprite name ends in 1 for the jewel panel and 0 for the total panel, for example
        // txt_paramSwitch_1.
        modeSprite.spriteName = string.Format(ModeSpriteNameFormat, isJewelMode ? 1 : 0);
    }
}
