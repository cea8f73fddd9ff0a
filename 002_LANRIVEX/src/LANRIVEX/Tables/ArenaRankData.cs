using System.Collections.Generic;

namespace LANRIVEX.Tables
{
	/// <summary>
	/// One arena rank: the lowest rate it holds, the next rank up and its event rewards. Rows of
	/// arenarankdata are keyed by rank_id; fields are found by header name.
	/// </summary>
	public class ArenaRankData
	{
		public byte rank_id { get; protected set; }
		public uint rate_min { get; protected set; }
		/// <summary>ひとつ上のランク (0 は最上位)</summary>
		public byte next_rank_id { get; protected set; }
		/// <summary>イベント終了時の石の報酬数</summary>
		public ushort stone_event_end { get; protected set; }
		/// <summary>イベント終了時のポイントの報酬数</summary>
		public ushort point_event_end { get; protected set; }

		public ArenaRankData( Dictionary<string, int> headerColumns, string[] codes )
		{
			rank_id			= byte.Parse( codes[ headerColumns[ string.Empty ] ] );
			rate_min		= uint.Parse( codes[ headerColumns[ "rate_min" ] ] );
			next_rank_id	= byte.Parse( codes[ headerColumns[ "next_rank_id" ] ] );
			stone_event_end	= ushort.Parse( codes[ headerColumns[ "stone_event_end" ] ] );
			point_event_end	= ushort.Parse( codes[ headerColumns[ "point_event_end" ] ] );
		}

		/// <summary>
		/// The ranks in file order (lowest first).
		/// </summary>
		public static List<ArenaRankData> LoadFromCsv()
		{
			ParamHolder<byte> paramHolder = new ParamHolder<byte>();

			paramHolder.LoadFromCSV( "arenarankdata" );

			List<ArenaRankData> dataList = new List<ArenaRankData>();

			foreach( var lineData in paramHolder.lineDict )
			{
				dataList.Add( new ArenaRankData( paramHolder.headerColumns, lineData.Value.Split( ',' ) ) );
			}

			return dataList;
		}

		/// <summary>
		/// Null for a rank the table lacks.
		/// </summary>
		public static ArenaRankData Get( byte rankId )
		{
			return G.arenaRankDataHolder.Find( data => data.rank_id == rankId );
		}

		/// <summary>
		/// The highest rate of this rank: one below the next rank's lowest rate, or the lowest rate
		/// itself for the top rank.
		/// </summary>
		public uint GetUpperRate()
		{
			ArenaRankData next = next_rank_id != 0 ? Get( next_rank_id ) : null;
			if( next == null )
			{
				return rate_min;
			}
			return next.rate_min - 1;
		}

		/// <summary>
		/// The ids of the count highest ranks, highest first.
		/// </summary>
		public static List<byte> PickupUpperRankList( int count )
		{
			List<ArenaRankData> ranks = new List<ArenaRankData>( G.arenaRankDataHolder );
			ranks.Sort( ( ArenaRankData x, ArenaRankData y ) => { return y.rate_min.CompareTo( x.rate_min ); } );

			List<byte> list = new List<byte>();
			for( int i = 0; i < count && i < ranks.Count; i++ )
			{
				list.Add( ranks[ i ].rank_id );
			}
			return list;
		}
	}
}
