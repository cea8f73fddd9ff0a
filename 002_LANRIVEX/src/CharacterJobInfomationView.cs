/*
 * A job panel that shows a job icon and either a leader mark or a change-leader button. Fields set
 * in the inspector are kept, and setup fills a field from its named child only when it is still
 * null. `Awake` subscribes to the user's leader job code and redraws through `SetData` with the
 * stored class code on every change. The subscription is bound to this object by `AddTo`. The
 * button posts a change-leader message carrying `CurrentClassCode` to the character menu task.
 */
using UniRx;
using LANRIVEX.Controller;
using LANRIVEX.Tables;
using UnityEngine;

public class CharacterJobInfomationView : GameObjectListComponentBase
{
    [SerializeField]
    private UISprite jobIcon;

    [SerializeField]
    private UISprite leaderIcon;

    [SerializeField]
    private UIButton leaderButton;

    string jobIconFormat = "txt_job_{0}";

    public eCLASS CurrentClassCode { get; private set; }

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);
        switch (obj.name)
        {
            case "icon0":
                if (this.jobIcon == null)
                {
                    this.jobIcon = obj.obj.GetComponent<UISprite>();
                }
                break;
            case "icon1":
                if (this.leaderIcon == null)
                {
                    this.leaderIcon = obj.obj.GetComponent<UISprite>();
                }
                break;
            case "button0":
                if (this.leaderButton == null)
                {
                    this.leaderButton = obj.obj.GetComponent<UIButton>();
                }
                // The click handler is added whether the button came from the inspector or from
                // the child object.
                EventDelegate.Add(this.leaderButton.onClick, this.OnChangeLeader);
                break;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        G.UserInfo.rpLeaderJobCode.Subscribe((eCLASS leaderCode) =>
        {
            // Reuses the last class code given to `SetData` and only recomputes whether it equals
            // the new leader.
            this.SetData(this.CurrentClassCode, this.CurrentClassCode == leaderCode);
        }).AddTo(this);
    }

    public void SetData(eCLASS classcode, bool isLeader)
    {
        this.CurrentClassCode = classcode;
        // The enum's integer value fills the format, so a class code of 3 gives "txt_job_3".
        this.jobIcon.spriteName = string.Format(this.jobIconFormat, (int)classcode);
        // Exactly one of the leader mark and the leader button is visible at a time.
        this.leaderIcon.gameObject.SetActive(isLeader);
        this.leaderButton.gameObject.SetActive(!isLeader);
    }

    void OnChangeLeader()
    {
        G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.CharacterMenuTask, CharacterMenuTask.MessageID_ChangeLeader, this.CurrentClassCode);
    }
}
