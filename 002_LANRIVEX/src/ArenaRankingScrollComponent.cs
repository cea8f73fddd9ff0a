/*
 * List view of ArenaRateRanker rows. Initialize loads the rank banner prefab and hands it to the
 * base list, and each clone made for a ranker gets an ArenaRankingBannerComponent set up with that
 * ranker.
 */
using LANRIVEX.Api;
using LANRIVEX.Controller;
using LANRIVEX.Tables;
using UnityEngine;

public class ArenaRankingScrollComponent : StandardSinglePrefabScrollListView<ArenaRateRanker>
{
    private GameObject rankingBanner;

    public void Initialize(UIGrid grid, UIScrollView scrollview)
    {
        rankingBanner = Resources.Load("UI/Common/Component/pre_Grp_arenaRankBanner") as GameObject;
        base.Initialize(grid, scrollview, rankingBanner);
    }

    public override void OnClonedPrefab(ArenaRateRanker ranker, GameObject clone)
    {
        base.OnClonedPrefab(ranker, clone);
        ArenaRankingBannerComponent arenaRankingBannerComponent = clone.AddComponent<ArenaRankingBannerComponent>();
        arenaRankingBannerComponent.Setup(ranker);
    }
}
