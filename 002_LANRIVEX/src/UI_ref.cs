using LANRIVEX.Task;

/// <summary>
/// Events the option menu panels post. Those that ask the option task to act carry its message ids.
/// </summary>
public static class UI_ref
{
    public enum eEvent_Controller : ushort
    {
        optionMenuPreset_moveComment = OptionTask.MessageID_OpenPresetChat,
        optionMenuProfile_open = OptionTask.MessageID_OpenProfile,
        optionMenuAccount_open = OptionTask.MessageID_OpenAccountRelation,
        optionMenuSound_open = OptionTask.MessageID_OpenSound,
        optionMenuInformation_moveProcess = OptionTask.MessageID_OpenWebView,
        optionMenuProfile_moveHome = OptionTask.MessageID_CloseProfile,
        optionMenu_moveHome = OptionTask.MessageID_CloseSound,
        /// <summary>
        /// Sent with true while a panel animates and false when it has finished.
        /// </summary>
        optionMenu_ModalBG_onOff = OptionTask.MessageID_ChangeIsAnimatedFlag,

        /// <summary>
        /// The top menu has closed: the header releases the option task (which saves the volumes).
        /// </summary>
        menuToTown = HeaderFooterTask.MessageID_CloseOptionMenu,

        // Notices that no task acts on.
        optionMenuInformation_open = 10100,
        optionMenuSound_close,
    }
}
