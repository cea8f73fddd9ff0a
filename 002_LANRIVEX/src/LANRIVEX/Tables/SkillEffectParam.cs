/*
 * Holds the sixteen values of one skill effect as public fields. buff_uncancel reads one bit of
 * skill_flag, and ToString writes every field as name:value pairs for logs.
 */
namespace LANRIVEX.Tables
{
	/// <summary>
	/// スキルの効果1つ分のパラメータ (スキルテーブルの16列)
	/// </summary>
	public class SkillEffectParam
	{
		public eEFFECTTYPE effect_type;
		public ushort power;
		public eTARGETTYPE target_type;
		public byte target_sub_type;
		public eTARGETTYPE pvp_target_type;
		public byte pvp_target_sub_type;
		public byte max_hit;
		public byte accuracy;
		public byte critical_ratio;
		public ushort critical_damage_ratio;
		public byte action_count;
		public byte additional_action_probability;
		public eSTATUSDAMAGETYPE status_damage_type;
		public ushort status_damage_par;
		public ushort damage_ratio;
		public byte skill_flag;

		/// <summary>
		/// 付与するバフ・デバフが解除できない (skill_flagの1ビット目、Damage.SkillParameter.IsCancelableと同じ)
		/// </summary>
		public bool buff_uncancel
		{
			// Only bit 0 counts. skill_flag 3 gives 3 & 1 = 1, so the result is true; skill_flag 2
			// gives 0, so the result is false.
			get { return (skill_flag & 0x01) != 0; }
		}

		public override string ToString()
		{
			// Fields appear in declaration order, separated by commas, and the enums print as
			// member names.
			return "effect_type:" + effect_type + ",power:" + power + ",target_type:" + target_type + ",target_sub_type:" + target_sub_type
				+ ",pvp_target_type:" + pvp_target_type + ",pvp_target_sub_type:" + pvp_target_sub_type + ",max_hit:" + max_hit
				+ ",accuracy:" + accuracy + ",critical_ratio:" + critical_ratio + ",critical_damage_ratio:" + critical_damage_ratio
				+ ",action_count:" + action_count + ",additional_action_probability:" + additional_action_probability
				+ ",status_damage_type:" + status_damage_type + ",status_damage_par:" + status_damage_par
				+ ",damage_ratio:" + damage_ratio + ",skill_flag:" + skill_flag;
		}
	}
}
