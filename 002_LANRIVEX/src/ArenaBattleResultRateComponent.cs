/*
 * Shows the arena rate part of the battle result: the rank icon, the current rate and the target
 * rate for the next rank, then animates the rate from its pre-battle value to its post-battle
 * value. SetupByGameObjectData collects the labels, sprite, result nodes and tweens by child name.
 * Open fills them from the result data and plays the OPEN tween, whose callback starts Progress.
 * Progress counts the rate through RateUpdate. When the rank changes, it stops at the rank
 * boundary, swaps the icon and next-rate label around a rank tween, then counts the rest. It then
 * waits two seconds or until a skip, sends a rank feed when the new rank's flag is not yet
 * visited, and sets IsDone.
 */
using LANRIVEX.Controller;
using LANRIVEX;
using LANRIVEX.Tables;
using System;
using System.Collections;
using System.Collections.Generic;
using LANRIVEX.Task;
using LANRIVEX.Units;
using UnityEngine;

/// <summary>
/// アリーナバトルリザルトのレート画面.
/// </summary>
public class ArenaBattleResultRateComponent : ArenaBattleResultProgressComponent
{
    /// <summary>
    /// Keys for Tweens, filled in order from the children "tween0" to "tween3".
    /// </summary>
    enum eAnimationType : byte
    {
        OPEN,
        CLOSE,
        RANKUP,
        RANKDOWN,
    }
    /// <summary>
    /// Filled only by SetupByGameObjectData. Open, Progress and CloseAnimation index it directly,
    /// so a tween child that was never registered makes those lookups throw KeyNotFoundException.
    /// </summary>
    private Dictionary<eAnimationType, Art_UIPlayTweens> Tweens = new Dictionary<eAnimationType, Art_UIPlayTweens>();
    private UILabel nowRate;
    /// <summary>
    /// Holds the minimum rate of the rank after the shown one, or Constants.ARENA_RATE_UPPER_LIMIT
    /// when no such rank is found.
    /// </summary>
    private UILabel nextRate;
    private UILabel titleLabel;
    private UISprite rateIcon;
    private GameObject winNode;
    private GameObject loseNode;
    private GameObject perfectNode;

