/*
 * Names something by a type string, a master id and a count, for rewards, costs and exchange
 * goods. ItemName looks up the display name in the master table chosen by type, and EqualsValue
 * compares all three fields.
 */
using System;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    /// <summary>
    /// マスターIDと個数で表すアイテム。種類は Constants.ABSTRACT_ITEM_TYPE_* のいずれか。
    /// </summary>
    [Serializable()]
    public class MasterAbstractItem
    {
        [SerializeInfo("type", false)]
        public string Type { get; set; }

        [SerializeInfo("id", false)]
        public int Id { get; set; }

        [SerializeInfo("count", false)]
        public int Count { get; set; }

        public bool IsItem { get { return Type == Constants.ABSTRACT_ITEM_TYPE_ITEM; } }

        public bool IsStackedItem { get { return Type == Constants.ABSTRACT_ITEM_TYPE_STACKED_ITEM; } }

        public bool IsJewelItem { get { return Type == Constants.ABSTRACT_ITEM_TYPE_JEWEL; } }

        /// <summary>
        /// マスターデータの名前
        /// </summary>
        public string ItemName
        {
            get
            {
                // Type picks the table: item ids are cast to uint for LANRIVEX.Tables.Item, jewel
                // ids to ushort for LANRIVEX.Tables.Jewel, and every other type, stacked items
                // included, falls through to EtcItemData.
                if ( IsItem )
                {
                    return new LANRIVEX.Tables.Item( (uint)Id ).name_str_id;
                }
                if ( IsJewelItem )
                {
                    return new LANRIVEX.Tables.Jewel( (ushort)Id ).name;
                }
                return EtcItemData.Get( (uint)Id ).name_str_id;
            }
        }

        /// <summary>
        /// The argument must not be null.
        /// </summary>
        public bool EqualsValue( MasterAbstractItem masterAbstractItem )
        {
            return Type == masterAbstractItem.Type && Id == masterAbstractItem.Id && Count == masterAbstractItem.Count;
        }
    }
}
