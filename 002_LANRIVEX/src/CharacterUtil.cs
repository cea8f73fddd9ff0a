/*
 * Edits a class's equipment on a copy, sends it to the server and, on success, writes the returned
 * characters back into G.charactersEquipmentInfo. GetEquipItems and IsRegionItem decide which
 * owned items fit a region. FillRegion fills a region's open slots with the strongest free items,
 * sharing one set of used ids with its caller so an item is not placed twice in one call.
 * GetRecommendEquipment stops at the copy; the Api methods pass theirs to RequestEquip or send
 * several at once, and ReflectCharacters merges each reply.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LANRIVEX.Api;
using LANRIVEX.Tables;
using Equipment = LANRIVEX.Utils.Equipment;
using Item = LANRIVEX.Tables.Item;
using RegionSlot = LANRIVEX.Utils.Equipment.RegionSlot;

/// <summary>
/// キャラクターの装備まわり: 部位に装備できるアイテム、おすすめ装備の組み立て、装備変更APIの送信と G.charactersEquipmentInfo への反映。
/// </summary>
public static class CharacterUtil
{
    /// <summary>
    /// 外せない枠(空にできない枠)
    /// </summary>
    public static readonly List<RegionSlot> EquipmentMustRegionSlot = new List<RegionSlot>()
    {
        new RegionSlot { Region = Equipment.eEQUIPMENT_REGION.WEAPON, Slot = 1 },
        new RegionSlot { Region = Equipment.eEQUIPMENT_REGION.BODY, Slot = 1 },
    };

    /// <summary>
    /// そのクラスがその部位に装備できる所持アイテム。サブ枠はそのクラスの装備なら何でもよい。
    /// </summary>
    public static List<ItemInfo> GetEquipItems( Equipment.eEQUIPMENT_REGION region, eCLASS classCode )
    {
        // Filters the whole inventory by the item's class and by IsRegionItem for the region.
        return G.ItemInventory.Inventory.Where( item => item.Master.GetClassCode() == classCode && IsRegionItem( item.Master, region ) ).ToList();
    }

    static bool IsRegionItem( Item master, Equipment.eEQUIPMENT_REGION region )
    {
        switch ( region )
        {
            case Equipment.eEQUIPMENT_REGION.WEAPON: return master.GetMainCategory() == (byte)Item.eMainCategory.Weapon;
            case Equipment.eEQUIPMENT_REGION.HEAD: return master.IsHeadArmor();
            case Equipment.eEQUIPMENT_REGION.BODY: return master.IsBodyArmor();
            case Equipment.eEQUIPMENT_REGION.ACCESSORY: return master.GetMainCategory() == (byte)Item.eMainCategory.Accessory;
            // Any other region, such as the sub slots of NORMAL, takes any item of the class that
            // is not a material.
            default: return !master.IsMaterial;
        }
    }

    static CharacterInfoForEquipment GetCharacter( eCLASS classCode )
    {
        return G.charactersEquipmentInfo.Find( chara => chara.ClassCode == (byte)classCode );
    }

    /// <summary>
    /// ほかのキャラクターが装備しているアイテムのID
    /// </summary>
    static HashSet<ulong> OtherCharactersItemIds( CharacterInfoForEquipment character )
    {
        // Id 0 marks an empty slot, so it is left out of the set.
        return new HashSet<ulong>( G.charactersEquipmentInfo.Where( chara => chara.Id != character.Id ).SelectMany( chara => chara.Equipment.ItemIds ).Where( id => id != 0 ) );
    }

    static long BattlePower( ItemInfo item )
    {
        return (long)item.CurrentLevelStatusWithJewelEffect().TotalBattlePower;
    }

    /// <summary>
    /// 開放されている枠を、ほかで使っていないアイテムのうち戦力の高いものから順に埋める。
    /// </summary>
    static void FillRegion( Equipment equipment, Equipment.eEQUIPMENT_REGION region, eCLASS classCode, HashSet<ulong> used )
    {
        // The number of open slots in the region comes from G.RestrictionFeature; slots are
        // numbered from 1.
        int slots = G.RestrictionFeature.GetAvailableEquipmentSlotCont( region );
        // Strongest first, with equal power ordered by lower id. Example: ids 5 and 3 both at 100
        // and id 9 at 80, with two slots, give id 3 in slot 1 and id 5 in slot 2.
        List<ItemInfo> candidates = GetEquipItems( region, classCode )
            .Where( item => !used.Contains( item.Id ) )
            .OrderByDescending( item => BattlePower( item ) )
            .ThenBy( item => item.Id )
            .ToList();
        for ( int slot = 1; slot <= slots; slot++ )
        {
            // Slots beyond the candidates are set to 0, which empties them.
            ulong itemId = slot <= candidates.Count ? candidates[ slot - 1 ].Id : 0;
            equipment.Equip( region, (byte)slot, itemId );
            // Adding each placed id keeps later regions in the same call from taking it.
            used.Add( itemId );
        }
    }

    /// <summary>
    /// メイン装備を戦力の高いものに入れ替えた装備の写し。サブ装備はそのまま。キャラクターがいなければ null。
    /// </summary>
    public static CharacterInfoForEquipment GetRecommendEquipment( eCLASS classCode )
    {
        CharacterInfoForEquipment current = GetCharacter( classCode );
        if ( current == null )
        {
            return null;
        }
        // Works on a copy so G.charactersEquipmentInfo stays as it is.
        CharacterInfoForEquipment recommend = current.Clone();
        HashSet<ulong> used = OtherCharactersItemIds( current );
        // Items in the sub slots are reserved, so the main slots cannot take them and the sub
        // slots stay unchanged.
        used.UnionWith( recommend.SubEquipments.Where( id => id != 0 ) );
        // Regions are filled in this order, so if an item fits two regions the earlier one gets
        // it.
        FillRegion( recommend.Equipment, Equipment.eEQUIPMENT_REGION.WEAPON, classCode, used );
        FillRegion( recommend.Equipment, Equipment.eEQUIPMENT_REGION.HEAD, classCode, used );
        FillRegion( recommend.Equipment, Equipment.eEQUIPMENT_REGION.BODY, classCode, used );
        FillRegion( recommend.Equipment, Equipment.eEQUIPMENT_REGION.ACCESSORY, classCode, used );
        return recommend;
    }

    /// <summary>
    /// 一枠の装備を変える(0 は外す)。同じキャラクターのほかの枠にあるアイテムなら、そちらは外す。
    /// 終わったら G.charactersEquipmentInfo を更新して onFinish を呼ぶ。
    /// </summary>
    public static void ApiChangeEquipment( eCLASS classCode, RegionSlot regionSlot, ulong itemId, Action onFinish )
    {
        CharacterInfoForEquipment character = GetCharacter( classCode ).Clone();
        // 0 means remove, and 0 also marks empty slots, so the search for duplicates is skipped.
        if ( itemId != 0 )
        {
            foreach ( LANRIVEX.Api.Equipment equipped in character.Equipment.ToList().Where( equip => equip.ItemId == itemId ) )
            {
                // The item first leaves any other slot of this character. Example: item 42 in
                // NORMAL slot 2 moved to WEAPON slot 1 leaves NORMAL slot 2 at 0.
                character.Equipment.Equip( (Equipment.eEQUIPMENT_REGION)equipped.Region, (byte)equipped.Slot, 0 );
            }
        }
        character.Equipment.Equip( regionSlot, itemId );
        RequestEquip( character, LANRIVEX.Tables.ApiErrorConfig.eSCREENID.EQUIP_TOP, onFinish );
    }

    public static void ApiRemoveSubEquipmentAll( eCLASS classCode )
    {
        CharacterInfoForEquipment character = GetCharacter( classCode ).Clone();
        // Empties NORMAL slots 1 through the number of sub equipments.
        for ( int slot = 1; slot <= character.SubEquipments.Count; slot++ )
        {
            character.Equipment.Equip( Equipment.eEQUIPMENT_REGION.NORMAL, (byte)slot, 0 );
        }
        RequestEquip( character, LANRIVEX.Tables.ApiErrorConfig.eSCREENID.EQUIP_TOP, null );
    }

    /// <summary>
    /// サブ枠を、どのキャラクターも装備していないアイテムのうち戦力の高いものから順に埋め直す。
    /// </summary>
    public static void ApiAutoSubEquipmentAll( eCLASS classCode )
    {
        CharacterInfoForEquipment current = GetCharacter( classCode );
        CharacterInfoForEquipment character = current.Clone();
        HashSet<ulong> used = OtherCharactersItemIds( current );
        // This character's main equipment is reserved too, so FillRegion chooses among items not
        // worn by other characters or in this one's main slots.
        used.UnionWith( character.MainEquipment.Where( id => id != 0 ) );
        FillRegion( character.Equipment, Equipment.eEQUIPMENT_REGION.NORMAL, classCode, used );
        RequestEquip( character, LANRIVEX.Tables.ApiErrorConfig.eSCREENID.EQUIP_TOP, null );
    }

    static void RequestEquip( CharacterInfoForEquipment character, LANRIVEX.Tables.ApiErrorConfig.eSCREENID screenId, Action onFinish )
    {
        CharacterEquipRequest request = new CharacterEquipRequest();
        request.CharacterEquipment = ToCharacterEquipment( character );
        ApiCharacterEquip api = new ApiCharacterEquip( request );
        // The first callback runs on success: it merges the returned character, then calls
        // onFinish. The second callback does nothing.
        api.Initialize( screenId, data =>
        {
            ReflectCharacters( new List<Character>() { ( (ApiCharacterEquip)data ).ApiResponse.Value.Character } );
            if ( onFinish != null )
            {
                onFinish();
            }
        }, ( data, action ) => { } );
        WebRequestManager.WebRequest( api );
    }

    /// <summary>
    /// 複数キャラクターの装備をまとめて変える。終わったら G.charactersEquipmentInfo を更新して onFinish を呼ぶ。
    /// </summary>
    public static void ApiChangeEquipmentAll( List<CharacterInfoForEquipment> characters, Action onFinish )
    {
        CharacterEquipAllRequest request = new CharacterEquipAllRequest();
        // Null entries are skipped.
        request.CharacterEquipments = characters.Where( chara => chara != null ).Select( chara => ToCharacterEquipment( chara ) ).ToList();
        ApiCharacterEquipAll api = new ApiCharacterEquipAll( request );
        api.Initialize( LANRIVEX.Tables.ApiErrorConfig.eSCREENID.CHARACTER_TOP, data =>
        {
            ReflectCharacters( ( (ApiCharacterEquipAll)data ).ApiResponse.Value.Characters );
            if ( onFinish != null )
            {
                onFinish();
            }
        }, ( data, action ) => { } );
        WebRequestManager.WebRequest( api );
    }

    static CharacterEquipment ToCharacterEquipment( CharacterInfoForEquipment character )
    {
        CharacterEquipment equipment = new CharacterEquipment();
        equipment.CharacterId = (int)character.Id;
        equipment.Equipment = character.Equipment.ToList();
        return equipment;
    }

    /// <summary>
    /// サーバーから返ったキャラクターで G.charactersEquipmentInfo の同じIDのものを置き換える(購読者に通知される)。
    /// </summary>
    static void ReflectCharacters( List<Character> characters )
    {
        // Works on a copy of the list and assigns the whole list at the end, so
        // G.charactersEquipmentInfo is set once per reply.
        List<CharacterInfoForEquipment> list = new List<CharacterInfoForEquipment>( G.charactersEquipmentInfo );
        foreach ( Character character in characters )
        {
            int index = list.FindIndex( chara => chara.Id == (uint)character.Id );
            CharacterInfoForEquipment info = new CharacterInfoForEquipment( character );
            if ( index < 0 )
            {
                // A returned character whose id is not yet in the list is appended.
                list.Add( info );
            }
            else
            {
                list[ index ] = info;
            }
        }
        G.charactersEquipmentInfo = list;
    }
}
