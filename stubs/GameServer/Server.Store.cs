// Stand-in for the game's servers: the store. The paid products (products.csv beside the server) are listed and
// checked, but no payment ever reaches this server, so no stones are given for them; the exchange store
// (exchange_lineups.csv) trades stacked items (hero points, stones...) for items; stones also buy inventory slots.
using System;
using System.Collections.Generic;
using System.Linq;
using LANRIVEX.Api;

namespace GameServer
{
    public partial class Server
    {
        void RegisterStore()
        {
            Add("product/list", ProductList);
            Add("product/validate", ProductValidate);
            Add("refresh", request => new RefreshResponse { Value = new RefreshResponseData { StonesNullable = StonesOf(State.Player) } });
            Add("exchange_store/lineups", ExchangeStoreLineups);
            Add("exchange_store/exchange", Exchange);
            Add("inventory/released_item_limits", ReleaseItemLimits);
        }

        /// <summary>The products of the category asked for (all when none is).</summary>
        ApiResponseBase ProductList(ApiRequest request)
        {
            ProductListRequest body = request.Read<ProductListRequest>();
            int? category = body != null ? body.StoreCategoryNullable : null;
            List<Product> products = State.Rows("products").Where(p => category == null || PlayerState.Number(p, "store_category") == category).Select(ProductOf).ToList();
            return new ProductListResponse { Value = new ProductListResponseData { Products = products } };
        }

        /// <summary>Nothing is ever paid for here, so every product has its whole limit left.</summary>
        Product ProductOf(Dictionary<string, string> product)
        {
            return new Product
            {
                ProductCode = product["product_code"],
                ProductVersion = PlayerState.Number(product, "product_version"),
                Name = product["name"],
                Headline = product["headline"],
                Description = product["description"],
                StoreCategory = PlayerState.Number(product, "store_category"),
                Price = PlayerState.Number(product, "price"),
                Charged = PlayerState.Number(product, "charged"),
                Free = PlayerState.Number(product, "free"),
                BonusItems = new List<BonusItem>(),
                LimitType = PlayerState.Number(product, "limit_type"),
                LimitCount = PlayerState.Number(product, "limit_count"),
                RemainingCount = PlayerState.Number(product, "limit_count"),
                OrderNumber = PlayerState.Number(product, "order_number"),
                BannerCodeNullable = product["banner_code"],
                IconCode = product["icon_code"],
                IconBackground = PlayerState.Number(product, "icon_background"),
            };
        }

        /// <summary>
        /// Whether the product may be bought now: it must be sold in this version, and its stones must fit under the
        /// maximums. It only answers: the stones come with a payment, which never comes here.
        /// </summary>
        ApiResponseBase ProductValidate(ApiRequest request)
        {
            ProductValidateRequest body = request.Read<ProductValidateRequest>();
            Dictionary<string, string> product = body != null ? State.Rows("products").Find(p => p["product_code"] == body.ProductCode && PlayerState.Number(p, "product_version") == body.ProductVersion) : null;
            Product.FailureType failure = Product.FailureType.None;
            if (product == null)
                failure = Product.FailureType.ProductNotFound;
            else if (State.Player.ChargedStones + PlayerState.Number(product, "charged") > State.Int("charged_stone.maximum"))
                failure = Product.FailureType.ChargedStoneFull;
            else if (State.FreeStones + PlayerState.Number(product, "free") > State.Int("stacked_item.maximum.free_stone"))
                failure = Product.FailureType.FreeStoneFull;
            return new ProductValidateResponse { Value = new ProductValidateResponseData { Succeeded = failure == Product.FailureType.None, FailureType = failure } };
        }

        ApiResponseBase ExchangeStoreLineups(ApiRequest request)
        {
            ExchangeStoreLineupsRequest body = request.Read<ExchangeStoreLineupsRequest>();
            int? category = body != null ? body.StoreCategoryNullable : null;
            List<ExchangeStoreLineup> lineups = State.Rows("exchange_lineups").Where(l => category == null || PlayerState.Number(l, "store_category") == category).Select(LineupOf).ToList();
            return new ExchangeStoreLineupsResponse { Value = new ExchangeStoreLineupsResponseData { ExchangeStoreLineups = lineups } };
        }

