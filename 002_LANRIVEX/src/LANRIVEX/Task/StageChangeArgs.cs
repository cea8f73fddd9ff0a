/*
 * Carries the values a stage task needs when the game changes stage. Each constructor fills a
 * different subset of the fields from a different source, and every field a constructor does not
 * set keeps its default: zero, false, null, or an empty address. A boss battle start fills the
 * stage, room, drop counts, server address, port, lane and the progress flags. A training start
 * takes the same path with progress forced on, while an arena queue entry stores the arena id as
 * the stage and leaves the room and lane at zero. PortalMatchingArgs differs only in setting the
 * portal matching flag.
 */
namespace LANRIVEX.Task
{
    /// <summary>
    /// ステージタスクへの引数 (ルーム・バトルサーバー・ドロップ数)
    /// </summary>
    public class StageChangeArgs
    {
        public ushort m_stageid;
        public uint m_roomid;
        public int m_arenaGroupId;

        /// <summary>ザコ戦の回数</summary>
        public byte m_encountnum;
        public byte m_dropnum1;
        public byte m_dropnum2;

        /// <summary>
        /// 進行中のバトルに戻る (サーバー情報はこの引数にある)
        /// </summary>
        public bool m_isBattleProgress;

        /// <summary>バトル開始時にチャットへ接続する</summary>
        public bool m_isTryChatConnect;

        public bool m_isPortalMatching;

        /// <summary>
        /// Starts as an empty string rather than null for the constructors that never set it.
        /// </summary>
        public string m_ipaddress = string.Empty;
        public int m_port;
        public int m_lane;

        /// <summary>ザコ戦から引き継ぐ情報 (なければ null)</summary>
        public Protocol.ProtocolInheritance inheritanceInfo;

        /// <summary>
        /// The base constructor: only the stage and room are set, and every other field keeps its
        /// default.
        /// </summary>
        public StageChangeArgs(ushort gotoStage, uint room_id)
        {
            m_stageid = gotoStage;
            m_roomid = room_id;
        }

        /// <summary>
        /// Takes only the room from the start info, so the server fields stay empty.
        /// </summary>
        public StageChangeArgs(ushort gotoStage, Api.BattleStartInfo battleStartInfo)
            : this(gotoStage, (uint)battleStartInfo.RoomId)
        {
        }

        /// <summary>
        /// バトル開始情報から (サーバー情報を含む)
        /// </summary>
        public StageChangeArgs(Api.BattleStartBoss battleStartBoss, bool isBattleProgress)
            : this((ushort)battleStartBoss.MasterStageId, (uint)battleStartBoss.RoomId)
        {
            m_dropnum1 = (byte)battleStartBoss.DropNum1;
            m_dropnum2 = (byte)battleStartBoss.DropNum2;
            m_ipaddress = battleStartBoss.IpAddress;
            m_port = battleStartBoss.Port;
            m_lane = battleStartBoss.Lane;
            m_isBattleProgress = isBattleProgress;
            // Chat connection is attempted exactly when returning to a battle in progress, because
            // both flags take the same argument.
            m_isTryChatConnect = isBattleProgress;
        }

        /// <summary>
        /// 合宿 (トレーニング) の開始情報から。サーバー情報が揃っているので進行中と同じに扱う
        /// </summary>
        public StageChangeArgs(Api.ApiBattleStartTraining api)
            : this(api.ApiResponse.Value.BattleStartBoss, true)
        {
        }

        /// <summary>
        /// アリーナのキュー情報から
        /// </summary>
        public StageChangeArgs(Api.QueueInfo queueInfo, bool isBattleProgress)
        {
            // The arena id takes the stage field's place, and no room id is set, so m_roomid stays
            // 0.
            m_stageid = (ushort)queueInfo.MasterArenaId;
            m_arenaGroupId = queueInfo.GroupId;
            m_ipaddress = queueInfo.IpAddress;
            m_port = queueInfo.Port;
            m_isBattleProgress = isBattleProgress;
            m_isTryChatConnect = isBattleProgress;
        }
    }

    /// <summary>
    /// ポータル (部屋) マッチングからのステージ引数
    /// </summary>
    public class PortalMatchingArgs : StageChangeArgs
    {
        public PortalMatchingArgs(ushort gotoStage, uint room_id)
            : base(gotoStage, room_id)
        {
            // Setting this flag is the only difference from the base constructor.
            m_isPortalMatching = true;
        }

        public PortalMatchingArgs(ushort gotoStage, Api.BattleStartInfo battleStartInfo)
            : base(gotoStage, battleStartInfo)
        {
            m_isPortalMatching = true;
        }
    }
}
