/*
 * Loads the voice table from the voicetable CSV into a list sorted by id, with the
 * CHARACTER_VOICE_NONE entry first, and maps an id to a name built from the matching entry's
 * file_id.
 */
using System.Collections.Generic;

namespace LANRIVEX.Tables
{
	public class Voice
	{
		public byte id;
		public uint file_id;

		public Voice( Dictionary<string, int> headerColumns, string[] codes )
		{
			this.id = byte.Parse( codes[ headerColumns[ string.Empty ] ] );
			this.file_id = uint.Parse( codes[ headerColumns[ "file_id" ] ] );
		}

		public static List<Voice> LoadFromCsv()
		{
			ParamHolder<int> paramHolder = new ParamHolder<int>();

			paramHolder.LoadFromCSV( "voicetable" );

			List<Voice> dataList = new List<Voice>();

			foreach( var lineData in paramHolder.lineDict )
			{
				Voice data = new Voice( paramHolder.headerColumns, lineData.Value.Split( ',' ) );

				dataList.Add( data );
			}

			// The comparer puts the CHARACTER_VOICE_NONE id ahead of every other id and orders the
			// rest ascending; ids are bytes, so the int difference cannot overflow.
			dataList.Sort(
			              delegate( Voice x, Voice y )
			              {
				if( x.id == y.id )
					return 0;
				else if( x.id == Constants.CHARACTER_VOICE_NONE )
					return -1;
				else if( y.id == Constants.CHARACTER_VOICE_NONE )
					return 1;
				else
					return (int)x.id - (int)y.id;
			}
			              );

			return dataList;
		}

		public static string GetVoiceName( int id )
		{
			// This is a linear search over the loaded list; an id with no entry yields an empty
			// string rather than null.
			var data = G.voiceDataHolder.Find( (voice) => voice.id == id );

			if( data != null )
			{
				var voiceName = String.ConvertString( data.file_id );
				return voiceName;
			}

			return System.String.Empty;
		}
	}
}
