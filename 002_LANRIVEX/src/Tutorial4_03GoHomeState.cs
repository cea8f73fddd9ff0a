
/// <summary>
/// ガチャへホームへ戻る状態
/// </summary>
internal class Tutorial4_03GoHomeState : Tutorial4_03State
{
    // コンストラクタ
    public Tutorial4_03GoHomeState(UIManager uimanager): base(uimanager)
    {
        // Builds the clip panel through the base class and opens it together with the background;
        // only the clip's OPEN tween reports back to OnPlayTweenFinished.
        InitializeClip("UI/Tutorial/Component/pre_Pnl_Tutorial-ClipModel_4_03_04");
        clipComponent.PlayTween(TutorialClipComponent.eAnimationType.OPEN, OnPlayTweenFinished);
        bgComponent.PlayTween(TutorialBgComponent.eAnimationType.OPEN, null);
        messageComponent.SetMessagePos(TutorialMessageComponent.eMessagePos.TOP);
        messageComponent.SetMessage(524302, true);
    }

    /// <summary>
    /// 次の状態を取得
    /// </summary>
    /// <returns>次の状態</returns>
    public override IPhaseBaseState GetNextState()
    {
        // Returns null: no further state follows this one.
        return null;
    }

    /// <summary>
    /// 演出終了時
    /// </summary> 
    protected override void OnPlayTweenFinished()
    {
        switch (currentState)
        {
            // The clip's OPEN completion moves In to Wait, which is the only state
            // OnClipPushButton accepts.
            case eState.In: currentState = eState.Wait; break;
            case eState.Out: 
                uiManager.cleanUp();
                currentState = eState.End;
                break;
        }
    }

    /// <summary>
    /// クリック時
    /// </summary>
    protected override void OnClipPushButton()
    {
        // The state becomes Out before anything else, so a second press during the close tweens is
        // ignored and the QUEST message 101 is sent only once.
        if (currentState != eState.Wait)
            return;
        currentState = eState.Out;
        G.taskScheduler.SendMessage(LANRIVEX.Task.TaskType.QUEST, 101, null);
        clipComponent.PlayTween(TutorialClipComponent.eAnimationType.CLOSE, OnPlayTweenFinished);
        // The background and message close without callbacks, so cleanup waits only on the clip's
        // CLOSE completion.
        bgComponent.PlayTween(TutorialBgComponent.eAnimationType.CLOSE, null);
        messageComponent.PlayTween(TutorialMessageLabelComponent.eAnimationType.CLOSE, null);
    }
}
