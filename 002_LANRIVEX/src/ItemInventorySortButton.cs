/*
 * Sort selector for item lists, built on an NGUI popup list: the popup lists one caption per sort
 * type, the sprite beside it shows the chosen type, and each choice re-sorts either through a
 * caller's callback or through a custom comparator on a UIGrid. Awake must build the caption table
 * before any Initialize overload runs, because every overload reads it to fill the popup and pick
 * the starting type. Selection flows from the popup's onChange into PopupListOnChange and then
 * SortList, which swaps the grid comparator and records the current type. The static comparators
 * are public so other screens can pass them in as the recommend sort.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX;

public class ItemInventorySortButton : MonoBehaviour
{
  /// <summary>
  /// Each value's byte is formatted into the sprite name, so reordering or inserting members
  /// changes which sprite a type shows (AttackPriority = 3 gives txt_sort_03).
  /// </summary>
  public enum eItemSortOrderType : byte
  {
    WeaponPriority = 0,
    ArmorPriority,
    AccessoryPriority,
    AttackPriority,
    DefensePriority,
    AccuracyPriority,
    EvasionPriority,
    CriticalPriority,
    TechniquePriority,
    RecommendPriority,
    NewItemPriority,
    RarityPriority,
    ItemLevelPriority,
    None,
    // HP and MP have no caption in IdAndStringTable, so the popup does not offer them.
    HP,
    MP,
  }

  /// <summary>
  /// Maps a sort type to the string id shown as its popup caption; its enumeration order is the
  /// order of entries in the popup, and a type missing here can never be offered or selected.
  /// </summary>
  Dictionary<eItemSortOrderType, uint> IdAndStringTable = new Dictionary<eItemSortOrderType, uint>();
  /// <summary>
  /// Starts as None, which has no caption or comparator, so an Initialize overload must run before
  /// the grid sorts.
  /// </summary>
  eItemSortOrderType currentSortOrder = eItemSortOrderType.None;
  UISprite SortOrderNameSprite;
  UIPopupList currentSortOrderPopupList;
  /// <summary>
  /// When set, sorting is left entirely to this callback and the grid is not touched.
  /// </summary>
  Action<eItemSortOrderType> OnSort;
  UIGrid uiGrid;
  /// <summary>
  /// Comparator for RecommendPriority in grid mode; without it that type compares everything equal
  /// at first and is rejected with an error later.
  /// </summary>
  public Func<ItemInfo, ItemInfo, int> OnRecommendSortForGrid;

  void InitializeIdAndStringTable()
  {
    this.IdAndStringTable = new Dictionary<eItemSortOrderType, uint>
    {
      { eItemSortOrderType.RecommendPriority, 85536},
      { eItemSortOrderType.WeaponPriority, 85537},
      { eItemSortOrderType.ArmorPriority, 85538},
      { eItemSortOrderType.AccessoryPriority, 85539},
      { eItemSortOrderType.RarityPriority, 85548},
      { eItemSortOrderType.AttackPriority, 85540},
      { eItemSortOrderType.DefensePriority, 85541 },
      { eItemSortOrderType.AccuracyPriority, 85542},
      { eItemSortOrderType.EvasionPriority, 85543},
      { eItemSortOrderType.CriticalPriority, 85544},
      { eItemSortOrderType.TechniquePriority, 85545},
      { eItemSortOrderType.NewItemPriority, 85547},
      { eItemSortOrderType.ItemLevelPriority, 85549},
    };
  }

  void Awake()
  {
    InitializeIdAndStringTable();
  }

  /// <summary>
  /// Yields every captioned type, so the default starting type is whichever key the dictionary
  /// enumerates first.
  /// </summary>
  List<eItemSortOrderType> GetDefaultSortOrder()
  {
    List<eItemSortOrderType> list = new List<eItemSortOrderType>();
    foreach (eItemSortOrderType type in IdAndStringTable.Keys)
    {
      list.Add(type);
    }
    return list;
  }

  public void Initialize(UIPopupList sortOrderList, UISprite sortNameSprite, UIGrid grid)
  {
    Initialize(sortOrderList, sortNameSprite, grid, GetDefaultSortOrder());
  }
  /// <summary>
  /// Grid mode: the grid must be stored before InitializeSortTypeTable, which only installs the
  /// grid comparator when uiGrid is non-null.
  /// </summary>
  public void Initialize(UIPopupList sortOrderList, UISprite sortNameSprite, UIGrid grid, List<eItemSortOrderType> itemList)
  {
    this.uiGrid = grid;
    Initialize(sortOrderList, sortNameSprite);
    InitializeSortTypeTable(itemList);
  }
  public void Initialize(UIPopupList sortOrderList, UISprite sortNameSprite, Action<eItemSortOrderType> onSort)
  {
    Initialize(sortOrderList, sortNameSprite, onSort, GetDefaultSortOrder());
  }
  /// <summary>
  /// Callback mode; this overload leaves uiGrid unset, so the callback is the only sort path.
  /// </summary>
  public void Initialize(UIPopupList sortOrderList, UISprite sortNameSprite, Action<eItemSortOrderType> onSort, List<eItemSortOrderType> itemList)
  {
    this.OnSort = onSort;
    Initialize(sortOrderList, sortNameSprite);
    InitializeSortTypeTable(itemList);
  }

  /// <summary>
  /// An empty itemList throws at itemList[0], and a first entry without a caption throws on the
  /// lookup that follows.
  /// </summary>
  void InitializeSortTypeTable(List<eItemSortOrderType> itemList)
  {
    SetupItemPopupListItems(itemList);
    // currentSortOrder is set before the popup value, so any change event raised by that
    // assignment reaches SortList with the same type and only refreshes the sprite.
    currentSortOrder = itemList[0];
    currentSortOrderPopupList.value = LANRIVEX.Tables.String.ConvertString(IdAndStringTable[currentSortOrder]);
    SetCurrentSortSpriteName(currentSortOrder);
    if (uiGrid != null)
    {
      uiGrid.sorting = UIGrid.Sorting.Custom;
      uiGrid.onCustomSort =
        (Transform x, Transform y) =>
        {
          // The grid comparator reads currentSortOrder when it runs, so it follows later changes
          // until SortList installs its own comparator. RecommendPriority has no entry in
          // ItemInventorySortFuncTable, so it uses OnRecommendSortForGrid when set, else compares equal.
          if (currentSortOrder == eItemSortOrderType.RecommendPriority)
          {
            return OnRecommendSortForGrid != null ? SortForGrid(x, y, OnRecommendSortForGrid) : 0;
          }
          return SortForGrid(x, y, ItemInventorySortFuncTable[currentSortOrder]);
        };
    }
  }

  /// <summary>
  /// Arguments override earlier state, while null arguments keep what is stored and fall back to a
  /// UIPopupList on this object and to the Symbol/Spr_sort_00 child sprite.
  /// </summary>
  void Initialize(UIPopupList sortOrderList, UISprite sortNameSprite)
  {
    if (sortOrderList != null)
    {
      this.currentSortOrderPopupList = sortOrderList;
    }
    if (currentSortOrderPopupList == null)
    {
      this.currentSortOrderPopupList = GetComponent<UIPopupList>();
    }
    if (sortNameSprite != null)
    {
      this.SortOrderNameSprite = sortNameSprite;
    }
    if (SortOrderNameSprite == null)
    {
      GameObject symbol = currentSortOrderPopupList.gameObject.FindChild("Symbol");
      this.SortOrderNameSprite = symbol.FindChild("Spr_sort_00").GetComponent<UISprite>();
    }
    // A UIButton is added when absent so the push sound component has something to attach to.
    UIButton button = currentSortOrderPopupList.GetComponent<UIButton>();
    if (button == null)
    {
      button = currentSortOrderPopupList.gameObject.AddComponent<UIButton>();
    }
    SoundTriggerComponent.AddSoundComponent(button, SoundTriggerComponent.eSoundType.SE_PUSH);
    EventDelegate.Add(currentSortOrderPopupList.onChange, PopupListOnChange);
  }

  void SetCurrentSortSpriteName(eItemSortOrderType type)
  {
    this.SortOrderNameSprite.spriteName = string.Format("txt_sort_{0:D2}", (byte)type);
  }

  public void PopupListOnChange()
  {
    // The item data holds the enum value given to AddItem, so the cast recovers the chosen sort
    // type.
    eItemSortOrderType current = (eItemSortOrderType)UIPopupList.current.data;
    TriLogger.Log("New value is " + current + ", " + IdAndStringTable[current]);
    // The sound plays only while the popup is open, which keeps programmatic value changes silent.
    if (UIPopupList.isOpen)
    {
      SoundTriggerComponent.PlaySound(SoundTriggerComponent.eSoundType.SE_PUSH, eSOUNDPRIORITY.SYSTEM_SE);
    }
    SortList(current);
  }

  void SetupDefaultItemPopupListItems()
  {
    currentSortOrderPopupList.Clear();
    foreach (KeyValuePair<eItemSortOrderType, uint> KVP in IdAndStringTable)
    {
      currentSortOrderPopupList.AddItem(LANRIVEX.Tables.String.ConvertString(KVP.Value), KVP.Key);
    }
  }

  /// <summary>
  /// Entries follow the caption table's order, not itemList's, and itemList entries with no caption
  /// are dropped.
  /// </summary>
  void SetupItemPopupListItems(List<eItemSortOrderType> itemList)
  {
    currentSortOrderPopupList.Clear();
    foreach (var pairData in IdAndStringTable)
    {
      if (itemList.Exists((id) => pairData.Key == id))
      {
        currentSortOrderPopupList.AddItem(LANRIVEX.Tables.String.ConvertString(pairData.Value), pairData.Key);
      }
    }
  }

  /// <summary>
  /// The sprite is refreshed even when the type is unchanged; an unsupported type logs an error and
  /// returns, leaving currentSortOrder as it was.
  /// </summary>
  void SortList(eItemSortOrderType type)
  {
    SetCurrentSortSpriteName(type);
    if (currentSortOrder == type) return;
    // A callback takes precedence; with neither a callback nor a grid only currentSortOrder
    // changes.
    if (OnSort != null)
    {
      OnSort(type);
    }
    else if (uiGrid != null)
    {
      if (type == eItemSortOrderType.RecommendPriority)
      {
        if (OnRecommendSortForGrid != null)
        {
          uiGrid.onCustomSort = (Transform x, Transform y) =>
          {
            return SortForGrid(x, y, OnRecommendSortForGrid);
          };
        }
        else
        {
          TriLogger.LogError("sort function not found : type(" + type + ")");
          return;
        }
      }
      else if (ItemInventorySortFuncTable.ContainsKey(type))
      {
        uiGrid.onCustomSort = (Transform x, Transform y) =>
        {
          return SortForGrid(x, y, ItemInventorySortFuncTable[type]);
        };
      }
      else
      {
        TriLogger.LogError("sort function not found : type(" + type + ")");
        return;
      }

      // Switching the grid back to Custom sorting and enabling it makes the new comparator take
      // effect.
      if (currentSortOrder != type)
      {
        uiGrid.sorting = UIGrid.Sorting.Custom;
        uiGrid.enabled = true;
      }
    }
    currentSortOrder = type;
  }

  /// <summary>
  /// Cells lacking item info compare as equal, so they keep no defined order among the other cells.
  /// </summary>
  static int SortForGrid(Transform x, Transform y, Func<ItemInfo, ItemInfo, int> sortFunction)
  {
    IItemInfomation cx = x.GetComponent<IItemInfomation>();
    IItemInfomation cy = y.GetComponent<IItemInfomation>();
    if (cx == null || cy == null || cx.currentItemInfo == null || cy.currentItemInfo == null) return 0;
    return sortFunction(cx.currentItemInfo, cy.currentItemInfo);
  }

  /// <summary>
  /// Holds no entry for RecommendPriority, None, HP or MP; the recommend order comes from
  /// OnRecommendSortForGrid instead.
  /// </summary>
  public static Dictionary<eItemSortOrderType, Func<ItemInfo, ItemInfo, int>> ItemInventorySortFuncTable
    = new Dictionary<eItemSortOrderType, Func<ItemInfo, ItemInfo, int>>
      {
        { eItemSortOrderType.WeaponPriority
        , (a, b) => { return SortByMainCategory(LANRIVEX.Tables.Item.eMainCategory.Weapon, a, b); } },
        { eItemSortOrderType.ArmorPriority
        , (a, b) => { return SortByMainCategory(LANRIVEX.Tables.Item.eMainCategory.Armor, a, b); } },
        { eItemSortOrderType.AccessoryPriority
        , (a, b) => { return SortByMainCategory(LANRIVEX.Tables.Item.eMainCategory.Accessory, a, b); } },
        { eItemSortOrderType.AttackPriority
        , (a, b) => { return SortByParams(ItemInfoCompareTo.eOrder.Attack, a, b); } },
        { eItemSortOrderType.DefensePriority
        , (a, b) => { return SortByParams(ItemInfoCompareTo.eOrder.Defense, a, b); } },
        { eItemSortOrderType.AccuracyPriority
        , (a, b) => { return SortByParams(ItemInfoCompareTo.eOrder.Accuracy, a, b); } },
        { eItemSortOrderType.EvasionPriority
        , (a, b) => { return SortByParams(ItemInfoCompareTo.eOrder.Evasion, a, b); } },
        { eItemSortOrderType.CriticalPriority
        , (a, b) => { return SortByParams(ItemInfoCompareTo.eOrder.Critical, a, b); } },
        { eItemSortOrderType.TechniquePriority
        , (a, b) => { return SortByParams(ItemInfoCompareTo.eOrder.Technique, a, b); } },
        { eItemSortOrderType.NewItemPriority
        , (a, b) => { return SortByParams(ItemInfoCompareTo.eOrder.CreateAt, a, b); } },
        { eItemSortOrderType.ItemLevelPriority
        , (a, b) => { return SortByParams(ItemInfoCompareTo.eOrder.Level, a, b); } },
        { eItemSortOrderType.RarityPriority
        , (a, b) => { return SortByParams(ItemInfoCompareTo.eOrder.Rarity, a, b); } },
      };

  /// <summary>
  /// The chosen category comes first, other categories follow by numeric category, and items of one
  /// category order by FakeItemType. Example: sorting for Armor with a Weapon and an Armor returns
  /// 1, putting the Armor first. Ties fall through to SortByDefault.
  /// </summary>
  public static int SortByMainCategory(LANRIVEX.Tables.Item.eMainCategory sortCategory, ItemInfo a, ItemInfo b)
  {
    int cr = 0;
    var ma = a.Master;
    var mb = b.Master;
    var ca = ma.GetMainCategory();
    var cb = mb.GetMainCategory();
    if (ca == cb)
    {
      cr = ma.FakeItemType.CompareTo(mb.FakeItemType);
    }
    else
    {
      cr = ca == (byte)sortCategory ? -1 : cb == (byte)sortCategory ? 1 : ca.CompareTo(cb);
    }
    if (cr == 0)
    {
      cr = SortByDefault(a, b);
    }
    return cr;
  }

  /// <summary>
  /// Ties on the chosen parameter fall back to the shared default order so the result stays
  /// deterministic.
  /// </summary>
  public static int SortByParams(ItemInfoCompareTo.eOrder type, ItemInfo infoA, ItemInfo infoB)
  {
    int result = ItemInfoCompareTo.CompareTo(infoA, infoB, type);
    if (result == 0)
    {
      result = SortByDefault(infoA, infoB);
    }
    return result;
  }

  /// <summary>
  /// After the equipped-first step, ties go to rarity, then id, then creation time, each in the
  /// direction ItemInfoCompareTo defines.
  /// </summary>
  static int SortByDefault(ItemInfo infoA, ItemInfo infoB)
  {
    int result = 0;
    //装備を付けてるものを手前にする
    if (result == 0) result = infoB.IsEquiped().CompareTo(infoA.IsEquiped());
    if (result == 0) result = ItemInfoCompareTo.CompareTo(infoA, infoB, ItemInfoCompareTo.eOrder.Rarity);
    if (result == 0) result = ItemInfoCompareTo.CompareTo(infoA, infoB, ItemInfoCompareTo.eOrder.Id);
    if (result == 0) result = ItemInfoCompareTo.CompareTo(infoA, infoB, ItemInfoCompareTo.eOrder.CreateAt);
    return result;
  }

  /// <summary>
  /// Equipped items come before unequipped ones. Two equipped items outside SUB1 order by class
  /// code, then slot; if either is in SUB1 they order by slot, then SortBySupportedEquipment. Two
  /// unequipped items put set equipment first, then use SortByAvail.
  /// </summary>
  public static int RecommendSortForEnhanceBaseSelect(ItemInfo x, ItemInfo y)
  {
    int compared = 0;
    var xEquipment = x.GetEquipmentPosition();
    var yEquipment = y.GetEquipmentPosition();
    if (xEquipment != null && yEquipment != null)
    {
      if (xEquipment.Value != CharacterInfoForEquipment.eEQUIPMENT.SUB1
        && yEquipment.Value != CharacterInfoForEquipment.eEQUIPMENT.SUB1)
      {
        compared = x.Master.GetClassCode().CompareTo(y.Master.GetClassCode());
        if (compared == 0)
        {
          compared = xEquipment.Value.CompareTo(yEquipment.Value);
        }
      }
      else
      {
        compared = xEquipment.Value.CompareTo(yEquipment.Value);
        if (compared == 0)
        {
          compared = SortBySupportedEquipment(x, y);
        }
      }
    }
    else
    {
      // Reversing the operands puts the item that has a slot first, since true compares greater
      // than false.
      compared = yEquipment.HasValue.CompareTo(xEquipment.HasValue);
      if (compared == 0)
      {
        var xIsSetEquipment = x.IsSetEquipment();
        var yIsSetEquipment = y.IsSetEquipment();
        compared = yIsSetEquipment.CompareTo(xIsSetEquipment);
        if (compared == 0)
        {
          compared = SortByAvail(x, y);
        }
      }
    }
    return compared;
  }

  /// <summary>
  /// An item is selectable when it can evolve and its materials suffice, and selectable items come
  /// first. When both are selectable, equipped ones are ordered as in the enhance base sort, and
  /// unequipped ones by level descending, rarity ascending and master id ascending. Otherwise the
  /// order is level descending, rarity descending and master id ascending.
  /// </summary>
  public static int RecommendSortForEvolveBaseSelect(ItemInfo x, ItemInfo y)
  {
    var compared = 0;
    var isXSelectable = x.CanEvolve() && !G.StackedItemInventory.HaveNotEnoghMaterial(x);
    var isYSelectable = y.CanEvolve() && !G.StackedItemInventory.HaveNotEnoghMaterial(y);
    var xEquipment = x.GetEquipmentPosition();
    var yEquipment = y.GetEquipmentPosition();
    // True only when both items are selectable.
    if (isXSelectable && isYSelectable != false)
    {
      if (xEquipment != null && yEquipment != null)
      {
        if (xEquipment.Value != CharacterInfoForEquipment.eEQUIPMENT.SUB1
          && yEquipment.Value != CharacterInfoForEquipment.eEQUIPMENT.SUB1)
        {
          compared = x.Master.GetClassCode().CompareTo(y.Master.GetClassCode());
          if (compared == 0)
          {
            compared = xEquipment.Value.CompareTo(yEquipment.Value);
          }
        }
        else
        {
          compared = xEquipment.Value.CompareTo(yEquipment.Value);
          if (compared == 0)
          {
            compared = SortBySupportedEquipment(x, y);
          }
        }
      }
      else
      {
        compared = yEquipment.HasValue.CompareTo(xEquipment.HasValue);
        if (compared == 0)
        {
          compared = y.Level.CompareTo(x.Level);
          if (compared == 0)
          {
            compared = x.Master.DisplayRarity.CompareTo(y.Master.DisplayRarity);
            if (compared == 0)
            {
              compared = x.MasterItemId.CompareTo(y.MasterItemId);
            }
          }
        }
      }
    }
    else
    {
      compared = isYSelectable.CompareTo(isXSelectable);
      if (compared == 0)
      {
        compared = y.Level.CompareTo(x.Level);
        if (compared == 0)
        {
          compared = y.Master.DisplayRarity.CompareTo(x.Master.DisplayRarity);
          if (compared == 0)
          {
            compared = x.MasterItemId.CompareTo(y.MasterItemId);
          }
        }
      }
    }
    return compared;
  }

  /// <summary>
  /// 同一クラスはレア度が高いほうが上に
  /// 基本強化アイテムは、装備者と同一クラスアイテムが一番上
  /// </summary>
  public static int RecommendSortForEnhanceMaterialSelect(ItemInfo x, ItemInfo y, ItemInfo baseItem)
  {
    // The base item's class decides which enhance materials are listed first.
    var equippedClass = baseItem.Master.GetClassCode();
    var xClass = x.Master.GetClassCode();
    var yClass = y.Master.GetClassCode();
    var compared = 0;

    // Both enhance materials: same class orders by rarity descending; otherwise the base item's
    // class wins, and unrelated classes go by class code.
    if (x.Master.IsEnhanceMaterial && y.Master.IsEnhanceMaterial)
    {
      if (xClass == yClass)
      {
        compared = y.Master.DisplayRarity.CompareTo(x.Master.DisplayRarity);
      }
      else if (xClass == equippedClass)
      {
        compared = -1;
      }
      else if (yClass == equippedClass)
      {
        compared = 1;
      }
      else
      {
        compared = xClass.CompareTo(yClass);
      }
    }
    else
    {
      // Enhance materials first, then skill materials, then items that level up the base item's
      // skill, then the lowest rarity first via SortByDisavail.
      compared = y.Master.IsEnhanceMaterial.CompareTo(x.Master.IsEnhanceMaterial);
      if (compared == 0)
      {
        if (x.Master.IsSkillMaterial && y.Master.IsSkillMaterial)
        {
          compared = y.Master.DisplayRarity.CompareTo(x.Master.DisplayRarity);
        }
        else
        {
          compared = y.Master.IsSkillMaterial.CompareTo(x.Master.IsSkillMaterial);
          if (compared == 0)
          {
            var isXEXPMaterial = baseItem.IsSkillLevelupItem(x);
            var isYEXPMaterial = baseItem.IsSkillLevelupItem(y);
            compared = isYEXPMaterial.CompareTo(isXEXPMaterial);
            if (compared == 0)
            {
              compared = SortByDisavail(x, y);
            }
          }
        }
      }
    }
    return compared;
  }

  /// <summary>
  /// Order: sale-only materials first by rarity descending, then free items (neither equipped nor
  /// guarded) with the lowest rarity first, then guarded items by SortByAvail, and finally equipped
  /// unguarded items through the enhance base sort.
  /// </summary>
  public static int RecommendSortForItemInventory(ItemInfo x, ItemInfo y)
  {
    var compared = 0;
    if (x.Master.IsSaleOnlyMaterial && y.Master.IsSaleOnlyMaterial)
    {
      compared = y.Master.DisplayRarity.CompareTo(x.Master.DisplayRarity);
    }
    else
    {
      compared = y.Master.IsSaleOnlyMaterial.CompareTo(x.Master.IsSaleOnlyMaterial);
      if (compared == 0)
      {
        // Guarded items count as not free, so they stay with equipped ones instead of joining the
        // free group.
        bool xNotEquip = !x.IsEquiped() && !x.IsItemGuarded;
        bool yNotEquip = !y.IsEquiped() && !y.IsItemGuarded;

        if (xNotEquip && yNotEquip != false)
        {
          compared = SortByDisavail(x, y);
        }
        else
        {
          compared = yNotEquip.CompareTo(xNotEquip);
          if (compared == 0)
          {
            if (x.IsItemGuarded && y.IsItemGuarded)
            {
              compared = SortByAvail(x, y);
            }
            else
            {
              compared = y.IsItemGuarded.CompareTo(x.IsItemGuarded);
              if (compared == 0)
              {
                compared = RecommendSortForEnhanceBaseSelect(x, y);
              }
            }
          }
        }
      }
    }
    return compared;
  }

  /// <summary>
  /// Higher rarity first, then master id ascending, then higher level first.
  /// </summary>
  static int SortByAvail(ItemInfo x, ItemInfo y)
  {
    int compared;
    compared = y.Master.DisplayRarity.CompareTo(x.Master.DisplayRarity);
    if (compared == 0)
    {
      compared = x.MasterItemId.CompareTo(y.MasterItemId);
      if (compared == 0)
      {
        compared = y.Level.CompareTo(x.Level);
      }
    }
    return compared;
  }

  /// <summary>
  /// Mirror of SortByAvail for rarity and level: lower rarity first, then master id ascending, then
  /// lower level first.
  /// </summary>
  static int SortByDisavail(ItemInfo x, ItemInfo y)
  {
    int compared;
    compared = x.Master.DisplayRarity.CompareTo(y.Master.DisplayRarity);
    if (compared == 0)
    {
      compared = x.MasterItemId.CompareTo(y.MasterItemId);
      if (compared == 0)
      {
        compared = x.Level.CompareTo(y.Level);
      }
    }
    return compared;
  }

  /// <summary>
  /// Class code ascending, then higher rarity first, then master id ascending.
  /// </summary>
  static int SortBySupportedEquipment(ItemInfo x, ItemInfo y)
  {
    var compared = x.Master.GetClassCode().CompareTo(y.Master.GetClassCode());
    if (compared == 0)
    {
      compared = y.Master.DisplayRarity.CompareTo(x.Master.DisplayRarity);
      if (compared == 0)
      {
        if (x.Master.GetClassCode() == y.Master.GetClassCode())
        {
          compared = x.MasterItemId.CompareTo(y.MasterItemId);
        }
      }
    }
    return compared;
  }
}
