/*
 * Loads the drop_gem rows into lists grouped by drop group, each row naming one jewel whose master
 * row is built only when first asked for. GetStageDropItems looks a group up in
 * G.jewelDropDataHolder.
 */
using System.Collections.Generic;

namespace LANRIVEX.Tables
{
	/// <summary>
	/// One jewel of a jewel drop group (drop_gem), keyed by a line id and grouped by drop_id.
	/// </summary>
	public class JewelDrop
	{
		public byte drop_id { get; protected set; }
		public ushort jewel_id { get; protected set; }

		Jewel master;

		public Jewel Master
		{
			get
			{
				// The Jewel is read from G.jewelItemParamHolder on first access, and every later
				// access returns that same object.
				if( master == null )
				{
					master = new Jewel( jewel_id );
				}
				return master;
			}
		}

		public JewelDrop( Dictionary<string, int> headerColumns, string[] codes )
		{
			drop_id		= byte.Parse( codes[ headerColumns[ "drop_id" ] ] );
			jewel_id	= ushort.Parse( codes[ headerColumns[ "jewel_id" ] ] );
		}

		public static Dictionary<byte, List<JewelDrop>> LoadFromCsv()
		{
			ParamHolder<ushort> paramHolder = new ParamHolder<ushort>();

			paramHolder.LoadFromCSV( "drop_gem" );

			Dictionary<byte, List<JewelDrop>> dataDict = new Dictionary<byte, List<JewelDrop>>();

			foreach( var lineData in paramHolder.lineDict )
			{
				JewelDrop data = new JewelDrop( paramHolder.headerColumns, lineData.Value.Split( ',' ) );
				List<JewelDrop> list;
				// The first row of a group creates its list, and later rows of that group are
				// appended in lineDict order.
				if( !dataDict.TryGetValue( data.drop_id, out list ) )
				{
					list = new List<JewelDrop>();
					dataDict.Add( data.drop_id, list );
				}
				list.Add( data );
			}

			return dataDict;
		}

		/// <summary>
		/// An unknown group (0 is none) gives an empty list.
		/// </summary>
		public static List<JewelDrop> GetStageDropItems( byte dropId )
		{
			List<JewelDrop> list;
			if( G.jewelDropDataHolder != null && G.jewelDropDataHolder.TryGetValue( dropId, out list ) )
			{
				// This is the table's own list, so a caller that changes it changes the table.
				return list;
			}
			return new List<JewelDrop>();
		}
	}
}
