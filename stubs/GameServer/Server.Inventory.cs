// Stand-in for the game's servers: friends and blocks, items, jewels, the inbox and the instant missions.
using System;
using System.Collections.Generic;
using System.Linq;
using LANRIVEX.Api;

namespace GameServer
{
    public partial class Server
    {
        /// <summary>configdata row of a jewel's sell price: this id plus the jewel's rarity</summary>
        const int JEWEL_SELL_PRICE_PARAM_ID = 24700;

        void RegisterInventory()
        {
            Add("friendship/request", RequestFriendship);
            Add("friendship/cancel", request => CancelRequests(request.Read<CancelFriendshipRequest>()?.FriendCodes, State.Player.RequestsSent, new CancelFriendshipResponse { Value = new CancelFriendshipResponseData() }));
            Add("friendship/reject", request => CancelRequests(request.Read<RejectFriendshipRequest>()?.FriendCodes, State.Player.RequestsReceived, new RejectFriendshipResponse { Value = new RejectFriendshipResponseData() }));
            Add("friendship/purge", PurgeFriendship);
            Add("blocking/block", Block);
            Add("blocking/remove", RemoveBlock);

            Add("item/guard", GuardItem);
            Add("item/sell", SellItems);
            Add("jewel/sell", SellJewels);
            Add("jewel/enhance", EnhanceJewel);

            Add("inventory/messages", request => new InventoryMessagesResponse { Value = new InventoryMessagesResponseData { Messages = State.Player.Messages.Where(m => m.ExpiresAt == 0 || m.ExpiresAt > PlayerState.Now()).ToList() } });
            Add("mission/complete", CompleteInstantMission);
        }

        /// <summary>
        /// A request to someone who has already asked the player makes them friends at once; otherwise it
        /// waits for them.
        /// </summary>
        ApiResponseBase RequestFriendship(ApiRequest request)
        {
            RequestFriendshipRequest body = request.Read<RequestFriendshipRequest>();
            Player player = State.Player;
            if (body == null || !State.Users.ContainsKey(body.FriendCode ?? string.Empty))
                return Error(State.ErrorCode("user_not_found"));
            if (body.FriendCode == player.FriendCode || player.Friends.ContainsKey(body.FriendCode) || player.Blocks.Contains(body.FriendCode))
                return Error(State.ErrorCode("invalid_parameters"));
            if (player.Friends.Count >= State.Int("friendship.maximum"))
                return Error(State.ErrorCode("follower_friendship_is_full"));
            if (player.RequestsReceived.Remove(body.FriendCode))
                player.Friends[body.FriendCode] = PlayerState.Now();
            else
                player.RequestsSent[body.FriendCode] = PlayerState.Now();
            return new RequestFriendshipResponse { Value = new RequestFriendshipResponseData() };
        }

        ApiResponseBase CancelRequests(List<string> friendCodes, Dictionary<string, int> requests, ApiResponseBase response)
        {
            if (friendCodes == null || friendCodes.Any(code => !requests.ContainsKey(code)))
                return Error(State.ErrorCode("not_found_friendship_error"));
            foreach (string code in friendCodes)
                requests.Remove(code);
            return response;
        }

        ApiResponseBase PurgeFriendship(ApiRequest request)
        {
            PurgeFriendshipRequest body = request.Read<PurgeFriendshipRequest>();
            if (body == null || !State.Player.Friends.Remove(body.FriendCode ?? string.Empty))
                return Error(State.ErrorCode("not_found_friendship_error"));
            return new PurgeFriendshipResponse { Value = new PurgeFriendshipResponseData() };
        }

        /// <summary>Blocking someone ends the friendship and the requests between them.</summary>
        ApiResponseBase Block(ApiRequest request)
        {
            BlockBlockingRequest body = request.Read<BlockBlockingRequest>();
            Player player = State.Player;
            if (body == null || !State.Users.ContainsKey(body.FriendCode ?? string.Empty) || body.FriendCode == player.FriendCode)
                return Error(State.ErrorCode("user_not_found"));
            if (player.Blocks.Contains(body.FriendCode))
                return Error(State.ErrorCode("invalid_parameters"));
            if (player.Blocks.Count >= State.Int("blocking.maximum"))
                return Error(State.ErrorCode("blocking_is_full"));
            player.Blocks.Add(body.FriendCode);
            player.Friends.Remove(body.FriendCode);
            player.RequestsSent.Remove(body.FriendCode);
            player.RequestsReceived.Remove(body.FriendCode);
            return new BlockBlockingResponse { Value = new BlockBlockingResponseData() };
        }

        ApiResponseBase RemoveBlock(ApiRequest request)
        {
            RemoveBlockingRequest body = request.Read<RemoveBlockingRequest>();
            if (body == null || !State.Player.Blocks.Remove(body.FriendCode ?? string.Empty))
                return Error(State.ErrorCode("user_not_found"));
            return new RemoveBlockingResponse { Value = new RemoveBlockingResponseData() };
        }

        ItemState Item(ulong id)
        {
            ItemState item;
            State.Player.Items.TryGetValue(id, out item);
            return item;
        }

        bool Equipped(ulong itemId)
        {
            return State.Player.Characters.Values.Any(character => character.Equipment.ContainsValue(itemId));
        }

