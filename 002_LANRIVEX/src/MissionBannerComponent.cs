using System;
using UnityEngine;
using LANRIVEX.Api;

/// <summary>
/// One mission of the mission list: its title and reward, a new mark until it is seen, and the
/// button to take the reward once the mission is cleared. Tapping the banner jumps to the
/// mission's content.
/// </summary>
public class MissionBannerComponent : GameObjectListComponentBase
{
    UILabel titleLabel;
    UILabel rewardLabel;
    UIButton bannerButton;
    UIButton rewardGetButton;
    GameObject completeMark;
    GameObject newMark;

    ActiveMasterMission currentMission;

    public Action<ActiveMasterMission> OnClickBanner;
    public Action<ActiveMasterMission> OnClickRewardGet;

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
                bannerButton = obj.obj.GetComponent<UIButton>();
                EventDelegate.Add(bannerButton.onClick, PushBanner);
                break;
            case "button1":
                rewardGetButton = obj.obj.GetComponent<UIButton>();
                EventDelegate.Add(rewardGetButton.onClick, PushRewardGet);
                break;
            case "icon0":
                completeMark = obj.obj;
                break;
            case "icon1":
                newMark = obj.obj;
                break;
        }
    }

    public void Setup(ActiveMasterMission mission)
    {
        currentMission = mission;
        gameObject.SetActive(true);
        titleLabel.text = mission.Master.title;
        rewardLabel.text = "x" + mission.Master.reward_amount;
        newMark.SetActive(!mission.Viewed);
        completeMark.SetActive(mission.Completed);
        rewardGetButton.gameObject.SetActive(mission.Status == ActiveMasterMission.eSTATUS.CLEARED);
        rewardGetButton.isEnabled = true;
    }

    /// <summary>
    /// Empties the banner and hides it until it is set up again.
    /// </summary>
    public void Reset()
    {
        currentMission = null;
        gameObject.SetActive(false);
    }

    public void SetRewardButtonLock(bool isLock)
    {
        rewardGetButton.isEnabled = !isLock;
    }

    void PushBanner()
    {
        if (currentMission != null && OnClickBanner != null)
        {
            OnClickBanner(currentMission);
        }
    }

    void PushRewardGet()
    {
        if (currentMission != null && OnClickRewardGet != null)
        {
            OnClickRewardGet(currentMission);
        }
    }
}
