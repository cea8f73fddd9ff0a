/*
 * Builds the arena result panel that shows each team's gauge and a win or lose mark.
 * SetupByGameObjectData receives each named child and files the open and close tweens and the
 * per-team labels into dictionaries. It passes the "list0" child to the nested PvPTeamGauge, which
 * finds its own fill sprites, percentage labels and result sprites by name. SetResult forwards to
 * that gauge, so "list0" must be set up before SetResult is called. PlayTween plays the open or
 * close animation if one was registered.
 */
using UnityEngine;
using System.Collections.Generic;

public class ArenaBattleResultKOsComponent : GameObjectListComponentBase
{
    public enum eAnimationType : byte
    {
        OPEN = 0,
        CLOSE = 1,
    }

    /// <summary>
    /// Filled only from named children. Dictionary.Add throws if two children map to the same key,
    /// for example two objects both named "tween0".
    /// </summary>
    private Dictionary<eAnimationType, Art_UIPlayTweens> Tweens = new Dictionary<eAnimationType, Art_UIPlayTweens>();
    /// <summary>
    /// Keyed by team: "label0" maps to BLUE and "label1" to RED here, and "label2" and "label3" do
    /// the same for Damages.
    /// </summary>
    private Dictionary<BattleHeaderPvPComponent.eTeamColor, UILabel> Dies = new Dictionary<BattleHeaderPvPComponent.eTeamColor, UILabel>();
    private Dictionary<BattleHeaderPvPComponent.eTeamColor, UILabel> Damages = new Dictionary<BattleHeaderPvPComponent.eTeamColor, UILabel>();

    /// <summary>
    /// Stays null until a child named "list0" is seen.
    /// </summary>
    private PvPTeamGauge Gauge;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);

        switch (obj.name)
        {
            case "tween0":
                Tweens.Add(eAnimationType.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "tween1":
                Tweens.Add(eAnimationType.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "list0":
                Gauge = new PvPTeamGauge(obj.obj.GetComponent<Art_GameObjectList>());
                break;
            case "label0":
                Dies.Add(BattleHeaderPvPComponent.eTeamColor.BLUE, obj.obj.GetComponent<UILabel>());
                break;
            case "label1":
                Dies.Add(BattleHeaderPvPComponent.eTeamColor.RED, obj.obj.GetComponent<UILabel>());
                break;
            case "label2":
                Damages.Add(BattleHeaderPvPComponent.eTeamColor.BLUE, obj.obj.GetComponent<UILabel>());
                break;
            case "label3":
                Damages.Add(BattleHeaderPvPComponent.eTeamColor.RED, obj.obj.GetComponent<UILabel>());
                break;
        }
    }
    
    public void SetResult(BattleHeaderPvPComponent.eTeamColor team, float gauge, bool result)
    {
        // Throws a NullReferenceException when no "list0" child was set up, because Gauge is then
        // still null.
        Gauge.SetResult(team, gauge, result);
    }

    public void PlayTween(eAnimationType type, System.Action action = null)
    {
        // A type with no registered tween is ignored, and the callback is then never invoked.
        if (Tweens.ContainsKey(type) == false) return;
        Tweens[type].Play(action);
    }

    /// <summary>
    /// Wraps one gauge list and keeps a BLUE and a RED entry for the fill sprite, the percentage
    /// label and the result sprite. Every entry is looked up once by child name in the constructor.
    /// </summary>
    private class PvPTeamGauge
    {
        private Dictionary<BattleHeaderPvPComponent.eTeamColor, UISprite> Gauges = new Dictionary<BattleHeaderPvPComponent.eTeamColor, UISprite>();
        private Dictionary<BattleHeaderPvPComponent.eTeamColor, UILabel> GaugeLabels = new Dictionary<BattleHeaderPvPComponent.eTeamColor, UILabel>();
        private Dictionary<BattleHeaderPvPComponent.eTeamColor, UISprite> Results = new Dictionary<BattleHeaderPvPComponent.eTeamColor, UISprite>();

        /// <summary>
        /// The FindByName results are used with no null check, so icon0 to icon3, text0 and text1
        /// are all expected in the list.
        /// </summary>
        public PvPTeamGauge(Art_GameObjectList obj)
        {
            Gauges.Add(BattleHeaderPvPComponent.eTeamColor.BLUE, obj.FindByName("icon0").GetComponent<UISprite>());
            Gauges.Add(BattleHeaderPvPComponent.eTeamColor.RED, obj.FindByName("icon1").GetComponent<UISprite>());
            GaugeLabels.Add(BattleHeaderPvPComponent.eTeamColor.BLUE, obj.FindByName("text0").GetComponent<UILabel>());
            GaugeLabels.Add(BattleHeaderPvPComponent.eTeamColor.RED, obj.FindByName("text1").GetComponent<UILabel>());
            Results.Add(BattleHeaderPvPComponent.eTeamColor.BLUE, obj.FindByName("icon2").GetComponent<UISprite>());
            Results.Add(BattleHeaderPvPComponent.eTeamColor.RED, obj.FindByName("icon3").GetComponent<UISprite>());
        }

        public void SetGauge(BattleHeaderPvPComponent.eTeamColor team, float gauge)
        {
            if (Gauges.ContainsKey(team) == false) return;
            // fillAmount is the filled fraction of the sprite, so gauge is expected as a ratio
            // from 0 to 1.
            Gauges[team].fillAmount = gauge;
        }

        public void SetGaugeLabel(BattleHeaderPvPComponent.eTeamColor team, float gauge)
        {
            if (GaugeLabels.ContainsKey(team) == false) return;
            // Scales the ratio to a percentage without rounding: 0.5 gives "50%", and 0.125 gives
            // "12.5%".
            GaugeLabels[team].text = (gauge*100.0f).ToString() + "%";
        }

        public void SetResultSprite(BattleHeaderPvPComponent.eTeamColor team, bool result)
        {
            if (Results.ContainsKey(team) == false) return;
            if (result)
                Results[team].spriteName = "spr_Games_win";
            else
                Results[team].spriteName = "spr_Games_lose";
        }

        /// <summary>
        /// Applies the same ratio to the sprite fill and to the label text, then picks the win or
        /// lose sprite from result.
        /// </summary>
        public void SetResult(BattleHeaderPvPComponent.eTeamColor team, float gauge, bool result)
        {
            SetGauge(team, gauge);
            SetGaugeLabel(team, gauge);
            SetResultSprite(team, result);
        }
    }
}
