using System.Collections.Generic;

namespace LANRIVEX.Tables
{
	/// <summary>
	/// One item of a drop group: drop_stageclear holds the stage clear rewards, drop_region the
	/// rewards of breaking a boss region. Rows are keyed by a line id and grouped by drop_id.
	/// </summary>
	public class ItemDrop
	{
		public byte drop_id { get; protected set; }
		public uint item_id { get; protected set; }
		/// <summary>報酬一覧に表示するか</summary>
		public bool pickup { get; protected set; }

		public ItemDrop( Dictionary<string, int> headerColumns, string[] codes )
		{
			drop_id		= byte.Parse( codes[ headerColumns[ "drop_id" ] ] );
			item_id		= uint.Parse( codes[ headerColumns[ "item_id" ] ] );
			pickup		= codes[ headerColumns[ "pickup" ] ] != "0";
		}

		public static Dictionary<byte, List<ItemDrop>> LoadFromCsv( string fileName )
		{
			ParamHolder<ushort> paramHolder = new ParamHolder<ushort>();

			paramHolder.LoadFromCSV( fileName );

			Dictionary<byte, List<ItemDrop>> dataDict = new Dictionary<byte, List<ItemDrop>>();

			foreach( var lineData in paramHolder.lineDict )
			{
				ItemDrop data = new ItemDrop( paramHolder.headerColumns, lineData.Value.Split( ',' ) );
				List<ItemDrop> list;
				if( !dataDict.TryGetValue( data.drop_id, out list ) )
				{
					list = new List<ItemDrop>();
					dataDict.Add( data.drop_id, list );
				}
				list.Add( data );
			}

			return dataDict;
		}

		/// <summary>
		/// An unknown group (0 is none) gives an empty list.
		/// </summary>
		public static List<ItemDrop> GetStageClearDropItems( byte dropId )
		{
			return GetDropItems( G.clearItemDropDataHolder, dropId );
		}

		public static List<ItemDrop> GetStageRegionDropItems( byte dropId )
		{
			return GetDropItems( G.regionItemDropDataHolder, dropId );
		}

		static List<ItemDrop> GetDropItems( Dictionary<byte, List<ItemDrop>> holder, byte dropId )
		{
			List<ItemDrop> list;
			if( holder != null && holder.TryGetValue( dropId, out list ) )
			{
				return list;
			}
			return new List<ItemDrop>();
		}

		/// <summary>
		/// The items of the list that are shown in the reward preview, in list order.
		/// </summary>
		public static List<ItemDrop> ChoicePickupItem( List<ItemDrop> items )
		{
			return items.FindAll( item => item.pickup );
		}
	}
}
