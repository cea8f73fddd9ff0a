/*
 * Holds one skill's table row as read-only properties, all filled in the constructor from the
 * skill id. The skill category comes from splitting the id itself. Every other value is requested
 * from the skill param holder with the same id and a running column index, so the order of the
 * assignments is the column layout. Beside the data sit a static element mapping and an instance
 * property that folds special mark categories into their base kind. A debug method dumps the
 * loaded row as one comma-separated log line.
 */
using UnityEngine;
using System;
using LANRIVEX.Units;
using LANRIVEX.Task;


namespace LANRIVEX.Tables
{
	/// <summary>
	/// Setters are protected, so outside code can only read these values; only a subclass can
	/// change them after construction.
	/// </summary>
	public class Skill
	{
		public Skill( ushort skillId )
		{
			// Column index for the param holder, starting at 1 and post-incremented by each read.
			// The reads below take columns 1 to 12 for the header fields, 13 to 28 and 29 to 44
			// for the two effect blocks, and 45 to 63 for the presentation, sound and text fields.
			// Adding, removing or reordering any read shifts every later column.
			int id = 1;

			skill_id = skillId;
			// Only the first element of the split id is used, and only for the category; no column
			// read supplies the category.
			ushort[] splitBytes = NyIDParser.SkillBytesFromID( skillId );

			// Enum casts do not check the raw value, so a byte with no named member is still
			// stored in the property as is.
			skill_category						= ( eSKILLCATEGORY )splitBytes[ 0 ];
			mark_category                       = ( eMARKCATEGORY )G.skillParamHolder.Param<byte>( skillId, id++ );
			sub_attribute						= ( eSUBATTRIBUTE )G.skillParamHolder.Param<byte>( skillId, id++ );
			species                             = ( eSPECIES )G.skillParamHolder.Param<byte>( skillId, id++ );
			vector_tolerance                    = G.skillParamHolder.Param<byte>( skillId, id++ );
			// A ushort read takes one column just like a byte read; the generic type picks the
			// conversion, not how far the index moves.
			vector_ratio                        = G.skillParamHolder.Param<ushort>( skillId, id++ );
			skill_cost							= G.skillParamHolder.Param<byte>( skillId, id++ );
			weight                              = G.skillParamHolder.Param<byte>( skillId, id++ );
			max_skill_lv                        = G.skillParamHolder.Param<byte>( skillId, id++ );
			growparam_id                        = G.skillParamHolder.Param<ushort>( skillId, id++ );
			bet_growparam_id                    = G.skillParamHolder.Param<ushort>( skillId, id++ );
			sub_effect_condition                = ( eSUBEFFECTCONDITION )G.skillParamHolder.Param<byte>( skillId, id++ );
			tiredness_power                     = G.skillParamHolder.Param<byte>( skillId, id++ );

			// Exactly two effect blocks are read, each 16 columns wide in the order below, so the
			// loop bound and the per-block read count both fix where the trailing fields start.
			effect_param = new SkillEffectParam[ 2 ];
			for ( int i = 0; i < 2; i++ )
			{
				// A new SkillEffectParam per slot, so the two entries never share state.
				effect_param[ i ] = new SkillEffectParam();
				effect_param[ i ].effect_type               = ( eEFFECTTYPE )G.skillParamHolder.Param<byte>( skillId, id++ );
				effect_param[ i ].power                     = G.skillParamHolder.Param<ushort>( skillId, id++ );
				effect_param[ i ].target_type               = ( eTARGETTYPE )G.skillParamHolder.Param<byte>( skillId, id++ );
				effect_param[ i ].target_sub_type           = G.skillParamHolder.Param<byte>( skillId, id++ );
				effect_param[ i ].pvp_target_type           = ( eTARGETTYPE )G.skillParamHolder.Param<byte>( skillId, id++ );
				effect_param[ i ].pvp_target_sub_type       = G.skillParamHolder.Param<byte>( skillId, id++ );
				effect_param[ i ].max_hit                   = G.skillParamHolder.Param<byte>( skillId, id++ );
				effect_param[ i ].accuracy                  = G.skillParamHolder.Param<byte>( skillId, id++ );
				effect_param[ i ].critical_ratio            = G.skillParamHolder.Param<byte>( skillId, id++ );
				effect_param[ i ].critical_damage_ratio     = G.skillParamHolder.Param<ushort>( skillId, id++ );
				effect_param[ i ].action_count              = G.skillParamHolder.Param<byte>( skillId, id++ );
				effect_param[ i ].additional_action_probability = 
															G.skillParamHolder.Param<byte>( skillId, id++ );
				effect_param[ i ].status_damage_type        = ( eSTATUSDAMAGETYPE )G.skillParamHolder.Param<byte>( skillId, id++ );
				effect_param[ i ].status_damage_par         = G.skillParamHolder.Param<ushort>( skillId, id++ );
				effect_param[ i ].damage_ratio              = G.skillParamHolder.Param<ushort>( skillId, id++ );
				effect_param[ i ].skill_flag                = G.skillParamHolder.Param<byte>( skillId, id++ );
			}

			motion_id                           = ( eUNITMOTION )G.skillParamHolder.Param<byte>( skillId, id++ );
			no_rotation                         = G.skillParamHolder.Param<byte>( skillId, id++ );
			skill_effect_play_type              = G.skillParamHolder.Param<byte>( skillId, id++ );
			// Read directly as an EffectScale through the generic call, not cast from a byte like
			// the enum fields around it.
			skill_effect_scaling                = G.skillParamHolder.Param<EffectScale>( skillId, id++ );
			skill_origin_part                   = G.skillParamHolder.Param<byte>( skillId, id++ );
			skill_effect_id_launch              = G.skillParamHolder.Param<ushort>( skillId, id++ );
			skill_effect_id_projectile          = G.skillParamHolder.Param<ushort>( skillId, id++ );
			skill_effect_id_target              = G.skillParamHolder.Param<ushort>( skillId, id++ );
			skill_effect_id_sub_target          = G.skillParamHolder.Param<ushort>( skillId, id++ );
			skill_effect_id_impact              = G.skillParamHolder.Param<ushort>( skillId, id++ );
			skill_effect_id_shield              = G.skillParamHolder.Param<ushort>( skillId, id++ );
			shake_type_launch                   = ( eCAMERASHAKE )G.skillParamHolder.Param<byte>( skillId, id++ );
			shake_type_impact                   = ( eCAMERASHAKE )G.skillParamHolder.Param<byte>( skillId, id++ );
			sound_id							= G.skillParamHolder.Param<ushort>( skillId, id++ );
			sound_priority                      = G.skillParamHolder.Param<byte>( skillId, id++ );
			sound_wait                          = G.skillParamHolder.Param<byte>( skillId, id++ );
			// The last three reads are strings, columns 61 to 63; the name may contain newline
			// characters, which oneLineSkillName removes.
			skill_name_str_id                   = G.skillParamHolder.Param<string>( skillId, id++ );
			skill_desc_str_id                   = G.skillParamHolder.Param<string>( skillId, id++ );
			skill_simple_str_id                 = G.skillParamHolder.Param<string>( skillId, id++ );
		}

