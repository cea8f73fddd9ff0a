/*
 * Two callback-driven server routines for the exchange store. BuyExchangeRoutine exchanges one
 * lineup entry and updates local stone, item and inventory state. ListExchangeRoutine fetches the
 * lineup list, optionally for one store category, and drops sold-out entries. Both report only
 * through the onFinish delegate given to their constructors, after Run has sent the request.
 */
using System;
using LANRIVEX;
using System.Collections.Generic;
using LANRIVEX.Api;
using LANRIVEX.Tables;
using UnityEngine;

namespace LANRIVEX.Task
{
    public class BuyExchangeRoutine
    {
        private ExchangeStoreLineup item;
        private Action<bool> onFinish;

        public BuyExchangeRoutine(ExchangeStoreLineup item, Action<bool> onFinish)
        {
            this.item = item;
            this.onFinish = onFinish;
        }

        public void Run()
        {
            RequestExchange(item);
        }

        /// <summary>
        /// Only the lineup's id goes into the request; the outcome comes back through
        /// ApiExchangeComplete or ApiExchangeError.
        /// </summary>
        private void RequestExchange(ExchangeStoreLineup item)
        {
            ExchangeRequest request = new ExchangeRequest();
            request.LineupId = item.LineupId;

            ApiExchange apiExchange = new ApiExchange(request);
            apiExchange.Initialize(ApiErrorConfig.eSCREENID.STORE_TOP, 
                ApiExchangeComplete, ApiExchangeError);
            WebRequestManager.WebRequest(apiExchange);
        }

        private void ApiExchangeComplete(ApiBase data)
        {
            var apiExchange = data as ApiExchange;

            // アイテム
            G.UserInfo.ConsumeItem(apiExchange.ApiResponse.Value.CurrencyItem);

            // 魔法石所持数
            G.UserInfo.stone = new UserInfo.StoneInfo(apiExchange.ApiResponse.Value.Stones);

            // 交換したアイテムはサーバーで付与済みなので、インベントリは次に開くときに取り直させる
            G.ItemInventory.IsUpdate = true;
            G.StackedItemInventory.IsUpdate = true;
            G.JewelInventory.IsUpdate = true;

            // Runs after all local state is updated, so the callback already sees the new stone
            // count and the inventories marked for reload.
            onFinish(true);
        }

        private void ApiExchangeError(ApiBase data, ApiErrorConfig.eACTION selecedAction)
        {
            // Any API error reports false and leaves local state untouched, whatever action was
            // selected.
            onFinish(false);
        }
    }

    public class ListExchangeRoutine
    {
        private Action<List<ExchangeStoreLineup>> onFinish;
        /// <summary>
        /// Null means no category was given; the value goes into the request's
        /// StoreCategoryNullable unchanged.
        /// </summary>
        private int? category;

        public ListExchangeRoutine(Action<List<ExchangeStoreLineup>> onFinish) : this(onFinish, null)
        {
            
        }

        public ListExchangeRoutine(Action<List<ExchangeStoreLineup>> onFinish, int? category)
        {
            this.onFinish = onFinish;
            this.category = category;
        }

        public void Run()
        {
            ExchangeStoreLineupsRequest request = new ExchangeStoreLineupsRequest();
            request.StoreCategoryNullable = category;

            ApiExchangeStoreLineups apiExchangeStoreLineups = new ApiExchangeStoreLineups(request);
            apiExchangeStoreLineups.Initialize(ApiErrorConfig.eSCREENID.STORE_TOP, ApiExchangeStoreLineupsComplete, (data, reaction) => { ApiExchangeStoreLineupsError(data, reaction); });
            WebRequestManager.WebRequest(apiExchangeStoreLineups);
        }

        private void ApiExchangeStoreLineupsComplete(ApiBase data)
        {
            var apiExchangeStoreLineups = data as ApiExchangeStoreLineups;
            
            for (int i = 0; i < apiExchangeStoreLineups.ApiResponse.Value.ExchangeStoreLineups.Count; i++)
            {
                ExchangeStoreLineup lineup = apiExchangeStoreLineups.ApiResponse.Value.ExchangeStoreLineups[i];
                TriLogger.LogD("[List] [Echange " + i + "] category(" + lineup.StoreCategory + ") id(" + lineup.Item.Id + ")");
            }

            AddLineup(apiExchangeStoreLineups.ApiResponse.Value.ExchangeStoreLineups);
        }

        private void ApiExchangeStoreLineupsError(ApiBase data, ApiErrorConfig.eACTION selecedAction)
        {
            // Errors deliver an empty list rather than null, so onFinish always receives a list.
            onFinish(new List<ExchangeStoreLineup>());
        }

        /// <summary>
        /// Filters the response's own list in place with RemoveAll and passes that same instance to
        /// onFinish.
        /// </summary>
        private void AddLineup(List<ExchangeStoreLineup> lineup)
        {
            // 購入上限に達しているアイテムは除外する 上限チェック
            lineup.RemoveAll(
                (item) =>
                {
                    // Both conditions must hold, so a sold-out entry whose LimitType is not the
                    // total limit stays in the list.
                    return item.LimitType == Constants.STORE_LIMIT_TYPE_TOTAL && item.IsSoldOut;
                }
            );
            onFinish(lineup);
        }
    }
}
