/// <summary>
/// アイテムのカテゴリ
/// </summary>
public static class ItemCategory
{
	/// <summary>
	/// 素材のサブカテゴリ (after the equipment ones of LANRIVEX.Tables.Item.eSubCategory)
	/// </summary>
	public enum SubCategory : byte
	{
		SKILL = 23,
	}
}
