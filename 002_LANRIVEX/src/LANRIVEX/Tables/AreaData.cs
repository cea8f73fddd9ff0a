using System.Collections.Generic;

namespace LANRIVEX.Tables
{
	/// <summary>
	/// One area row of areadata, keyed by areaId; fields are found by header name.
	/// </summary>
	public class AreaData
	{
		/// <summary>エリアのカテゴリ</summary>
		public enum eCATEGORY : byte
		{
			NONE = 0,
			NORMAL,
			EVENT,
			SPECIAL,
			REVENGE,
		}

		/// <summary>
		/// エリアの表示タイプ. The six REVENGE_ values are consecutive, from REVENGE_NONE to
		/// REVENGE_DARK in element order.
		/// </summary>
		public enum eAreaType : byte
		{
			NONE = 0,
			Scenario1,
			Scenario2,
			Revenge1,
			Event1,
			Event2,
			Event3,
			GROWTH_POWERUP,
			GROWTH_EVOLVE,
			GROWTH_GOLD,
			REVENGE_NONE,
			REVENGE_FIRE,
			REVENGE_WATER,
			REVENGE_TREE,
			REVENGE_LIGHT,
			REVENGE_DARK,
		}

		public byte areaId { get; protected set; }
		public string name { get; protected set; }
		public eCATEGORY areaCategory { get; protected set; }
		public byte sortOrder { get; protected set; }
		public byte area_model_id { get; protected set; }
		/// <summary>"0000" when the area has no banner</summary>
		public string area_banner_id { get; protected set; }
		public eAreaType area_type_show { get; protected set; }

		public AreaData( Dictionary<string, int> headerColumns, string[] codes )
		{
			areaId				= byte.Parse( codes[ headerColumns[ string.Empty ] ] );
			name				= codes[ headerColumns[ "name" ] ];
			areaCategory		= (eCATEGORY)byte.Parse( codes[ headerColumns[ "area_category" ] ] );
			sortOrder			= byte.Parse( codes[ headerColumns[ "sort_order" ] ] );
			area_model_id		= byte.Parse( codes[ headerColumns[ "area_model_id" ] ] );
			area_banner_id		= codes[ headerColumns[ "area_banner_id" ] ];
			area_type_show		= (eAreaType)byte.Parse( codes[ headerColumns[ "area_type_show" ] ] );
		}

		public static Dictionary<byte, AreaData> LoadFromCsv()
		{
			ParamHolder<byte> paramHolder = new ParamHolder<byte>();

			paramHolder.LoadFromCSV( "areadata" );

			Dictionary<byte, AreaData> dataDict = new Dictionary<byte, AreaData>();

			foreach( var lineData in paramHolder.lineDict )
			{
				dataDict.Add( lineData.Key, new AreaData( paramHolder.headerColumns, lineData.Value.Split( ',' ) ) );
			}

			return dataDict;
		}

		/// <summary>
		/// Null for an area the table lacks.
		/// </summary>
		public static AreaData Get( byte areaId )
		{
			AreaData data;
			if( G.areaParamHolder != null && G.areaParamHolder.TryGetValue( areaId, out data ) )
			{
				return data;
			}
			return null;
		}
	}
}