    /// <summary>
    /// セットアップ.
    /// </summary>
    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        // Runs once for each named child. Dictionary.Add throws if the same tween name arrives
        // twice.
        switch (obj.name)
        {
            case "icon0": rateIcon = obj.obj.GetComponent<UISprite>(); break;
            case "text2": nowRate = obj.obj.GetComponent<UILabel>(); break;
            case "text1": nextRate = obj.obj.GetComponent<UILabel>(); break;
            case "text3": titleLabel = obj.obj.GetComponent<UILabel>(); break;
            case "tween0": Tweens.Add(eAnimationType.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>()); break;
            case "tween1": Tweens.Add(eAnimationType.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>()); break;
            case "tween2": Tweens.Add(eAnimationType.RANKUP, obj.obj.GetComponent<Art_UIPlayTweens>()); break;
            case "tween3": Tweens.Add(eAnimationType.RANKDOWN, obj.obj.GetComponent<Art_UIPlayTweens>()); break;
            case "node0": winNode = obj.obj; break;
            case "node1": loseNode = obj.obj; break;
            case "node2": perfectNode = obj.obj; break;
        }
    }

    /// <summary>
    /// レートパートを開ける.
    /// </summary>
    public override void Open(UIArenaBattleResultData resultData)
    {
        // Both calls test IsPerfectWin before IsWin, so a perfect win gets the perfect title and
        // node even though IsWin is also set.
        SetTitle(resultData.ResultData.Info.IsWin, resultData.ResultData.Info.IsPerfectWin);
        SetResultNode(resultData.ResultData.Info.IsWin, resultData.ResultData.Info.IsPerfectWin);
        // The sprite name is built from the rank number, for example rank 21 gives
        // "ico_arena_rank_21". Progress swaps it to ArenaRankAfter later.
        rateIcon.spriteName = string.Format("ico_arena_rank_{0}", resultData.ResultData.Result.ArenaRankBefore);

        ArenaRankData rankData = ArenaRankData.Get((byte)resultData.ResultData.Result.ArenaRankBefore);
        // A next_rank_id of zero falls back to the current rank, so nextRankData is the current
        // rank itself and its rate_min becomes the shown target.
        ArenaRankData nextRankData = ArenaRankData.Get(rankData.next_rank_id == 0 ? (byte)resultData.ResultData.Result.ArenaRankBefore : rankData.next_rank_id);
        uint uiNextMinRate = nextRankData.rate_min;
        // The branch condition matches the one in Progress. When ArenaRankBefore is greater than
        // ArenaRankAfter, the target keeps nextRankData.rate_min, and Progress replaces it after
        // the RANKUP tween.
        if (resultData.ResultData.Result.ArenaRankBefore != resultData.ResultData.Result.ArenaRankAfter)
        {
            if (resultData.ResultData.Result.ArenaRankBefore > resultData.ResultData.Result.ArenaRankAfter)
            {
                // 昇格した.
            }
            else
            {
                // 降格した.次のランクが無い場合は上限値を表示する.
                ArenaRankData afterRankData = ArenaRankData.Get(rankData.next_rank_id);
                // The upper limit replaces the target only when the lookup of next_rank_id finds
                // no rank.
                if (afterRankData == null)
                {
                    uiNextMinRate = Constants.ARENA_RATE_UPPER_LIMIT;
                }
            }
        }
        // ランク変動なし.
        else
        {
            // With an unchanged rank, the same rule applies: no rank found for next_rank_id means
            // the upper limit is shown as the target.
            ArenaRankData afterRankData = ArenaRankData.Get(rankData.next_rank_id);
            if (afterRankData == null)
            {
                uiNextMinRate = Constants.ARENA_RATE_UPPER_LIMIT;
            }
        }

        // Starts from the pre-battle rate; Progress counts up or down from this value.
        SetRate(resultData.ResultData.Result.ArenaRateBefore, uiNextMinRate);

        // Counting begins only after the opening tween finishes, so the whole change plays on an
        // open panel.
        Tweens[eAnimationType.OPEN].Play(() =>
            {
                StartCoroutine(Progress(resultData, rankData, nextRankData));
            });
    }

    /// <summary>
    /// 結果終了時のアニメーション.
    /// </summary>
    protected override Art_UIPlayTweens CloseAnimation { get { return Tweens[eAnimationType.CLOSE]; } }

    /// <summary>
    /// 勝敗によって表記を変える.
    /// </summary>
    private void SetTitle(bool isWin, bool isPerfect)
    {
        // Each branch loads a fixed entry from the string table. The checks run in the same
        // perfect, then win, then lose order as SetResultNode.
        if (isPerfect)
        {
            titleLabel.text = LANRIVEX.Tables.String.ConvertString(331693);
        }
        else if (isWin)
        {
            titleLabel.text = LANRIVEX.Tables.String.ConvertString(331694);
        }
        else
        {
            titleLabel.text = LANRIVEX.Tables.String.ConvertString(331695);
        }
    }

    /// <summary>
    /// 勝敗の演出を変更.
    /// </summary>
    private void SetResultNode(bool isWin, bool isPerfect)
    {
        // Exactly one of the three nodes ends up active for any pair of flags.
        if (isPerfect)
        {
            this.perfectNode.SetActive(true);
            this.winNode.SetActive(false);
            this.loseNode.SetActive(false);
        }
        else if (isWin)
        {
            this.perfectNode.SetActive(false);
            this.winNode.SetActive(true);
            this.loseNode.SetActive(false);
        }
        else
        {
            this.perfectNode.SetActive(false);
            this.winNode.SetActive(false);
            this.loseNode.SetActive(true);
        }
    }

    /// <summary>
    /// レート表示をセットする.
    /// </summary>
    private void SetRate(int now, uint next)
    {
        // The "#,0" format groups thousands and drops decimals, for example 12345 becomes "12,345"
        // in a culture that groups with commas.
        this.nowRate.text = now.ToString("#,0");
        this.nextRate.text = next.ToString("#,0");
    }

    /// <summary>
    /// レート表示を更新.
    /// </summary>
    private void UpdateRateDisplay(float rate)
    {
        // Receives each interpolated value from iTween and truncates it, so 1499.8 shows as
        // "1,499".
        this.nowRate.text = ((int)rate).ToString("#,0");
    }

    /// <summary>
    /// レートを数値を補完する.
    /// </summary>
    private IEnumerator RateUpdate(int before, int after, float time)
    {
        // iTween calls UpdateRateDisplay by its string name on this object every frame, so
        // renaming that method stops the label from counting without any compile error.
        iTween.ValueTo(this.gameObject, iTween.Hash("from", before, "to", after, "time", time, "onUpdate", "UpdateRateDisplay"));
        yield return new WaitForSeconds(time);
        // Stops every iTween on this object once the time is up, then writes the exact final
        // value, because the last truncated step can fall short of it.
        iTween.Stop(this.gameObject);
        this.nowRate.text = after.ToString("#,0");
    }

    /// <summary>
    /// アニメーション制御.
    /// </summary>
    private IEnumerator Progress(UIArenaBattleResultData resultData, ArenaRankData now, ArenaRankData after)
    {
        // Enables tap skipping for this part.
        OnTapValid();
        if (resultData.ResultData.Result.ArenaRankBefore != resultData.ResultData.Result.ArenaRankAfter)
        {
            if (resultData.ResultData.Result.ArenaRankBefore > resultData.ResultData.Result.ArenaRankAfter)
            {
                // 昇格.
                ArenaRankData next = ArenaRankData.Get(after.next_rank_id);
                // diff is how far the new rate lies past the next rank's minimum. For example,
                // with a before rate of 1450, an after rate of 1520 and rate_min 1500, diff is 20.
                // The count runs 1450 to 1500 here, then 1500 to 1520 after the tween.
                int diff = (int)(resultData.ResultData.Result.ArenaRateAfter - after.rate_min);
                yield return StartCoroutine(RateUpdate(resultData.ResultData.Result.ArenaRateBefore, (int)(resultData.ResultData.Result.ArenaRateAfter - diff), 0.5f));

                bool end = false;
                // The coroutine spins on end until the RANKUP tween's callback has swapped the
                // icon and the target label.
                Tweens[eAnimationType.RANKUP].Play(() =>
                    {
                        this.rateIcon.spriteName = string.Format("ico_arena_rank_{0}", resultData.ResultData.Result.ArenaRankAfter);
                        // With no rank above the new one, the target label shows the upper limit.
                        if (next == null)
                        {
                            this.nextRate.text = Constants.ARENA_RATE_UPPER_LIMIT.ToString("#,0");
                        }
                        else
                        {
                            this.nextRate.text = next.rate_min.ToString("#,0");
                        }
                        end = true;
                    });
                while(end == false)
                    yield return null;
                // Counts from the boundary to the final rate.
                yield return StartCoroutine(RateUpdate((int)(resultData.ResultData.Result.ArenaRateAfter - diff), (int)resultData.ResultData.Result.ArenaRateAfter, 0.5f));
            }
            else
            {
                // 降格.
                int diff = (int)(resultData.ResultData.Result.ArenaRateAfter - now.rate_min);
                // Here diff is measured from the old rank's rate_min. For example, with rate_min
                // 1500, a before rate of 1510 and an after rate of 1480, diff is -20. The count
                // runs 1510 to 1500, then 1500 to 1480.
                yield return StartCoroutine(RateUpdate(resultData.ResultData.Result.ArenaRateBefore, (int)(resultData.ResultData.Result.ArenaRateAfter - diff), 0.5f));
                // The RANKDOWN tween is not awaited: the icon and target label change at once
                // while it plays, and counting continues.
                Tweens[eAnimationType.RANKDOWN].Play();
                rateIcon.spriteName = string.Format("ico_arena_rank_{0}", resultData.ResultData.Result.ArenaRankAfter);
                // The target becomes the old rank's minimum, the boundary the rate has just
                // dropped below.
                nextRate.text = now.rate_min.ToString("#,0");
                yield return StartCoroutine(RateUpdate((int)(resultData.ResultData.Result.ArenaRateAfter - diff), resultData.ResultData.Result.ArenaRateAfter, 0.5f));
            }

        }
        else
        {
            // Both ends are capped at the upper limit, so a rate above it counts only up to the
            // limit.
            int beforeMinRate = Math.Min(resultData.ResultData.Result.ArenaRateBefore, (int)Constants.ARENA_RATE_UPPER_LIMIT);
            int afterMinRate = Math.Min(resultData.ResultData.Result.ArenaRateAfter, (int)Constants.ARENA_RATE_UPPER_LIMIT);
            yield return StartCoroutine(RateUpdate(beforeMinRate, afterMinRate, 0.5f));
        }
        float time = 2.0f;
        // Holds the finished display for up to two seconds; a skip ends the hold at once.
        while (0 < time && ! IsSkip)
        {
            time -= Time.deltaTime;
            yield return null;
        }
        // Only ranks listed in feedList can send a feed. The flag from G.ArenaFeedFlagControl must
        // not be visited yet, and it is set right after sending.
        if(feedList.ContainsKey((byte)resultData.ResultData.Result.ArenaRankAfter) && G.ArenaFeedFlagControl.IsVisited(feedList[(byte)resultData.ResultData.Result.ArenaRankAfter]) == false)
        {
            // Feed発行.
            G.taskScheduler.SendMessage(TaskType.ChatTask, ChatTask.MessageID_SendFeed, 
                new FeedArgument(G.UserInfo.username, new ArenaFeedParameters((byte)resultData.ResultData.Result.ArenaRankAfter)));
            G.ArenaFeedFlagControl.SetVisited(feedList[(byte)resultData.ResultData.Result.ArenaRankAfter]);
        }

        // Marks the part finished.
        this.IsDone = true;
    }

    /// <summary>
    /// フィードリスト.
    /// </summary>
    Dictionary<byte, G.eArenaFeedFlag> feedList = new Dictionary<byte,G.eArenaFeedFlag>
    {
        { 11, G.eArenaFeedFlag.ARENA_RANK_MASTER },
        { 21, G.eArenaFeedFlag.ARENA_RANK_S1 },
        { 22, G.eArenaFeedFlag.ARENA_RANK_S2 },
        { 23, G.eArenaFeedFlag.ARENA_RANK_S3 },
        { 31, G.eArenaFeedFlag.ARENA_RANK_A1 },
        { 32, G.eArenaFeedFlag.ARENA_RANK_A2 },
        { 33, G.eArenaFeedFlag.ARENA_RANK_A3 },
    };
}
