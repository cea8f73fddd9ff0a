/// <summary>
/// 装備強化(ItemEnhanceTask)の確認文言の文字列ID
/// </summary>
public static class WordID_ETI
{
	/// <summary>
	/// The eight IDs run consecutively from 2031648 to 2031655, with the material warnings first
	/// and the final start-enhancement confirmation last.
	/// </summary>
	public const uint WARNING_ENHANCE_MATERIAL_RARITY_R = 2031648;
	public const uint WARNING_ENHANCE_MATERIAL_LEVEL_UP = 2031649;
	public const uint WARNING_ENHANCE_MATERIAL_JEWEL = 2031650;
	public const uint WARNING_ENHANCE_MATERIAL_ALL_MAX = 2031651;
	public const uint WARNING_ENHANCE_MATERIAL_CAN_SKILL_LVUP = 2031652;
	public const uint WARNING_ENHANCE_MATERIAL_SKILL = 2031653;
	public const uint WARNING_ENHANCE_MATERIAL_OVER_SKILL_LEVELMAX = 2031654;
	public const uint WARNING_START_ENHANCE = 2031655;
}
