/*
 * Parses one stage's NPC table into Npc objects keyed by local NPC id. LoadFromCsv reads the file
 * below Data/ through a byte-keyed ParamHolder and builds one Npc per line. The constructor looks
 * up each field by header name and reads decimals with the invariant culture. It then splits
 * modelid into type, model and color bytes, so those three always come from the same row's
 * modelid.
 */
using System.Collections.Generic;

namespace LANRIVEX.Tables
{
	/// <summary>
	/// One enemy of a stage's NPC table (Data/Stages/{id}/nt{id} or Data/Arena/{id}/nt{id}), keyed by
	/// its local NPC id; fields are found by header name.
	/// </summary>
	public class Npc
	{
		public byte localNpcId { get; protected set; }
		public string name { get; protected set; }
		public eNPCTYPE npcType { get; protected set; }
		/// <summary>モデルID (type, model, color as in NyIDParser.PcNpcBytesFromID)</summary>
		public uint modelid { get; protected set; }
		public byte nType { get; protected set; }
		public byte nModel { get; protected set; }
		public byte nColor { get; protected set; }
		/// <summary>モデルの拡大率 (1.0 is the model's own size)</summary>
		public float scaleFloat { get; protected set; }
		public eSUBATTRIBUTE element { get; protected set; }
		public eSPECIES species { get; protected set; }
		/// <summary>攻撃が届くレーン</summary>
		public byte reach_lane { get; protected set; }
		/// <summary>同期ダメージの比率</summary>
		public ushort damage_sync_ratio { get; protected set; }
		public uint max_hp { get; protected set; }
		public uint atk { get; protected set; }
		public uint def { get; protected set; }
		public ushort accuracy { get; protected set; }
		public ushort evasion { get; protected set; }
		public ushort critical { get; protected set; }
		public ushort critical_damage_probability { get; protected set; }
		public ushort technique { get; protected set; }
		/// <summary>斬・打・突それぞれのダメージ比率</summary>
		public Damage.DamageScale damageScale { get; protected set; }
		/// <summary>被ダメージ毎に加算される固定疲労値</summary>
		public float fixed_tiredness_value { get; protected set; }
		/// <summary>被ダメージ割合に掛ける疲労率(%)</summary>
		public float tiredness_ratio { get; protected set; }

		public Npc( Dictionary<string, int> headerColumns, string[] codes )
		{
			// byte.Parse limits local ids to 0 to 255; a larger value throws OverflowException.
			localNpcId				= byte.Parse( codes[ headerColumns[ string.Empty ] ] );
			name					= codes[ headerColumns[ "name" ] ];
			// The npc_type number is cast without a check, so only 0 to 4 give named eNPCTYPE
			// members.
			npcType					= (eNPCTYPE)byte.Parse( codes[ headerColumns[ "npc_type" ] ] );
			modelid					= uint.Parse( codes[ headerColumns[ "model_id" ] ] );
			// InvariantCulture makes "1.5" read as one and a half on every device, even where the
			// locale uses a comma as its decimal mark.
			scaleFloat				= float.Parse( codes[ headerColumns[ "scale" ] ], System.Globalization.CultureInfo.InvariantCulture );
			element					= (eSUBATTRIBUTE)byte.Parse( codes[ headerColumns[ "element" ] ] );
			species					= (eSPECIES)byte.Parse( codes[ headerColumns[ "species" ] ] );
			reach_lane				= byte.Parse( codes[ headerColumns[ "reach_lane" ] ] );
			damage_sync_ratio		= ushort.Parse( codes[ headerColumns[ "damage_sync_ratio" ] ] );
			max_hp					= uint.Parse( codes[ headerColumns[ "max_hp" ] ] );
			atk						= uint.Parse( codes[ headerColumns[ "atk" ] ] );
			def						= uint.Parse( codes[ headerColumns[ "def" ] ] );
			accuracy				= ushort.Parse( codes[ headerColumns[ "accuracy" ] ] );
			evasion					= ushort.Parse( codes[ headerColumns[ "evasion" ] ] );
			critical				= ushort.Parse( codes[ headerColumns[ "critical" ] ] );
			critical_damage_probability = ushort.Parse( codes[ headerColumns[ "critical_damage_probability" ] ] );
			technique				= ushort.Parse( codes[ headerColumns[ "technique" ] ] );
			// Both tiredness values are parsed the same way as scale, so they need a dot as the
			// decimal mark in the CSV.
			fixed_tiredness_value	= float.Parse( codes[ headerColumns[ "fixed_tiredness_value" ] ], System.Globalization.CultureInfo.InvariantCulture );
			tiredness_ratio			= float.Parse( codes[ headerColumns[ "tiredness_ratio" ] ], System.Globalization.CultureInfo.InvariantCulture );

			// Each of the three scales comes from its own column and is cast to
			// Damage.eDAMAGESCALE without a range check.
			damageScale = new Damage.DamageScale();
			damageScale.sword		= (Damage.eDAMAGESCALE)byte.Parse( codes[ headerColumns[ "scale_sword" ] ] );
			damageScale.smash		= (Damage.eDAMAGESCALE)byte.Parse( codes[ headerColumns[ "scale_smash" ] ] );
			damageScale.spear		= (Damage.eDAMAGESCALE)byte.Parse( codes[ headerColumns[ "scale_spear" ] ] );

			// nType, nModel and nColor are set only here, from modelid alone, after all the CSV
			// columns have been read.
			byte[] modelBytes = NyIDParser.PcNpcBytesFromID( modelid );
			nType	= modelBytes[ 0 ];
			nModel	= modelBytes[ 1 ];
			nColor	= modelBytes[ 2 ];
		}

		/// <summary>
		/// fileName is below Data/, for example "Stages/001_0_01/nt001_0_01".
		/// </summary>
		public static Dictionary<byte, Npc> LoadFromCsv( string fileName )
		{
			ParamHolder<byte> paramHolder = new ParamHolder<byte>();

			// The file name is joined to the Data/ folder. The key type is byte, so this table's
			// line keys must fit 0 to 255.
			paramHolder.LoadFromCSV( "Data/", fileName, 0 );

			Dictionary<byte, Npc> dataDict = new Dictionary<byte, Npc>();

			foreach( var lineData in paramHolder.lineDict )
			{
				// Fields are split on every comma with no quoting, so no value in the NPC table
				// may contain a comma.
				dataDict.Add( lineData.Key, new Npc( paramHolder.headerColumns, lineData.Value.Split( ',' ) ) );
			}

			return dataDict;
		}
	}
}
