/*
 * Extends the small chat balloon with a message label and an optional icon, which it binds after
 * the base class binds its own children. Open fills both and then lets the base class show, place
 * and time the balloon.
 */
using UnityEngine;
using LANRIVEX.Task;

public class LobbyChatBalloonComponent : LobbyChatSmallBalloonComponent
{
    UISprite iconSprite;
    UILabel messageLabel;

    public LobbyChatBalloonComponent()
        :base()
    {
    }

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);

        switch (obj.name)
        {
            case "icon1":
                iconSprite = obj.obj.GetComponent<UISprite>();
                break;
            case "text0":
                messageLabel = obj.obj.GetComponent<UILabel>();
                break;
        }
    }

    public override void Open(LobbyChatBalloonController.BalloonMessage data, Transform modelTransform)
    {
        messageLabel.text = data.Message;
        // The icon is hidden when the name is null or empty, and its sprite is assigned only when
        // a name is present.
        iconSprite.gameObject.SetActive(!string.IsNullOrEmpty(data.IconSpriteName));
        if (!string.IsNullOrEmpty(data.IconSpriteName))
        {
            iconSprite.spriteName = data.IconSpriteName;
        }

        base.Open(data, modelTransform);
    }
}
