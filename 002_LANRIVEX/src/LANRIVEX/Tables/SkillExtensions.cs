using System.Collections.Generic;

namespace LANRIVEX.Tables
{
	public static class SkillExtensions
	{
		/// <summary>
		/// The skill's level-up rows (skilllvup rows of its growth parameter); empty when it has none.
		/// </summary>
		public static List<SkillLevelUpData> SkillLevelUpData( this Skill skill )
		{
			List<SkillLevelUpData> list = G.SkillLevelUpDataHolder.GetListByKey( skill.growparam_id.ToString() );
			return list ?? new List<SkillLevelUpData>();
		}
	}
}
