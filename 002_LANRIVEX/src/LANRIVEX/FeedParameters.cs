/*
 * Defines the fields each kind of feed carries. Every subclass fixes its eFEED_TYPE through the
 * base constructor and writes its own keys into the hashtable that FeedArgument serializes. Most
 * subclasses have two constructors, one from typed values for sending and one from a deserialized
 * dictionary for reading; both use the same key constants, so a written payload reads back into
 * the same fields. Gacha, evolve and jewel feeds share ItemFeedParameters and differ only in the
 * type they pass.
 */
using System;
using System.Collections;

namespace LANRIVEX
{
    namespace Task
    {
        public abstract class FeedParameters
        {
            /// <summary>
            /// The table already holds "feed_type" when this runs, so an override that writes that
            /// key replaces it.
            /// </summary>
            public abstract void SetMessages(Hashtable table);
            
            protected FeedParameters(eFEED_TYPE feedType)
            {
                this.FeedType = feedType;
            }

            /// <summary>
            /// Set once by the constructor and written by FeedArgument as the feed_type value.
            /// </summary>
            public eFEED_TYPE FeedType { get; private set; }
        }
        
        /// <summary>
        /// 何もパラメーターなしのフィード
        /// </summary>
        public class NoneFeedParameters : FeedParameters
        {
            public NoneFeedParameters() : base(eFEED_TYPE.NONE) {}
            /// <summary>
            /// Adds nothing, so the inner message carries only feed_type.
            /// </summary>
            public override void SetMessages(Hashtable table) {}
        }

        /// <summary>
        /// インビテーションのフィードパラメータ
        /// </summary>
        public class InviteFeedParameters : FeedParameters
        {
            /// <summary>
            /// The same keys are used for writing in SetMessages and for reading in the dictionary
            /// constructor.
            /// </summary>
            const string KEY_ROOM_ID = "room_id";
            const string KEY_ROOM_CODE = "room_code";
            const string KEY_MASTER_STAGE_ID = "master_stage_id";

            /// <summary>
            /// ルームID
            /// </summary>
            /// <value>The identifier.</value>
            public uint RoomId { get; private set; }

            /// <summary>
            /// ルームコード
            /// </summary>
            /// <value>The code.</value>
            public string RoomCode { get; private set; }

            /// <summary>
            /// マスタステージID
            /// </summary>
            /// <value>The identifier of the master stage.</value>
            public ushort MasterStageId { get; private set; }
            /// <summary>
            /// Neither constructor sets this field and SetMessages does not write it, so it never
            /// reaches the payload.
            /// </summary>
            public InviteType Type;

            /// <summary>
            /// 初期化する
            /// </summary>
            /// <param name="roomId">ルームID</param>
            /// <param name="roomCode">ルームコード</param>
            /// <param name="masterStageId">マスタステージID</param>
            public InviteFeedParameters(uint roomId, string roomCode, ushort masterStageId) : base(eFEED_TYPE.INVITE)
            {
                this.RoomId = roomId;
                this.RoomCode = roomCode;
                this.MasterStageId = masterStageId;
            }

            /// <summary>
            /// デシリアライズした辞書で初期化する
            /// </summary>
            /// <param name="parameters">デシリアライズした辞書</param>
            public InviteFeedParameters(IDictionary parameters) : base(eFEED_TYPE.INVITE)
            {
                // Numeric values must be boxed as long, which is what MiniJSON gives for integers.
                // A missing key unboxes null and throws NullReferenceException, and another boxed
                // type throws InvalidCastException. The narrowing casts are unchecked, so for
                // example a master_stage_id of 65537 becomes 1.
                this.RoomId = (uint)((long)parameters [KEY_ROOM_ID]);
                // A missing key gives a null RoomCode without an exception.
                this.RoomCode = (string)parameters [KEY_ROOM_CODE];
                this.MasterStageId = (ushort)((long)parameters [KEY_MASTER_STAGE_ID]);
            }
            
            /// <summary>
            /// メッセージを辞書にセットする
            /// </summary>
            /// <param name="messages">メッセージの格納し先辞書</param>
            public override void SetMessages(Hashtable messages)
            {
                // Stored as uint and ushort; MiniJSON writes both as plain JSON numbers, which the
                // dictionary constructor reads back as long.
                messages[KEY_ROOM_ID] = this.RoomId;
                messages[KEY_ROOM_CODE] = this.RoomCode;
                messages[KEY_MASTER_STAGE_ID] = this.MasterStageId;
            }
        }

        /// <summary>
        /// アイテムに関するフィードのパラメータ
        /// </summary>
        public class ItemFeedParameters : FeedParameters
        {
            const string KEY_ITEM_ID = "item_id";

            /// <summary>
            /// アイテムID
            /// </summary>
            /// <value>The identifier of the item.</value>
            public uint ItemId{ get; private set; }

