/*
 * Holds a character's identity, appearance codes and two equipment sets, the real equipment and a
 * costume set that overrides what is shown, all built from a Character and an item list. Refresh
 * fills every property, and Clone copies them into a fresh instance with rebuilt Equipment
 * objects. The status getters ask only the real equipment. Visible-item lookups try the costume
 * set first and fall back to the real equipment, turning item ids into master item ids through a
 * list of ItemInfo. ChangeVisibleItemId edits the costume set and updates the cached visible
 * master ids for head, body and weapon.
 */
using System;
using System.Collections.Generic;
using LANRIVEX.Api;
using LANRIVEX.Tables;
using LANRIVEX;
using Equipment = LANRIVEX.Utils.Equipment;

public class CharacterInfoForEquipment
{
    /// <summary>
    /// Members 0 to 6 are slot positions, and the later names are aliases with the same values, so
    /// a cast or Enum.IsDefined accepts either name. GetEquipmentType relies on these values
    /// matching positions in Equipment.ItemIds.
    /// </summary>
    public enum eEQUIPMENT : byte
    {
        WEAPON1 = 0,
        WEAPON2 = 1,
        WEAPON3 = 2,
        HEAD = 3,
        BODY = 4,
        ACCESSORY = 5,
        SUB1 = 6,

        WEAPON = WEAPON1,
        WEBPON_1 = WEAPON1,
        Main_0 = WEAPON1,
        Main_1 = WEAPON2,
        Main_2 = WEAPON3,
        Helmet = HEAD,
        Armor1 = BODY,
        Accessory = ACCESSORY,
        ARTS = SUB1,
    }

    /// <summary>
    /// Only Equipment is created here, so LookingEquipment stays null until something assigns it;
    /// Clone uses this constructor and sets every property afterwards.
    /// </summary>
    public CharacterInfoForEquipment()
    {
        Equipment = new Equipment();
    }
    /// <summary>
    /// Chains to the two-argument constructor, using the global item inventory as the item source.
    /// </summary>
    public CharacterInfoForEquipment(Character character)
        : this(character, G.ItemInventory.Inventory)
    {
    }

    public CharacterInfoForEquipment(
        Character character,
        List<ItemInfo> inventory)
    {
        Refresh(character, inventory);
    }

    public uint Id { get; set; }

    public string Name { get; set; }

    public byte ClassCode { get; set; }

    public uint HairCode { get; set; }

    public uint FaceCode { get; set; }

    public int VoiceCode { get; set; }

    public Equipment Equipment { get; set; }

    public bool visibleHeadEquipment { get; set; }

    public Equipment LookingEquipment { get; set; }

    /// <summary>
    /// This is read from Equipment at call time, so after Refresh replaces Equipment it reflects
    /// the new object.
    /// </summary>
    public List<UInt64> MainEquipment
    {
        get
        {
            return Equipment.MainItemIds;
        }
    }

    public List<UInt64> SubEquipments
    {
        get
        {
            return Equipment.SubItemIds;
        }
    }

    public uint VisibleHeadMasterItemId { get; private set; }
    public uint VisibleBodyMasterItemId { get; private set; }
    public uint VisibleWeaponMasterItemId { get; private set; }

    /// <summary>
    /// Equipment and LookingEquipment are replaced by new objects here, so references held to the
    /// old ones stop tracking this character.
    /// </summary>
    public void Refresh(Character character, List<ItemInfo> inventory)
    {
        Id = (uint)character.Id;
        Name = character.Name;
        ClassCode = (byte)character.ClassCode;
        HairCode = (uint)character.Avatar.HairCode;
        FaceCode = (uint)character.Avatar.FaceCode;
        VoiceCode = character.Avatar.VoiceCode;
        Equipment = new Equipment(character.Equipment, inventory);
        visibleHeadEquipment = character.VisibleHeadEquipment;
        LookingEquipment = new Equipment(character.CostumeEquipment, inventory);
        VisibleHeadMasterItemId = (uint)character.Avatar.HeadMasterItemId;
        VisibleBodyMasterItemId = (uint)character.Avatar.BodyMasterItemId;
        VisibleWeaponMasterItemId = (uint)character.Avatar.WeaponMasterItemId;
    }

