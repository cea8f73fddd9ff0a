/// <summary>
/// Colours of the battle's target markers, indexes into the stage's colour list (Art_GParams.OtherColor).
/// They follow the entries of LANRIVEX.Task.eCOLORLIST.
/// </summary>
public enum STAGECOLOR : byte
{
    TARGET_MARKER_NAME_NORMAL = 20,
    TARGET_MARKER_NAME_EFFECT_RED,
    TARGET_MARKER_NAME_EFFECT_YELLOW,
    ARENA_BORDER_RED,
    ARENA_BORDER_YELLOW,
}
