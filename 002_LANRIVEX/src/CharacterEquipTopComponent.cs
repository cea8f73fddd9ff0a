/*
 * Builds the equipment screen from a named object list, then relays the user's choices to its
 * owner. SetupByGameObjectData maps each named object to a tab toggle, class toggle, tab node,
 * model node or tween, and InitializeAfterSetupGameObjectList creates the power label once all of
 * them are known. Tab presses switch the tab here and report through OnSwitchTab. Class presses
 * only report through OnClassChange; the class changes when SwitchActiveClass is called, which
 * refreshes the model, power and tab contents from G.charactersEquipmentInfo and sets the
 * activeClass that UpdateCurrentTotalPower filters by.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UniLinq;
using LANRIVEX.Tables;
using LANRIVEX.Units;

/// <summary>
/// The top of the equipment screen: the model and total power of the chosen class, the class
/// buttons, and four tabs: the main equipment, the total status, the jewels and the equipment sets.
/// </summary>
public class CharacterEquipTopComponent : GameObjectListComponentBase
{
    /// <summary>
    /// Each value's byte forms its toggle's name in list0, from MAIN as button0 to SET as button3.
    /// </summary>
    public enum eTAB : byte
    {
        MAIN,
        SUB,
        GEM,
        SET,
    }

    enum eAnimationType
    {
        Open,
        Close,
    }

    /// <summary>
    /// The index in this array forms the class toggle's name in list1: KNIGHT is button0, HEALER
    /// button1, HUNTER button2.
    /// </summary>
    static readonly eCLASS[] ClassButtonOrder = { eCLASS.KNIGHT, eCLASS.HEALER, eCLASS.HUNTER };

    public Action<eTAB> OnSwitchTab;
    public Action<CharacterEquipSetController.EditEquipmentSet> OnEditEquipSet;
    public Action<eCLASS> OnClassChange;

    Dictionary<eTAB, UIToggle> tabButtons = new Dictionary<eTAB, UIToggle>();
    Dictionary<eTAB, GameObject> tabNodes = new Dictionary<eTAB, GameObject>();
    Dictionary<eCLASS, UIToggle> classButtons = new Dictionary<eCLASS, UIToggle>();
    Dictionary<eAnimationType, Art_UIPlayTweens> animations = new Dictionary<eAnimationType, Art_UIPlayTweens>();
    CharacterMainEquipTabComponent mainTab;
    CharacterTotalStatusAndJewelEffectComponent statusTab;
    CharacterEquipJewelTabComponent jewelTab;
    CharacterEquipSetEquipTabComponent setTab;
    GameObject modelNode;
    UITotalPowerLabel totalPowerLabel;
    /// <summary>
    /// Starts empty so ShowModel does nothing until models are given.
    /// </summary>
    List<PlayerModel> characterModels = new List<PlayerModel>();
    /// <summary>
    /// currentTab starts as MAIN, the zero value, so a press on MAIN before InitializeTab is
    /// ignored as already current.
    /// </summary>
    eTAB currentTab;
    eCLASS activeClass;

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);
        switch (obj.name)
        {
            case "list0":
                Art_GameObjectList tabList = obj.GetComponent<Art_GameObjectList>();
                foreach (eTAB tab in Enum.GetValues(typeof(eTAB)))
                {
                    eTAB target = tab;
                    UIToggle toggle = tabList.FindByName("button" + (byte)tab).GetComponent<UIToggle>();
                    // onChange also fires when a toggle turns off, so only the toggle turning on
                    // acts.
                    EventDelegate.Add(toggle.onChange, () => { if (toggle.value) SwitchTab(target); });
                    tabButtons.Add(tab, toggle);
                }
                break;
            case "list1":
                Art_GameObjectList classList = obj.GetComponent<Art_GameObjectList>();
                for (int i = 0; i < ClassButtonOrder.Length; i++)
                {
                    eCLASS classCode = ClassButtonOrder[i];
                    UIToggle toggle = classList.FindByName("button" + i).GetComponent<UIToggle>();
                    // The same rule holds for classes; the press only asks the owner and does not
                    // change the class.
                    EventDelegate.Add(toggle.onChange, () => { if (toggle.value) PushClass(classCode); });
                    classButtons.Add(classCode, toggle);
                }
                break;
            case "node0":
                tabNodes.Add(eTAB.MAIN, obj.obj);
                mainTab = obj.obj.AddComponent<CharacterMainEquipTabComponent>();
                break;
            case "node1":
                tabNodes.Add(eTAB.SUB, obj.obj);
                statusTab = obj.obj.AddComponent<CharacterTotalStatusAndJewelEffectComponent>();
                break;
            case "node2":
                tabNodes.Add(eTAB.GEM, obj.obj);
                jewelTab = obj.obj.AddComponent<CharacterEquipJewelTabComponent>();
                break;
            case "node3":
                tabNodes.Add(eTAB.SET, obj.obj);
                setTab = obj.obj.AddComponent<CharacterEquipSetEquipTabComponent>();
                // Relays the set tab's edit request to the owner, checking OnEditEquipSet only
                // when it fires so it can be assigned later.
                setTab.OnEditEquipSet = editSet =>
                {
                    if (OnEditEquipSet != null)
                    {
                        OnEditEquipSet(editSet);
                    }
                };
                break;
            case "node4":
                modelNode = obj.obj;
                break;
            case "tween0":
                animations.Add(eAnimationType.Open, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "tween1":
                animations.Add(eAnimationType.Close, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
        }
    }

    protected override void InitializeAfterSetupGameObjectList()
    {
        // Runs after every object is known; the label must exist before SwitchActiveClass or
        // UpdateCurrentTotalPower is called.
        totalPowerLabel = new UITotalPowerLabel(CurrentGameObjectList, "text0", "text1");
    }

    /// <summary>
    /// Shows the tab without telling the owner.
    /// </summary>
    public void InitializeTab(eTAB tab)
    {
        currentTab = tab;
        // Passing false as the second argument sets the toggle without raising onChange, so
        // SwitchTab is not entered again.
        tabButtons[tab].Set(true, false);
        foreach (KeyValuePair<eTAB, GameObject> node in tabNodes)
        {
            // Only the chosen tab's node stays active.
            node.Value.SetActive(node.Key == tab);
        }
    }

    public void Open()
    {
        gameObject.SetActive(true);
        animations[eAnimationType.Open].Play();
    }

    public void Close()
    {
        // The object is hidden only when the close tweens finish, through the callback.
        animations[eAnimationType.Close].Play(() => gameObject.SetActive(false));
    }

    /// <summary>
    /// The player's characters; only the chosen class's model shows.
    /// </summary>
    public void SetMyCharacterModels(List<PlayerModel> models, eCLASS classCode)
    {
        characterModels = models;
        foreach (PlayerModel model in models)
        {
            model.UnitObject.transform.SetParentAndReset(modelNode.transform);
        }
        ShowModel(classCode);
    }

    public void UpdateCurrentTotalPower(ItemBattleStatus battleStatus, eCLASS classCode)
    {
        // Updates for any class other than the shown one are ignored.
        if (classCode == activeClass)
        {
            totalPowerLabel.Setup(TotalPower(battleStatus, classCode));
        }
    }

    /// <summary>
    /// The character's own status with what the class wears.
    /// </summary>
    static uint TotalPower(ItemBattleStatus characterStatus, eCLASS classCode)
    {
        CharacterInfoForEquipment character = G.charactersEquipmentInfo.FirstOrDefault(item => item.ClassCode == (byte)classCode);
        // Adds what the class wears to the given status when a character of that class exists;
        // otherwise the given status alone is used. The total is cast to uint.
        return (uint)(character != null ? characterStatus + character.GetTotalStatus() : characterStatus).TotalBattlePower;
    }

    /// <summary>
    /// Chooses the class when the screen opens.
    /// </summary>
    public void SetupActiveClass(eCLASS classCode)
    {
        SwitchActiveClass(classCode);
    }

    /// <summary>
    /// Shows the class's model, power and equipment.
    /// </summary>
    public void SwitchActiveClass(eCLASS classCode)
    {
        activeClass = classCode;
        // Marks the toggle without raising onChange, so PushClass does not run again.
        classButtons[classCode].Set(true, false);
        ShowModel(classCode);
        totalPowerLabel.Setup(TotalPower(G.UserInfo.CharacterBattleStatus(classCode), classCode));
        // Passes null when the player has no character of that class, and the tabs then keep their
        // previous contents.
        OnUpdateCurrentEquipment(G.charactersEquipmentInfo.FirstOrDefault(item => item.ClassCode == (byte)classCode));
    }

    public void OnUpdateEquipmentSetList(ItemBattleStatus battleStatus, List<CharacterEquipSetController.EditEquipmentSet> setItems)
    {
        setTab.Setup(battleStatus, setItems);
    }

    /// <summary>
    /// The equipment of the chosen class; null when the player has no such character.
    /// </summary>
    public void OnUpdateCurrentEquipment(CharacterInfoForEquipment character)
    {
        if (character == null)
        {
            return;
        }
        mainTab.SetIcons(character);
        statusTab.SetData(character);
        jewelTab.SetIcons(character);
    }

    void ShowModel(eCLASS classCode)
    {
        foreach (PlayerModel model in characterModels)
        {
            model.UnitObject.SetActive(model.Param.ClassCode == classCode);
        }
    }

    void SwitchTab(eTAB tab)
    {
        // Pressing the shown tab does nothing.
        if (tab == currentTab)
        {
            return;
        }
        InitializeTab(tab);
        if (OnSwitchTab != null)
        {
            OnSwitchTab(tab);
        }
    }

    void PushClass(eCLASS classCode)
    {
        // Pressing the active class does nothing.
        if (classCode == activeClass)
        {
            return;
        }
        if (OnClassChange != null)
        {
            OnClassChange(classCode);
        }
    }
}
