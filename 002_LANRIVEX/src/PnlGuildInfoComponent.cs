using System.Collections.Generic;

/// <summary>
/// What a guild's recruitment (募集方針) and initiation (加入方法) values mean: the label the
/// popups show and the sprite of the value. The keys are the values the server stores.
/// </summary>
public static class PnlGuildInfoComponent
{
    public static readonly Dictionary<int, string> recruitmentLabels = new Dictionary<int, string>
    {
        { 0, "誰でも歓迎" },
        { 1, "初心者歓迎" },
        { 2, "上級者歓迎" },
    };

    public static readonly Dictionary<int, string> recruitmentIcons = new Dictionary<int, string>
    {
        { 0, "txt_guildRecruitment_0" },
        { 1, "txt_guildRecruitment_1" },
        { 2, "txt_guildRecruitment_2" },
    };

    public static readonly Dictionary<int, string> initiationLabels = new Dictionary<int, string>
    {
        { 0, "自由参加" },
        { 1, "承認制" },
    };

    public static readonly Dictionary<int, string> initiationIcons = new Dictionary<int, string>
    {
        { 0, "txt_guildInitiation_0" },
        { 1, "txt_guildInitiation_1" },
    };
}
