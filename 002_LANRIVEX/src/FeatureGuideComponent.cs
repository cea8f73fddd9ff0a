using System.Collections.Generic;
using LANRIVEX.Task;

/// <summary>
/// The guide to a feature the player has just unlocked: one picture per guide. Its close button
/// tells FeatureGuideTask to close.
/// </summary>
public class FeatureGuideComponent : GameObjectListComponentBase
{
    enum eAnimationType
    {
        Open,
        Close,
    }

    Dictionary<eAnimationType, Art_UIPlayTweens> animations = new Dictionary<eAnimationType, Art_UIPlayTweens>();
    UITexture guideTexture;
    UIButton closeButton;

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);
        switch (obj.name)
        {
            case "texture0":
                guideTexture = obj.obj.GetComponent<UITexture>();
                break;
            case "button0":
                closeButton = obj.obj.GetComponent<UIButton>();
                EventDelegate.Add(closeButton.onClick, PushClose);
                closeButton.gameObject.AddComponent<UIBackKeyEventComponent>();
                break;
            case "tween0":
                animations.Add(eAnimationType.Open, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "tween1":
                animations.Add(eAnimationType.Close, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
        }
    }

    /// <summary>
    /// Shows the guide's picture, e.g. ARENA (10) shows "FeatureGuides/fg_010".
    /// </summary>
    public void Open(FeatureGuideTask.eGUIDEID guideId)
    {
        guideTexture.mainTexture = G.dataloadManager.LoadAsTexture("FeatureGuides/fg_" + ((byte)guideId).ToString("D3"));
        closeButton.isEnabled = true;
        animations[eAnimationType.Open].Play();
    }

    void PushClose()
    {
        G.audioManager.PlaySE(1001, eSOUNDPRIORITY.SYSTEM_SE);
        // The button stays off while the close tween plays, so the task is told only once.
        closeButton.isEnabled = false;
        animations[eAnimationType.Close].Play(() =>
            G.taskScheduler.SendMessage(TaskType.FeatureGuideTask, FeatureGuideTask.MessageID_Close, null));
    }
}
