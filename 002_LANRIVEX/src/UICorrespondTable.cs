using System;
using System.Collections.Generic;
using LANRIVEX.Task;

/// <summary>
/// Which sprite the battle UI shows for each command.
/// </summary>
public class UICorrespondTable
{
    static UICorrespondTable instance;

    public static UICorrespondTable Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new UICorrespondTable();
            }
            return instance;
        }
    }

    /// <summary>
    /// The command's icon sprite, e.g. ELEMENT0 has "ico_command_element0".
    /// </summary>
    public readonly Dictionary<eUICommand, string> CommandIcon = new Dictionary<eUICommand, string>();

    UICorrespondTable()
    {
        foreach (eUICommand command in Enum.GetValues(typeof(eUICommand)))
        {
            CommandIcon[command] = "ico_command_" + command.ToString().ToLower();
        }
    }
}
