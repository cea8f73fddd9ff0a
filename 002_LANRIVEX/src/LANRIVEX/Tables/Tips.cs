using System.Collections.Generic;

namespace LANRIVEX.Tables
{
	/// <summary>
	/// TIPS(読み込み中のヒント): the tips table holds, for each state, the string ids of the tips shown
	/// while loading in that state.
	/// </summary>
	public static class Tips
	{
		/// <summary>
		/// Where the game is when tips are shown; Boss is the older name of BOSS.
		/// </summary>
		public enum eSTAGESTATE : byte
		{
			NONE = 0,
			DOWNLOAD_DIR,
			PUSH_START,
			TUTORIAL,
			START,
			AREA,
			BATTLE,
			BOSS,
			WIN,
			LOSE,

			Boss = BOSS,
		}

		static Dictionary<eSTAGESTATE, List<uint>> tipsIds;

		/// <summary>
		/// The texts of the state's tips in table order (the table is read on first use); empty when
		/// the state has none.
		/// </summary>
		public static List<string> GetTexts( eSTAGESTATE state )
		{
			if( tipsIds == null )
			{
				tipsIds = new Dictionary<eSTAGESTATE, List<uint>>();

				ParamHolder<ushort> paramHolder = new ParamHolder<ushort>();
				paramHolder.LoadFromCSV( "tips" );
				foreach( var lineData in paramHolder.lineDict )
				{
					string[] codes = lineData.Value.Split( ',' );
					eSTAGESTATE key = (eSTAGESTATE)byte.Parse( codes[ paramHolder.headerColumns[ "state" ] ] );
					List<uint> list;
					if( !tipsIds.TryGetValue( key, out list ) )
					{
						list = new List<uint>();
						tipsIds.Add( key, list );
					}
					list.Add( uint.Parse( codes[ paramHolder.headerColumns[ "tips_id" ] ] ) );
				}
			}

			List<string> texts = new List<string>();
			List<uint> ids;
			if( tipsIds.TryGetValue( state, out ids ) )
			{
				foreach( uint id in ids )
				{
					texts.Add( String.ConvertString( id ) );
				}
			}
			return texts;
		}
	}
}
