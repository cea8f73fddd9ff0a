/*
 * Holds one character's equipped item ids as region → slot → id and resolves them against an
 * inventory list for display and battle status. The constructors and every setter go through
 * Equip, which deletes a slot instead of storing 0, and Swap removes any slot it sets to 0. So a
 * stored id is never 0, and Get answers 0 for an empty or unknown slot. The eEQUIPMENT overloads
 * map through ToRegionSlot to a region and slot. The id list properties read fixed slot orders,
 * and the status methods resolve those ids through FindItem, skipping ids not found in Inventory.
 * ToList and ConvertCostumeEquipment turn the slots back into API records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LANRIVEX.Tables;

namespace LANRIVEX.Utils
{
    /// <summary>
    /// キャラクター一人の装備。部位(region)と枠(slot、1から)ごとに所持アイテムのIDを持ち、
    /// アイテムの中身は Inventory から引く。IDが0の枠は空き。
    /// </summary>
    public class Equipment
    {
        /// <summary>
        /// 装備部位。値はサーバーの region と同じ。
        /// </summary>
        public enum eEQUIPMENT_REGION : byte
        {
            /// <summary>
            /// Values count up from 1, so HEAD is 2, BODY 3, ACCESSORY 4 and NORMAL 5. The
            /// constructors cast the server's region number straight to this type, so an unlisted
            /// value becomes its own Items key.
            /// </summary>
            WEAPON = 1,
            HEAD,
            BODY,
            ACCESSORY,
            /// <summary>サブ(アシスト)装備</summary>
            NORMAL,

            /// <summary>
            /// WEBPON and ASSIST are aliases with the same values as WEAPON and NORMAL, so either
            /// name reaches the same Items key.
            /// </summary>
            WEBPON = WEAPON,
            ASSIST = NORMAL,
        }

        /// <summary>
        /// A region plus a slot number: the form ToRegionSlot returns and the RegionSlot overloads
        /// of Get, GetItemInfo and Equip take.
        /// </summary>
        [Serializable]
        public class RegionSlot
        {
            public eEQUIPMENT_REGION Region;
            public byte Slot;
        }

        public Equipment()
        {
            // Both collections start empty and non-null, so Get and FindItem work on a default
            // instance.
            Items = new Dictionary<eEQUIPMENT_REGION, Dictionary<byte, ulong>>();
            Inventory = new List<ItemInfo>();
        }

        public Equipment( List<LANRIVEX.Api.Equipment> equipment, List<ItemInfo> inventory )
            : this()
        {
            // Replaces the empty list from this() with the caller's list itself; a null inventory
            // is allowed because FindItem returns null for it.
            Inventory = inventory;
            if ( equipment != null )
            {
                foreach ( LANRIVEX.Api.Equipment equip in equipment )
                {
                    // Goes through Equip, so an entry with item id 0 stores nothing, and a later
                    // entry for the same region and slot overwrites an earlier one.
                    Equip( (eEQUIPMENT_REGION)equip.Region, (byte)equip.Slot, equip.ItemId );
                }
            }
        }

        /// <summary>
        /// 外装は部位ごとに一枠。
        /// </summary>
        public Equipment( List<LANRIVEX.Api.CostumeEquipment> costumes, List<ItemInfo> inventory )
            : this()
        {
            Inventory = inventory;
            if ( costumes != null )
            {
                foreach ( LANRIVEX.Api.CostumeEquipment costume in costumes )
                {
                    // Every costume goes to slot 1 of its region, so with two costumes for one
                    // region only the later one stays.
                    Equip( (eEQUIPMENT_REGION)costume.Region, 1, costume.ItemId );
                }
            }
        }

        /// <summary>
        /// 部位 → 枠 → アイテムID
        /// </summary>
        public Dictionary<eEQUIPMENT_REGION, Dictionary<byte, ulong>> Items { get; private set; }

        public List<ItemInfo> Inventory { get; private set; }

        /// <summary>
        /// Maps the six main equipment types to their region and slot; every other value falls to
        /// NORMAL slot 1.
        /// </summary>
        public static RegionSlot ToRegionSlot( CharacterInfoForEquipment.eEQUIPMENT type )
        {
            switch ( type )
            {
                case CharacterInfoForEquipment.eEQUIPMENT.WEAPON1: return new RegionSlot { Region = eEQUIPMENT_REGION.WEAPON, Slot = 1 };
                case CharacterInfoForEquipment.eEQUIPMENT.WEAPON2: return new RegionSlot { Region = eEQUIPMENT_REGION.WEAPON, Slot = 2 };
                case CharacterInfoForEquipment.eEQUIPMENT.WEAPON3: return new RegionSlot { Region = eEQUIPMENT_REGION.WEAPON, Slot = 3 };
                case CharacterInfoForEquipment.eEQUIPMENT.HEAD: return new RegionSlot { Region = eEQUIPMENT_REGION.HEAD, Slot = 1 };
                case CharacterInfoForEquipment.eEQUIPMENT.BODY: return new RegionSlot { Region = eEQUIPMENT_REGION.BODY, Slot = 1 };
                case CharacterInfoForEquipment.eEQUIPMENT.ACCESSORY: return new RegionSlot { Region = eEQUIPMENT_REGION.ACCESSORY, Slot = 1 };
                default: return new RegionSlot { Region = eEQUIPMENT_REGION.NORMAL, Slot = 1 };
            }
        }

        public ulong Get( eEQUIPMENT_REGION region, byte slot )
        {
            Dictionary<byte, ulong> slots;
            ulong id;
            // Answers 0 for a missing region and for a missing slot alike; since 0 is never
            // stored, 0 always means empty.
            if ( Items.TryGetValue( region, out slots ) && slots.TryGetValue( slot, out id ) )
            {
                return id;
            }
            return 0;
        }

        public ulong Get( RegionSlot regionSlot )
        {
            return Get( regionSlot.Region, regionSlot.Slot );
        }

        public ulong Get( CharacterInfoForEquipment.eEQUIPMENT type )
        {
            return Get( ToRegionSlot( type ) );
        }

        /// <summary>
        /// 空きの枠や、Inventory に無いIDは null。
        /// </summary>
        public ItemInfo GetItemInfo( CharacterInfoForEquipment.eEQUIPMENT type )
        {
            return FindItem( Get( type ) );
        }

        public ItemInfo GetItemInfo( RegionSlot regionSlot )
        {
            return FindItem( Get( regionSlot ) );
        }

        /// <summary>
        /// 0 を装備すると枠は空く。
        /// </summary>
        public void Equip( eEQUIPMENT_REGION region, byte slot, ulong itemId )
        {
            if ( itemId == 0 )
            {
                if ( Items.ContainsKey( region ) )
                {
                    // Only the slot is removed; the region's inner dictionary stays even when it
                    // becomes empty, which SubItemIds guards against.
                    Items[ region ].Remove( slot );
                }
                return;
            }
            // Regions are created lazily, on the first non-zero equip.
            if ( !Items.ContainsKey( region ) )
            {
                Items.Add( region, new Dictionary<byte, ulong>() );
            }
            // Indexer assignment, so equipping an occupied slot replaces its id.
            Items[ region ][ slot ] = itemId;
        }

        public void Equip( RegionSlot regionSlot, ulong itemId )
        {
            Equip( regionSlot.Region, regionSlot.Slot, itemId );
        }

        public void Equip( CharacterInfoForEquipment.eEQUIPMENT type, ulong itemId )
        {
            Equip( ToRegionSlot( type ), itemId );
        }

        public void Remove( CharacterInfoForEquipment.eEQUIPMENT type )
        {
            // Equipping 0 deletes the mapped slot.
            Equip( type, 0 );
        }

        public bool IsEquipedItem( ulong itemId )
        {
            // Scans every region; 0 is rejected first because an empty slot is absent rather than
            // holding 0.
            return itemId != 0 && Items.Values.Any( slots => slots.ContainsValue( itemId ) );
        }

        /// <summary>
        /// 二つのアイテムの装備位置を入れ替える。装備していない方の位置は空く。
        /// </summary>
        public void Swap( ulong itemIdA, ulong itemIdB )
        {
            // Example: A=10 in WEAPON 1 and B=20 in HEAD 1 become 20 and 10. If B=0, A's slot is
            // set to 0 and then removed below. If A equals B, nothing changes.
            foreach ( Dictionary<byte, ulong> slots in Items.Values )
            {
                // The keys are copied first so values can be rewritten while looping over them.
                foreach ( byte slot in slots.Keys.ToList() )
                {
                    if ( slots[ slot ] == itemIdA )
                    {
                        slots[ slot ] = itemIdB;
                    }
                    else if ( slots[ slot ] == itemIdB )
                    {
                        slots[ slot ] = itemIdA;
                    }
                }
                // Drops the slots that became 0, so stored ids stay non-zero; the list copy lets
                // Remove run during the loop.
                foreach ( byte slot in slots.Where( pair => pair.Value == 0 ).Select( pair => pair.Key ).ToList() )
                {
                    slots.Remove( slot );
                }
            }
        }

        /// <summary>
        /// 部位と枠、参照する Inventory を写す。以後の変更は互いに及ばない。
        /// </summary>
        public void Copy( Equipment original )
        {
            // Each inner dictionary is rebuilt, so equipping on the copy leaves the original's
            // slots unchanged.
            Items = original.Items.ToDictionary( region => region.Key, region => new Dictionary<byte, ulong>( region.Value ) );
            // Inventory is the same list object as the original's, not a copy.
            Inventory = original.Inventory;
        }

        /// <summary>
        /// 武器1〜3、頭、胴、アクセサリの順の6枠。空きは0。
        /// </summary>
        public List<ulong> MainItemIds
        {
            get
            {
                // Built fresh on every call, always with six entries and 0 for each empty slot.
                return new List<ulong>()
                {
                    Get( eEQUIPMENT_REGION.WEAPON, 1 ),
                    Get( eEQUIPMENT_REGION.WEAPON, 2 ),
                    Get( eEQUIPMENT_REGION.WEAPON, 3 ),
                    Get( eEQUIPMENT_REGION.HEAD, 1 ),
                    Get( eEQUIPMENT_REGION.BODY, 1 ),
                    Get( eEQUIPMENT_REGION.ACCESSORY, 1 ),
                };
            }
        }

        public List<ulong> WeaponItemIds
        {
            // The first three entries of MainItemIds, which are weapon slots 1 to 3.
            get { return MainItemIds.GetRange( 0, 3 ); }
        }

        /// <summary>
        /// サブ枠の1番から、開放されている枠数(装備済みの最大の枠がそれより後ならそこまで)。
        /// </summary>
        public List<ulong> SubItemIds
        {
            get
            {
                // Example: with the constant at 3 and slots 1 and 6 filled, count becomes 6, and
                // the list is id, 0, 0, 0, 0, id. Slot 0 is never listed because the loop starts
                // at 1.
                int count = Constants.EQUIPMENT_DEFAULT_REGION_SLOTS_ASSIST;
                Dictionary<byte, ulong> slots;
                // Count is checked because Max throws on an empty key set, which a region emptied
                // by Equip can leave behind.
                if ( Items.TryGetValue( eEQUIPMENT_REGION.NORMAL, out slots ) && slots.Count > 0 )
                {
                    count = System.Math.Max( count, slots.Keys.Max() );
                }
                List<ulong> ids = new List<ulong>();
                for ( int slot = 1; slot <= count; slot++ )
                {
                    ids.Add( Get( eEQUIPMENT_REGION.NORMAL, (byte)slot ) );
                }
                return ids;
            }
        }

        /// <summary>
        /// メイン6枠の後にサブ枠。並びは CharacterInfoForEquipment.eEQUIPMENT と同じ。
        /// </summary>
        public List<ulong> ItemIds
        {
            get
            {
                // MainItemIds returns a new list, so appending to it changes nothing stored.
                List<ulong> ids = MainItemIds;
                ids.AddRange( SubItemIds );
                return ids;
            }
        }

        /// <summary>
        /// 見た目に出るメイン6枠。呼ぶたびに新しいリスト。
        /// </summary>
        public List<ulong> ViewedItemIds
        {
            get { return MainItemIds; }
        }

        /// <summary>
        /// One record per occupied slot, in dictionary enumeration order; empty slots don't appear
        /// because they aren't stored.
        /// </summary>
        public List<LANRIVEX.Api.Equipment> ToList()
        {
            List<LANRIVEX.Api.Equipment> list = new List<LANRIVEX.Api.Equipment>();
            foreach ( KeyValuePair<eEQUIPMENT_REGION, Dictionary<byte, ulong>> region in Items )
            {
                foreach ( KeyValuePair<byte, ulong> slot in region.Value )
                {
                    list.Add( new LANRIVEX.Api.Equipment() { Region = (int)region.Key, Slot = slot.Key, ItemId = slot.Value } );
                }
            }
            return list;
        }

        /// <summary>
        /// Slot numbers are dropped, so a region with several slots gives several records with the
        /// same region; the costume constructor would put each of them back into slot 1.
        /// </summary>
        public List<LANRIVEX.Api.CostumeEquipment> ConvertCostumeEquipment()
        {
            List<LANRIVEX.Api.CostumeEquipment> list = new List<LANRIVEX.Api.CostumeEquipment>();
            foreach ( KeyValuePair<eEQUIPMENT_REGION, Dictionary<byte, ulong>> region in Items )
            {
                foreach ( KeyValuePair<byte, ulong> slot in region.Value )
                {
                    list.Add( new LANRIVEX.Api.CostumeEquipment() { Region = (int)region.Key, ItemId = slot.Value } );
                }
            }
            return list;
        }

        /// <summary>
        /// 宝石を除いたステータス。サブ装備はサブ装備の倍率をかける。
        /// </summary>
        public ItemBattleStatus GetDefaultStatus()
        {
            ItemBattleStatus status = new ItemBattleStatus();
            // An item whose id isn't found in Inventory adds nothing.
            foreach ( ItemInfo item in MainItems() )
            {
                status += item.CurrentLevelStatus();
            }
            foreach ( ItemInfo item in SubItems() )
            {
                status += item.CurrentLevelStatus( true );
            }
            return status;
        }

        /// <summary>
        /// メイン装備の宝石による効果(個々の効果とセット効果)。
        /// </summary>
        public ItemBattleStatus GetJewelEffectStatus()
        {
            ItemBattleStatus status = new ItemBattleStatus();
            // Only the six main slots are read here; sub items add no jewel effect.
            foreach ( ItemInfo item in MainItems() )
            {
                status += item.CurrentLevelJewelEffect() + item.CurrentLevelJewelSetEffect();
            }
            return status;
        }

        public ItemBattleStatus GetTotalStatus()
        {
            // Resolves the main items twice, once for each addend.
            return GetDefaultStatus() + GetJewelEffectStatus();
        }

        public override string ToString()
        {
            // Example: only weapon 1 holding 10, with three sub slots, gives "10,0,0,0,0,0,0,0,0".
            return string.Join( ",", ItemIds.Select( id => id.ToString() ).ToArray() );
        }

        ItemInfo FindItem( ulong id )
        {
            // 0 is the empty marker, so it is never looked up.
            if ( id == 0 || Inventory == null )
            {
                return null;
            }
            // Linear search that returns the first item with that id, or null.
            return Inventory.Find( item => item.Id == id );
        }

        IEnumerable<ItemInfo> MainItems()
        {
            // Drops ids that resolve to null, which includes every empty slot.
            return MainItemIds.Select( id => FindItem( id ) ).Where( item => item != null );
        }

        IEnumerable<ItemInfo> SubItems()
        {
            // Same as MainItems but over SubItemIds, whose length grows with the highest occupied
            // sub slot.
            return SubItemIds.Select( id => FindItem( id ) ).Where( item => item != null );
        }
    }
}