        ApiResponseBase GuardItem(ApiRequest request)
        {
            ItemGuardRequest body = request.Read<ItemGuardRequest>();
            ItemState item = body != null ? Item(body.ItemId) : null;
            if (item == null)
                return Error(State.ErrorCode("item_not_found"));
            item.Guard = body.Guarded;
            return new ItemGuardResponse { Value = new ItemGuardResponseData() };
        }

        /// <summary>Each item sells for its master's cost, the jewels in it are lost; guarded or equipped items cannot be sold.</summary>
        ApiResponseBase SellItems(ApiRequest request)
        {
            ItemSellRequest body = request.Read<ItemSellRequest>();
            if (body == null || body.ItemIds == null || body.ItemIds.Count == 0 || body.ItemIds.Count > State.Int("item.sell.maximum") || body.ItemIds.Distinct().Count() != body.ItemIds.Count)
                return Error(State.ErrorCode("invalid_parameters"));
            List<ItemState> items = body.ItemIds.Select(Item).ToList();
            if (items.Contains(null))
                return Error(State.ErrorCode("item_not_found"));
            if (items.Any(item => item.Guard || Equipped(item.Id)))
                return Error(State.ErrorCode("include_cannot_sellable"));
            foreach (ItemState item in items)
            {
                State.Player.Items.Remove(item.Id);
                foreach (ulong jewelId in item.Jewels.Values)
                    State.Player.Jewels.Remove(jewelId);
                State.Add(State.Int("stacked_item.master_id.gold"), State.Column("itemdata", item.MasterId, "cost"));
            }
            return new ItemSellResponse { Value = new ItemSellResponseData { Gold = State.Gold } };
        }

        JewelState Jewel(ulong id)
        {
            JewelState jewel;
            State.Player.Jewels.TryGetValue(id, out jewel);
            return jewel;
        }

        bool Socketed(ulong jewelId)
        {
            return State.Player.Items.Values.Any(item => item.Jewels.ContainsValue(jewelId));
        }

        /// <summary>A jewel sells for the configdata price of its rarity; one in a socket cannot be sold.</summary>
        ApiResponseBase SellJewels(ApiRequest request)
        {
            JewelSellRequest body = request.Read<JewelSellRequest>();
            if (body == null || body.JewelIds == null || body.JewelIds.Count == 0 || body.JewelIds.Count > State.Int("jewel.sell.maximum") || body.JewelIds.Distinct().Count() != body.JewelIds.Count)
                return Error(State.ErrorCode("invalid_parameters"));
            List<JewelState> jewels = body.JewelIds.Select(Jewel).ToList();
            if (jewels.Contains(null))
                return Error(State.ErrorCode("jewel_not_found"));
            if (jewels.Any(jewel => Socketed(jewel.Id)))
                return Error(State.ErrorCode("equipped_jewel"));
            foreach (JewelState jewel in jewels)
            {
                State.Player.Jewels.Remove(jewel.Id);
                int rarity = State.Column("gemitemdata", jewel.MasterId, "rarity");
                State.Add(State.Int("stacked_item.master_id.gold"), State.Column("configdata", JEWEL_SELL_PRICE_PARAM_ID + rarity, "value"));
            }
            return new JewelSellResponse { Value = new JewelSellResponseData { Gold = State.Gold } };
        }

        /// <summary>
        /// gem_enhancement's row of the jewel's rarity and level gives the cost and the chance (percent) that
        /// the level goes up; the gold is paid either way. No row, or a chance of 0, is the maximum level.
        /// </summary>
        ApiResponseBase EnhanceJewel(ApiRequest request)
        {
            JewelEnhanceRequest body = request.Read<JewelEnhanceRequest>();
            JewelState jewel = body != null ? Jewel(body.JewelId) : null;
            if (jewel == null)
                return Error(State.ErrorCode("jewel_not_found"));
            int rarity = State.Column("gemitemdata", jewel.MasterId, "rarity");
            Dictionary<string, string> row = State.Rows("gem_enhancement").Find(r => PlayerState.Number(r, "rarity") == rarity && PlayerState.Number(r, "level") == jewel.Level);
            if (row == null || PlayerState.Number(row, "success_rate") == 0)
                return Error(State.ErrorCode("cannot_enhancable_for_max_level"));
            int cost = PlayerState.Number(row, "cost");
            if (State.Gold < cost)
                return Error(State.ErrorCode("lack_of_gold"));
            State.Add(State.Int("stacked_item.master_id.gold"), -cost);
            bool success = State.Random.Next(100) < PlayerState.Number(row, "success_rate");
            if (success)
                jewel.Level++;
            return new JewelEnhanceResponse { Value = new JewelEnhanceResponseData { Result = success, Cost = cost, Gold = State.Gold } };
        }

        /// <summary>
        /// The missions the client itself reports done (store review, account linkage, ...): the missions linked to it are
        /// cleared; a report made again changes nothing (the client reports the store review at each visit).
        /// </summary>
        ApiResponseBase CompleteInstantMission(ApiRequest request)
        {
            MissionCompleteRequest body = request.Read<MissionCompleteRequest>();
            if (body == null || !State.Integers.Where(c => c.Key.StartsWith("master_mission.condition_type.instant_missions.")).Any(c => c.Value == body.ConditionType))
                return Error(State.ErrorCode("invalid_parameters"));
            if (State.Player.CompletedConditions.Add(body.ConditionType))
                State.CompleteInstantMissions(body.ConditionType);
            return new MissionCompleteResponse { Value = new MissionCompleteResponseData() };
        }
    }
}
