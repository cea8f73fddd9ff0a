/*
 * Reads scenariodata into talk-scene lines and groups them by scenario_id, so one LoadFromCsv call
 * returns every scene as a list of its lines. Each line carries three Character slots, left,
 * center and right. Each slot reads columns prefixed with its position's name.
 */
using System.Collections.Generic;

namespace LANRIVEX.Tables
{
	/// <summary>
	/// One line of a talk scene. scenariodata holds the lines of every scene, keyed by a line id;
	/// lines of one scenario_id play in file order.
	/// </summary>
	public class Scenario
	{
		/// <summary>キャラクターの登場・退場の仕方</summary>
		public enum eENTRANCE : byte
		{
			/// <summary>
			/// Entrance numbers come straight from the char_entrance columns, so member order fixes
			/// the values: RIGHT is 1, INSTANT 4 and INSTANT_REVERCE 8.
			/// </summary>
			NONE = 0,
			RIGHT,
			LEFT,
			UNDER,
			INSTANT,
			RIGHT_REVERCE,
			LEFT_REVERCE,
			UNDER_REVERCE,
			INSTANT_REVERCE,
		}

		/// <summary>行の前(IN)・後(OUT)のフェード</summary>
		public enum eFADE : byte
		{
			/// <summary>
			/// The fade_code values are BLACK_IN 1, WHITE_IN 2, BLACK_OUT 3 and WHITE_OUT 4, and
			/// the order must stay matched to the data.
			/// </summary>
			NONE = 0,
			BLACK_IN,
			WHITE_IN,
			BLACK_OUT,
			WHITE_OUT,
		}

		/// <summary>話している側</summary>
		public enum ePRIORITY : byte
		{
			LEFT = 0,
			RIGHT,
		}

		/// <summary>
		/// 立ち位置ひとつ分のキャラクター (char_id 0 is nobody)
		/// </summary>
		public class Character
		{
			public uint char_id;
			public eENTRANCE char_entrance;
			public byte char_effect;
			public bool is_chara_shake;

			/// <summary>
			/// position picks the column set: with "left" it reads left_char_id,
			/// left_char_entrance, left_char_effect and left_is_chara_shake. A prefix that lacks
			/// any of these headers throws KeyNotFoundException.
			/// </summary>
			public Character( Dictionary<string, int> headerColumns, string[] codes, string position )
			{
				char_id			= uint.Parse( codes[ headerColumns[ position + "_char_id" ] ] );
				char_entrance	= (eENTRANCE)byte.Parse( codes[ headerColumns[ position + "_char_entrance" ] ] );
				char_effect		= byte.Parse( codes[ headerColumns[ position + "_char_effect" ] ] );
				is_chara_shake	= codes[ headerColumns[ position + "_is_chara_shake" ] ] != "0";
			}
		}

		/// <summary>
		/// scenario_id is the grouping key used by LoadFromCsv, not the line key of scenariodata.
		/// </summary>
		public ushort scenario_id { get; protected set; }
		public ePRIORITY priority { get; protected set; }
		public string talking_character_name { get; protected set; }
		public string message { get; protected set; }
		public ushort background_id { get; protected set; }
		public ushort bgm_id { get; protected set; }
		public ushort se_id { get; protected set; }
		public ushort voice_id { get; protected set; }
		public eFADE fade_code { get; protected set; }
		/// <summary>画面エフェクト (ScenarioEffect SCREEN の id, 0 は無し)</summary>
		public byte effect_code { get; protected set; }
		public Character left { get; protected set; }
		public Character center { get; protected set; }
		public Character right { get; protected set; }

		public Scenario( Dictionary<string, int> headerColumns, string[] codes )
		{
			scenario_id				= ushort.Parse( codes[ headerColumns[ "scenario_id" ] ] );
			priority				= (ePRIORITY)byte.Parse( codes[ headerColumns[ "priority" ] ] );
			talking_character_name	= codes[ headerColumns[ "talking_character_name" ] ];
			// The CSV stores line breaks as a backslash followed by n, and each such pair becomes
			// a real newline.
			message					= codes[ headerColumns[ "message" ] ].Replace( "\\n", "\n" );
			background_id			= ushort.Parse( codes[ headerColumns[ "background_id" ] ] );
			bgm_id					= ushort.Parse( codes[ headerColumns[ "bgm_id" ] ] );
			se_id					= ushort.Parse( codes[ headerColumns[ "se_id" ] ] );
			voice_id				= ushort.Parse( codes[ headerColumns[ "voice_id" ] ] );
			fade_code				= (eFADE)byte.Parse( codes[ headerColumns[ "fade_code" ] ] );
			effect_code				= byte.Parse( codes[ headerColumns[ "effect_code" ] ] );
			left					= new Character( headerColumns, codes, "left" );
			center					= new Character( headerColumns, codes, "center" );
			right					= new Character( headerColumns, codes, "right" );
		}

		public static Dictionary<ushort, List<Scenario>> LoadFromCsv()
		{
			ParamHolder<ushort> paramHolder = new ParamHolder<ushort>();

			paramHolder.LoadFromCSV( "scenariodata" );

			Dictionary<ushort, List<Scenario>> dataDict = new Dictionary<ushort, List<Scenario>>();

			foreach( var lineData in paramHolder.lineDict )
			{
				Scenario data = new Scenario( paramHolder.headerColumns, lineData.Value.Split( ',' ) );
				List<Scenario> list;
				if( !dataDict.TryGetValue( data.scenario_id, out list ) )
				{
					list = new List<Scenario>();
					dataDict.Add( data.scenario_id, list );
				}
				list.Add( data );
			}

			return dataDict;
		}
	}
}
