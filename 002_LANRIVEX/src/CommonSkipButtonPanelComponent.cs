using UnityEngine;

/// <summary>
/// The panel over a movie or an animation: a button over the whole screen and a skip button.
/// </summary>
public class CommonSkipButtonPanelComponent : GameObjectListComponentBase
{
    public UIButton ScreenButton { get; private set; }
    public UIButton SkipButton { get; private set; }

    /// <summary>
    /// The "tap to skip" hint, where the panel has one.
    /// </summary>
    protected UISprite tapToSkipLabel;

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);
        switch (obj.name)
        {
            case "button0":
                ScreenButton = obj.obj.GetComponent<UIButton>();
                break;
            case "button1":
                SkipButton = obj.obj.GetComponent<UIButton>();
                break;
        }
    }

    public void Open()
    {
        ScreenButton.gameObject.SetActive(true);
        SkipButton.gameObject.SetActive(true);
    }

    public void Close()
    {
        ScreenButton.gameObject.SetActive(false);
        SkipButton.gameObject.SetActive(false);
    }
}
