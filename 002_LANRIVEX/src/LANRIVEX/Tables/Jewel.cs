using System.Collections.Generic;

namespace LANRIVEX.Tables
{
	/// <summary>
	/// One jewel master row, filled from G.jewelItemParamHolder (gemitemdata) column by column.
	/// </summary>
	public class Jewel
	{
		/// <summary>
		/// 宝石の系列 (the value is the series column of gemitemdata)
		/// </summary>
		public enum eSeries : byte
		{
			Amethyst = 0,
			Ruby,
			Diamond,
			Iolite,
			Emerald,
			Sapphire,
			Peridot,
			Garnet,
			Aquamarine,
			Jadeite,
			Topaz,
			Jet,
		}

		/// <summary>
		/// Sockets 1 to 4 are the normal ones; a jewel for socket 5 or 6 is a random jewel.
		/// </summary>
		const int NORMAL_SOCKET_MAX = 4;

		/// <summary>
		/// The columns are read by position in this order, so it must match gemitemdata's columns.
		/// </summary>
		public Jewel( ushort jewelId )
		{
			int column = 1;

			gemId		= jewelId;
			name		= G.jewelItemParamHolder.Param<string>( jewelId, column++ );
			rarity		= G.jewelItemParamHolder.Param<byte>( jewelId, column++ );
			series		= G.jewelItemParamHolder.Param<byte>( jewelId, column++ );
			type		= G.jewelItemParamHolder.Param<byte>( jewelId, column++ );
			socket		= G.jewelItemParamHolder.Param<int>( jewelId, column++ );
		}

		public ushort gemId { get; protected set; }
		public string name { get; protected set; }
		public byte rarity { get; protected set; }
		/// <summary>eSeries</summary>
		public byte series { get; protected set; }
		/// <summary>効果の種類 (the key of gemtypedata)</summary>
		public byte type { get; protected set; }
		/// <summary>装着するソケット (1 to 6)</summary>
		public int socket { get; protected set; }

		public bool IsRandomJewel { get { return socket > NORMAL_SOCKET_MAX; } }

		/// <summary>
		/// 並び順: jewels line up by series, in eSeries order.
		/// </summary>
		public int SortOrder()
		{
			return series;
		}

		/// <summary>
		/// The series that jewels of gemitemdata belong to, in series order.
		/// </summary>
		public static List<eSeries> GetActiveJewelSeries()
		{
			List<eSeries> list = new List<eSeries>();
			foreach( ushort jewelId in G.jewelItemParamHolder.lineDict.Keys )
			{
				eSeries series = (eSeries)new Jewel( jewelId ).series;
				if( !list.Contains( series ) )
				{
					list.Add( series );
				}
			}
			list.Sort();
			return list;
		}
	}
}
