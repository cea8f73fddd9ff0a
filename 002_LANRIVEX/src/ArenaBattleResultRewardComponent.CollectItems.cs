using System.Collections;

public partial class ArenaBattleResultRewardComponent
{
    /// <summary>
    /// 報酬回収の演出: the collector appears, gathers the boxes and flies to the player. A tap
    /// skips what is left.
    /// </summary>
    private IEnumerator CollectItems()
    {
        itemCollector.SetActive(true);
        foreach (eANIMATION type in new eANIMATION[] { eANIMATION.POP_COLLECTOR, eANIMATION.COLLECTING, eANIMATION.MOVETOPLAYER })
        {
            bool isEnd = false;
            anim[type].Play(() => isEnd = true);
            yield return StartCoroutine(WaitOneFrameOrSkip(() => isEnd));
        }
    }
}
