// Stand-in for the game's servers: the gacha. Its tables (gacha_groups.csv, gachas.csv, gacha_items.csv beside
// the server) give the groups (tabs), the gachas of each group with their price, limit and rarity weights, and
// the items each group gives.
using System;
using System.Collections.Generic;
using System.Linq;
using LANRIVEX.Api;

namespace GameServer
{
    public partial class Server
    {
        static readonly string[] s_rarities = { "n", "hn", "r", "sr", "l" };

        void RegisterGacha()
        {
            Add("gacha/list", GachaList);
            Add("gacha/lot", GachaLot);
        }

        /// <summary>Every group with its gachas, each with the draws the player has left.</summary>
        ApiResponseBase GachaList(ApiRequest request)
        {
            List<GachaGroup> groups = new List<GachaGroup>();
            foreach (Dictionary<string, string> group in State.Rows("gacha_groups"))
            {
                int type = PlayerState.Number(group, "gacha_type");
                groups.Add(new GachaGroup
                {
                    GachaType = type,
                    OrderNumber = PlayerState.Number(group, "order_number"),
                    FocusOrder = PlayerState.Number(group, "focus_order"),
                    TabCode = group["tab_code"],
                    BannerCode = group["banner_code"],
                    GachaInfo = State.Rows("gachas").Where(g => PlayerState.Number(g, "gacha_type") == type).Select(GachaInfoOf).ToList(),
                });
            }
            return new GachaListResponse { Value = new GachaListResponseData { Gachas = groups } };
        }

        /// <summary>
        /// A draw is discounted while the player has drawn it fewer times than the discount's limit; a limited
        /// gacha has its limit less the player's draws left.
        /// </summary>
        GachaInfo GachaInfoOf(Dictionary<string, string> gacha)
        {
            int id = PlayerState.Number(gacha, "id");
            int type = PlayerState.Number(gacha, "gacha_type");
            int limitType = PlayerState.Number(gacha, "limit_type");
            GachaInfo info = new GachaInfo
            {
                Id = id,
                ViewType = (byte)PlayerState.Number(gacha, "view_type"),
                ConsumptionItem = new MasterAbstractItem { Type = State.Strings["abstract_item.type.stacked_item"], Id = PlayerState.Number(gacha, "consumption_id"), Count = PlayerState.Number(gacha, "consumption_count") },
                ChargedOnly = PlayerState.Number(gacha, "charged_only") != 0,
                DiscountState = State.GachaDraws(id) < PlayerState.Number(gacha, "discount_limit_count"),
                LimitType = limitType,
                GachaItems = State.Rows("gacha_items").Where(i => PlayerState.Number(i, "gacha_type") == type).Select(i => new GachaItem
                {
                    MasterItemId = PlayerState.Number(i, "master_item_id"),
                    PickupOrder = PlayerState.Number(i, "pickup_order"),
                    JobCodeNullable = PlayerState.Number(i, "job_code") != 0 ? PlayerState.Number(i, "job_code") : (int?)null,
                }).ToList(),
                Lotteries = new List<GachaLottery>
                {
                    new GachaLottery
                    {
                        FilterType = (byte)State.Int("gacha_lottery_type.normal"),
                        RarityWeights = s_rarities.Select(r => new RarityWeight { Rarity = State.Int("item.rarity." + r), Weight = PlayerState.Number(gacha, "weight_" + r) }).Where(w => w.Weight > 0).ToList(),
                    },
                },
            };
            if (info.DiscountState)
            {
                info.GachaDiscountLogic = new GachaDiscountLogic { ConsumptionAmount = PlayerState.Number(gacha, "discount_amount"), LimitType = State.Int("store.limit_type.total"), LimitCount = PlayerState.Number(gacha, "discount_limit_count") };
            }
            if (limitType != State.Int("store.limit_type.unlimited"))
            {
                info.LimitCountNullable = PlayerState.Number(gacha, "limit_count");
                info.RemainingCountNullable = Math.Max(0, info.LimitCountNullable.Value - State.GachaDraws(id));
            }
            return info;
        }

        /// <summary>
        /// Draws the gacha `times` times (a ten-draw gives gacha.multiple_num items a time) unless the item box is
        /// already full: the price (the discounted one while the discount lasts) is taken from the stones or the
        /// stacked item, and each item's rarity is drawn by the gacha's weights among the rarities its group gives,
        /// then the item among those of that rarity.
        /// </summary>
        ApiResponseBase GachaLot(ApiRequest request)
        {
            GachaLotRequest body = request.Read<GachaLotRequest>();
            Dictionary<string, string> gacha = body != null ? State.Rows("gachas").Find(g => PlayerState.Number(g, "id") == body.GachaId) : null;
            if (gacha == null || body.Times < 1 || body.Times > State.Int("gacha.multiple_num"))
                return Error(State.ErrorCode("invalid_parameters"));
            GachaInfo info = GachaInfoOf(gacha);
            if (info.RemainingCountNullable != null && info.RemainingCount < body.Times)
                return Error(State.ErrorCode("reached_lottable_limit"));
            int count = body.Times * (info.ViewType == State.Int("gacha.view_type.multiple10") ? State.Int("gacha.multiple_num") : 1);
            if (State.Player.Items.Count >= State.Player.ItemLimitCount)
                return Error(State.ErrorCode("inventory_item_full"));

            int price = (info.DiscountState ? info.GachaDiscountLogic.ConsumptionAmount : info.ConsumptionItem.Count) * body.Times;
            int currency = info.ConsumptionItem.Id;
            int freeSpent;
            if (currency == State.Int("stacked_item.master_id.free_stone"))
            {
                if (!State.SpendStones(price, info.ChargedOnly, out freeSpent))
                    return Error(State.ErrorCode("lack_of_stone"));
            }
            else
            {
                if (State.Count(currency) < price)
                    return Error(State.ErrorCode("lack_of_monolith"));
                State.Add(currency, -price);
            }
            State.Player.GachaDraws[info.Id] = State.GachaDraws(info.Id) + body.Times;

            List<Item> items = new List<Item>();
            Dictionary<int, List<int>> pool = info.GachaItems.GroupBy(i => State.Column("itemdata", i.MasterItemId, "rarity")).ToDictionary(g => g.Key, g => g.Select(i => i.MasterItemId).ToList());
            List<RarityWeight> weights = info.Lotteries[0].RarityWeights.Where(w => pool.ContainsKey(w.Rarity)).ToList();
            for (int i = 0; i < count; i++)
            {
                double roll = State.Random.NextDouble() * weights.Sum(w => w.Weight);
                RarityWeight drawn = weights[weights.Count - 1];
                foreach (RarityWeight weight in weights)
                {
                    if (roll < weight.Weight)
                    {
                        drawn = weight;
                        break;
                    }
                    roll -= weight.Weight;
                }
                List<int> candidates = pool[drawn.Rarity];
                items.Add(ItemOf(State.NewItem(candidates[State.Random.Next(candidates.Count)])));
            }

            string stackedType = State.Strings["abstract_item.type.stacked_item"];
            return new GachaLotResponse
            {
                Value = new GachaLotResponseData
                {
                    GachaLineup = GachaInfoOf(gacha),
                    CurrencyItem = new AbstractItem { Type = stackedType, StackedItem = new StackedItem { MasterStackedItemId = currency, Count = State.Count(currency) } },
                    Stones = StonesOf(State.Player),
                    Result = new List<AbstractItem> { new AbstractItem { Type = State.Strings["abstract_item.type.item"], Items = items } },
                }
            };
        }
    }
}
