/*
 * Shows an invite feed entry in a chat list and turns a click on it into a join request for the
 * quest task. Its stage sprite, two labels, three tween players and click trigger are bound from
 * named child objects. SetMessage fills the labels and sprite from the feed's invite parameters
 * and starts a click window. LateUpdate counts that window down to zero, and clicks count only
 * while it is still open. Each tween-play override plays one tween and does nothing if that tween
 * was never bound.
 */
using UnityEngine;
using System.Collections.Generic;
using LANRIVEX;
using LANRIVEX.Task;
using LANRIVEX.Tables;

public class InviteFeedMessageComponent : ChatMessageComponent
{
    /// <summary>
    /// Keys into Tweens, one for each "tween" child bound in SetupByGameObjectData.
    /// </summary>
    enum eAnimationType : byte
    {
        OPEN,
        CLOSE,
        DONE
    }

    UISprite stageSprite;
    UILabel usernameLabel;
    UILabel stagenameLabel;

    UIEventTrigger trigger;

    /// <summary>
    /// Seconds left in which a click is accepted; at zero or below, OnPushAction ignores clicks.
    /// </summary>
    float EnableTime;

    /// <summary>
    /// Dictionary.Add throws on a duplicate key, so each tween child name may appear only once in
    /// the layout.
    /// </summary>
    Dictionary<eAnimationType, Art_UIPlayTweens> Tweens = new Dictionary<eAnimationType, Art_UIPlayTweens>();

    public InviteFeedMessageComponent()
        : base()
    {
    }

    protected override void Awake()
    {
        base.Awake();
        // Cleared so that OnPushAction and UpdateMessage return early until SetMessage supplies
        // data.
        MessageData = null;
    }

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        switch (obj.name)
        {
            case "icon2":
                stageSprite = obj.obj.GetComponent<UISprite>();
                break;
            case "text0":
                usernameLabel = obj.obj.GetComponent<UILabel>();
                break;
            case "text1":
                stagenameLabel = obj.obj.GetComponent<UILabel>();
                break;
            case "tween0":
                Tweens.Add(eAnimationType.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "tween1":
                Tweens.Add(eAnimationType.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "tween2":
                Tweens.Add(eAnimationType.DONE, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "trigger0":
                trigger = obj.obj.GetComponent<UIEventTrigger>();
                // The trigger object is switched on here so that its clicks can reach
                // OnPushAction.
                trigger.gameObject.SetActive(true);
                EventDelegate.Add(trigger.onClick, OnPushAction);

                // Lets a drag that starts on the trigger scroll the list that holds this entry.
                obj.obj.AddComponent<UIDragScrollView>();
                break;
        }
    }

    void LateUpdate()
    {
        // Stops the countdown once the window has closed.
        if (EnableTime <= 0f)
        {
            return;
        }

        EnableTime -= Time.deltaTime;
        if (EnableTime <= 0f)
        {
            // Clamped so it reads exactly zero after expiry: for example, 0.01 left minus a 0.016
            // frame gives -0.006, which is stored as 0.
            EnableTime = 0f;
        }
    }

    void OnPushAction()
    {
        if (MessageData == null)
        {
            return;
        }

        if (EnableTime <= 0f)
        {
            return;
        }

        // The cast assumes SetMessage stored a FeedMessageData.
        var data = (FeedMessageData)MessageData;
        G.taskScheduler.SendMessage(TaskType.QuestTask, QuestTask.MessageID_JoinInviteFeed, data);
    }

    void UpdateMessage()
    {
        if (MessageData == null)
        {
            return;
        }

        // Every new message restarts the click window with a length read from configuration.
        EnableTime = G.configParamHolder.Param<int>(24676u, 1);

        var data = (FeedMessageData)MessageData;
        var inviteData = (InviteFeedParameters)data.param;

        var table = StageData.Get(inviteData.MasterStageId);

        usernameLabel.text = data.Name;
        stagenameLabel.text = table.name;

        // The numeric difficulty picks the sprite, so a difficulty of 2 gives
        // "txt_stageDifficulty_2".
        stageSprite.spriteName = "txt_stageDifficulty_" + ((byte)table.stage_difficulty).ToString();
    }

    public override void SetMessage(FeedMessageData message)
    {
        // Stored first because UpdateMessage reads MessageData.
        MessageData = message;
        UpdateMessage();
    }

    /// <summary>
    /// Plays only the OPEN tween. If that tween is missing, the action callback is never invoked.
    /// </summary>
    public override void AllTweenPlay(System.Action action = null)
    {
        if (!Tweens.ContainsKey(eAnimationType.OPEN))
        {
            return;
        }

        Tweens[eAnimationType.OPEN].Play(action);
    }

    public override void AllTweenReverse(System.Action action = null)
    {
        if (!Tweens.ContainsKey(eAnimationType.CLOSE))
        {
            return;
        }

        Tweens[eAnimationType.CLOSE].Play(action);
    }

    public override void ImmediateRemove(System.Action action = null)
    {
        if (!Tweens.ContainsKey(eAnimationType.DONE))
        {
            return;
        }

        Tweens[eAnimationType.DONE].Play(action);
    }
}
