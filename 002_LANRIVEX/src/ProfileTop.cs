using LANRIVEX.Task;

/// <summary>
/// Messages of the profile panel.
/// </summary>
public static class ProfileTop
{
    public enum MessageCastOption : ushort
    {
        /// <summary>
        /// Sent with true while the profile panel opens and false when it is open; touches behind are blocked meanwhile.
        /// </summary>
        MESSAGE_BEHIND_CAST_NO_TOUCH = OptionTask.MessageID_ChangeIsAnimatedFlag,
    }
}
