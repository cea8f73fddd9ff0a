/*
 * A struct, so assignment copies it: a skill table entry and its byte level.
 */
namespace LANRIVEX.Task
{
	/// <summary>
	/// スキル詳細ウィンドウ用データ
	/// </summary>
	public struct SkillDetailWindowData
	{
		public LANRIVEX.Tables.Skill skill;
		public byte level;
	}
}
