using System.Collections.Generic;

namespace LANRIVEX.Tables
{
	/// <summary>
	/// One episode of the main story: an area at one difficulty. Rows of episodedata are keyed by
	/// episode_id; fields are found by header name.
	/// </summary>
	public class EpisodeData
	{
		public ushort episode_id { get; protected set; }
		public string name { get; protected set; }
		public byte area_id { get; protected set; }
		public eSTAGE_DIFFICULTY stage_difficulty { get; protected set; }
		public uint model_npc_id { get; protected set; }
		/// <summary>予告に出すアイテム (0 は無し)</summary>
		public uint pickup_item_id { get; protected set; }
		/// <summary>予告の吹き出しを出すか</summary>
		public bool IsBalloonCheck { get; protected set; }
		/// <summary>吹き出しの文字列ID</summary>
		public uint balloon_message_id { get; protected set; }

		public EpisodeData( Dictionary<string, int> headerColumns, string[] codes )
		{
			episode_id			= ushort.Parse( codes[ headerColumns[ string.Empty ] ] );
			name				= codes[ headerColumns[ "name" ] ];
			area_id				= byte.Parse( codes[ headerColumns[ "area_id" ] ] );
			stage_difficulty	= (eSTAGE_DIFFICULTY)byte.Parse( codes[ headerColumns[ "stage_difficulty" ] ] );
			model_npc_id		= uint.Parse( codes[ headerColumns[ "model_npc_id" ] ] );
			pickup_item_id		= uint.Parse( codes[ headerColumns[ "pickup_item_id" ] ] );
			IsBalloonCheck		= codes[ headerColumns[ "balloon_check" ] ] != "0";
			balloon_message_id	= uint.Parse( codes[ headerColumns[ "balloon_message_id" ] ] );
		}

		/// <summary>
		/// The episodes in file order.
		/// </summary>
		public static List<EpisodeData> LoadFromCsv()
		{
			ParamHolder<ushort> paramHolder = new ParamHolder<ushort>();

			paramHolder.LoadFromCSV( "episodedata" );

			List<EpisodeData> dataList = new List<EpisodeData>();

			foreach( var lineData in paramHolder.lineDict )
			{
				dataList.Add( new EpisodeData( paramHolder.headerColumns, lineData.Value.Split( ',' ) ) );
			}

			return dataList;
		}

		/// <summary>
		/// Null when there is no such episode.
		/// </summary>
		public static EpisodeData Get( ushort episodeId )
		{
			return G.episodeDataHolder.Find( data => data.episode_id == episodeId );
		}

		public static EpisodeData Get( byte areaId, eSTAGE_DIFFICULTY difficulty )
		{
			return G.episodeDataHolder.Find( data => data.area_id == areaId && data.stage_difficulty == difficulty );
		}

		/// <summary>
		/// The episodes in ascending episode_id order.
		/// </summary>
		public static List<EpisodeData> GetAscs()
		{
			List<EpisodeData> list = new List<EpisodeData>( G.episodeDataHolder );
			list.Sort( ( EpisodeData x, EpisodeData y ) => { return x.episode_id.CompareTo( y.episode_id ); } );
			return list;
		}
	}
}
