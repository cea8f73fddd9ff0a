// Stand-in for the game's servers: the missions' progress, the inbox's messages and the login bonus.
using System.Collections.Generic;
using System.Linq;
using LANRIVEX.Api;

namespace GameServer
{
    public partial class Player
    {
        /// <summary>Login bonus days received in all, and the day (UTC, in days since 1970) of the last.</summary>
        public int LoginBonusTimes;
        public int LoginBonusLastDay = -1;
    }

    public partial class PlayerState
    {
        /// <summary>missiondata's clear_type of "log in" (the others are counted where they happen: stages, arena, ...)</summary>
        const int MISSION_CLEAR_TYPE_LOGIN = 2;
        const int DAY = 24 * 60 * 60;
        /// <summary>A message waits this long in the inbox.</summary>
        const int MESSAGE_LIFETIME = 30 * DAY;

        /// <summary>The missiondata row of the id (null when there is none).</summary>
        public Dictionary<string, string> Mission(int id)
        {
            return Rows("missiondata").Find(r => Number(r, "id") == id);
        }

        /// <summary>A mission's progress: a login mission is done once the player has logged in today (UTC).</summary>
        public int MissionProgress(Dictionary<string, string> mission)
        {
            int id = Number(mission, "id");
            int progress;
            Player.MissionProgress.TryGetValue(id, out progress);
            if (Number(mission, "clear_type") == MISSION_CLEAR_TYPE_LOGIN && Player.LastLoginAt / DAY == Now() / DAY)
                progress = 1;
            return progress;
        }

        /// <summary>The missions an instant mission clears: those whose link leads to it (account linkage, store, board).</summary>
        public void CompleteInstantMissions(int conditionType)
        {
            LANRIVEX.Tables.Mission.eLINK link = conditionType == Int("master_mission.condition_type.instant_missions.account_linkage") ? LANRIVEX.Tables.Mission.eLINK.ACCOUNT_LINKAGE
                : conditionType == Int("master_mission.condition_type.instant_missions.store_review") ? LANRIVEX.Tables.Mission.eLINK.STORE
                : conditionType == Int("master_mission.condition_type.instant_missions.lobi_entry") ? LANRIVEX.Tables.Mission.eLINK.LOBI : LANRIVEX.Tables.Mission.eLINK.NONE;
            foreach (Dictionary<string, string> mission in Rows("missiondata").FindAll(r => link != LANRIVEX.Tables.Mission.eLINK.NONE && Number(r, "link_type") == (int)link))
                Player.MissionProgress[Number(mission, "id")] = 1;
        }

        /// <summary>Whether the message's item would not fit: the item box, or the stack's maximum.</summary>
        public bool Full(Message message)
        {
            if (message.ItemType == Message.MessageItemType.Item)
                return Player.Items.Count + message.Quantity > Player.ItemLimitCount;
            return Count(message.MasterId) + message.Quantity > StackMaximum(message.MasterId);
        }

        /// <summary>A message to the player's inbox: its item's master id (the stacked item's for free stones and gold too) and quantity.</summary>
        public Message Send(string title, Message.MessageItemType type, int masterId, int quantity)
        {
            Message message = new Message { Id = NewId(), Title = title, ItemType = type, MasterIdNullable = masterId, Quantity = quantity, CreatedAt = Now(), ExpiresAt = Now() + MESSAGE_LIFETIME };
            Player.Messages.Add(message);
            return message;
        }

        /// <summary>A new player's inbox: the welcome gifts.</summary>
        void RegisterMessages()
        {
            Send("Welcome gift", Message.MessageItemType.FreeCp, Int("stacked_item.master_id.free_stone"), 50);
            Send("Welcome gift", Message.MessageItemType.Gold, Int("stacked_item.master_id.gold"), 3000);
        }
    
        /// <summary>
        /// The regular login bonus (login_bonus_rewards.csv: a reward for each day of seven, round and round): the first
        /// area info of a day takes the next day's reward to the inbox and tells it, and the daily missions start anew; any
        /// later one that day tells nothing.
        /// </summary>
        public List<LoginBonusReceipt> LoginBonus()
        {
            List<LoginBonusReceipt> receipts = new List<LoginBonusReceipt>();
            if (Player.LoginBonusLastDay == Now() / DAY)
                return receipts;
            // A new day: the daily missions start anew.
            foreach (Dictionary<string, string> mission in Rows("missiondata").FindAll(r => Number(r, "mission_type") == (int)LANRIVEX.Tables.Mission.eTYPE.DAILY))
            {
                Player.MissionsReceived.Remove(Number(mission, "id"));
                Player.MissionProgress.Remove(Number(mission, "id"));
            }
            List<Dictionary<string, string>> rows = Rows("login_bonus_rewards");
            Player.LoginBonusLastDay = Now() / DAY;
            Player.LoginBonusTimes++;
            int day = (Player.LoginBonusTimes - 1) % rows.Count + 1;
            LoginBonusSchedule schedule = new LoginBonusSchedule
            {
                Id = 1,
                Title = "Login bonus",
                BonusType = LoginBonusSchedule.LoginBonusType.Regular,
                StartAt = 0,
                EndAt = int.MaxValue,
                OrderNumber = 1,
                LoginBonusRewards = rows.Select(row => new LoginBonusReward { Day = Number(row, "day"), ItemType = Strings[row["item_type"] == "Item" ? "abstract_item.type.item" : "abstract_item.type.stacked_item"], MasterId = Number(row, "master_id"), Amount = Number(row, "amount") }).ToList(),
            };
            LoginBonusReward reward = schedule.LoginBonusRewards.Find(r => r.Day == day);
            Message.MessageItemType type = reward.ItemType == Strings["abstract_item.type.item"] ? Message.MessageItemType.Item
                : reward.MasterId == Int("stacked_item.master_id.gold") ? Message.MessageItemType.Gold
                : reward.MasterId == Int("stacked_item.master_id.free_stone") ? Message.MessageItemType.FreeCp : Message.MessageItemType.StackedItem;
            Send(schedule.Title, type, reward.MasterId, reward.Amount);
            receipts.Add(new LoginBonusReceipt { LoginBonusSchedule = schedule, ReceivedTimes = Player.LoginBonusTimes, Day = day, ReceivedAt = Now() });
            return receipts;
        }
    }
}
