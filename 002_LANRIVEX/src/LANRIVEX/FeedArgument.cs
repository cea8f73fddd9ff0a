/*
 * Carries one feed post and turns it into the JSON payload sent through chat. The feed-specific
 * fields from a FeedParameters subclass are serialized into an inner JSON string, which becomes
 * the first element of a positional array wrapped with an id field. The message type is fixed at
 * construction from the connection type; HairCode and FaceCode are set separately afterwards.
 */
using System.Collections;
using MiniJSON;

namespace LANRIVEX
{
    using System.Collections.Generic;

    using LANRIVEX.Task;

    namespace Task
    {
        public class FeedArgument
        {
            /// <summary>
            /// The type is FEED unless the connection is GUILD, in which case it is GUILD_FEED.
            /// </summary>
            public FeedArgument(string name, eCONNECTION_TYPE connectionType, List<string> receiverFriendCodes, FeedParameters parameters)
            {
                this.Name = name;
                this.ConnectionType = connectionType;
                this.ReceiverFriendCodes = receiverFriendCodes;
                this.FeedParameters = parameters;
                type = eCHAT_MESSAGE_TYPE.FEED;
                if (connectionType == eCONNECTION_TYPE.GUILD)
                    type = eCHAT_MESSAGE_TYPE.GUILD_FEED;
            }

            /// <summary>
            /// Lobby posts always get CHANNEL_FEED; ReceiverFriendCodes stays null and is
            /// serialized as null.
            /// </summary>
            public FeedArgument(string name, FeedParameters parameters)
            {
                this.Name = name;
                this.ConnectionType = eCONNECTION_TYPE.LOBBY;
                this.FeedParameters = parameters;
                type = eCHAT_MESSAGE_TYPE.CHANNEL_FEED;
            }

            #region Propaties

            /// <summary>
            /// 送信者の名前
            /// </summary>
            public string Name { get; private set; }

            /// <summary>
            /// 接続タイプ
            /// </summary>
            public eCONNECTION_TYPE ConnectionType { get; private set; }

            /// <summary>
            /// チャット受信者のフレンドコードリスト
            /// </summary>
            public List<string> ReceiverFriendCodes { get; private set; }
            
            /// <summary>
            /// FEEDパラメータ
            /// </summary>
            /// <value>The feed parameters.</value>
            public FeedParameters FeedParameters { get; private set; }

            public uint HairCode { get; set; }

            public uint FaceCode { get; set; }

            /// <summary>
            /// Private and written only by the constructors.
            /// </summary>
            eCHAT_MESSAGE_TYPE type { get; set; }

            #endregion

            #region Mathot
            
            /// <summary>
            /// メッセージ
            /// </summary>
            /// <value>The message.</value>
            string Message
            {
                get 
                {
                    // The inner table holds feed_type plus the subclass's own keys and is returned
                    // as a JSON string, so the outer payload nests JSON inside a string.
                    var table = new Hashtable ();
                    table ["feed_type"] = (byte)FeedParameters.FeedType;
                    FeedParameters.SetMessages (table);

                    return Json.Serialize (table);
                }
            }

            public string ToJson()
            {
                ArrayList messageList = new ArrayList();

                // メッセージリストに値を詰める
                // 数と順番はサーバと合わせる
                messageList.Add(Message);
                messageList.Add(Name);
                messageList.Add(HairCode);
                messageList.Add(FaceCode);
                // The sender's friend code is read from the current user each time ToJson runs; it
                // is not stored in the argument.
                messageList.Add(G.UserInfo.FriendCode);
                // Sent as a byte, so the enum's numeric value is what goes over the wire.
                messageList.Add((byte)type);
                messageList.Add(ReceiverFriendCodes);

                // Json用のハッシュテーブルを作成し値をセットする
                Hashtable hashTable = new Hashtable();
                hashTable["id"] = (byte)2;
                hashTable["msg"] = messageList;

                // ハッシュテーブルをJson形式に変換して返す
                return Json.Serialize(hashTable);
            }
            
            #endregion
        }
    }
}
