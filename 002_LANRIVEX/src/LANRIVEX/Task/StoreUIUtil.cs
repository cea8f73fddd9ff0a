/*
 * Maps shop tabs to the server's exchange and product category numbers and to the stacked item
 * each tab spends, and keeps each tab's last-read time in local storage. Lookups search small pair
 * tables that are built again on every call. The exchange and product tables share one
 * category-to-type search, while the revenge table links each elemental revenge tab to its own
 * point item. The searches return the first match, or 0 or NONE when nothing matches, and
 * IsConsumeRealMoney reads 0 as no match. Read-time indexes follow the order of StoreTabItems.
 */
using LANRIVEX;
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX.Task;
using LANRIVEX.Api;
using LANRIVEX.Tables;
using LANRIVEX.Utils;

namespace LANRIVEX.Task {
    public static class StoreUIUtil
    {
        /// <summary>
        /// Tab order for the main shop. Saved read times are keyed by enum name, so reordering this
        /// list keeps each tab's value but changes which index callers must pass to
        /// SaveLastReadTime.
        /// </summary>
        public static readonly List<eSTORE_TYPE> StoreTabItems;
        /// <summary>
        /// Elemental revenge tabs. IsRevengeTypeStore tests membership here, apart from the pair
        /// table that maps these same types to items.
        /// </summary>
        public static readonly List<eSTORE_TYPE> RevengeStoreTabItems;

        /// <summary>
        /// Prefix for storage keys; with the enum name appended, a key reads store_read_BARGAIN,
        /// for example.
        /// </summary>
        static readonly string readTimeKeyHeader;

        static StoreUIUtil()
        {
            StoreTabItems = new List<eSTORE_TYPE>()
            {
                eSTORE_TYPE.BARGAIN,
                eSTORE_TYPE.STONE,
                eSTORE_TYPE.ACCESSORY_AND_MATERIAL,
            };

            RevengeStoreTabItems = new List<eSTORE_TYPE>()
            {
                eSTORE_TYPE.REVENGE_ELEMENT_NONE,
                eSTORE_TYPE.REVENGE_ELEMENT_FIRE,
                eSTORE_TYPE.REVENGE_ELEMENT_WATER,
                eSTORE_TYPE.REVENGE_ELEMENT_TREE,
                eSTORE_TYPE.REVENGE_ELEMENT_LIGHT,
                eSTORE_TYPE.REVENGE_ELEMENT_DARK,
            };

            readTimeKeyHeader = "store_read_";
        }

        public static bool IsRevengeTypeStore( eSTORE_TYPE targetType)
        {
            // Linear membership test over the six revenge tabs; any other type, NONE included,
            // gives false.
            return RevengeStoreTabItems.Exists((type) => type == targetType);
        }

		public static int[] GetExchangeStoreCategorys()
		{
			// A new array on each call, so a caller may change it without affecting later calls.
			return new int[]{
				Constants.STORE_EXCHANGE_STORE_CATEGORY_SPECIAL,
				Constants.STORE_EXCHANGE_STORE_CATEGORY_ACCESSORY,
				Constants.STORE_EXCHANGE_STORE_CATEGORY_ARENA,
				Constants.STORE_EXCHANGE_STORE_CATEGORY_GUILD};
		}

		public static uint GetConsumeItemId( eSTORE_TYPE type)
		{
			switch( type )
			{
				case eSTORE_TYPE.BARGAIN:
					return (uint)Constants.STACKED_ITEM_MASTER_ID_FREE_STONE;
				case eSTORE_TYPE.STONE:
					return (uint)Constants.STACKED_ITEM_MASTER_ID_FREE_STONE;
				case eSTORE_TYPE.SPECIAL:
					return (uint)Constants.STACKED_ITEM_MASTER_ID_FREE_STONE;
				case eSTORE_TYPE.ACCESSORY_AND_MATERIAL:
					return (uint)Constants.STACKED_ITEM_MASTER_ID_STORE_POINT_HERO;
				case eSTORE_TYPE.LIMITED:
					return (uint)Constants.STACKED_ITEM_MASTER_ID_FREE_STONE;
				case eSTORE_TYPE.ARENA:
					return (uint)Constants.STACKED_ITEM_MASTER_ID_STORE_POINT_PVP;
                case eSTORE_TYPE.GUILD:
					return (uint)Constants.STACKED_ITEM_MASTER_ID_STORE_POINT_GUILD;
				// Types not listed above: a revenge tab gets its own point item, and anything
				// else, such as NONE, leaves the switch and gets the free stone item.
				default:
					uint id = RevengeStoreTypeToItemId( type );
					if (id != 0)
					{
						return id;
					}

					break;
			}

			return Constants.STACKED_ITEM_MASTER_ID_FREE_STONE;
		}

