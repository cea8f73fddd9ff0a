/*
 * Fills and animates a modal that shows one skill. Open writes its name, cost and description,
 * sets six icon sprites, builds a per-level bonus list, shows the dimming backscreen and plays the
 * open tween. SetupByGameObjectData caches the two tweens, the collider node and the backscreen as
 * named children are found. Awake then hides the backscreen and builds the two color wrappers that
 * the level list uses. Close plays the close tween, and its completion callback hides the
 * backscreen and deactivates the window, so Open must run again to show it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Text = LANRIVEX.Tables.String;

/// <summary>
/// スキル詳細ウィンドウ
/// </summary>
public class CommonSKillDetailComponent : GameObjectListComponentBase
{
    public enum eAnimationType
    {
        Open,
        Close
    }

    /// <summary>
    /// Filled from the "tween open" and "tween close" children. Dictionary.Add throws if a second
    /// child with either name is set up, and PlayAnimation throws KeyNotFoundException if either
    /// tween is missing.
    /// </summary>
    Dictionary<eAnimationType, Art_UIPlayTweens> animations = new Dictionary<eAnimationType, Art_UIPlayTweens>();
    Dictionary<int, UILabel> levelDetailLabels = new Dictionary<int, UILabel>();
    
    GameObject colliderNode;
    UISprite backscreen;

    /// <summary>
    /// These are NGUI color wrappers built in Awake. Each is a color code followed by "{0}[-]",
    /// where [-] ends the color, and string.Format puts a row's text into the slot.
    /// </summary>
    string defaultColorTagFormat;
    string darkColorTagFormat;

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);

        string name = obj.name;
        switch (name)
        {
            case "Btn_close":
                UIButton button = obj.obj.GetComponent<UIButton>();
                button.gameObject.AddComponent<UIBackKeyEventComponent>();
                EventDelegate.Add(button.onClick, Close);
                break;
            case "tween open":
                animations.Add(eAnimationType.Open, obj.GetComponent<Art_UIPlayTweens>());
                animations[eAnimationType.Open].AttachTweenObserver();
                break;
            case "tween close":
                animations.Add(eAnimationType.Close, obj.GetComponent<Art_UIPlayTweens>());
                animations[eAnimationType.Close].AttachTweenObserver();
                break;
            case "node0":
                colliderNode = obj.obj;
                colliderNode.GetComponent<UIWidget>().depth = 0;
                break;
            case "icon6":
                backscreen = obj.GetComponent<UISprite>();
                // Half-transparent black at depth 0 dims whatever lies behind the window.
                backscreen.color = new Color(0f, 0f, 0f, 0.5f);
                backscreen.depth = 0;
                break;
        }
    }

    protected override void Awake()
    {
        base.Awake();

        Art_GameObjectList list = GetComponent<Art_GameObjectList>();
        // Needs colliderNode and backscreen to be found already by SetupByGameObjectData;
        // otherwise this throws on an unset field.
        SetEnableBackscreen(false);

        var normalColor = G.ArtParams.FindOtherColorData("SKILLDETAIL_NORMAL");
        var darkColor = G.ArtParams.FindOtherColorData("SKILLDETAIL_NOTOPEN");
        defaultColorTagFormat = normalColor.ToNGUILabelColorCode + "{0}[-]";
        darkColorTagFormat = darkColor.ToNGUILabelColorCode + "{0}[-]";

    }

    public void Open(LANRIVEX.Tables.Skill master, byte level)
    {
        gameObject.SetActive(true);
        Art_GameObjectList currentList = GetComponent<Art_GameObjectList>();

        string skillName = master.oneLineSkillName;
        // Level 1 shows the plain name. Higher levels pass level - 1 to the format, so level 3 is
        // formatted with 2, which matches the +N numbering of the level list.
        if (level > 1)
        {
            skillName = Text.Format(105563u, skillName, level - 1);
        }

        currentList.FindByName("skill name").GetComponent<UILabel>().text = skillName;
        currentList.FindByName("skill level").GetComponent<UILabel>().text = master.skill_cost.ToString();
        currentList.FindByName("skill detail").GetComponent<UILabel>().text = master.skill_desc_str_id;

        currentList.FindByName("icon0").GetComponent<UISprite>().spriteName = string.Format("ico_skills_element_{0}", (byte)master.sub_attribute);
        currentList.FindByName("icon1").GetComponent<UISprite>().spriteName = string.Format("ico_skills_mark_{0}", (byte)master.mark_category);
        currentList.FindByName("icon2").GetComponent<UISprite>().spriteName = string.Format("ico_small_element_{0}", (byte)master.sub_attribute);
        currentList.FindByName("icon3").GetComponent<UISprite>().spriteName = SpriteNameFormat.GetSmallElementTextSpriteName(master.sub_attribute);
        currentList.FindByName("icon4").GetComponent<UISprite>().spriteName = SpriteNameFormat.GetSmallSkillMarkSpriteName(master.mark_category);
        currentList.FindByName("icon5").GetComponent<UISprite>().spriteName = SpriteNameFormat.GetTribeSpriteName(master.species);

        // The growth parameter id is turned into a string because the holder is looked up by a
        // string key.
        var data = G.SkillLevelUpDataHolder.GetListByKey(master.growparam_id.ToString());
        SetLevelUpDetail(data, level);

        SetEnableBackscreen(true);

        PlayAnimation(eAnimationType.Open);
    }

    void SetLevelUpDetail(List<SkillLevelUpData> data, int currentLevel)
    {
        var levelLabel = CurrentGameObjectList.FindByName("level detail lv").GetComponent<UILabel>();
        var textLabel = CurrentGameObjectList.FindByName("level detail text").GetComponent<UILabel>();
        string levelTextBase = "+{0}\n";
        levelLabel.text = string.Empty;
        textLabel.text = string.Empty;

        // Only levels 1 to 9 are listed. A level with no entry is skipped, and if a level has
        // duplicate entries FirstOrDefault uses the first one.
        for (int i = 1; i < 10; ++i)
        {
            var levelupData = data.FirstOrDefault(item => item.Level == i);
            if (levelupData == null) continue;


            // Levels above the current one are dimmed. With currentLevel 3, rows +0, +1 and +2 use
            // the normal color, and +3 onward use the dark one.
            string colorTag = i > currentLevel ? darkColorTagFormat : defaultColorTagFormat;
            string levelText = levelupData.Discription;

            // Both labels grow by one line per row, so the level numbers and their descriptions
            // stay aligned line by line.
            levelLabel.text += string.Format(colorTag, string.Format(levelTextBase, i - 1));
            textLabel.text += string.Format(colorTag, levelText + "\n");
        }
    }

    void PlayAnimation(eAnimationType type, Action onComplete = null)
    {
        animations[type].Play(onComplete);
    }

    public void Close()
    {
        PlayAnimation(eAnimationType.Close, () =>
            {
                SetEnableBackscreen(false);
                gameObject.SetActive(false);
            });
    }

    private void SetEnableBackscreen(bool isEnable)
    {
        colliderNode.SetActive(isEnable);
        backscreen.gameObject.SetActive(isEnable);
    }
}
