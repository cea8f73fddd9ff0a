/*
 * Parses the arenadata table into ArenaData rows keyed by boss stage id, and looks rows up through
 * the shared G.arenaDataHolder. LoadFromCSV only builds and returns the dictionary. Get reads
 * G.arenaDataHolder alone, so it returns null while that field is null.
 */
using System.Collections.Generic;

namespace LANRIVEX.Tables
{
	/// <summary>
	/// One arena (an obelisk boss stage), keyed by boss_stage_id; fields are found by header name.
	/// </summary>
	public class ArenaData
	{
		public ushort boss_stage_id { get; protected set; }
		public string boss_name_str_id { get; protected set; }
		public ushort boss_model_id { get; protected set; }
		public uint model_npc_id { get; protected set; }
		public eSUBATTRIBUTE sub_attribute { get; protected set; }
		public eSPECIES species { get; protected set; }
		public ushort boss_camera { get; protected set; }
		public ushort boss_bgm { get; protected set; }
		public byte limit_turn { get; protected set; }

		/// <summary>
		/// A column name missing from headerColumns throws KeyNotFoundException, and a cell that is
		/// not an in-range number throws from Parse.
		/// </summary>
		public ArenaData( Dictionary<string, int> headerColumns, string[] codes )
		{
			boss_stage_id		= ushort.Parse( codes[ headerColumns[ string.Empty ] ] );
			boss_name_str_id	= codes[ headerColumns[ "boss_name_str_id" ] ];
			boss_model_id		= ushort.Parse( codes[ headerColumns[ "boss_model_id" ] ] );
			model_npc_id		= uint.Parse( codes[ headerColumns[ "model_npc_id" ] ] );
			// The byte is cast to the enum with no range check, so an undefined value is kept as
			// is.
			sub_attribute		= (eSUBATTRIBUTE)byte.Parse( codes[ headerColumns[ "sub_attribute" ] ] );
			species				= (eSPECIES)byte.Parse( codes[ headerColumns[ "species" ] ] );
			boss_camera			= ushort.Parse( codes[ headerColumns[ "boss_camera" ] ] );
			boss_bgm			= ushort.Parse( codes[ headerColumns[ "boss_bgm" ] ] );
			limit_turn			= byte.Parse( codes[ headerColumns[ "limit_turn" ] ] );
		}

		public static Dictionary<ushort, ArenaData> LoadFromCSV()
		{
			ParamHolder<ushort> paramHolder = new ParamHolder<ushort>();

			paramHolder.LoadFromCSV( "arenadata" );

			Dictionary<ushort, ArenaData> dataDict = new Dictionary<ushort, ArenaData>();

			foreach( var lineData in paramHolder.lineDict )
			{
				// Lines are split on every comma, so no cell may itself contain one.
				dataDict.Add( lineData.Key, new ArenaData( paramHolder.headerColumns, lineData.Value.Split( ',' ) ) );
			}

			return dataDict;
		}

		/// <summary>
		/// Null for an arena the table lacks.
		/// </summary>
		public static ArenaData Get( ushort stageId )
		{
			ArenaData data;
			// A null holder and an absent id both give null.
			if( G.arenaDataHolder != null && G.arenaDataHolder.TryGetValue( stageId, out data ) )
			{
				return data;
			}
			return null;
		}
	}
}
