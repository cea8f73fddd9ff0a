using System.Collections.Generic;

namespace LANRIVEX.Tables
{
	/// <summary>
	/// A talk-scene effect: a prefab shown on the screen or linked to a character.
	/// </summary>
	public class ScenarioEffect
	{
		public enum eEFFECT_TYPE : byte
		{
			SCREEN = 0,
			CHARACTER,
		}

		/// <summary>キャラクターエフェクトの付く場所</summary>
		public enum eLINKTYPE : byte
		{
			NONE = 0,
			CHARACTER_BODY,
			CHARACTER_FACE,
		}

		public byte id { get; protected set; }
		public eEFFECT_TYPE type { get; protected set; }
		public eLINKTYPE linkType { get; protected set; }
		/// <summary>プレハブのデータパス</summary>
		public string effect_path { get; protected set; }

		public ScenarioEffect( Dictionary<string, int> headerColumns, string[] codes )
		{
			type		= (eEFFECT_TYPE)byte.Parse( codes[ headerColumns[ "type" ] ] );
			id			= byte.Parse( codes[ headerColumns[ "effect_id" ] ] );
			linkType	= (eLINKTYPE)byte.Parse( codes[ headerColumns[ "link_type" ] ] );
			effect_path	= codes[ headerColumns[ "effect_path" ] ];
		}

		/// <summary>
		/// scenarioeffect (keyed by a line id) grouped by type.
		/// </summary>
		public static Dictionary<eEFFECT_TYPE, List<ScenarioEffect>> MakeTable()
		{
			ParamHolder<ushort> paramHolder = new ParamHolder<ushort>();

			paramHolder.LoadFromCSV( "scenarioeffect" );

			Dictionary<eEFFECT_TYPE, List<ScenarioEffect>> dataDict = new Dictionary<eEFFECT_TYPE, List<ScenarioEffect>>();

			foreach( var lineData in paramHolder.lineDict )
			{
				ScenarioEffect data = new ScenarioEffect( paramHolder.headerColumns, lineData.Value.Split( ',' ) );
				List<ScenarioEffect> list;
				if( !dataDict.TryGetValue( data.type, out list ) )
				{
					list = new List<ScenarioEffect>();
					dataDict.Add( data.type, list );
				}
				list.Add( data );
			}

			return dataDict;
		}

		/// <summary>
		/// Null when there is no effect of this type and id.
		/// </summary>
		public static ScenarioEffect Get( eEFFECT_TYPE type, byte id )
		{
			List<ScenarioEffect> list;
			if( G.scenarioEffectDataHolder == null || !G.scenarioEffectDataHolder.TryGetValue( type, out list ) )
			{
				return null;
			}
			return list.Find( data => data.id == id );
		}
	}
}
