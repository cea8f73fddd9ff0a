/*
 * Shows the win/lose part of the arena battle result: a title, one of three result nodes, the HP
 * ratio of each side's obelisk and each team's kill count. SetupByGameObjectData gathers the
 * labels, nodes and tweens by child name, and wraps the HP widgets in HpGauge. Open fills every
 * widget at once and plays the OPEN tween, whose callback starts Progress. Progress holds the
 * screen for three seconds or until a skip, then sets IsDone.
 */
using LANRIVEX.Controller;
using LANRIVEX.Tables;
using System;
using System.Collections;
using System.Collections.Generic;
using LANRIVEX;
using UnityEngine;

/// <summary>
/// アリーナバトルリザルトの勝敗発表画面.
/// </summary>
public class ArenaBattleResultWinLoseComponent : ArenaBattleResultProgressComponent
{
    enum eAnimationType : byte
    {
        OPEN,
        CLOSE,
    }
    /// <summary>
    /// Filled only by SetupByGameObjectData. Open and CloseAnimation index it directly, so a
    /// missing tween makes them throw KeyNotFoundException.
    /// </summary>
    private Dictionary<eAnimationType, Art_UIPlayTweens> Tweens = new Dictionary<eAnimationType, Art_UIPlayTweens>();
    private UILabel killCountFriend;
    private UILabel killCountEnemy;
    private UILabel titleLabel;
    private GameObject winNode;
    private GameObject loseNode;
    private GameObject perfectNode;
    private HpGauge hpGauge;

    /// <summary>
    /// セットアップ.
    /// </summary>
    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        switch (obj.name)
        {
            case "list0":
                // HpGauge finds its own labels and sprites inside this list by name.
                hpGauge = new HpGauge(obj.obj.GetComponent<Art_GameObjectList>());
                break;
            case "text0":
                killCountFriend = obj.obj.GetComponent<UILabel>();
                break;
            case "text1":
                killCountEnemy = obj.obj.GetComponent<UILabel>();
                break;
            case "text2":
                titleLabel = obj.obj.GetComponent<UILabel>();
                break;
            case "tween0":
                // Dictionary.Add throws if the same tween name appears twice.
                Tweens.Add(eAnimationType.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "tween1":
                Tweens.Add(eAnimationType.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "node0":
                winNode = obj.obj;
                break;
            case "node1":
                loseNode = obj.obj;
                break;
            case "node2":
                perfectNode = obj.obj;
                break;
        }
    }

    /// <summary>
    /// 勝敗発表を開ける.
    /// </summary>
    public override void Open(UIArenaBattleResultData resultData)
    {
        SetTitle(resultData.ResultData.Info.IsWin, resultData.ResultData.Info.IsPerfectWin);
        SetResultNode(resultData.ResultData.Info.IsWin, resultData.ResultData.Info.IsPerfectWin);
        // The ratios are passed unchanged; HpGauge turns them into percent text and fill amounts.
        hpGauge.Set(resultData.ResultData.Info.FriendObeliskHpRatio , resultData.ResultData.Info.EnemyObeliskHpRatio);
        killCountFriend.text = resultData.ResultData.friend.kill.ToString();
        killCountEnemy.text = resultData.ResultData.enemy.kill.ToString();
        // Progress starts only after the OPEN tween finishes.
        Tweens[eAnimationType.OPEN].Play(()=>
            {
                StartCoroutine(Progress());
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
        // IsPerfectWin is tested first, so a perfect win uses its own title even though IsWin is
        // also true.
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
    /// Exactly one of the three nodes is left active, with perfect taking priority over win.
    /// </summary>
    private void SetResultNode(bool isWin, bool isPerfect)
    {
        if (isPerfect)
        {
            this.perfectNode.SetActive(true);
            this.winNode.SetActive(false);
            this.loseNode.SetActive(false);
        }
        else if(isWin)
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
    /// HPゲージ制御クラス.
    /// 色々時間かかるんで.
    /// </summary>
    class HpGauge
    {
        private UILabel friendHpLabel;
        private UILabel enemyHpLabel;
        private UISprite friendHpGauge;
        private UISprite enemyHpGauge;

        /// <summary>
        /// Looks up four children by name; a missing name leaves nothing to read a component from.
        /// </summary>
        public HpGauge(Art_GameObjectList objlist)
        {
            friendHpLabel = objlist.FindByName("text0").GetComponent<UILabel>();
            enemyHpLabel = objlist.FindByName("text1").GetComponent<UILabel>();
            friendHpGauge = objlist.FindByName("icon0").GetComponent<UISprite>();
            enemyHpGauge = objlist.FindByName("icon1").GetComponent<UISprite>();
        }

        public void Set(float friendHp, float enemyHp)
        {
            // Turns each ratio into a whole percent by truncating, for example 0.456 gives "45%".
            // The same ratio becomes the sprite fill, where 0 is empty and 1 is full.
            int percent = (int)(friendHp * 100.0f);
            friendHpLabel.text = percent.ToString() + "%";
            friendHpGauge.fillAmount = friendHp;
            percent = (int)(enemyHp * 100.0f);
            enemyHpLabel.text = percent.ToString() + "%";
            enemyHpGauge.fillAmount = enemyHp;
        }
    }

    private IEnumerator Progress()
    {
        OnTapValid();
        // Holds the result for up to three seconds of frame time; a skip ends the hold at once.
        float time = 3.0f;
        while (0 < time && !IsSkip)
        {
            time -= Time.deltaTime;
            yield return null;
        }
        // Marks the part finished.
        this.IsDone = true;
    }
}