            /// <summary>
            /// 初期化する
            /// </summary>
            /// <param name="itemid">アイテムID</param>
            /// <param name="feedType">フィードタイプ</param>
            public ItemFeedParameters(uint itemid, eFEED_TYPE feedType) : base(feedType)
            {
                // feedType comes from the caller here; the subclasses pass fixed values.
                this.ItemId = itemid;
            }

            /// <summary>
            /// デシリアライズした辞書で初期化する
            /// </summary>
            /// <param name="parameters">デシリアライズした辞書</param>
            /// <param name="feedType">フィードタイプ</param>
            public ItemFeedParameters(IDictionary parameters, eFEED_TYPE feedType) : base(feedType)
            {
                // Same rule as the other dictionary constructors: item_id must be a boxed long,
                // and the cast to uint drops high bits.
                this.ItemId = (uint)((long)parameters [KEY_ITEM_ID]);
            }

            /// <summary>
            /// メッセージを辞書にセットする
            /// </summary>
            /// <param name="messages">送信者の辞書</param>
            public override void SetMessages(Hashtable messages)
            {
                // Writes only item_id, so every item-based feed has the same inner layout apart
                // from feed_type.
                messages[KEY_ITEM_ID] = this.ItemId;
            }
        }

        /// <summary>
        /// ガシャに関するフィードのパラメータ
        /// </summary>
        public class GachaFeedParameters : ItemFeedParameters
        {
            /// <summary>
            /// 初期化する
            /// </summary>
            /// <param name="itemid">アイテムID</param>
            public GachaFeedParameters(uint itemid) : base(itemid, eFEED_TYPE.GACHA)
            {
            }

            /// <summary>
            /// デシリアライズした辞書で初期化する
            /// </summary>
            /// <param name="parameters">デシリアライズした辞書</param>
            public GachaFeedParameters(IDictionary parameters) : base(parameters, eFEED_TYPE.GACHA)
            {
            }
        }

        /// <summary>
        /// 進化に関するフィードのパラメータ
        /// </summary>
        public class EvolveFeedParameters : ItemFeedParameters
        {
            /// <summary>
            /// 初期化する
            /// </summary>
            /// <param name="itemid">アイテムID</param>
            public EvolveFeedParameters(uint itemid) : base(itemid, eFEED_TYPE.EVOLVE)
            {
            }
            
            /// <summary>
            /// デシリアライズした辞書で初期化する
            /// </summary>
            /// <param name="parameters">デシリアライズした辞書</param>
            public EvolveFeedParameters(IDictionary parameters) : base(parameters, eFEED_TYPE.EVOLVE)
            {
            }
        }

        /// <summary>
        /// ジュエルアップに関するフィードのパラメータ
        /// </summary>
        public class JewelFeedParameters : ItemFeedParameters
        {
            /// <summary>
            /// 初期化する
            /// </summary>
            /// <param name="itemid">アイテムID</param>
            public JewelFeedParameters(uint itemid) : base(itemid, eFEED_TYPE.JEWEL)
            {
            }
            
            /// <summary>
            /// デシリアライズした辞書で初期化する
            /// </summary>
            /// <param name="parameters">デシリアライズした辞書</param>
            public JewelFeedParameters(IDictionary parameters) : base(parameters, eFEED_TYPE.JEWEL)
            {
            }
        }

        /// <summary>
        /// アリーナランクに関するフィードのパラメータ
        /// </summary>
        public class ArenaFeedParameters : FeedParameters
        {
            /// <summary>
            /// The same key is used for writing and reading.
            /// </summary>
            const string KEY_ARENA_RANK = "arena_rank";

            /// <summary>
            /// アリーナランク
            /// </summary>
            /// <value>The identifier.</value>
            public byte ArenaRank { get; private set; }

            /// <summary>
            /// 初期化する
            /// </summary>
            /// <param name="arenaRank">Arena rank.</param>
            public ArenaFeedParameters(byte arenaRank) : base(eFEED_TYPE.ARENA)
            {
                this.ArenaRank = arenaRank;
            }

            /// <summary>
            /// デシリアライズした辞書で初期化する
            /// </summary>
            /// <param name="parameters">デシリアライズした辞書</param>
            public ArenaFeedParameters(IDictionary parameters) : base(eFEED_TYPE.ARENA)
            {
                // The value is unboxed as long and cast unchecked to byte, so 300 becomes 44.
                this.ArenaRank = (byte)((long)(parameters[KEY_ARENA_RANK]));
            }
            
            /// <summary>
            /// メッセージを辞書にセットする
            /// </summary>
            /// <param name="messages">メッセージの格納し先辞書</param>
            public override void SetMessages(Hashtable messages)
            {
                // Written as a byte and serialized as a JSON number.
                messages[KEY_ARENA_RANK] = this.ArenaRank;
            }
        }
    }
}
