/*
 * Shows a web page inside a modal. Open sets the title and button sprite, stores the close
 * callback, shows the background collision and plays the open tween. The URL loads only when that
 * tween finishes and the window is still open. Close can be reached from the button, from the web
 * view's own close hook or from callers; it shuts the page, plays the close tween and clears
 * IsOpen, so a repeat call does nothing. When the close tween ends, the collision is hidden and
 * the stored callback runs once.
 */
using LANRIVEX.Task;
using System;
using System.Collections.Generic;
using UnityEngine;

public class CommonWebViewComponent : GameObjectListComponentBase
{
    public enum eAnimationType
    {
        Open,
        Close
    }
    public Dictionary<eAnimationType, Art_UIPlayTweens> m_animations = new Dictionary<eAnimationType, Art_UIPlayTweens>();
    WebViewController webViewArea;
    BoxCollider modalBgCollision;

    public UILabel titleLabel;
    UISprite okButtonSprite;
    UIButton okButton;
    Action onClosedEnd;


    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);

        string name = obj.name;
        switch (name)
        {
            case "text0":
                titleLabel = obj.obj.GetComponent<UILabel>();
                break;

            case "webview":
                webViewArea = obj.obj.AddComponent<WebViewController>();
                // Routes the web view's own close request through Close, so IsOpen and the close
                // tween stay in step.
                webViewArea.OnClose = Close;
                break;

            case "tween0":
                m_animations.Add(eAnimationType.Open, obj.obj.GetComponent<Art_UIPlayTweens>());
                m_animations[eAnimationType.Open].AttachTweenObserver();
                break;
            case "tween1":
                m_animations.Add(eAnimationType.Close, obj.obj.GetComponent<Art_UIPlayTweens>());
                m_animations[eAnimationType.Close].AttachTweenObserver();
                break;
            case "collision":
                modalBgCollision = obj.obj.GetComponent<BoxCollider>();
                break;
            case "icon0":
                okButtonSprite = obj.obj.GetComponent<UISprite>();
                break;

            case "button0":
                okButton = obj.obj.GetComponent<UIButton>();
                EventDelegate.Add(okButton.onClick, PushClose);
                okButton.gameObject.AddComponent<UIBackKeyEventComponent>();
                break;
        }
    }

    public void Open(string title, string url)
    {
        // Mode None gives the OK button sprite and no close callback.
        Open(title, url, GetSpriteName(eWEBVIEW_MODE.None), null);
    }
    public void Open(eWEBVIEW_MODE mode, string url, Action onClosedEnd)
    {
        Open(GetTitleText(mode), url, GetSpriteName(mode), onClosedEnd);
    }
    void Open(string title, string url, string buttonTextSpriteName, Action onClosedEnd)
    {
        titleLabel.text = title;
        okButtonSprite.spriteName = buttonTextSpriteName;
        this.onClosedEnd = onClosedEnd;

        // The IsOpen check skips loading the page if Close ran before the open tween finished.
        m_animations[eAnimationType.Open].Play(() => { if (IsOpen) webViewArea.Open(url); });

        NGUITools.SetActive(modalBgCollision.gameObject, true);
        IsOpen = true;
    }
    public bool IsOpen { private set; get; }


    string GetTitleText(eWEBVIEW_MODE currentMenuState)
    {
        switch (currentMenuState)
        {
            case eWEBVIEW_MODE.Infomation:
                return G.stringsParamHolder.Param<string>(334681u, 1);  //お知らせ
            case eWEBVIEW_MODE.Inquiry:
                return G.stringsParamHolder.Param<string>(334683u, 1);     //問い合わせ
            case eWEBVIEW_MODE.Help:
                return G.stringsParamHolder.Param<string>(334682u, 1);     //ヘルプ
            case eWEBVIEW_MODE.ServiceAgreement:
                return G.stringsParamHolder.Param<string>(327781u, 1);     //利用規約
            case eWEBVIEW_MODE.Legalissue:
                return G.stringsParamHolder.Param<string>(328298u, 1);     //特商法
            default:
                // Any mode without a case here, such as None, gets an empty title.
                return string.Empty;
        }
    }
    string GetSpriteName(eWEBVIEW_MODE targetWebPage)
    {
        switch (targetWebPage)
        {
            // Inquiry and ServiceAgreement get the back-button sprite; every other mode, None
            // included, gets the OK sprite.
            case eWEBVIEW_MODE.Inquiry:
            case eWEBVIEW_MODE.ServiceAgreement:
                return "txt_normal_back";
            default:
                return "txt_normal_ok";
        }
    }

    void PushClose()
    {
        // Plays a system-priority sound effect before closing.
        G.audioManager.PlaySE((ushort)1001, eSOUNDPRIORITY.SYSTEM_SE);
        Close();
    }

    public void Close()
    {
        if (IsOpen)
        {
            webViewArea.Close();
            m_animations[eAnimationType.Close].Play(OnCloseAnimationFinished);
            IsOpen = false;
        }
    }
    void OnCloseAnimationFinished()
    {
        NGUITools.SetActive(modalBgCollision.gameObject, false);
        if (onClosedEnd != null)
        {
            onClosedEnd();
            // Cleared after it runs, so the callback fires only once per Open.
            onClosedEnd = null;
        }
    }
}
