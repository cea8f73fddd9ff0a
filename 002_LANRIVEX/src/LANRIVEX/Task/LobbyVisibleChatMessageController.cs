/*
 * Holds chat messages that arrive for lobby members until each member's balloon can be shown, then
 * shows them through LobbyChatBalloonController and plays any chat motion mapped to the message's
 * icon. AddMessage keeps at most one pending entry per friend code and reuses expired entries.
 * PopBalloon shows that entry, or drops it when the profile is open or the member cannot show
 * balloons, and removes it either way. Initialize must run before any other call, because it
 * creates the message list, the balloon controller and the icon-to-motion table read from the
 * "chatmotion" text asset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LANRIVEX.Task
{
    public class LobbyVisibleChatMessageData : ChatMessageData
    {
        public LobbyVisibleChatMessageData(ChatMessageData message) : base(message)
        {
        }

        public bool IsEmpty()
        {
            // An entry counts as empty when it has no friend code, or when its message time is
            // more than 30 seconds older than the game clock's current time. AddMessage overwrites
            // such entries instead of adding new ones.
            return (string.IsNullOrEmpty(this.FriendCode) || (G.gameDateTime.Now - Time.UnixTimeToDateTime()).TotalSeconds > 30.0);
        }
    }

    public class LobbyVisibleChatMessageController
    {
        /// <summary>
        /// Messages not yet shown. Each friend code has at most one entry, because AddMessage
        /// overwrites a matching entry. The list is null until Initialize runs.
        /// </summary>
        private List<LobbyVisibleChatMessageData> messages;

        private ChatMotionDataHolder motionDataHolder;
        private LobbyChatBalloonController balloonController;

        public LobbyVisibleChatMessageController()
        {
        }

        public void Initialize()
        {
            this.motionDataHolder = new ChatMotionDataHolder();
            this.motionDataHolder.Initialize();

            this.balloonController = new LobbyChatBalloonController();

            this.messages = new List<LobbyVisibleChatMessageData>();
        }

        public void AddMessage(ChatMessageData messageData)
        {
            LobbyVisibleChatMessageData emptyBalloon = null;
            // A match on friend code wins even if an empty entry was found earlier. For example,
            // with entries A (40 s old) and B, a new message from B overwrites B, while a message
            // from C reuses A. Only when there is no match and no empty entry does the list grow.
            foreach (var message in this.messages)
            {
                // 既に吹き出ししてるならば新しいデータに変更
                if (message.FriendCode == messageData.FriendCode)
                {
                    message.Set(messageData);
                    return;
                }
                // メッセージがなかったらストック
                if (emptyBalloon == null && message.IsEmpty())
                {
                    emptyBalloon = message;
                }
            }

            if (emptyBalloon != null)
            {
                emptyBalloon.Set(messageData);
            }
            else
            {
                this.messages.Add(new LobbyVisibleChatMessageData(messageData));
            }

        }

        public void PopBalloon(QuestTask.RoomMemberInfo roomModel)
        {
            // Find returns the first entry with this friend code, which is the only one, since
            // AddMessage never stores two.
            var message = this.messages.Find(msg => msg.FriendCode == roomModel.FriendCode);

            // メッセージがなかった
            if (message == null)
            {
                return;
            }
            // シーンを抜けようとしてる
            var questTask = G.taskScheduler.GetTask(TaskType.QuestTask) as QuestTask;
            // While the profile is open the message is dropped rather than kept, so it does not
            // appear later.
            if (questTask != null && questTask.IsOpenProfile())
            {
                this.messages.Remove(message);
                return;
            }
            // 怪猫
            if (!roomModel.CanPopBalloon)
            {
                this.messages.Remove(message);
                return;
            }

            this.balloonController.PopBalloon(roomModel, message);
            // GetMotionId returns 0 for icons missing from the table, so 0 means no motion is
            // played, and a table row whose motion id is 0 also plays nothing.
            int motionId = this.motionDataHolder.GetMotionId(message.IconSpriteName);
            if (motionId != 0)
            {
                roomModel.Component.PlayChatVisibleMotion(motionId);
            }

            // The entry is removed after it is shown, so each queued message pops at most once.
            this.messages.Remove(message);
        }

        public void PopMyBalloon(string msg, eCHAT_MESSAGE_TYPE type, QuestTask.RoomMemberInfo lobbyMemberInfo)
        {
            if (lobbyMemberInfo != null)
            {
                // The local user's message is queued with the current game time and popped at once
                // over the given member. When the member info is null, nothing is queued or shown.
                AddMessage(new ChatMessageData(type, G.UserInfo.FriendCode, G.UserInfo.username, 0u, 0u, msg, G.gameDateTime.Now.DateTimeToUnixTime()));
                PopBalloon(lobbyMemberInfo);
            }
        }

        public void DeleteGuildMessage()
        {
            // This affects only messages still pending; balloons already open stay on screen.
            this.messages.RemoveAll(item => item.Type == eCHAT_MESSAGE_TYPE.GUILD);
        }

        public void CloseAllBalloon()
        {
            this.balloonController.CloseAllBalloon();
            // CloseAllBalloon keeps the balloon objects for reuse, while DeleteAllBalloon destroys
            // them. Both drop every pending message.
            this.messages.Clear();
        }

        public void DeleteAllBalloon()
        {
            this.balloonController.DeleteAllBalloon();
            this.messages.Clear();
        }

        public void OnRelease()
        {
            this.balloonController.OnRelease();
        }

        private class ChatMotionDataHolder
        {
            private Dictionary<string, int> motionlist = new Dictionary<string, int>();

            public ChatMotionDataHolder()
            {
            }

            public void Initialize()
            {
                // If the asset does not load, the table stays empty and every lookup returns 0.
                var asset = DataloadManager.LoadAsTextAsset("Data/Tables/chatmotion");
                if (asset != null)
                {
                    foreach (var text in asset.text.Split('\n'))
                    {
                        // Every space is removed as well, including any inside a field, before the
                        // line is split.
                        var line = text.Replace("\r", string.Empty).Replace("\n", string.Empty).Replace("\t", string.Empty).Replace(" ", string.Empty);
                        if (line == string.Empty)
                        {
                            continue;
                        }

                        string iconName;
                        int motionid;
                        if (this.AnalysisLine(line, out iconName, out motionid))
                        {
                            // The key is "ico_chat_" plus the first two fields joined by "_": row
                            // "a,1,5" maps "ico_chat_a_1" to 5. Dictionary.Add throws if two rows
                            // produce the same key.
                            this.motionlist.Add("ico_chat_" + iconName, motionid);
                        }
                    }
                }
            }

            public int GetMotionId(string iconName)
            {
                if (this.motionlist.ContainsKey(iconName))
                {
                    return this.motionlist[iconName];
                }
                return 0;
            }

            private bool AnalysisLine(string line, out string iconName, out int motionid)
            {
                iconName = string.Empty;
                motionid = 0;
                // Rows with fewer than three fields are skipped, as are rows whose first field is
                // "//" or "+". Any fields after the third are ignored.
                var parts = line.Split(','); // iconName, id, motionid
                if (parts.Length < 3)
                {
                    return false;
                }
                if (parts[0] == "//") // COMMENT
                {
                    return false;
                }
                if (parts[0] == "+")
                {
                    return false;
                }

                iconName = parts[0] + "_" + parts[1];
                // int.Parse throws on a third field that is not an integer, which stops
                // Initialize.
                motionid = int.Parse(parts[2]);
                return true;
            }
        }
    }
}
