// Stand-in for the game's servers: the missions' views and rewards, the inbox's messages, the total-power
// ranking.
using System.Collections.Generic;
using System.Linq;
using LANRIVEX.Api;

namespace GameServer
{
    public partial class Server
    {
        void RegisterMissions()
        {
            Add("mission/view", ViewMissions);
            Add("mission/receive_reward", ReceiveMissionReward);
            Add("message/receive", ReceiveMessages);
            Add("ranking/user_total_power", TotalPowerRanking);
        }

        ApiResponseBase ViewMissions(ApiRequest request)
        {
            MissionViewRequest body = request.Read<MissionViewRequest>();
            if (body == null || body.MissionIds == null || body.MissionIds.Any(id => State.Mission(id) == null))
                return Error(State.ErrorCode("invalid_parameters"));
            State.Player.MissionsViewed.UnionWith(body.MissionIds);
            return new MissionViewResponse { Value = new MissionViewResponseData() };
        }

        /// <summary>A cleared mission's reward, once: an item or stacked items of the mission's table row.</summary>
        ApiResponseBase ReceiveMissionReward(ApiRequest request)
        {
            MissionReceiveRewardRequest body = request.Read<MissionReceiveRewardRequest>();
            Dictionary<string, string> mission = body != null ? State.Mission(body.MissionId) : null;
            if (mission == null)
                return Error(State.ErrorCode("invalid_parameters"));
            if (State.Player.MissionsReceived.Contains(body.MissionId))
                return Error(State.ErrorCode("already_distributed"));
            if (State.MissionProgress(mission) < MISSION_TARGET)
                return Error(State.ErrorCode("mission_not_active"));
            State.Player.MissionsReceived.Add(body.MissionId);
            int rewardType = PlayerState.Number(mission, "reward_type");
            AbstractItem item = new AbstractItem { Items = new List<Item>(), Jewels = new List<Jewel>() };
            if (rewardType == State.Int("master_mission.reward_type.item") || rewardType == State.Int("master_mission.reward_type.stacked_item"))
            {
                List<StackedItem> stacked = new List<StackedItem>();
                Give(item.Items, stacked, PlayerState.Number(mission, "reward_item_id"), PlayerState.Number(mission, "reward_amount"));
                item.Type = State.Strings[stacked.Count > 0 ? "abstract_item.type.stacked_item" : "abstract_item.type.item"];
                item.StackedItem = stacked.Count > 0 ? stacked[0] : null;
            }
            return new MissionReceiveRewardResponse { Value = new MissionReceiveRewardResponseData { AbstractItem = item } };
        }

        /// <summary>
        /// Each message's item goes to the player and the message leaves the inbox; one gone or expired fails alone
        /// ("expired"), as does one whose item the player's box or stack cannot hold ("limited"), which stays.
        /// </summary>
        ApiResponseBase ReceiveMessages(ApiRequest request)
        {
            MessageReceiveRequest body = request.Read<MessageReceiveRequest>();
            if (body == null || body.MessageIds == null || body.MessageIds.Count == 0)
                return Error(State.ErrorCode("invalid_parameters"));
            List<MessageReceivedResult> results = new List<MessageReceivedResult>();
            foreach (ulong id in body.MessageIds)
            {
                Message message = State.Player.Messages.Find(m => m.Id == id);
                if (message == null || (message.ExpiresAt != 0 && message.ExpiresAt <= PlayerState.Now()))
                {
                    results.Add(new MessageReceivedResult { Id = id, ErrorNullable = "expired" });
                    continue;
                }
                if (State.Full(message))
                {
                    results.Add(new MessageReceivedResult { Id = id, ErrorNullable = "limited" });
                    continue;
                }
                State.Player.Messages.Remove(message);
                AbstractItem item = new AbstractItem { Items = new List<Item>(), Jewels = new List<Jewel>() };
                List<StackedItem> stacked = new List<StackedItem>();
                Give(item.Items, stacked, message.MasterId, message.Quantity);
                item.Type = State.Strings[stacked.Count > 0 ? "abstract_item.type.stacked_item" : "abstract_item.type.item"];
                item.StackedItem = stacked.Count > 0 ? stacked[0] : null;
                results.Add(new MessageReceivedResult { Id = id, AbstractItem = item });
            }
            return new MessageReceiveResponse { Value = new MessageReceiveResponseData { Messages = results } };
        }

        /// <summary>Every user by total power, the strongest first (ties by friend code), the first top_limit of them and the player's own place.</summary>
        ApiResponseBase TotalPowerRanking(ApiRequest request)
        {
            RankingUserTotalPowerRequest body = request.Read<RankingUserTotalPowerRequest>();
            if (body == null || body.TopLimit <= 0)
                return Error(State.ErrorCode("invalid_parameters"));
            List<UserState> users = State.Users.Values.Where(user => user == State.Player || !State.Player.Blocks.Contains(user.FriendCode))
                .OrderByDescending(user => user.TotalPower).ThenBy(user => user.FriendCode).ToList();
            List<UserTotalPowerRanker> rankers = users.Select((user, i) => new UserTotalPowerRanker
            {
                FriendCode = user.FriendCode,
                Name = user.Name,
                TotalPower = user.TotalPower,
                Leader = new CharacterFace { JobCode = user.LeaderJob, HairCode = user.HairCode, FaceCode = user.FaceCode },
                RankingNullable = i + 1,
            }).ToList();
            return new RankingUserTotalPowerResponse
            {
                Value = new RankingUserTotalPowerResponseData { TopRankers = rankers.Take(body.TopLimit).ToList(), Own = rankers.Find(r => r.FriendCode == State.Player.FriendCode) },
            };
        }
    }
}
