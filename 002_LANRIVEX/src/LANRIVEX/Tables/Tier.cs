/*
 * Builds one boss tier from a row of a byte-keyed ParamHolder by reading the columns in sequence.
 * It reads nineteen single values from column 1, then REGION_MAX caution columns and REGION_MAX
 * weakness columns. Adding, removing or reordering a read shifts every later field, so the read
 * order is the table's column layout.
 */
namespace LANRIVEX.Tables
{
	/// <summary>
	/// One tier (phase) of a boss, read from the stage's tier table (Data/Stages/{id}/tt{id}) like
	/// UITargetPattern: the columns follow one another in the order read here.
	/// </summary>
	public class Tier
	{
		/// <summary>
		/// Per-region columns: one for each local NPC id from 100 up (100 + index).
		/// </summary>
		public const byte REGION_MAX = 9;

		public byte tier_id { get; protected set; }
		public eTARGETPATTERN skill_target_pattern { get; protected set; }
		/// <summary>チャージスキル (0 は無し)</summary>
		public ushort charge_skill_id { get; protected set; }
		public byte charge_turn { get; protected set; }
		public byte charge_skill_region_id { get; protected set; }
		public byte charge_skill_region_hide { get; protected set; }
		/// <summary>ティア変化時のモーション (255 は無し)</summary>
		public byte change_animation_id { get; protected set; }
		public byte idle_flag { get; protected set; }
		public byte idle_animation_id { get; protected set; }
		public ushort tier_camera_id { get; protected set; }
		/// <summary>気絶の確率 (0 は気絶しない)</summary>
		public int faint_chance { get; protected set; }
		public byte faint_animation_id { get; protected set; }
		/// <summary>疲労率(%)</summary>
		public double tiredness_ratio { get; protected set; }
		public byte uv_effect_id { get; protected set; }
		public ushort tier_loop_effect_id { get; protected set; }
		public EffectScale tier_loop_effect_scale { get; protected set; }
		public byte region_break_faint_pattern { get; protected set; }
		public byte region_break_faint_id1 { get; protected set; }
		public byte region_break_faint_id2 { get; protected set; }
		public byte region_break_faint_id3 { get; protected set; }
		/// <summary>部位ごとの注意表示 (eRegionPatern)</summary>
		public byte[] caution_region { get; protected set; }
		/// <summary>部位ごとの弱点状態 (eWEAKNESSSTAT)</summary>
		public byte[] weakness_stat { get; protected set; }

		public Tier( ParamHolder<byte> table, byte id )
		{
			tier_id = id;

			// Column 0 is not read; tier_id comes from the id argument instead.
			var index = 1;
			// The value is read as an int and cast, so any number is accepted as an
			// eTARGETPATTERN, named or not.
			skill_target_pattern		= (eTARGETPATTERN)table.Param<int>( id, index++ );
			charge_skill_id				= table.Param<ushort>( id, index++ );
			charge_turn					= table.Param<byte>( id, index++ );
			charge_skill_region_id		= table.Param<byte>( id, index++ );
			charge_skill_region_hide	= table.Param<byte>( id, index++ );
			change_animation_id			= table.Param<byte>( id, index++ );
			idle_flag					= table.Param<byte>( id, index++ );
			idle_animation_id			= table.Param<byte>( id, index++ );
			tier_camera_id				= table.Param<ushort>( id, index++ );
			faint_chance				= table.Param<int>( id, index++ );
			faint_animation_id			= table.Param<byte>( id, index++ );
			// This is the only column read as double; the other values are integers apart from the
			// EffectScale.
			tiredness_ratio				= table.Param<double>( id, index++ );
			uv_effect_id				= table.Param<byte>( id, index++ );
			tier_loop_effect_id			= table.Param<ushort>( id, index++ );
			// Read through Param like the numeric columns, as column 15.
			tier_loop_effect_scale		= table.Param<EffectScale>( id, index++ );
			region_break_faint_pattern	= table.Param<byte>( id, index++ );
			region_break_faint_id1		= table.Param<byte>( id, index++ );
			region_break_faint_id2		= table.Param<byte>( id, index++ );
			region_break_faint_id3		= table.Param<byte>( id, index++ );

			// caution_region[i] is column 20 + i. With REGION_MAX 9 it covers columns 20 to 28,
			// and region 2 is column 22.
			caution_region = new byte[ REGION_MAX ];
			for( int i = 0; i < REGION_MAX; i++ )
			{
				caution_region[ i ] = table.Param<byte>( id, index++ );
			}

			// index carries on from the caution loop, so weakness_stat[i] is column 29 + i, up to
			// column 37. Raising REGION_MAX moves this whole block.
			weakness_stat = new byte[ REGION_MAX ];
			for( int i = 0; i < REGION_MAX; i++ )
			{
				weakness_stat[ i ] = table.Param<byte>( id, index++ );
			}
		}
	}
}
