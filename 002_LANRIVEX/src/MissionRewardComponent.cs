/*
 * Finds its labels, OK button and two tweens by child name, fills the labels from an active
 * mission's master row, and plays the open or close tween. The OK button also gets a back-key
 * component, and pressing it only calls OnClose. The component never closes itself, so the owner
 * must call Close.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX.Api;

/// <summary>
/// The dialog after a mission reward was received: the mission and its reward. Its OK button
/// reports the close; the owner then closes the dialog.
/// </summary>
public class MissionRewardComponent : GameObjectListComponentBase
{
    enum eAnimationType
    {
        Open,
        Close,
    }

    /// <summary>
    /// Each tween must be registered before Open or Close runs, or the lookup throws
    /// KeyNotFoundException.
    /// </summary>
    Dictionary<eAnimationType, Art_UIPlayTweens> animations = new Dictionary<eAnimationType, Art_UIPlayTweens>();
    UILabel titleLabel;
    UILabel rewardLabel;

    public Action OnClose;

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
            case "button0":
                UIButton okButton = obj.obj.GetComponent<UIButton>();
                EventDelegate.Add(okButton.onClick, PushClose);
                okButton.gameObject.AddComponent<UIBackKeyEventComponent>();
                break;
            case "tween0":
                animations.Add(eAnimationType.Open, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "tween1":
                animations.Add(eAnimationType.Close, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
        }
    }

    public void Setup(ActiveMasterMission mission)
    {
        titleLabel.text = mission.Master.title;
        // "x" plus the amount, so 5 gives "x5".
        rewardLabel.text = "x" + mission.Master.reward_amount;
    }

    public void Open()
    {
        // Activated before the open tween plays, so it runs on an active object.
        gameObject.SetActive(true);
        animations[eAnimationType.Open].Play();
    }

    public void Close()
    {
        // Deactivates the object only after the close tween calls back.
        animations[eAnimationType.Close].Play(() => gameObject.SetActive(false));
    }

    void PushClose()
    {
        if (OnClose != null)
        {
            OnClose();
        }
    }
}
