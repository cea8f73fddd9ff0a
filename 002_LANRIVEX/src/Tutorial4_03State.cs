/// <summary>
/// チュートリアル(４－０３)の状態の基底。背景・メッセージ・クリップのパネルを持つ
/// </summary>
internal abstract class Tutorial4_03State : IPhaseBaseState
{
    /// <summary>
    /// These are the steps of a state. IsEnd is true only once a derived state sets currentState to
    /// End; nothing in this base class ever advances it.
    /// </summary>
    protected enum eState : byte
    {
        In,
        Wait,
        Out,
        End,
    }

    protected eState currentState = eState.In;

    protected UIManager uiManager;
    protected TutorialBgComponent bgComponent;
    protected TutorialMessageComponent messageComponent;
    protected TutorialClipComponent clipComponent;

    // コンストラクタ
    protected Tutorial4_03State(UIManager uimanager)
    {
        uiManager = uimanager;

        // The base constructor runs before the derived one, so each derived state instance has
        // already added its own background and message panels to uiManager when its constructor
        // body starts.
        ushort bg = uiManager.addPanel("UI/Tutorial/Component/pre_Pnl_Tutorial_Black");
        bgComponent = uiManager.getGameObject(bg).AddComponent<TutorialBgComponent>();

        ushort message = uiManager.addPanel("UI/Tutorial/Component/pre_Pnl_Tutorial_Message");
        messageComponent = uiManager.getGameObject(message).AddComponent<TutorialMessageComponent>();
    }

    /// <summary>
    /// クリップパネルを作り、押された時の処理をつなぐ
    /// </summary>
    protected void InitializeClip(string path)
    {
        // clipComponent stays null until a derived state calls this with its clip prefab path, and
        // OnClipPushButton is wired to the clip's button here.
        ushort clip = uiManager.addPanel(path);
        clipComponent = uiManager.getGameObject(clip).AddComponent<TutorialClipComponent>();
        clipComponent.SetAction(OnClipPushButton);
    }

    public abstract IPhaseBaseState GetNextState();

    public bool IsEnd()
    {
        return currentState == eState.End;
    }

    /// <summary>
    /// 演出終了時
    /// </summary>
    protected abstract void OnPlayTweenFinished();

    /// <summary>
    /// クリック時
    /// </summary>
    protected abstract void OnClipPushButton();
}
