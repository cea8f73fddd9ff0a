namespace LANRIVEX.Task
{
    /// <summary>
    /// ステージタスクのUI ID (m_uiids のキー)
    /// </summary>
    public enum eUIID : byte
    {
        NONE = 0,
        BATTLE_ROOT,
        DAMAGE,
        BATTLENEWCOMER,
        BOSS_WAIT_WINDOW,

        // ボス待ちのパネル (ActiveBossWaitUI が開閉する) の別名
        STARTBOSSWAIT = BOSS_WAIT_WINDOW,
        BOSS_BOSSWAIT = BOSS_WAIT_WINDOW,
        BATTLEWAIT = BOSS_WAIT_WINDOW,

        // バトルUIのルート (Pnl_NoneLayout) の別名: ゲージ・マーカー・スキル表示はこの下に作る
        BATTLE = BATTLE_ROOT,
        BATTLESTATUS = BATTLE_ROOT,
        COMPONENT = BATTLE_ROOT,
        battle_bg = BATTLE_ROOT,
        SKILL = BATTLE_ROOT,
        ROOT3D = BATTLE_ROOT,
    }

    /// <summary>
    /// ステージタスクのUI親 (m_trans のキー)
    /// </summary>
    public enum eTRANSID : byte
    {
        NONE = 0,
        BATTLE,
        // ダメージ表示の親 (アリーナはこの名前で置く) は BATTLE と同じ
        DAMAGE = BATTLE,
    }

    /// <summary>
    /// バトルUIのパネルのパスと名前
    /// </summary>
    public static class UI
    {
        public static class BATTLE
        {
            public static class PNL_NONELAYOUT
            {
                public const string PANEL = "UI/Battle/Component/Pnl_NoneLayout";
                public const string GRP_DAMAGES = "Grp_Damages";
            }

            public static class PNL_STARTBOSSWAIT
            {
                public const string PANEL = "UI/Battle/Component/Pnl_StartBossWait";
            }
        }
    }
}
