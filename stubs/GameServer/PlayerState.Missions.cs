// Stand-in for the game's servers: the missions' progress and the inbox's messages.
using System.Collections.Generic;
using LANRIVEX.Api;

namespace GameServer
{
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
    }
}
