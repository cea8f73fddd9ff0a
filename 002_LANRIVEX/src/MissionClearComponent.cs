/*
 * Binds its child objects by name in SetupByGameObjectData: labels, navigator sprites, a tap
 * trigger, two buttons, two nodes and four tweens, each tween stored under its animation type.
 * That binding must run before Setup, UpdateNavigator or any animation method, or they touch null
 * fields or missing keys. Mission changes go NextClose, then Setup, then NextOpen, with the tween
 * callbacks marking each step's end. Taps and button presses only forward to the public actions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The panel that shows the missions cleared in battle one at a time, with the navigator. A tap
/// moves on to the next mission; with the last one the close and mission-list buttons show.
/// </summary>
public class MissionClearComponent : GameObjectListComponentBase
{
    /// <summary>
    /// Keys for the four tween players. Each must be registered from its tween child before the
    /// method that plays it runs, or the lookup throws KeyNotFoundException.
    /// </summary>
    enum eAnimationType
    {
        Open,
        Close,
        NextOpen,
        NextClose,
    }

    /// <summary>
    /// Filled with Add, so a second child with the same tween name throws.
    /// </summary>
    Dictionary<eAnimationType, Art_UIPlayTweens> animations = new Dictionary<eAnimationType, Art_UIPlayTweens>();
    UILabel titleLabel;
    UILabel rewardLabel;
    UI2DSprite bodySprite;
    UI2DSprite faceSprite;
    GameObject lastButtonsRoot;
    GameObject nextHint;

    /// <summary>
    /// Called on a tap while set; null ignores taps.
    /// </summary>
    public Action OnTapToNext;
    public Action OnClickClose;
    public Action OnClickGotoMissionList;

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);
        switch (obj.name)
        {
            case "text0":
                titleLabel = obj.obj.GetComponent<UILabel>();
                break;
            case "text1":
                rewardLabel = obj.obj.GetComponent<UILabel>();
                break;
            case "sprite0":
                bodySprite = obj.obj.GetComponent<UI2DSprite>();
                break;
            case "sprite1":
                faceSprite = obj.obj.GetComponent<UI2DSprite>();
                break;
            case "trigger0":
                // Taps go through PushTap, so while OnTapToNext is null a tap does nothing.
                EventDelegate.Add(obj.obj.GetComponent<UIEventTrigger>().onClick, PushTap);
                break;
            case "button0":
                EventDelegate.Add(obj.obj.GetComponent<UIButton>().onClick, PushClose);
                break;
            case "button1":
                EventDelegate.Add(obj.obj.GetComponent<UIButton>().onClick, PushGotoMissionList);
                break;
            case "node0":
                lastButtonsRoot = obj.obj;
                break;
            case "node1":
                nextHint = obj.obj;
                break;
            case "tween0":
                animations.Add(eAnimationType.Open, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "tween1":
                animations.Add(eAnimationType.Close, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "tween2":
                animations.Add(eAnimationType.NextOpen, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "tween3":
                animations.Add(eAnimationType.NextClose, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
        }
    }

    /// <summary>
    /// Shows the navigator's body and face; the face sits at the body's face offset.
    /// </summary>
    public void UpdateNavigator(uint navigatorId, ScenarioCharacter character)
    {
        Sprite body;
        Sprite face;
        Vector2 faceOffset;
        // The face offset from the set becomes the face sprite's local position, with z at 0.
        character.GetCharacterSpriteSet(navigatorId, out body, out faceOffset, out face);
        bodySprite.sprite2D = body;
        faceSprite.sprite2D = face;
        faceSprite.transform.localPosition = new Vector3(faceOffset.x, faceOffset.y, 0f);
    }

    public void Setup(LANRIVEX.Tables.Mission mission, bool isLast)
    {
        titleLabel.text = mission.title;
        // Example: a reward amount of 3 shows "x3".
        rewardLabel.text = "x" + mission.reward_amount;
        // The last mission shows the close and mission-list buttons and hides the next hint; every
        // other mission shows the reverse.
        lastButtonsRoot.SetActive(isLast);
        nextHint.SetActive(!isLast);
    }

    public void FirstOpen()
    {
        gameObject.SetActive(true);
        // Activated before playing so the open tween runs on an active object.
        animations[eAnimationType.Open].Play();
    }

    public void NextClose(Action onClosed)
    {
        // onClosed is passed to the tween player unchanged, so the next Setup can go inside it.
        animations[eAnimationType.NextClose].Play(onClosed);
    }

    public void NextOpen(Action onOpened)
    {
        animations[eAnimationType.NextOpen].Play(onOpened);
    }

    public void EndClose()
    {
        // Cleared first, so taps during the closing tween no longer move on.
        OnTapToNext = null;
        // The object is deactivated only when the close tween reports done.
        animations[eAnimationType.Close].Play(() => gameObject.SetActive(false));
    }

    void PushTap()
    {
        // Checked because EndClose sets the action back to null.
        if (OnTapToNext != null)
        {
            OnTapToNext();
        }
    }

    void PushClose()
    {
        if (OnClickClose != null)
        {
            OnClickClose();
        }
    }

    void PushGotoMissionList()
    {
        if (OnClickGotoMissionList != null)
        {
            OnClickGotoMissionList();
        }
    }
}
