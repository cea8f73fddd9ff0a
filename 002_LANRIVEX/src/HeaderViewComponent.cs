/*
 * Drives the top header bar: player name, level, stamina with a live recovery countdown, stones,
 * gold, experience, a notice icon and the menu button. SetupByGameObjectData binds child objects
 * by name. Start reads colours from the scene's ArtParams object and subscribes to G.UserInfo's
 * observables and to a one-second timer; each subscription is tied to this component with AddTo.
 * Refresh loads the recovery interval and the last stamina update time that the timer counts from.
 * The menu button opens or closes the option menu through G.taskScheduler and keeps the chat task
 * told of the menu state.
 */
using UnityEngine;
using System;
using UniRx;
using LANRIVEX.Tables;
using LANRIVEX.Task;
using LANRIVEX.Api;

/// <summary>
/// ヘッダースクリプト
/// </summary>
/// <remarks>
/// プレイヤー情報、及び各メッセージプレハブの制御をする
/// </remarks>

public class HeaderViewComponent : GameObjectListComponentBase
{
    #region Member

    // ユーザー名
    private UILabel nameLabel = null;

    // ユーザレベル
    private UILabel levelLabel = null;

    // ストーン
    public UILabel stoneLabel = null;
    // ゴールド
    public UILabel goldLabel = null;
    // スタミナ
    public UILabel staminaLabel = null;
    // スタミナ回復時間
    public UILabel staminaTimeLabel = null;
    // スタミナゲージ
    private UISprite staminaGauge = null;
    // スタミナ増加時間
    private uint staminaUpdateTime = 60 * 3;

    // プレイヤーのEXP情報
    public UILabel expLabel = null;
    // ゲージ
    private UISprite expGauge = null;

    // メニューボタン
    public UIButton menuButton = null;
    // オプション画面の生成が可能かを判定するためのコンポーネント
    public OptionTopComponent optionMenuComponent = null;
    // ユーザー名横のボタン
    public UIButton returnButton = null;

    // 機能の開放に合わせて有効にするオブジェクト
    private UIRestrictionFeatureFilter lockObjectNode = null;

    // 次回のスタミナ更新予定時刻
    private uint nextUpdateTime = 0;
    // オプション画面の生成タスク
    private OptionTask optionTask = new OptionTask();

    // メッセージ取得API
    LANRIVEX.Api.ApiInventoryMessages api;
    /// <summary>
    /// Notice icon; setup hides it, and SetNoticeIcon switches it afterwards.
    /// </summary>
    public UISprite newIcon;
    private UILabel newIconLabel;
    #endregion

    #region Method : MonoBehaviour

    /// <summary>
    /// ヘッダーの表示切替
    /// </summary>
    public void Hide(bool isHide)
    {
        // This deactivates the whole GameObject with its children. The subscriptions made with
        // AddTo end only when the component is destroyed, not when it is hidden.
        gameObject.SetActive(!isHide);
    }

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        // Base setup runs first, then the name switch binds this class's own fields; names not
        // listed fall through unchanged.
        base.SetupByGameObjectData(obj);

