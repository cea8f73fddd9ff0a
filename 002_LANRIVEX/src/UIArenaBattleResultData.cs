/// <summary>
/// What the arena result screen shows: the result of the arena battle.
/// </summary>
public class UIArenaBattleResultData
{
    public UIArenaBattleResultData(LANRIVEX.Task.ArenaResultData resultData)
    {
        ResultData = resultData;
    }

    public LANRIVEX.Task.ArenaResultData ResultData { get; private set; }
}
