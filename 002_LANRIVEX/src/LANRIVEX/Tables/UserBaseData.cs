/*
 * Loads per-level user data from the userbasedata CSV and looks it up by level. LoadFromCsv builds
 * each entry from header-named columns and keeps a running sum of next-level experience, so each
 * level also carries the cumulative total. Get and IsLevelCap query G.userBaseDataHolder by level.
 */
using System.Collections.Generic;

namespace LANRIVEX.Tables
{
	public class UserBaseData
	{
		public byte level;

		public uint user_next_level_exp;

		public uint user_total_next_level_exp;

		public ushort max_stamina;

		public byte max_cost;

		/// <summary>
		/// user_total_next_level_exp is not parsed here; LoadFromCsv fills it in after
		/// construction.
		/// </summary>
		public UserBaseData( Dictionary<string, int> headerColumns, string[] codes )
		{
			this.level = byte.Parse( codes[ headerColumns[ string.Empty ] ] );
			this.user_next_level_exp = uint.Parse( codes[ headerColumns[ "user_next_level_exp" ] ] );
			this.max_stamina = ushort.Parse( codes[ headerColumns[ "max_stamina" ] ] );
			this.max_cost = byte.Parse( codes[ headerColumns[ "max_cost" ] ] );
		}

		/// <summary>
		/// A level with no row falls back to level 1's entry rather than failing.
		/// </summary>
		public static UserBaseData Get( byte level )
		{
			if( G.userBaseDataHolder.ContainsKey( level ) == true )
			{
				return G.userBaseDataHolder[ level ];
			}

			return G.userBaseDataHolder[ (byte)1 ];
		}

		/// <summary>
		/// A level counts as capped when it has no row, e.g. one past the highest listed level.
		/// </summary>
		public static bool IsLevelCap( byte level )
		{
			return !G.userBaseDataHolder.ContainsKey( level );
		}

		public static Dictionary<byte, UserBaseData> LoadFromCsv()
		{
			ParamHolder<byte> paramHolder = new ParamHolder<byte>();

			paramHolder.LoadFromCSV( "userbasedata" );

			Dictionary<byte, UserBaseData> dataDict = new Dictionary<byte, UserBaseData>();
        
        	// The total follows the order lineDict yields rows; with next-level values 10, 20, 30
        	// the totals are 10, 30, 60. A repeated level makes Add throw.
        	uint totalExp = 0;

			foreach( var lineData in paramHolder.lineDict )
			{
				string key = lineData.Value.Split( ',' )[ 0 ];
				byte lv = byte.Parse( key );
				UserBaseData data = new UserBaseData( paramHolder.headerColumns, lineData.Value.Split( ',' ) );
            	totalExp = totalExp + data.user_next_level_exp;
            	data.user_total_next_level_exp = totalExp;
				dataDict.Add( lv, data );
			}

			return dataDict;
		}
	}
}