        /// <summary>A limited lineup has its limit less the player's exchanges left, and is sold out at none.</summary>
        ExchangeStoreLineup LineupOf(Dictionary<string, string> lineup)
        {
            int id = PlayerState.Number(lineup, "lineup_id");
            int limit = PlayerState.Number(lineup, "limit_count");
            bool limited = PlayerState.Number(lineup, "limit_type") != State.Int("store.limit_type.unlimited");
            int remaining = limited ? Math.Max(0, limit - State.Exchanges(id)) : 0;
            string stackedType = State.Strings["abstract_item.type.stacked_item"];
            return new ExchangeStoreLineup
            {
                LineupId = id,
                StoreCategory = PlayerState.Number(lineup, "store_category"),
                Item = new MasterAbstractItem { Type = State.Strings["abstract_item.type." + lineup["item_type"]], Id = PlayerState.Number(lineup, "item_id"), Count = PlayerState.Number(lineup, "item_count") },
                CurrencyItem = new MasterAbstractItem { Type = stackedType, Id = PlayerState.Number(lineup, "currency_id"), Count = PlayerState.Number(lineup, "currency_count") },
                Headline = lineup["headline"],
                LimitType = PlayerState.Number(lineup, "limit_type"),
                LimitCount = limit,
                RemainingCount = remaining,
                IsSoldOut = limited && remaining == 0,
                OrderNumber = PlayerState.Number(lineup, "order_number"),
            };
        }

        /// <summary>
        /// Takes the lineup's price in its currency (stones: the free ones first) and gives its item. The answer
        /// carries the lineup as it now stands, the currency spent (of the stones, the free ones spent) and the
        /// stones.
        /// </summary>
        ApiResponseBase Exchange(ApiRequest request)
        {
            ExchangeRequest body = request.Read<ExchangeRequest>();
            Dictionary<string, string> row = body != null ? State.Rows("exchange_lineups").Find(l => PlayerState.Number(l, "lineup_id") == body.LineupId) : null;
            if (row == null)
                return Error(State.ErrorCode("lineup_is_not_selling"));
            ExchangeStoreLineup lineup = LineupOf(row);
            if (lineup.IsSoldOut)
                return Error(State.ErrorCode("reached_exchangable_amount_limit"));
            // The item's kind by the server's own type names: the game's Constants are set only by its constant/list handling.
            bool isItem = lineup.Item.Type == State.Strings["abstract_item.type.item"];
            if (isItem && State.Player.Items.Count >= State.Player.ItemLimitCount)
                return Error(State.ErrorCode("inventory_item_full"));

            int currency = lineup.CurrencyItem.Id;
            int spent = lineup.CurrencyItem.Count;
            if (currency == State.Int("stacked_item.master_id.free_stone"))
            {
                if (!State.SpendStones(spent, false, out spent))
                    return Error(State.ErrorCode("lack_of_stone"));
            }
            else
            {
                if (State.Count(currency) < spent)
                    return Error(State.ErrorCode("lack_of_point"));
                State.Add(currency, -spent);
            }
            State.Player.Exchanges[lineup.LineupId] = State.Exchanges(lineup.LineupId) + 1;

            for (int i = 0; i < lineup.Item.Count; i++)
            {
                if (isItem)
                    State.NewItem(lineup.Item.Id);
                else if (lineup.Item.Type == State.Strings["abstract_item.type.jewel"])
                    State.NewJewel(lineup.Item.Id);
            }
            if (lineup.Item.Type == State.Strings["abstract_item.type.stacked_item"])
                State.Add(lineup.Item.Id, lineup.Item.Count);

            return new ExchangeResponse
            {
                Value = new ExchangeResponseData
                {
                    ExchangeStoreLineup = LineupOf(row),
                    CurrencyItem = new AbstractItem { Type = lineup.CurrencyItem.Type, StackedItem = new StackedItem { MasterStackedItemId = currency, Count = spent } },
                    Stones = StonesOf(State.Player),
                }
            };
        }

        /// <summary>item_limit.stone_used_quantity stones buy item_limit.release_quantity more item slots, up to the releasable size.</summary>
        ApiResponseBase ReleaseItemLimits(ApiRequest request)
        {
            Player player = State.Player;
            if (player.ItemLimitCount + State.Int("item_limit.release_quantity") > State.Int("item.inventory.initial_size") + State.Int("item.inventory.releasable_size"))
                return Error(State.ErrorCode("release_limit_is_maximum"));
            int freeSpent;
            if (!State.SpendStones(State.Int("item_limit.stone_used_quantity"), false, out freeSpent))
                return Error(State.ErrorCode("lack_of_stone"));
            player.ItemLimitCount += State.Int("item_limit.release_quantity");
            return new InventoryReleasedItemLimitsResponse { Value = new InventoryReleasedItemLimitsResponseData { Stones = StonesOf(player), ItemLimitCount = player.ItemLimitCount } };
        }
    }
}
