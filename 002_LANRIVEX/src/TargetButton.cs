using System.Collections.Generic;
using UnityEngine;
using LANRIVEX.Task;
using LANRIVEX.Units;

/// <summary>
/// One target button of the battle's target selection: a unit's name and state, the colour marks
/// of the lanes that chose it, and the suggestion mark. Tapping it reports the unit's id.
/// </summary>
public class TargetButton
{
    const string PrefabPath = "UI/Battle/Component/pre_Btn_targetParts";

    GameObject root;
    UIButton button;
    PartsButtonComponent parts;
    UILabel nameLabel;
    UISprite statusSprite;
    GameObject suggestMark;
    Dictionary<eUILANE, GameObject> laneColors = new Dictionary<eUILANE, GameObject>();
    Art_UIPlayTweens selectedTween;
    Art_UIPlayTweens fixedTween;

    /// <summary>
    /// The smaller, the better a target; the lowest HP ratio is suggested first.
    /// </summary>
    public int m_SuggestPriority;

    /// <summary>
    /// Makes the button; false when its prefab is missing.
    /// </summary>
    public bool Initialize(byte pos, OnChangeTarget onChangeTarget)
    {
        GameObject prefab = Resources.Load(PrefabPath) as GameObject;
        if (prefab == null)
        {
            return false;
        }

        root = Object.Instantiate(prefab) as GameObject;
        root.name = "TargetButton" + pos;
        button = root.GetComponent<UIButton>();
        parts = root.AddComponent<PartsButtonComponent>();
        parts.Delegate = onChangeTarget;
        EventDelegate.Add(button.onClick, parts.onClickEvent);

        Art_GameObjectList objList = root.GetComponent<Art_GameObjectList>();
        nameLabel = objList.FindByName("text0").GetComponent<UILabel>();
        statusSprite = objList.FindByName("icon0").GetComponent<UISprite>();
        suggestMark = objList.FindByName("icon1");
        laneColors.Add(eUILANE.LEFT, objList.FindByName("icon2"));
        laneColors.Add(eUILANE.CENTER, objList.FindByName("icon3"));
        laneColors.Add(eUILANE.RIGHT, objList.FindByName("icon4"));
        selectedTween = objList.FindByName("tween0").GetComponent<Art_UIPlayTweens>();
        fixedTween = objList.FindByName("tween1").GetComponent<Art_UIPlayTweens>();

        ClearSuggest();
        foreach (GameObject color in laneColors.Values)
        {
            color.SetActive(false);
        }
        return true;
    }

    public void SetParent(Transform parent)
    {
        root.transform.SetParentAndReset(parent);
    }

    public void SetActive(bool isActive)
    {
        root.SetActive(isActive);
    }

    /// <summary>
    /// Shows the unit; an empty status sprite name hides the status.
    /// </summary>
    public void UpdateButton(UnitModel model, string statusSpriteName, string name)
    {
        parts.LocalNpcID = model.LocalNpcID;
        nameLabel.text = name;
        statusSprite.enabled = !string.IsNullOrEmpty(statusSpriteName);
        statusSprite.spriteName = statusSpriteName;
        foreach (GameObject color in laneColors.Values)
        {
            color.SetActive(false);
        }
        SetActive(true);
        SetButtonEnable(true);
    }

    public void SetButtonEnable(bool isEnable)
    {
        button.isEnabled = isEnable;
    }

    public void SetActiveLaneColor(eUILANE uilane, bool isActive)
    {
        if (laneColors.ContainsKey(uilane))
        {
            laneColors[uilane].SetActive(isActive);
        }
    }

    public void PlayTweenSelected(eUILANE uilane)
    {
        selectedTween.Play();
    }

    public void PlayTweenFixed(eUILANE uilane, bool isFixed)
    {
        if (isFixed)
        {
            fixedTween.Play();
        }
    }

    public void SetSuggestPriority(UnitModel model)
    {
        m_SuggestPriority = (int)(model.Param.LeftHpRatio() * 1000f);
    }

    public void SetSuggest()
    {
        suggestMark.SetActive(true);
    }

    public void ClearSuggest()
    {
        suggestMark.SetActive(false);
    }
}