        string name = obj.name;
        switch (name)
        {
            case "name":
                nameLabel = obj.obj.GetComponent<UILabel>();
                break;
            case "stamina_gauge":
                staminaGauge = obj.obj.GetComponent<UISprite>();
                break;
            case "text1":
                levelLabel = obj.obj.GetComponent<UILabel>();
                // From here on the level label follows rpLevel, and the subscription is disposed
                // when this component is destroyed.
                G.UserInfo.rpLevel.Subscribe((level) =>
                {
                    levelLabel.text = level.ToString();
                }).AddTo(this);
                break;
            case "text3":
                staminaLabel = obj.obj.GetComponent<UILabel>();
                break;
            case "text4":
                staminaTimeLabel = obj.obj.GetComponent<UILabel>();
                break;
            case "text2":
                expLabel = obj.obj.GetComponent<UILabel>();
                break;
            case "node2":
                expGauge = obj.obj.GetComponent<UISprite>();
                break;
            case "stone":
                stoneLabel = obj.obj.GetComponent<UILabel>();
                break;
            case "gold":
                goldLabel = obj.obj.GetComponent<UILabel>();
                break;
            case "menu_btn":
                menuButton = obj.obj.GetComponent<UIButton>();
                // Clicks go to OnMenuButton, which toggles the option menu.
                EventDelegate.Add(menuButton.onClick, OnMenuButton);
                break;
            case "button1":
                returnButton = obj.obj.GetComponent<UIButton>();
                returnButton.gameObject.AddComponent<UIBackKeyEventComponent>();
                break;
            case "node4":
                newIcon = obj.obj.GetComponent<UISprite>();
                // The notice icon starts hidden until SetNoticeIcon shows it.
                NGUITools.SetActive(newIcon.gameObject, false);
                break;
            case "text5":
                newIconLabel = obj.obj.GetComponent<UILabel>();
                newIconLabel.text = "!";
                break;
            case "unlock0":
                // The filter is added at setup and then driven from Refresh.
                lockObjectNode = obj.obj.AddComponent<UIRestrictionFeatureFilter>();
                break;
        }
    }

    //===================================================================
    /// <summary>
    /// 通知呼び出し
    /// </summary>
    public void GetNewMessageAlert()
    {
        // A new request object is built for each call, and its response arrives in
        // ApiGetMessagesComplete.
        LANRIVEX.Api.ApiInventoryMessages apiGetMessages = new LANRIVEX.Api.ApiInventoryMessages();
        apiGetMessages.Initialize(ApiErrorConfig.eSCREENID.UNSUPPORTED, ApiGetMessagesComplete);
        WebRequestManager.WebRequest(apiGetMessages);
    }

    private void ApiGetMessagesComplete(ApiBase data)
    {
        // The completed request is kept in the api field, and only the message count is logged.
        api = (LANRIVEX.Api.ApiInventoryMessages)data;

        TriLogger.Log(api.ApiResponse.Value.Messages.Count);
    }

    /// <summary>
    /// Refresh Header infomation.
    /// </summary>
    /// <remarks>
    /// ヘッダー情報を更新する
    /// </remarks>
    public void Refresh()
    {
        // スタミナ表記用の情報更新
        staminaUpdateTime = G.configParamHolder.Param<uint>(4097u);
        // The one-second countdown in Start measures from nextUpdateTime, which stays 0 until this
        // line copies the last update time.
        nextUpdateTime = G.UserInfo.staminaLastUpdateTime;

        // 機能解放により各UI表示の調整を行う
        lockObjectNode.SetActive(3276852u, !G.RestrictionFeature.IsUnlockHeaderMenuFeature);
        // Menu taps reach OnMenuButton only once the header menu feature is unlocked. While it is
        // locked, the filter on the line above shows its locked-state objects.
        menuButton.GetComponent<Collider>().enabled = G.RestrictionFeature.IsUnlockHeaderMenuFeature;
    }

    /// <summary>
    /// 名前の更新を行う。
    /// </summary>
    /// <param name="name"> </param>
    public void SetUserName(string name)
    {
        nameLabel.text = name;
    }

    /// <summary>
    /// メニュー展開ボタンが押下された
    /// </summary>
    public void OnMenuButton()
    {
        // メニューが既に有効であるかを確認する
        if (G.taskScheduler.IsTask(TaskType.OptionTask))
        {
            // 演出同期がとれていないのでここで演出開始
            G.audioManager.PlaySE(1001);
            // An option task that already exists is asked by message to close its top menu; it is
            // not released here.
            G.taskScheduler.PostMessage(TaskType.OptionTask, OptionTask.MessageID_CloseTopMenu, null);
        }
        else
        {
            // メニューを展開
            G.taskScheduler.SendMessage(TaskType.ChatTask, ChatTask.MessageID_IsMenuOpened, true);
            G.audioManager.PlaySE(1000);
            // The chat task is told the menu is open before the task is added. The same optionTask
            // instance is reused each time the menu opens.
            G.taskScheduler.AddTask(optionTask, 50);
        }
    }

    /// <summary>
    /// メニューを閉じる
    /// </summary>
    public void ResetOptionMenuSettings()
    {
        if (G.taskScheduler.IsTask(TaskType.OptionTask))
        {
            // The task is released only if it is running, but the chat task is always told that
            // the menu is closed.
            G.taskScheduler.ReleaseTask(optionTask);
        }

        G.taskScheduler.SendMessage(TaskType.ChatTask, ChatTask.MessageID_IsMenuOpened, false);
    }

    /// <summary>
    /// アートパラメータからカラーを取得する
    /// </summary>
    private Color GetArtParamOtherColor(Art_GParams artparams, string name)
    {
        // A linear search of OtherColor: the first entry whose name matches wins, and a missing
        // name falls back to white.
        foreach (ColorData data in artparams.OtherColor)
        {
            if (data.name == name)
            {
                return data.color;
            }
        }

        // 見つからなかったので白で
        return Color.white;
    }

    /// <summary>
    /// カラーをLabel用のカラー文字列フォーマットへ変換する
    /// </summary>
    private string ColorToLabelColorFormat(Color color)
    {
        // Each channel is scaled to 0–255, truncated and written as two lowercase hex digits. For
        // example, (1, 0.5, 0) gives 255, 127 and 0, and so "ff7f00", the form used inside NGUI
        // [..] colour tags.
        System.Byte r = (System.Byte)(color.r * 255);
        System.Byte g = (System.Byte)(color.g * 255);
        System.Byte b = (System.Byte)(color.b * 255);
        return string.Format("{0:x2}{1:x2}{2:x2}", r, g, b);
    }

    UnityEngine.Color staminaDefaultColor;
    string staminaOverLabelColorFormat;
    string staminaDefaultLabelColorFormat;
    /// <summary>
    /// Above the maximum, the label tint is white and the text carries inline colour tags, so 120
    /// of 100 becomes [alert]120[-][default]/100[-] and only the current value uses the alert
    /// colour. Otherwise the plain "now/max" text is tinted with the default colour.
    /// </summary>
    void UpdateStaminaText(ushort now, ushort max){
        if (now > max)
        {
            staminaLabel.color = Color.white;
			staminaLabel.text = string.Format("[{0}]{2}[-][{1}]/{3}[-]", staminaOverLabelColorFormat, staminaDefaultLabelColorFormat, now, max);
		}else{
			staminaLabel.color = staminaDefaultColor;
			staminaLabel.text = now + "/" + max;
		}
		staminaLabel.UpdateNGUIText();
    }

    void Start ()
	{
        // This needs a scene object named ArtParams with an Art_GParams component; the colours are
        // read from it once, here.
        var artparams = GameObject.Find("ArtParams").GetComponent<Art_GParams>();
        {
            staminaDefaultColor = GetArtParamOtherColor(artparams, "SUTAMINA_DEFAULT");
			staminaOverLabelColorFormat = ColorToLabelColorFormat(GetArtParamOtherColor(artparams, "SUTAMINA_ALERT"));
			staminaDefaultLabelColorFormat = ColorToLabelColorFormat(staminaDefaultColor);
        }

        // Register Events for Reactive属性.
        G.UserInfo.rpStamina.Subscribe((stamina) =>
        {
            UpdateStaminaText(stamina, G.UserInfo.maxStamina);
			// The gauge reads stamina and maximum from G.UserInfo instead of the pushed value, and
			// it guards against a zero maximum: 45 of 90 fills 0.5.
			staminaGauge.fillAmount = G.UserInfo.maxStamina != 0 ? (float)G.UserInfo.stamina / (float)G.UserInfo.maxStamina : 0.0f;
        }).AddTo(this);

        // A change of maximum redraws the same text and gauge, so both stay right whichever value
        // changes.
        G.UserInfo.rpMaxStamina.Subscribe((max) =>
        {
            UpdateStaminaText(G.UserInfo.stamina, max);
			staminaGauge.fillAmount = G.UserInfo.maxStamina != 0 ? (float)G.UserInfo.stamina / (float)G.UserInfo.maxStamina : 0.0f;
        }).AddTo(this);

        G.UserInfo.rpStone.Subscribe((stone) =>
        {
            // Stones are shown as the total from GetTotalStone, using the shared large-value
            // format.
            stoneLabel.text = string.Format(ValueTextFormat.LargeValueTextFormat, stone.GetTotalStone());
        }).AddTo(this);

        G.UserInfo.rpGold.Subscribe((x) =>
        {
            goldLabel.text = string.Format(ValueTextFormat.LargeValueTextFormat, x);
        }).AddTo(this);

        G.UserInfo.rpCurrentExp.Subscribe((_) =>
        {
            this.expLabel.text = G.UserInfo.exp + "/" + G.UserInfo.nextExp;
            // This uses the same guard as stamina: 30 of 120 exp fills 0.25, and a next-exp of
            // zero gives an empty gauge.
            this.expGauge.fillAmount = (G.UserInfo.nextExp != 0) ? (float)G.UserInfo.exp / (float)G.UserInfo.nextExp : 0.0f;
        }).AddTo(this);

        G.UserInfo.rpNextExp.Subscribe((_) =>
        {
            this.expLabel.text = G.UserInfo.exp + "/" + G.UserInfo.nextExp;
            this.expGauge.fillAmount = (G.UserInfo.nextExp != 0) ? (float)G.UserInfo.exp / (float)G.UserInfo.nextExp : 0.0f;
        }).AddTo(this);

        // Every second while stamina is below its maximum, the time left until nextUpdateTime is
        // shown, and stamina is raised locally once that time runs out.
        Observable.Interval(TimeSpan.FromSeconds(1.0f))
            .Subscribe((_) =>
            {
                UserInfo userInfo = G.UserInfo;
                if (userInfo.stamina < userInfo.maxStamina)
                {
                    TimeSpan span = nextUpdateTime.UnixTimeToDateTime() - DateTime.Now;
                    // Within one second of the due time, one stamina point is added and the due
                    // time moves on by staminaUpdateTime seconds. That value is 180 until Refresh
                    // reads it from config.
                    if (span.TotalSeconds <= 1.0f)
                    {
                        // 回復時間経過
                        ++G.UserInfo.stamina;
						nextUpdateTime = (uint)nextUpdateTime.UnixTimeToDateTime().AddSeconds(staminaUpdateTime).GetUnixTimeTotalSeconds();
                        staminaTimeLabel.text = "0:00";
                    }
                    else
                    {
                        // The remaining span is turned into a DateTime only to format it, so 95
                        // seconds shows as 1:35. Hours are not part of the m:ss format.
                        DateTime rest = new DateTime(span.Ticks);
                        staminaTimeLabel.text = rest.ToString("m:ss");
                    }
                    staminaLabel.UpdateNGUIText();
                }
                else
                {
                    // At or above the maximum, the countdown text is cleared.
                    staminaTimeLabel.text = string.Empty;
                    staminaLabel.UpdateNGUIText();
                }
            })
            .AddTo(this);
    }
    //INFO新着情報アイコンの調整
    public void SetNoticeIcon(bool isActive)
    {
        // Shows or hides the notice icon that setup hid.
        NGUITools.SetActive(newIcon.gameObject, isActive);
    }

    #endregion
}