		/// <summary>
		/// Links a server category number to a shop tab type; both the exchange table and the
		/// product table use it.
		/// </summary>
		struct CategoryAndType
		{
			public int category;
			public eSTORE_TYPE type;
			public CategoryAndType( int category, eSTORE_TYPE type)
			{
				this.category = category;
				this.type = type;
			}
		}

		/// <summary>
		/// Returns the type of the first pair whose category matches. Only when no pair matches and
		/// the category is the revenge exchange category does the consume item id pick the element
		/// tab from the revenge table; otherwise the result is NONE.
		/// </summary>
		private static eSTORE_TYPE GetType( CategoryAndType[] pairData, int category, uint comsumeItemId)
		{
			for( int i = 0; i < pairData.Length; ++i)
			{
				if( pairData[ i].category == category)
				{
					return pairData[ i].type;
				}
			}

			if( category == Constants.STORE_EXCHANGE_STORE_CATEGORY_REVENGE)
			{
				return ItemIdToRevengeStoreType( comsumeItemId );
			}

			return eSTORE_TYPE.NONE;
		}

		private static int GetCategory( CategoryAndType[] pairData, eSTORE_TYPE type)
		{
			for( int i = 0; i < pairData.Length; ++i)
			{
				if( pairData[ i].type == type)
				{
					return pairData[ i].category;
				}
			}

			// 0 signals that the type is not in the table, and IsConsumeRealMoney depends on this.
			return 0;
		}

		/// <summary>
		/// Exchange categories, built fresh for every lookup in either direction.
		/// </summary>
		private static CategoryAndType[] ExchangePairData()
		{
			return new CategoryAndType[]{
				new CategoryAndType( Constants.STORE_EXCHANGE_STORE_CATEGORY_ACCESSORY, eSTORE_TYPE.ACCESSORY_AND_MATERIAL),
				new CategoryAndType( Constants.STORE_EXCHANGE_STORE_CATEGORY_ARENA, eSTORE_TYPE.ARENA),
				new CategoryAndType( Constants.STORE_EXCHANGE_STORE_CATEGORY_GUILD, eSTORE_TYPE.GUILD),
				new CategoryAndType( Constants.STORE_EXCHANGE_STORE_CATEGORY_SPECIAL, eSTORE_TYPE.SPECIAL)
			};
		}

		struct TypeAndConsumeItemId
		{
			public eSTORE_TYPE type;
			public uint Id;

			public TypeAndConsumeItemId( eSTORE_TYPE type, uint id)
			{
				this.type = type;
				this.Id = id;
			}
		}

		/// <summary>
		/// One point item per elemental revenge tab; both directions of the revenge lookup search
		/// this table and take the first match.
		/// </summary>
		private static TypeAndConsumeItemId[] RevengePairData()
		{
			return new TypeAndConsumeItemId[]{
				new TypeAndConsumeItemId( eSTORE_TYPE.REVENGE_ELEMENT_NONE, (uint)Constants.STACKED_ITEM_MASTER_ID_STORE_POINT_REVENGE_NONE),
				new TypeAndConsumeItemId( eSTORE_TYPE.REVENGE_ELEMENT_FIRE, (uint)Constants.STACKED_ITEM_MASTER_ID_STORE_POINT_REVENGE_FIRE), 
				new TypeAndConsumeItemId( eSTORE_TYPE.REVENGE_ELEMENT_WATER, (uint)Constants.STACKED_ITEM_MASTER_ID_STORE_POINT_REVENGE_WATER),
				new TypeAndConsumeItemId( eSTORE_TYPE.REVENGE_ELEMENT_TREE, (uint)Constants.STACKED_ITEM_MASTER_ID_STORE_POINT_REVENGE_TREE),
				new TypeAndConsumeItemId( eSTORE_TYPE.REVENGE_ELEMENT_LIGHT, (uint)Constants.STACKED_ITEM_MASTER_ID_STORE_POINT_REVENGE_LIGHT),
				new TypeAndConsumeItemId( eSTORE_TYPE.REVENGE_ELEMENT_DARK, (uint)Constants.STACKED_ITEM_MASTER_ID_STORE_POINT_REVENGE_DARK)
			};
		}

