using System;
using UnityEngine;

/// <summary>
/// One socket of an item: the jewel set in it, or an empty socket. Its toggle marks the socket
/// chosen; a tap reports the jewel of the socket.
/// </summary>
public class JewelSocketIconComponent : GameObjectListComponentBase
{
    UIButton socketButton;
    UIToggle socketToggle;
    UITexture jewelTexture;
    UILabel socketNumberLabel;

    public JewelInfo CurrentJewelInfo { get; private set; }

    public Action<JewelInfo> OnTapSocketIcon;

    public bool IsToggleActive
    {
        get { return socketToggle.value; }
    }

    protected override void Awake()
    {
        base.Awake();
        socketButton = GetComponent<UIButton>();
        socketToggle = GetComponent<UIToggle>();
        EventDelegate.Add(socketButton.onClick, OnTapButton);
    }

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);
        switch (obj.name)
        {
            case "icon0":
                jewelTexture = obj.obj.GetComponent<UITexture>();
                break;
            case "text0":
                socketNumberLabel = obj.obj.GetComponent<UILabel>();
                break;
        }
    }

    /// <summary>
    /// Shows the jewel set in the socket; null shows the socket empty.
    /// </summary>
    public void SetData(int socketNumber, JewelInfo jewel)
    {
        CurrentJewelInfo = jewel;
        socketNumberLabel.text = socketNumber.ToString();
        jewelTexture.enabled = jewel != null;
        if (jewel != null)
        {
            jewelTexture.mainTexture = G.dataloadManager.LoadAsItemIcon(jewel.Master.gemId);
        }
    }

    public void SetToggleState(bool isActive, bool notify)
    {
        socketToggle.Set(isActive, notify);
    }

    public void SetButtonEnable(bool isEnable)
    {
        socketButton.isEnabled = isEnable;
    }

    public void OnTapButton()
    {
        if (OnTapSocketIcon != null)
        {
            OnTapSocketIcon(CurrentJewelInfo);
        }
    }
}
