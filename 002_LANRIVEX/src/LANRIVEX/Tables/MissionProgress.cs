/*
 * Reads missionprogress into a dictionary keyed by the id parsed from each row's unnamed first
 * column.
 */
using System.Collections.Generic;

namespace LANRIVEX.Tables
{
	/// <summary>
	/// One row of the mission progress table ("missionprogress"), keyed by the unnamed first column.
	/// </summary>
	public class MissionProgress
	{
		public byte id;

		public MissionProgress( Dictionary<string, int> headerColumns, string[] codes )
		{
			// byte.Parse throws if the value is not a number or is above 255.
			this.id = byte.Parse( codes[ headerColumns[ string.Empty ] ] );
		}

		public static Dictionary<byte, MissionProgress> LoadFromCsv()
		{
			ParamHolder<byte> paramHolder = new ParamHolder<byte>();

			paramHolder.LoadFromCSV( "missionprogress" );

			Dictionary<byte, MissionProgress> dataDict = new Dictionary<byte, MissionProgress>();
			foreach( var lineData in paramHolder.lineDict )
			{
				MissionProgress data = new MissionProgress( paramHolder.headerColumns, lineData.Value.Split( ',' ) );
				// Add throws ArgumentException on a repeated id instead of overwriting it.
				dataDict.Add( data.id, data );
			}
			return dataDict;
		}
	}
}