		private static eSTORE_TYPE ItemIdToRevengeStoreType( uint id)
		{
			TypeAndConsumeItemId[] data = RevengePairData();
			for( int i = 0; i < data.Length; ++i)
			{
				if( data[i].Id == id)
				{
					return data[ i].type;
				}
			}

			// An id that belongs to no revenge tab gives NONE, which GetType passes on to its
			// caller.
			return eSTORE_TYPE.NONE;
		}

		private static uint RevengeStoreTypeToItemId( eSTORE_TYPE type)
		{
			TypeAndConsumeItemId[] data = RevengePairData();
			for( int i = 0; i < data.Length; ++i)
			{
				if( data[i].type == type)
				{
					return data[ i].Id;
				}
			}

			// 0 tells GetConsumeItemId that the type is not a revenge tab, so it falls back to the
			// free stone item.
			return 0;
		}

		public static eSTORE_TYPE ExchangeCategoryToStoreType( int category, uint comsumeItemId)
		{
			return GetType( ExchangePairData(), category, comsumeItemId);
		}

		public static int StoreTypeToExchangeCategory( eSTORE_TYPE type)
		{
			return GetCategory( ExchangePairData(), type);
		}

		/// <summary>
		/// Product categories, the only ones IsConsumeRealMoney counts: LIMITED, STONE and BARGAIN.
		/// </summary>
		private static CategoryAndType[] ProductPairData()
		{
			return new CategoryAndType[]{
				new CategoryAndType( Constants.STORE_STORE_CATEGORY_LIMITED, eSTORE_TYPE.LIMITED),
				new CategoryAndType( Constants.STORE_STORE_CATEGORY_NO_BONUS, eSTORE_TYPE.STONE),
				new CategoryAndType( Constants.STORE_STORE_CATEGORY_WITH_BONUS, eSTORE_TYPE.BARGAIN)
			};
		}

		public static eSTORE_TYPE ProductCategoryToStoreType( int category, uint comsumeItemId)
		{
			return GetType( ProductPairData(), category, comsumeItemId);
		}

		public static int StoreTypeToProductCategory( eSTORE_TYPE type)
		{
			return GetCategory( ProductPairData(), type);
		}

		/// <summary>
		/// Balance of the item the tab spends. Stone ids read the user's total stone, cast to uint;
		/// any other id reads the stacked item inventory, so ARENA, for example, reads the count of
		/// its point item.
		/// </summary>
		public static uint GetConsumeItemCount( eSTORE_TYPE type)
		{
			uint id = GetConsumeItemId( type );

			if( EtcItemData.IsStoneType( id))
			{
				return (uint) G.UserInfo.stone.GetTotalStone();
			}

			return G.StackedItemInventory.GetCount(id);
		}
		
		public static bool UseTradeInformation( eSTORE_TYPE type)
		{
			return IsConsumeRealMoney(type);
		}
		
		public static bool IsConsumeRealMoney( eSTORE_TYPE type)
		{
			// True when the type has a product category, that is LIMITED, STONE or BARGAIN;
			// exchange and revenge types get 0 and so false.
			return StoreTypeToProductCategory( type ) != 0;
		}

		public static Texture GetLimitedStoreTexture( StoreItemData data)
		{
			// No banner code means no texture, so callers must handle a null result.
			if (string.IsNullOrEmpty(data.MasterProductItem.BannerCodeNullable))
			{
				return null;
			}

			return G.dataloadManager.LoadAsTexture("HomeIcons/" + data.MasterProductItem.BannerCode);
		}

        /// <summary>
        /// One entry per tab, in StoreTabItems order; a tab with nothing saved reads 0.
        /// </summary>
        public static List<int> LoadLastReadTimes()
        {
            List<int> lastReadTimes = new List<int>();
            for (int i = 0; i < StoreTabItems.Count; i++)
            {
                int oldTime = TerminalStorageParamator.Load(readTimeKeyHeader + StoreTabItems[i].ToString(), 0);
                lastReadTimes.Add( oldTime );
            }

            return lastReadTimes;
        }

        public static void SaveLastReadTime( int index, int time)
        {
            // index must be a valid position in StoreTabItems, or the list indexer throws
            // ArgumentOutOfRangeException.
            TerminalStorageParamator.Save(readTimeKeyHeader + StoreTabItems[index].ToString(), time);
        }
	}
}
