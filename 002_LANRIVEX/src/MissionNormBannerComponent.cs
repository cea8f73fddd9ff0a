/*
 * Shows one stage norm: setup keeps the title label and clear mark found by name, Open fills them
 * from a mission and shows the banner, and Hide hides it.
 */
using UnityEngine;
using LANRIVEX.Api;

/// <summary>
/// One norm (stage challenge) of a stage: its title and whether it is achieved.
/// </summary>
public class MissionNormBannerComponent : GameObjectListComponentBase
{
    UILabel titleLabel;
    GameObject clearMark;

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);
        switch (obj.name)
        {
            case "text0":
                titleLabel = obj.obj.GetComponent<UILabel>();
                break;
            case "icon0":
                clearMark = obj.obj;
                break;
        }
    }

    /// <summary>
    /// Needs text0 and icon0 found during setup; the mark shows only for a completed mission.
    /// </summary>
    public void Open(ActiveMasterMission mission)
    {
        gameObject.SetActive(true);
        titleLabel.text = mission.Master.title;
        clearMark.SetActive(mission.Completed);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