		/// <summary>
		/// Set from the constructor argument, not from any column read.
		/// </summary>
		public ushort skill_id { get; protected set; }
		public eSKILLCATEGORY skill_category { get; protected set; }
		public eMARKCATEGORY mark_category { get; protected set; }
		public eSUBATTRIBUTE sub_attribute { get; protected set; }           //! サブ属性
		public eSPECIES species { get; protected set; }          //! 種族
		public byte vector_tolerance { get; protected set; }
		public ushort vector_ratio { get; protected set; }

		public byte skill_cost { get; protected set; }

		public byte weight { get; protected set; }

		public byte max_skill_lv { get; protected set; }
		public ushort growparam_id { get; protected set; }
		public ushort bet_growparam_id { get; protected set; }
		public eSUBEFFECTCONDITION sub_effect_condition { get; protected set; }
		public byte tiredness_power { get; protected set; }
		/// <summary>
		/// The constructor fills this with exactly two entries, in column order.
		/// </summary>
		public SkillEffectParam[] effect_param { get; protected set; }

		public eUNITMOTION motion_id { get; protected set; }
		public byte no_rotation { get; protected set; }
		public byte skill_effect_play_type { get; protected set; }
		public EffectScale skill_effect_scaling { get; protected set; }
		public byte skill_origin_part { get; protected set; }

		public ushort skill_effect_id_launch { get; protected set; }
		public ushort skill_effect_id_projectile { get; protected set; }
		public ushort skill_effect_id_target { get; protected set; } //! 行動実行時 - ターゲットへのエフェクト
		public ushort skill_effect_id_sub_target { get; protected set; }
		public ushort skill_effect_id_impact { get; protected set; }
		public ushort skill_effect_id_shield { get; protected set; }
		
		public eCAMERASHAKE shake_type_launch { get; protected set; }
		public eCAMERASHAKE shake_type_impact { get; protected set; }

		public ushort sound_id { get; protected set; }
		public byte sound_priority { get; protected set; }
		public byte sound_wait { get; protected set; }

		public string skill_name_str_id { get; protected set; }
		/// <summary>
		/// Removes every newline character and puts nothing in its place, so a name such as Flame,
		/// newline, Burst becomes FlameBurst. A null or empty name gives an empty string instead of
		/// throwing.
		/// </summary>
		public string oneLineSkillName
		{
			get{ return !string.IsNullOrEmpty( skill_name_str_id ) ? skill_name_str_id.Replace( "\n" , string.Empty ) : string.Empty; }
		}
		public string skill_desc_str_id { get; protected set; }
		public string skill_simple_str_id { get; protected set; }

