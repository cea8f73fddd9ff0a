/*
 * Shows an item's status labels (main or sub equipped, appearance, locked, set equipment) in one
 * of three prepared layouts holding one, two or three sprites. Show reads the five flags from the
 * ItemInfo and counts how many are true. It then activates only the layout whose slot count
 * matches and writes sprite names into its slots in enum order. Initialize must run first to fill
 * the layout dictionaries. With zero or more than three true flags no layout matches, so
 * everything is hidden.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ItemStateIconComponent : MonoBehaviour
{
    /// <summary>
    /// Keyed by slot count 1, 2 or 3. Each list holds that layout's sprites in icon0, icon1, icon2
    /// order.
    /// </summary>
    private Dictionary<int, List<UISprite>> stateIcons = new Dictionary<int, List<UISprite>>();
    private Dictionary<int, GameObject> stateObjects = new Dictionary<int, GameObject>();
    private List<UITweener> tweens = new List<UITweener>();

    public Dictionary<ItemStatusType, bool> currentItemStatus = new Dictionary<ItemStatusType, bool>();

    public static Dictionary<ItemStatusType, string> StatusIconNames = new Dictionary<ItemStatusType, string>() { 
        { ItemStatusType.MainEquiped, "txt_itemIcon_label_mainE" },  
        { ItemStatusType.SubEquiped, "txt_itemIcon_label_subE" },  
        { ItemStatusType.Appearance, "txt_itemIcon_label_looks" }, 
        { ItemStatusType.Locked, "txt_itemIcon_label_lock" },
        { ItemStatusType.SetEquipment, "txt_itemIcon_label_lock" }
    };

    public enum ItemStatusType 
    {
         MainEquiped = 0,
         SubEquiped = 1,
         Appearance = 2,
         Locked = 3,
         SetEquipment = 4
    }

    /// <summary>
    /// Uses Dictionary.Add, so calling this twice on one component throws on the duplicate keys.
    /// Only the two- and three-slot layouts contribute tweens to RestartAnimation.
    /// </summary>
    public void Initialize(UISprite simpleSprite, Art_GameObjectList duoStateObjects, Art_GameObjectList triStateObjects)
    {
        stateIcons.Add(1, new List<UISprite>() { simpleSprite } );
        stateIcons.Add(2, new List<UISprite>() { duoStateObjects.FindByName("icon0").GetComponent<UISprite>(), duoStateObjects.FindByName("icon1").GetComponent<UISprite>() } );
        stateIcons.Add(3, new List<UISprite>() { triStateObjects.FindByName("icon0").GetComponent<UISprite>(), triStateObjects.FindByName("icon1").GetComponent<UISprite>(), triStateObjects.FindByName("icon2").GetComponent<UISprite>() } );

        stateObjects.Add(1, simpleSprite.gameObject);
        stateObjects.Add(2, duoStateObjects.gameObject);
        stateObjects.Add(3, triStateObjects.gameObject);
     
        tweens.AddRange(duoStateObjects.gameObject.GetComponentsInChildren<UITweener>());
        tweens.AddRange(triStateObjects.gameObject.GetComponentsInChildren<UITweener>());
    }

    public void Show(ItemInfo itemInfo)
    {
        UpdateItemState(itemInfo);
        var state = this.currentItemStatus;
        // Example: MainEquiped and Locked true gives a count of 2, so the two-slot layout shows,
        // icon0 gets the main-equip name and icon1 gets the lock name.
        int count = state.Where(state2 => state2.Value).Count();

        this.ToggleStateIcons(count);
        if (this.stateIcons.ContainsKey(count))
        {
            var icons = this.stateIcons[count];
            UpdateUI(new Queue<UISprite>(icons));
        }       
    }

    public void Hide()
    {
        ToggleStateIcons(0);
    }

    public void RestartAnimation()
    {
        foreach (var tween in tweens)
        {
            tween.ResetToBeginning();
        }
    }

    /// <summary>
    /// Keys run from 1 to 3, so a count of 0 (as Hide passes), 4 or 5 deactivates every sprite and
    /// layout.
    /// </summary>
    private void ToggleStateIcons(int enableStateCount)
    {
        foreach (var icons in stateIcons)
        {            
            icons.Value.ForEach(icon => icon.gameObject.SetActive(enableStateCount == icons.Key));
        }

        foreach (var stateObject in stateObjects)
        {
            stateObject.Value.SetActive(enableStateCount == stateObject.Key);
        }
    }

    private void UpdateUI(Queue<UISprite> icons)
    {
        // Enum.GetValues returns values in ascending order 0 to 4, which fixes which status fills
        // which slot. The indexer relies on UpdateItemState having added every value.
        foreach (ItemStatusType status in System.Enum.GetValues(typeof(ItemStatusType)))
        {
            // The Count check stops dequeuing once the layout's slots are used up.
            if (this.currentItemStatus[status] && icons.Count > 0)
            {
                var sprite = icons.Dequeue();
                sprite.spriteName = this.GetStateIconSpriteName(status);
            }
        }
    }

    private void UpdateItemState(ItemInfo itemInfo)
    {
        this.currentItemStatus.Clear();

        this.currentItemStatus.Add(ItemStatusType.MainEquiped, itemInfo.IsMainEquiped());
        this.currentItemStatus.Add(ItemStatusType.SubEquiped, itemInfo.IsSubEquiped());
        this.currentItemStatus.Add(ItemStatusType.Appearance, itemInfo.IsAppearanceEquiped());
        this.currentItemStatus.Add(ItemStatusType.Locked, itemInfo.IsItemGuarded);
        this.currentItemStatus.Add(ItemStatusType.SetEquipment, itemInfo.IsSetEquipment());
    }

    private string GetStateIconSpriteName(ItemStatusType stateType)
    {
        return StatusIconNames[stateType];
    }
}
