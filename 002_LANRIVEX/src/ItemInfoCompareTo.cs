/*
 * Compares two items by one chosen key for use as a sort comparison: a negative result puts a
 * first. The descending keys call CompareTo on b with a as the argument. For example, a with
 * attack 30 and b with attack 50 gives 50.CompareTo(30) > 0, so b sorts first.
 */
using LANRIVEX.Tables;

/// <summary>
/// 所持アイテムの並べ替え用の比較。能力値・入手日時・レベル・レア度は大きい(新しい)方を前に、IDは小さい方を前にする。
/// </summary>
public static class ItemInfoCompareTo
{
    public enum eOrder
    {
        Attack,
        Defense,
        Accuracy,
        Evasion,
        Critical,
        Technique,
        CreateAt,
        Level,
        Rarity,
        Id,
    }

    public static int CompareTo( ItemInfo a, ItemInfo b, eOrder order )
    {
        switch ( order )
        {
            case eOrder.Attack: return CompareStatus( a, b, Item.eStatus.Attack );
            case eOrder.Defense: return CompareStatus( a, b, Item.eStatus.Defense );
            case eOrder.Accuracy: return CompareStatus( a, b, Item.eStatus.Accuracy );
            case eOrder.Evasion: return CompareStatus( a, b, Item.eStatus.Evasion );
            case eOrder.Critical: return CompareStatus( a, b, Item.eStatus.Critical );
            case eOrder.Technique: return CompareStatus( a, b, Item.eStatus.Technique );
            case eOrder.CreateAt: return b.CreatedAt.CompareTo( a.CreatedAt );
            case eOrder.Level: return b.Level.CompareTo( a.Level );
            case eOrder.Rarity: return b.Master.DisplayRarity.CompareTo( a.Master.DisplayRarity );
            case eOrder.Id: return a.Id.CompareTo( b.Id );
        }
        // An order outside the enum ranks the two items as equal.
        return 0;
    }

    static int CompareStatus( ItemInfo a, ItemInfo b, Item.eStatus status )
    {
        // Uses stats at each item's current level with jewel effects included, not base values.
        return b.CurrentLevelStatusWithJewelEffect().GetStatus( status ).CompareTo( a.CurrentLevelStatusWithJewelEffect().GetStatus( status ) );
    }
}
