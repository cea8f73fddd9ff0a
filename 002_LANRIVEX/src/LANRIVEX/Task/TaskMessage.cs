namespace LANRIVEX.Task
{
    // Message ids that callers send to task types no task of the game receives now, or to tasks
    // that have no handler for them; they are declared here so the senders build, and are ignored
    // on delivery.

    /// <summary>クエストメニューからチャットへのメッセージ</summary>
    public static class TaskMessage
    {
        public const ushort HIDE_CONTROLLER = 30000;
        public const ushort CLOSE_TUTORIAL = 30001;
        public const ushort CLOSE_CHAT = 30002;
    }

    /// <summary>TaskType.BATTLE (起動バンドル取得) へのメッセージ</summary>
    public static class BattleTask
    {
        /// <summary>裏でダウンロードを始める (StartupBundleTask.MessageID_StartDownload)</summary>
        public const ushort MessageID_LoadBackground = StartupBundleTask.MessageID_StartDownload;
        public const ushort MessageID_LoadMypageBackground = 10001;
        public const ushort MessageID_BlindBattle = 10002;
        public const ushort MessageID_FadeOut = 10003;
    }

    /// <summary>ステージタスクからヘッダー・フッターへのメッセージ</summary>
    public static class StageGUIMessage
    {
        public const ushort GUIPLAY = 10000;
        public const ushort CHANGEHEADERFOOTER = 10001;
        public const ushort CHANGEOPTIONWINDOWMODE = 10002;
        public const ushort OPENCHATWINDOW = 10003;
        public const ushort GUIRELEASE = 10004;
    }

    public static class MyProfileHeaderTask
    {
        public enum eMESSAGE_ID : ushort
        {
            OPEN = 10000,
            CLOSE,
            SET_TYPE_TO_NORMAL,
        }
    }

    public static class BaseMenuTask
    {
        public enum eMessage : ushort
        {
            UseLowerMenu = 10000,
            ShowHeader,
            BaseFooterButtonRedraw,
        }
    }

    public static class CharacterListTask
    {
        public enum eMessage : ushort
        {
            SelectBack = 20000,
        }
    }

    public static class IoTask
    {
        public const ushort MessageID_ActivateCamera = 10000;
        public const ushort MessageID_SetInputEvent = 10001;
    }

    public static class CurrencyInfoTask
    {
        public const ushort MessageID_Visible = 10000;
    }

    // The next three go to TaskType.Scene (the header and footer): the scene's finish is its
    // way back to the character top, showing the back button unlocks it (the lobby locks it);
    // the gauge has no handler there.

    public static class SceneTask
    {
        public const ushort MessageID_TaskFinish = HeaderFooterTask.MessageID_GoToAreaCharacter;
    }

    public static class ItemListCountGaugeTask
    {
        public const ushort MessageID_EnableItemListCountGauge = 30001;
    }

    public static class ItemEnhanceMenuTask
    {
        public const ushort MessageID_DispBackSideButton = HeaderFooterTask.MessageID_UnlockFooterButtonAll;
    }

    public static class ReservedUITask
    {
        public enum eRESERVED_TASK : ushort
        {
            USER_TOP = 10000,
        }
    }

    /// <summary>装備進化のベース選択</summary>
    public static class TaskEventId
    {
        public const ushort SELECT_ITEM = 10000;
    }

    /// <summary>アイテム売却の選択イベント (the sale's ON_SELL_CONFIRMED is 10000)</summary>
    public enum eTaskEventID : ushort
    {
        ITEM_ENHANCE_SELL_UPDATE_SELECT = 20000,
        ITEM_ENHANCE_SELL_CONFIRM,
        ITEM_ENHANCE_SELL_RESET_SELECT,
        ITEM_SWITCH_FILTER,
        ITEM_TAP,
    }
}
