/*
 * Drives one enemy's bet-skill panel: a player name label, a CPU marker sprite, four panel tweens,
 * and a nested EnemySkillIcon with the skill's icon, element sprite and cost label.
 * SetupByGameObjectData files named children into dictionaries as they are reported. The
 * UpdateSkill* and PlaySkillTween methods only forward to the EnemySkillIcon built from "list0".
 * The dictionary-backed setters silently skip unknown keys, while the label and skill forwards
 * need their children to have been found.
 */
using UnityEngine;
using System.Collections.Generic;

public class ArenaEnemyGrpBetSkillComponent : GameObjectListComponentBase
{
    public enum eAnimationType : byte
    {
        OPEN = 0,
        CLOSE,
        CHANGE,
        FIXED,
    }

    public enum eSprites : byte
    {
        CPU = 0,
    }

    private Dictionary<eAnimationType, Art_UIPlayTweens> Tweens = new Dictionary<eAnimationType, Art_UIPlayTweens>();
    private Dictionary<eSprites, UISprite> Sprites = new Dictionary<eSprites, UISprite>();
    /// <summary>
    /// Holds the same object as the CPU sprite, kept separately so SetSpriteActive can toggle the
    /// whole GameObject rather than just the sprite.
    /// </summary>
    private Dictionary<eSprites, GameObject> Objs = new Dictionary<eSprites, GameObject>();

    private UILabel playerName = null;

    /// <summary>
    /// Built from the "list0" child. Until then, every skill forward throws a
    /// NullReferenceException.
    /// </summary>
    private EnemySkillIcon skillIcon;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);

        switch(obj.name)
        {
            // Tween child names don't follow the enum order: tw6 is OPEN, tw7 is CLOSE, tw5 is
            // CHANGE and tw1 is FIXED.
            case "tw6":
                Tweens.Add(eAnimationType.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "tw7":
                Tweens.Add(eAnimationType.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "tw5":
                Tweens.Add(eAnimationType.CHANGE, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "tw1":
                Tweens.Add(eAnimationType.FIXED, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "list0":
                skillIcon = new EnemySkillIcon(obj.obj.GetComponent<Art_GameObjectList>());
                break;
            case "text1":
                playerName = obj.obj.GetComponent<UILabel>();
                break;
            case "icon5":
                Sprites.Add(eSprites.CPU, obj.obj.GetComponent<UISprite>());
                Objs.Add(eSprites.CPU, obj.obj);
                break;
        }
    }

    public void UpdateLabel(string value)
    {
        // Needs a "text1" child. Unlike the dictionary setters there is no guard here, so a
        // missing label throws.
        this.playerName.text = value;
    }

    public void UpdateSprite(eSprites type, string value)
    {
        // Unregistered sprite types are ignored rather than throwing.
        if (Sprites.ContainsKey(type) == false) return;
        Sprites[type].spriteName = value;
    }

    public void PlayTween(eAnimationType type, System.Action action = null)
    {
        // If the type has no tween, the callback is dropped and never runs.
        if (Tweens.ContainsKey(type) == false) return;
        Tweens[type].Play(action);
    }

    public void SetSpriteActive(eSprites type, bool flag)
    {
        if (Objs.ContainsKey(type) == false) return;
        Objs[type].SetActive(flag);
    }

    public void UpdateSkillSprite(EnemySkillIcon.eSprites type, string value)
    {
        skillIcon.UpdateSprite(type, value);
    }

    public void UpdateSkillCost(string value)
    {
        skillIcon.UpdateLabel(value);
    }

    public void PlaySkillTween(EnemySkillIcon.eAnimationType type, System.Action action = null)
    {
        skillIcon.PlayTween(type, action);
    }

    /// <summary>
    /// Looks up text1, spr0, spr2, tween0 and tween1 once in its constructor and uses them with no
    /// null check, so all of them are expected inside the list.
    /// </summary>
    public class EnemySkillIcon
    {
        public enum eAnimationType : byte
        {
            OPEN = 0,
            CLOSE = 1,
        }

        public enum eSprites : byte
        {
            SKILL_ICON = 0,
            SKILL_ELEMENT = 1,
        }

        private UILabel skillCost = null;
        private Dictionary<eSprites, UISprite> Sprites = new Dictionary<eSprites, UISprite>();
        private Dictionary<eAnimationType, Art_UIPlayTweens> Tweens = new Dictionary<eAnimationType, Art_UIPlayTweens>();

        public EnemySkillIcon(Art_GameObjectList obj)
        {
            skillCost = obj.FindByName("text1").GetComponent<UILabel>();
            Sprites.Add(eSprites.SKILL_ICON, obj.FindByName("spr0").GetComponent<UISprite>());
            Sprites.Add(eSprites.SKILL_ELEMENT, obj.FindByName("spr2").GetComponent<UISprite>());
            Tweens.Add(eAnimationType.OPEN, obj.FindByName("tween0").GetComponent<Art_UIPlayTweens>());
            Tweens.Add(eAnimationType.CLOSE, obj.FindByName("tween1").GetComponent<Art_UIPlayTweens>());
        }

        public void UpdateLabel(string value)
        {
            // The cost arrives as an already formatted string; no number conversion happens here.
            skillCost.text = value;
        }

        public void UpdateSprite(eSprites type, string value)
        {
            if (Sprites.ContainsKey(type) == false) return;
            Sprites[type].spriteName = value;
        }

        public void PlayTween(eAnimationType type, System.Action action = null)
        {
            if (Tweens.ContainsKey(type) == false) return;
            Tweens[type].Play(action);
        }
    }
}
