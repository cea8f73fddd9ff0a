/// <summary>
/// チュートリアルの状態(1画面分)。終わったら次の状態に移る
/// </summary>
public interface IPhaseBaseState
{
    /// <summary>
    /// 次の状態を取得 (無ければnull)
    /// </summary>
    IPhaseBaseState GetNextState();

    /// <summary>
    /// この状態が終わったか
    /// </summary>
    bool IsEnd();
}
