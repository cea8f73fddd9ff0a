/*
 * Reads tutorial NPC presets from a CSV in the Data/ folder and groups them by lane. LoadFromCsv
 * loads the file into a byte-keyed ParamHolder and builds one preset per row. Each row's stats,
 * two skill ids and appearance fields are read by advancing a single column counter. The row key
 * then decides the lane list the preset goes into, and lanes that end up empty are left out of the
 * returned dictionary.
 */
using System.Collections.Generic;
using LANRIVEX.Units;

namespace LANRIVEX.Tables
{
	public class TutorialPreset
	{
		public byte localNpcID;
		public uint max_hp;
		public uint atk;
		public uint def;
		public ushort accuracy;
		public ushort evasion;
		public ushort critical;
		public ushort critical_damage_probability;
		public ushort technique;
		public ushort technique_accuracy;
		public List<ushort> skill_lists;

		public string player_name;
		public uint weapon;
		public uint hair;
		public uint head;
		public uint face;
		public uint body;

		/// <summary>
		/// The row key doubles as localNpcID and picks the lane: keys 1–3 go to FIRE, 4–6 to WATER
		/// and 7–9 to WIND. For example, key 5 lands in the WATER list, while a key such as 0 or 12
		/// is parsed but not kept.
		/// </summary>
		public static Dictionary<eLANETYPE, List<TutorialPreset>> LoadFromCsv( string filename )
		{
			ParamHolder<byte> paramHolder = new ParamHolder<byte>();

			paramHolder.LoadFromCSV( "Data/", filename, 0 );

			Dictionary<eLANETYPE, List<TutorialPreset>> dataDict = new Dictionary<eLANETYPE, List<TutorialPreset>>();

			List<TutorialPreset> fireList = new List<TutorialPreset>();
			List<TutorialPreset> iceList  = new List<TutorialPreset>();
			List<TutorialPreset> thunderList = new List<TutorialPreset>();

			foreach( var lineData in paramHolder.lineDict )
			{
				TutorialPreset data = new TutorialPreset();

				// Column 0 holds the key, so values start at column 1 and are read in CSV column
				// order; adding or moving a field shifts every later read.
				var col = 1;

				data.localNpcID = lineData.Key;
				data.max_hp = paramHolder.Param<uint>( lineData.Key, col++ );
				data.atk = paramHolder.Param<uint>( lineData.Key, col++ );
				data.def = paramHolder.Param<uint>( lineData.Key, col++ );
				data.accuracy = paramHolder.Param<ushort>( lineData.Key, col++ );
				data.evasion = paramHolder.Param<ushort>( lineData.Key, col++ );
				data.critical = paramHolder.Param<ushort>( lineData.Key, col++ );
				data.critical_damage_probability = paramHolder.Param<ushort>( lineData.Key, col++ );
				data.technique = paramHolder.Param<ushort>( lineData.Key, col++ );
				data.technique_accuracy = paramHolder.Param<ushort>( lineData.Key, col++ );

				data.skill_lists = new List<ushort>();

				// The nine stat fields take columns 1–9, so the two skill ids come from columns 10
				// and 11, player_name from 12 and body from 17.
				for( byte i = 0; i < 2; ++i )
				{
					data.skill_lists.Add( paramHolder.Param<ushort>( lineData.Key, col++ ) );
				}

				data.player_name = paramHolder.Param<string>( lineData.Key, col++ );
				data.weapon      = paramHolder.Param<uint>( lineData.Key, col++ );
				data.hair        = paramHolder.Param<uint>( lineData.Key, col++ );
				data.head        = paramHolder.Param<uint>( lineData.Key, col++ );
				data.face        = paramHolder.Param<uint>( lineData.Key, col++ );
				data.body        = paramHolder.Param<uint>( lineData.Key, col++ );

				if( 1 <= data.localNpcID &&
				    3 >= data.localNpcID )
				{
					fireList.Add(data);
				}
				else if( 4 <= data.localNpcID &&
				         6 >= data.localNpcID )
				{
					iceList.Add(data);
				}
				else if( 7 <= data.localNpcID &&
				         9 >= data.localNpcID )
				{
					thunderList.Add(data);
				}
			}

			// A lane key is added only when its list has entries, so callers cannot assume all
			// three lanes are present.
			if( fireList.Count > 0 )
			{
				dataDict.Add(eLANETYPE.FIRE, fireList);
			}

			if( iceList.Count > 0 )
			{
				dataDict.Add(eLANETYPE.WATER, iceList);
			}

			if( thunderList.Count > 0 )
			{
				dataDict.Add(eLANETYPE.WIND, thunderList);
			}

			return dataDict;
		}
	}
}
