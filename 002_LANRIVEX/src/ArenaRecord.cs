/*
 * Sorts the histories in one pass. The entry matching the active order number becomes
 * ActiveHistory and is skipped otherwise. The entry one number before it becomes LastHistory.
 * Every non-active assisted entry, LastHistory included, adds to its rank's count and competes to
 * be HiestHistory.
 */
using System.Collections.Generic;
using LANRIVEX.Api;

/// <summary>
/// アリーナの戦績画面のデータ: 今回・前回・最高の開催の成績と、終わった開催で到達したランクごとの回数。
/// </summary>
public class ArenaRecord
{
    public ArenaRecord( int activeOrderNumber, List<ArenaHistory> histories )
    {
        RankingHonorCount = new Dictionary<byte, int>();
        // A null list leaves all three histories null and the count empty.
        if ( histories == null )
        {
            return;
        }
        foreach ( ArenaHistory history in histories )
        {
            if ( history.OrderNumber == activeOrderNumber )
            {
                ActiveHistory = history;
                continue;
            }
            if ( history.OrderNumber == activeOrderNumber - 1 )
            {
                LastHistory = history;
            }
            if ( !history.IsAssisted )
            {
                continue;
            }
            byte rank = (byte)history.Rank;
            // Example: assisted ranks 2, 2 and 5 give {2: 2, 5: 1}.
            RankingHonorCount[ rank ] = RankingHonorCount.ContainsKey( rank ) ? RankingHonorCount[ rank ] + 1 : 1;
            // A lower rank wins, and on a tie the higher rate does, so rank 2 at rate 1500
            // replaces rank 2 at rate 1400.
            if ( HiestHistory == null || history.Rank < HiestHistory.Rank || ( history.Rank == HiestHistory.Rank && history.Rate > HiestHistory.Rate ) )
            {
                HiestHistory = history;
            }
        }
    }

    /// <summary>
    /// 開催中の成績。無ければnull。
    /// </summary>
    public ArenaHistory ActiveHistory { get; private set; }

    /// <summary>
    /// 一つ前の開催の成績。無ければnull。
    /// </summary>
    public ArenaHistory LastHistory { get; private set; }

    /// <summary>
    /// 終わった開催のうち最もランク(小さいIDほど上。同じならレート)が高かった成績。無ければnull。
    /// </summary>
    public ArenaHistory HiestHistory { get; private set; }

    /// <summary>
    /// ランク → 終わった開催でそのランクだった回数
    /// </summary>
    public Dictionary<byte, int> RankingHonorCount { get; private set; }
}
