/*
 * Shows the battle judgement panel: each side's kill count and HP gauge, plus open, gauge-in,
 * kill-in and close tweens. SetJudgementInfo routes by team. It writes the kill count through the
 * Labels dictionary and the HP ratio to the nested GrpGauge built from "list0". A missing kill
 * label is silently skipped, but the gauge must exist.
 */
using UnityEngine;
using System.Collections.Generic;

public class ArenaJudgementComponent : GameObjectListComponentBase
{
    public enum eTeam : byte
    {
        FRIEND = 0,
        ENEMY,
    }

    public enum eLabel : byte
    {
        FRIEND_KILL = 0,
        ENEMY_KILL,
    }

    public enum eAnimationType : byte
    {
        OPEN = 0,
        GAUGEIN,
        KILLIN,
        CLOSE,
    }

    private Dictionary<eAnimationType, Art_UIPlayTweens> Tweens = new Dictionary<eAnimationType, Art_UIPlayTweens>();
    private Dictionary<eLabel, UILabel> Labels = new Dictionary<eLabel, UILabel>();

    /// <summary>
    /// Null until "list0" is seen; until then SetJudgementInfo throws for either team.
    /// </summary>
    private GrpGauge gauge;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);

        switch (obj.name)
        {
            case "list0":
                gauge = new GrpGauge(obj.obj.GetComponent<Art_GameObjectList>());
                break;
            case "text0":
                Labels.Add(eLabel.FRIEND_KILL, obj.obj.GetComponent<UILabel>());
                break;
            case "text1":
                Labels.Add(eLabel.ENEMY_KILL, obj.obj.GetComponent<UILabel>());
                break;
            case "tween0":
                Tweens.Add(eAnimationType.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "tween1":
                Tweens.Add(eAnimationType.GAUGEIN, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "tween2":
                Tweens.Add(eAnimationType.KILLIN, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "tween3":
                Tweens.Add(eAnimationType.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
        }
    }

    public void PlayTweens(eAnimationType type, System.Action action = null)
    {
        if (Tweens.ContainsKey(type) == false) return;
        Tweens[type].Play(action);
    }

    private void SetKillCount(eLabel label, byte killcount)
    {
        if (Labels.ContainsKey(label) == false) return;
        // killcount is a byte, so counts range from 0 to 255 and print as plain integers.
        Labels[label].text = killcount.ToString();
    }

    public void SetJudgementInfo(eTeam team, float hp, byte killcount)
    {
        switch(team)
        {
            case eTeam.FRIEND:
                SetKillCount(eLabel.FRIEND_KILL, killcount);
                gauge.SetFriendGauge(hp);
                break;
            case eTeam.ENEMY:
                SetKillCount(eLabel.ENEMY_KILL, killcount);
                gauge.SetEnemyGauge(hp);
                break;
            // Any eTeam value other than FRIEND or ENEMY, which is possible only by casting,
            // leaves both the label and the gauge untouched.
            default:
                break;
        }
    }

    private class GrpGauge
    {
        private UILabel friendGaugeLabel = null;
        private UILabel enemyGaugeLabel = null;
        private UISprite friendGauge = null;
        private UISprite enemyGauge = null;

        /// <summary>
        /// These names are resolved inside the gauge list, not among the outer panel's children,
        /// and each lookup is used with no null check.
        /// </summary>
        public GrpGauge(Art_GameObjectList objlist)
        {
            friendGaugeLabel = objlist.FindByName("text0").GetComponent<UILabel>();
            friendGauge = objlist.FindByName("icon0").GetComponent<UISprite>();
            enemyGaugeLabel = objlist.FindByName("text1").GetComponent<UILabel>();
            enemyGauge = objlist.FindByName("icon1").GetComponent<UISprite>();
        }

        public void SetFriendGauge(float gauge)
        {
            friendGauge.fillAmount = gauge;
            // The cast truncates toward zero instead of rounding: 0.999 shows "99%" and 0.5 shows
            // "50%".
            int temp = (int)(gauge*100.0f);
            friendGaugeLabel.text = temp.ToString() +"%";
        }

        public void SetEnemyGauge(float gauge)
        {
            enemyGauge.fillAmount = gauge;
            int temp = (int)(gauge*100.0f);
            enemyGaugeLabel.text = temp.ToString() +"%";
        }
    }
}
