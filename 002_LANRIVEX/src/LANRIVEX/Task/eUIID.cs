namespace LANRIVEX.Task
{
    /// <summary>
    /// ステージタスクのUI ID (m_uiids のキー)
    /// </summary>
    public enum eUIID : byte
    {
        NONE = 0,
        BATTLE_ROOT,
        BATTLE,
        BATTLESTATUS,
        DAMAGE,
        BATTLENEWCOMER,
        COMPONENT,
        battle_bg,
        SKILL,
        STARTBOSSWAIT,
        BOSS_BOSSWAIT,
        BOSS_WAIT_WINDOW,
        BATTLEWAIT,
        ROOT3D,
    }

    /// <summary>
    /// ステージタスクのUI親 (m_trans のキー)
    /// </summary>
    public enum eTRANSID : byte
    {
        NONE = 0,
        BATTLE,
        DAMAGE,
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