		/// <summary>
		/// Maps an element to a fixed partner. FIRE, WATER and TREE form a cycle: FIRE gives WATER,
		/// WATER gives TREE and TREE gives FIRE. LIGHT and DARK give each other, and any other
		/// value, NONE included, gives NONE.
		/// </summary>
		public static eSUBATTRIBUTE GetWeakElement( eSUBATTRIBUTE element )
		{
			switch( element )
			{
			case eSUBATTRIBUTE.FIRE:	return eSUBATTRIBUTE.WATER;
			case eSUBATTRIBUTE.WATER:	return eSUBATTRIBUTE.TREE;
			case eSUBATTRIBUTE.TREE:	return eSUBATTRIBUTE.FIRE;
			case eSUBATTRIBUTE.LIGHT:	return eSUBATTRIBUTE.DARK;
			case eSUBATTRIBUTE.DARK:	return eSUBATTRIBUTE.LIGHT;
			default:					return eSUBATTRIBUTE.NONE;
			}
		}

		/// <summary>
		/// Folds each SPECIAL variant into its base kind so the two compare equal; for example
		/// SPEAR_SPECIAL and SPEAR both give SPEAR. Categories outside the three pairs are returned
		/// unchanged.
		/// </summary>
		public eMARKCATEGORY SameMark { get {
			switch( mark_category ) {
				case eMARKCATEGORY.SLASH:
				case eMARKCATEGORY.SLASH_SPECIAL:
					return eMARKCATEGORY.SLASH;
				case eMARKCATEGORY.SPEAR:
				case eMARKCATEGORY.SPEAR_SPECIAL:
					return eMARKCATEGORY.SPEAR;
				case eMARKCATEGORY.SMASH:
				case eMARKCATEGORY.SMASH_SPECIAL:
					return eMARKCATEGORY.SMASH;
				default:
					return mark_category;
			}
		} }

		/// <summary>
		/// Builds one line of name:value pairs separated by commas, ending in a newline instead of
		/// a comma, and passes it to the logger in a single call.
		/// </summary>
		public void DebugLog()
		{
			string log = string.Empty;
			{
				log += ( "ID:" + skill_id.ToString() + "," );
				log += ( "mark_category:" + mark_category + "," );
				log += ( "sub_attribute:" + sub_attribute + "," );
				log += ( "species:" + species + "," );
				log += ( "vector_tolerance:" + vector_tolerance + "," );
				log += ( "vector_ratio:" + vector_ratio + "," );
				log += ( "skill_cost:" + skill_cost + "," );
				log += ( "weight:" + weight + "," );
				log += ( "max_skill_lv:" + max_skill_lv + "," );
				log += ( "growparam_id:" + growparam_id + "," );
				log += ( "bet_growparam_id:" + bet_growparam_id + "," );
				log += ( "sub_effect_condition:" + sub_effect_condition + "," );
				log += ( "tiredness_power:" + tiredness_power + "," );
				// Each effect block adds whatever its own ToString returns, followed by a comma.
				foreach( SkillEffectParam sep in effect_param ) {
					log += ( sep.ToString() + "," );
				}
				log += ( "motion_id:" + motion_id + "," );
				log += ( "no_rotation:" + no_rotation + "," );
				log += ( "skill_effect_play_type:" + skill_effect_play_type + "," );
				log += ( "skill_effect_scaling:" + skill_effect_scaling + "," );
				log += ( "skill_origin_part:" + skill_origin_part + "," );
				log += ( "skill_effect_id_launch:" + skill_effect_id_launch + "," );
				log += ( "skill_effect_id_projectile:" + skill_effect_id_projectile + "," );
				log += ( "skill_effect_id_target:" + skill_effect_id_target + "," );
				log += ( "skill_effect_id_sub_target:" + skill_effect_id_sub_target + "," );
				log += ( "skill_effect_id_impact:" + skill_effect_id_impact + "," );
				log += ( "skill_effect_id_shield:" + skill_effect_id_shield + "," );
				log += ( "shake_type_launch:" + shake_type_launch + "," );
				log += ( "shake_type_impact:" + shake_type_impact + "," );
				log += ( "sound_id:" + sound_id + "," );
				log += ( "sound_priority:" + sound_priority + "," );
				log += ( "sound_wait:" + sound_wait + "," );
				log += ( "skill_name_str_id:" + skill_name_str_id + "," );
				log += ( "skill_desc_str_id:" + skill_desc_str_id + "," );
				log += ( "skill_simple_str_id:" + skill_simple_str_id + "\n" );
			}
			TriLogger.Log( log );
		}
	}
}
