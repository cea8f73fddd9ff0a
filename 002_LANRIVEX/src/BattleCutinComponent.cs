using System.Collections.Generic;
using UnityEngine;
using LANRIVEX.Controller;
using LANRIVEX.Task;
using LANRIVEX.Units;

/// <summary>
/// The cut-in of the turn's skills: one slot per lane with the character's face, skill name and
/// mark. It wipes in with the entered slots (and the combined finish when it applies) and wipes
/// out before the next turn.
/// </summary>
public class BattleCutinComponent : GameObjectListComponentBase
{
    static readonly eUILANE[] LaneOrder = { eUILANE.LEFT, eUILANE.CENTER, eUILANE.RIGHT };

    /// <summary>
    /// One lane's slot.
    /// </summary>
    class CutinSlot
    {
        public GameObject root;
        UILabel skillNameLabel;
        UISprite faceSprite;
        UISprite markSprite;

        public CutinSlot(Art_GameObjectList objList)
        {
            root = objList.gameObject;
            skillNameLabel = objList.FindByName("text0").GetComponent<UILabel>();
            faceSprite = objList.FindByName("icon0").GetComponent<UISprite>();
            markSprite = objList.FindByName("icon1").GetComponent<UISprite>();
            root.SetActive(false);
        }

        public void Set(PlayerModel unit)
        {
            root.SetActive(true);
            skillNameLabel.text = unit.m_NowSkill.skillParam.oneLineSkillName;
            faceSprite.spriteName = FaceIconComponent.GetFaceSpriteName(unit.FaceId);
            markSprite.spriteName = "ico_skills_mark_" + (byte)unit.m_NowSkill.skillParam.mark_category;
        }
    }

    Dictionary<eUILANE, CutinSlot> slots = new Dictionary<eUILANE, CutinSlot>();
    Art_UIPlayTweens wipeInTween;
    Art_UIPlayTweens wipeOutTween;
    GameObject combinedFinishNode;

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);
        switch (obj.name)
        {
            case "tween0":
                wipeInTween = obj.obj.GetComponent<Art_UIPlayTweens>();
                break;
            case "tween1":
                wipeOutTween = obj.obj.GetComponent<Art_UIPlayTweens>();
                break;
            case "node0":
                combinedFinishNode = obj.obj;
                combinedFinishNode.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// The lanes' slots are list0 to list2 (left, centre, right).
    /// </summary>
    protected override void InitializeAfterSetupGameObjectList()
    {
        for (int i = 0; i < LaneOrder.Length; i++)
        {
            slots.Add(LaneOrder[i], new CutinSlot(CurrentGameObjectList.FindByName("list" + i).GetComponent<Art_GameObjectList>()));
        }
    }

    /// <summary>
    /// Enters the character's skill in its player's lane.
    /// </summary>
    public void Entry(PlayerController player, PlayerModel unit)
    {
        if (slots.ContainsKey(player.userinfo.uilane))
        {
            slots[player.userinfo.uilane].Set(unit);
        }
    }

    public void WipeIn(bool isCombinedFinish)
    {
        combinedFinishNode.SetActive(isCombinedFinish);
        wipeInTween.Play();
    }

    /// <summary>
    /// Wipes out and empties the slots for the next turn.
    /// </summary>
    public void WipeOut()
    {
        wipeOutTween.Play(() =>
        {
            foreach (CutinSlot slot in slots.Values)
            {
                slot.root.SetActive(false);
            }
            combinedFinishNode.SetActive(false);
        });
    }
}