    /// <summary>
    /// Both equipment sets are rebuilt from their ToList output, and each gets the same Inventory
    /// object the source set had.
    /// </summary>
    public CharacterInfoForEquipment Clone()
    {
        CharacterInfoForEquipment ret = new CharacterInfoForEquipment();

        ret.Id = Id;
        ret.Name = Name;
        ret.ClassCode = ClassCode;
        ret.HairCode = HairCode;
        ret.FaceCode = FaceCode;
        ret.VoiceCode = VoiceCode;
        ret.Equipment = new Equipment(Equipment.ToList(), Equipment.Inventory);
        ret.visibleHeadEquipment = visibleHeadEquipment;
        ret.LookingEquipment = new Equipment(LookingEquipment.ToList(), LookingEquipment.Inventory);
        ret.VisibleHeadMasterItemId = VisibleHeadMasterItemId;
        ret.VisibleBodyMasterItemId = VisibleBodyMasterItemId;
        ret.VisibleWeaponMasterItemId = VisibleWeaponMasterItemId;

        return ret;
    }

    /// <summary>
    /// The output is a comma-joined line of type name, Id, Name, ClassCode, HairCode, FaceCode and
    /// the equipment text; VoiceCode and the costume set are left out.
    /// </summary>
    public override string ToString()
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        sb.Append(this.GetType().Name);
        sb.Append(",");
        sb.Append(Id);
        sb.Append(",");
        sb.Append(Name);
        sb.Append(",");
        sb.Append(ClassCode);
        sb.Append(",");
        sb.Append(HairCode);
        sb.Append(",");
        sb.Append(FaceCode);
        sb.Append(",");
        sb.Append(Equipment.ToString());
        return sb.ToString();
    }

    public ItemBattleStatus GetTotalStatus()
    {
        return Equipment.GetTotalStatus();
    }

    public ItemBattleStatus GetDefaultStatus()
    {
        return Equipment.GetDefaultStatus();
    }

    /// <summary>
    /// Uses ItemBattleStatus subtraction, so the result is the part of the total that exceeds the
    /// default.
    /// </summary>
    public ItemBattleStatus GetDiffStatus()
    {
        return GetTotalStatus() - GetDefaultStatus();
    }

    /// <summary>
    /// IndexOf gives -1 for a missing id, which becomes 255 as a byte in an unchecked context; 255
    /// is undefined, so the method returns SUB1. An item found at position 4 returns BODY, and one
    /// at position 9 also falls back to SUB1.
    /// </summary>
    public eEQUIPMENT GetEquipmentType(uint itemId)
    {
        int index = Equipment.ItemIds.IndexOf(itemId);
        if (Enum.IsDefined(typeof(eEQUIPMENT), (byte)index))
        {
            return (eEQUIPMENT)(byte)index;
        }

        return eEQUIPMENT.SUB1;
    }

    /// <summary>
    /// CharacterIdからいずれかのClassCodeを返す。
    /// なければNONEを返す。
    /// </summary>
    public static eCLASS CharacterIdToClassCode(uint characterId)
    {
        CharacterInfoForEquipment charaInfo = G.charactersEquipmentInfo.Find(item => item.Id == characterId);
        if (charaInfo == null)
        {
            return eCLASS.NONE;
        }
        return (eCLASS)charaInfo.ClassCode;
    }

    /// <summary>
    /// 現在見えているアイテムのIDを返す。
    /// 現在見られている装備を表示しているワケではないが装備を表示するクラスだからここに入れておく。
    /// </summary>
    public List<UInt64> GetViewItemIds()
    {
        // Costume ids replace real ones slot by slot wherever they are nonzero: real [10,20,30]
        // with costume [0,55,0] gives [10,55,30]. The first list needs at least as many entries as
        // the costume list, or the indexing throws.
        List<UInt64> ret = Equipment.ViewedItemIds;
        List<UInt64> LookingItemIds = LookingEquipment.ViewedItemIds;

        for (int i = 0; i < LookingItemIds.Count; i++)
        {
            if (LookingItemIds[i] != 0)
            {
                ret[i] = LookingItemIds[i];
            }
        }

        return ret;
    }

    public UInt32 GetVisibleBodyItemMasterId(List<ItemInfo> items)
    {
        return GetVisibleItemMasterId(eEQUIPMENT.BODY, items);
    }

    public UInt32 GetVisibleHeadItemMasterId(List<ItemInfo> items)
    {
        // A hidden head slot reports 0 whatever is equipped.
        if (visibleHeadEquipment == false)
        {
            return 0;
        }

        return GetVisibleItemMasterId(eEQUIPMENT.HEAD, items);
    }

    /// <summary>
    /// Zero means an empty slot. Every nonzero id found in either set must exist in items, because
    /// the result of Find is dereferenced directly.
    /// </summary>
    public UInt32 GetVisibleItemMasterId(eEQUIPMENT index, List<ItemInfo> items)
    {
        UInt32 ret = 0;
        if (LookingEquipment != null)
        {
            UInt64 ItemId = LookingEquipment.Get(index);
            if (ItemId != 0)
            {
                ret = items.Find(tmp => tmp.Id == ItemId).MasterItemId;
            }
        }
        // A costume item whose master id is 0 also falls through to the real equipment.
        if (ret == 0)
        {
            UInt64 ItemId = Equipment.Get(index);
            if (ItemId != 0)
            {
                ret = items.Find(tmp => tmp.Id == ItemId).MasterItemId;
            }
        }
        return ret;
    }

    /// <summary>
    /// レイヤー合わせのため、IdをMasterIdに変換して調整する
    /// </summary>
    public void ChangeVisibleItemId(eEQUIPMENT Type, UInt64 Id, List<ItemInfo> items)
    {
        // A nonzero id puts the item in the costume slot, and zero clears that slot.
        if (Id != 0)
        {
            LookingEquipment.Equip(Type, Id);
        }
        else
        {
            LookingEquipment.Remove(Type);
        }
        // When no item is found, each case below falls back to the real equipment's item in the
        // same slot, and to 0 if that slot is empty too.
        ItemInfo item = items.Find(tmp => tmp.Id == Id);
        //Id == 0 でもnullのときがある。
        switch (Type)
        {
            case eEQUIPMENT.HEAD:
                if (visibleHeadEquipment == false)
                {
                    VisibleHeadMasterItemId = 0;
                }
                else
                {
                    if (item != null)
                    {
                        VisibleHeadMasterItemId = item.MasterItemId;
                    }
                    else
                    {
                        item = Equipment.GetItemInfo(Type);
                        VisibleHeadMasterItemId = item != null ? item.MasterItemId : 0;
                    }
                }
                break;
            // Body logs an error whenever the result is 0, whichever path set it.
            case eEQUIPMENT.BODY:
                if (item != null)
                {
                    VisibleBodyMasterItemId = item.MasterItemId;
                }
                else
                {
                    item = Equipment.GetItemInfo(Type);
                    VisibleBodyMasterItemId = item != null ? item.MasterItemId : 0;
                }

                if (VisibleBodyMasterItemId == 0)
                {
                    TriLogger.LogE("VisibleBodyMasterItemId is 0 ");
                }

                break;

            // The WEAPON and Main_0 aliases share this value, so they land here as well. Weapon
            // logs an error only on the fallback path. Slots not listed here change the costume
            // set but no cached id.
            case eEQUIPMENT.WEAPON1:
                if (item != null)
                {
                    VisibleWeaponMasterItemId = item.MasterItemId;
                }
                else
                {
                    item = Equipment.GetItemInfo(Type);
                    VisibleWeaponMasterItemId = item != null ? item.MasterItemId : 0;

                    if (VisibleWeaponMasterItemId == 0)
                    {
                        TriLogger.LogE("VisibleWeaponMasterItemId is 0");
                    }
                }
                break;
        }
    }
}
