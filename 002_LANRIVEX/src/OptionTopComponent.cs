/*
 * Runs the top option menu. After setup it wires the buttons, records which sub-menu was last
 * opened in currentMenuState, and uses isAnimated to ignore taps while a tween plays. Start calls
 * Open, which sets the state to Top, enables the modal collider and plays the open tween, whose
 * callback clears isAnimated. Sub-menu buttons record a state and post a message to the option
 * task; the four web-page entries share OpenWebView. CloseAll uses the recorded state to send the
 * matching close message before Close, and the close tween's callback disables the collider and
 * hands control to the header task. Two static helpers build URL query strings from app and device
 * information.
 */
using UnityEngine;
using System.Collections.Generic;

public class OptionTopComponent : GameObjectListComponentBase
{
    /// <summary>
    /// Switched on by Open and off only in OnCloseAnimationFinished, so it stays active for the
    /// whole open and close cycle.
    /// </summary>
    BoxCollider modalBgCollision;

    public enum eAnimationType
    {
        Open,
        Close,
    }

    public enum eCurrentMenuState
    {
        Close,
        Top,

        // 子
        PresetChat,
        Profile,
        AccountRelation,
        Sound,
        Infomation,
        Inquiry,
        Help,
        ServiceAgreement,

        EventSchedule,

    }
    /// <summary>
    /// Top after Open and Close after Close; each tap handler sets its own value before posting a
    /// message. CloseAll reads it to choose which sub-menu close message to send.
    /// </summary>
    public eCurrentMenuState currentMenuState;

    /// <summary>
    /// Set to true by Open and Close and cleared by their tween callbacks. CloseAll and the tap
    /// handlers return early while it is true, but Close does not check it.
    /// </summary>
    public bool isAnimated;

