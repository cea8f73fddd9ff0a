using LANRIVEX.Controller;

/// <summary>
/// Base of the steps of the arena result screen. A step opens with the result, lets a tap skip
/// its waits once it allows it (OnTapValid), sets IsDone when finished, and on Close plays its
/// close animation and removes its panel.
/// </summary>
public abstract class ArenaBattleResultProgressComponent : GameObjectListComponentBase, IArenaResultProgressComponent
{
    private ushort closerUIId;
    private UIManager closerUIManager;
    private bool isTapValid;

    public bool IsDone { get; protected set; }

    /// <summary>
    /// True once the player has tapped while taps were allowed.
    /// </summary>
    protected bool IsSkip { get; private set; }

    protected abstract Art_UIPlayTweens CloseAnimation { get; }

    public void SetCloser(ushort uiid, UIManager uiManager)
    {
        closerUIId = uiid;
        closerUIManager = uiManager;
    }

    public abstract void Open(UIArenaBattleResultData resultData);

    /// <summary>
    /// From now on a tap skips the step's waits.
    /// </summary>
    protected void OnTapValid()
    {
        isTapValid = true;
    }

    public void OnTap()
    {
        if (isTapValid)
        {
            IsSkip = true;
        }
    }

    public void Close()
    {
        CloseAnimation.Play(() =>
        {
            if (closerUIManager != null)
            {
                closerUIManager.remove(closerUIId);
            }
        });
    }
}