    Dictionary<eAnimationType, Art_UIPlayTweens> m_animations = new Dictionary<eAnimationType, Art_UIPlayTweens>();

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);

        switch (obj.name)
        {
            case "tween0":
                {
                    // A repeated "tween0" name would make Add throw; PlayAnimation throws if
                    // either entry is missing.
                    m_animations.Add(eAnimationType.Open, obj.obj.GetComponent<Art_UIPlayTweens>());
                }
                break;
            case "tween1":
                {
                    m_animations.Add(eAnimationType.Close, obj.obj.GetComponent<Art_UIPlayTweens>());
                }
                break;
            case "collision":
                modalBgCollision = obj.obj.GetComponent<BoxCollider>();
                break;
        }
    }

    protected override void InitializeAfterSetupGameObjectList()
    {
        base.InitializeAfterSetupGameObjectList();

        // All buttons are looked up by name in the base class's current list; FindByName results
        // are used without null checks.
        Art_GameObjectList objectList = CurrentGameObjectList;

        objectList.FindByName("pnl_webview_frame").GetComponent<UIButton>().isEnabled = false;

        EventDelegate.Add(objectList.FindByName("pnl_webview_frame").GetComponent<UIButton>().onClick, OnTapPresetChatButton);
        // button0 closes only this menu through Close, while button8 goes through CloseAll, which
        // first closes any open sub-menu.
        EventDelegate.Add(objectList.FindByName("button0").GetComponent<UIButton>().onClick, this.Close);
        EventDelegate.Add(objectList.FindByName("button1").GetComponent<UIButton>().onClick, this.OnTapProfileButton);
        EventDelegate.Add(objectList.FindByName("button2").GetComponent<UIButton>().onClick, this.OnTapAccountRelationButton);
        EventDelegate.Add(objectList.FindByName("button3").GetComponent<UIButton>().onClick, this.OnTapSoundButton);
        EventDelegate.Add(objectList.FindByName("button4").GetComponent<UIButton>().onClick, this.OnTapInfoButton);
        EventDelegate.Add(objectList.FindByName("button5").GetComponent<UIButton>().onClick, this.OnTapInquiryButton);
        EventDelegate.Add(objectList.FindByName("button6").GetComponent<UIButton>().onClick, this.OnTapHelpButton);
        EventDelegate.Add(objectList.FindByName("button8").GetComponent<UIButton>().onClick, this.CloseAll);
        EventDelegate.Add(objectList.FindByName("button9").GetComponent<UIButton>().onClick, this.OnTapEventButton);

        // button10 is hidden, so it gets no handler.
        objectList.FindByName("button10").SetActive(false);

        // 端末の戻りボタン
        objectList.FindByName("button0").AddComponent<UIBackKeyEventComponent>();
    }

    /// <summary>
    /// Returns a fragment that starts with "&amp;" so it can be appended to a URL that already has
    /// a query. Each value passes through Uri.EscapeDataString; for example, an app version of "1.2
    /// b" becomes "1.2%20b". The result has the form
    /// "&amp;userid=...&amp;username=...&amp;appversion=...&amp;osversion=...&amp;devicename=...".
    /// </summary>
    public static string GetUserInfoQueryParams()
    {
        //---------------------------------
        // UserInfo取得
        string paramString = string.Empty;

        string confirmationConde = string.Empty;
        string appBundleVersion = string.Empty;

        // 引き継ぎコード(端末ID)取得
        confirmationConde = Registry.GetConfirmationCode_();

        // アプリバージョン取得
        appBundleVersion = VersionLabel.version;

        //---------------------------------
        // query param生成
        paramString += "&";
        paramString += "userid=";
        paramString += System.Uri.EscapeDataString(confirmationConde);
        paramString += "&username=";
        // When there is no user info, the "username=" key is still written but with an empty
        // value, so the parameter order does not change.
        if (G.UserInfo != null)
        {
            paramString += System.Uri.EscapeDataString(G.UserInfo.rpUserName.ToString());
        }
        paramString += "&appversion=";
        paramString += System.Uri.EscapeDataString(appBundleVersion);
        paramString += "&osversion=";
        paramString += System.Uri.EscapeDataString(SystemInfo.operatingSystem);
        paramString += "&devicename=";
        paramString += System.Uri.EscapeDataString(SystemInfo.deviceModel);

        return paramString;
    }

    /// <summary>
    /// Same as GetUserInfoQueryParams, but without userid and username, so the result begins with
    /// "&amp;appversion=".
    /// </summary>
    public static string GetNewUserInfoQueryParams()
    {
        //---------------------------------
        // UserInfo取得
        string paramString = string.Empty;

        string appBundleVersion = string.Empty;

        // アプリバージョン取得
        appBundleVersion = VersionLabel.version;

        //---------------------------------
        // query param生成
        paramString += "&appversion=";
        paramString += System.Uri.EscapeDataString(appBundleVersion);
        paramString += "&osversion=";
        paramString += System.Uri.EscapeDataString(SystemInfo.operatingSystem);
        paramString += "&devicename=";
        paramString += System.Uri.EscapeDataString(SystemInfo.deviceModel);

        return paramString;
    }


    void Start()
    {
        // The menu opens as soon as the component starts, with no separate call needed.
        Open();
    }

    public void Open()
    {
        // Set before the tween starts so taps are ignored until the open tween's callback clears
        // it.
        isAnimated = true;
        currentMenuState = eCurrentMenuState.Top;

        NGUITools.SetActive(modalBgCollision.gameObject, true);

        PlayAnimation(eAnimationType.Open, ()=>
        {
            isAnimated = false;
        });
    }

    public void Close()
    {
        // Plays a system sound effect even if a tween is already running, because Close has no
        // isAnimated guard.
        G.audioManager.PlaySE(1001, eSOUNDPRIORITY.SYSTEM_SE);

        isAnimated = true;
        // Recorded before the tween plays, so a later CloseAll sees Close and sends no sub-menu
        // message.
        currentMenuState = eCurrentMenuState.Close;

        PlayAnimation(eAnimationType.Close, OnCloseAnimationFinished);
    }

    /// <summary>
    /// Sends the close message that matches the open sub-menu before closing the top menu;
    /// PresetChat and AccountRelation send none here. Ignored while animating.
    /// </summary>
    void CloseAll()
    {
        if (isAnimated) return;

        switch (currentMenuState)
        {
            case eCurrentMenuState.Profile:
                G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.OptionTask, (ushort)UI_ref.eEvent_Controller.optionMenuProfile_moveHome);
                break;
            case eCurrentMenuState.Sound:
                G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.OptionTask, (ushort)UI_ref.eEvent_Controller.optionMenu_moveHome);
                break;
            // The web-page menus close the web view they opened.
            case eCurrentMenuState.Infomation:
            case eCurrentMenuState.Inquiry:
            case eCurrentMenuState.Help:
            case eCurrentMenuState.EventSchedule:
                LANRIVEX.Task.CommonUITask.CloseWebViewDialog();
                break;
        }

        // Reached for every state while not animating, including Top, PresetChat and
        // AccountRelation, which send no message first.
        Close();
    }

    void OnCloseAnimationFinished()
    {
        // Clears the guard that Close set; the state remains Close until the next Open.
        isAnimated = false;

        NGUITools.SetActive(modalBgCollision.gameObject, false);

        // Hands the menu back to the header (which releases the option task) only after the close tween has finished.
        G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.HeaderFooterTask, (ushort)UI_ref.eEvent_Controller.menuToTown);
    }

    // 定型文
    void OnTapPresetChatButton()
    {
        // Each tap handler follows the same order: return early while animating, play sound effect
        // 1000, record the state, then post the message.
        if (isAnimated) return;

        G.audioManager.PlaySE(1000, eSOUNDPRIORITY.SYSTEM_SE);

        // The state is recorded before posting so that a later CloseAll knows which sub-menu to
        // close.
        currentMenuState = eCurrentMenuState.PresetChat;

        G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.OptionTask, (ushort)UI_ref.eEvent_Controller.optionMenuPreset_moveComment);
    }

    // ユーザー情報
    void OnTapProfileButton()
    {
        if (isAnimated) return;

        G.audioManager.PlaySE(1000, eSOUNDPRIORITY.SYSTEM_SE);

        currentMenuState = eCurrentMenuState.Profile;

        G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.OptionTask, (ushort)UI_ref.eEvent_Controller.optionMenuProfile_open);
    }

    // 引き継ぎ
    void OnTapAccountRelationButton()
    {
        if (isAnimated) return;

        G.audioManager.PlaySE(1000, eSOUNDPRIORITY.SYSTEM_SE);

        currentMenuState = eCurrentMenuState.AccountRelation;

        G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.OptionTask, (ushort)UI_ref.eEvent_Controller.optionMenuAccount_open);
    }

    // サウンド
    void OnTapSoundButton()
    {
        if (isAnimated) return;

        G.audioManager.PlaySE(1000, eSOUNDPRIORITY.SYSTEM_SE);

        currentMenuState = eCurrentMenuState.Sound;

        G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.OptionTask, (ushort)UI_ref.eEvent_Controller.optionMenuSound_open);
    }

    /// <summary>
    /// WEBVIEW 開く処理
    /// </summary>
    void OpenWebView()
    {
        // Has no isAnimated check of its own; every caller checks it before recording its state.
        G.audioManager.PlaySE(1000, eSOUNDPRIORITY.SYSTEM_SE);

        // All four web-page entries post this same message, so the only thing that differs between
        // them is the currentMenuState each one records.
        G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.OptionTask, (ushort)UI_ref.eEvent_Controller.optionMenuInformation_moveProcess);
    }

    // お知らせ
    void OnTapInfoButton()
    {
        if (isAnimated) return;

        // Infomation, Inquiry, Help and EventSchedule are the states for which CloseAll closes the
        // web view dialog.
        currentMenuState = eCurrentMenuState.Infomation;
        OpenWebView();
    }

    // おといあわせ
    void OnTapInquiryButton()
    {
        if (isAnimated) return;

        currentMenuState = eCurrentMenuState.Inquiry;
        OpenWebView();
    }

    // ヘルプ
    void OnTapHelpButton()
    {
        if (isAnimated) return;

        currentMenuState = eCurrentMenuState.Help;
        OpenWebView();
    }

    // イベント情報
    void OnTapEventButton()
    {
        if (isAnimated) return;

        currentMenuState = eCurrentMenuState.EventSchedule;
        OpenWebView();
    }

    public void PlayAnimation(eAnimationType type)
    {
        // Indexes the dictionary directly, so an animation type that was not registered in setup
        // throws.
        m_animations[type].Play();
    }

    public void PlayAnimation(eAnimationType type, System.Action onComplete)
    {
        m_animations[type].Play(onComplete);
    }
}
