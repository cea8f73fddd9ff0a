/*
 * Lobby chat panel that routes incoming messages to per-type message grids and passes tab,
 * channel, size, input and player-select events outward through public Action fields. The grid
 * map, tab bar, size button, free-word input, background sprite, root widget and collider are
 * bound from named child objects. Setup must run after binding, because it uses chatTab,
 * freeWordBGSprite and messageGridList. AddMessage sends a message to the grid keyed by its type;
 * types with no grid of their own follow separate rules for global, system notice and feed
 * messages. The panel is shown and hidden through root alpha and the collider, not by deactivating
 * the object.
 */
using UnityEngine;
using System.Collections.Generic;
using LANRIVEX;
using LANRIVEX.Task;

public class LobbyChatComponent : GameObjectListComponentBase
{
    /// <summary>
    /// Maximum number of characters the free-word input accepts, applied in SetupFreeWordInput.
    /// </summary>
    const int FreeWordCharacterLimit = 20;
    const int ChatLogMax = 10;

    protected ChatTabComponent chatTab;
    protected UISprite freeWordBGSprite;
    /// <summary>
    /// Built from the "grid" child with one grid per message type. Types that have no key here are
    /// routed by the rules in AddMessage.
    /// </summary>
    protected Dictionary<eCHAT_MESSAGE_TYPE, ChatGridComponent> messageGridList;

    protected UIWidget rootWidget;
    /// <summary>
    /// The owner sets these listeners. Each relay method checks for null, so a listener that is
    /// left unset is skipped.
    /// </summary>
    public System.Action OnPushSizeButton;
    public System.Action OnInputFreeWord;
    public System.Action<eCHAT_MESSAGE_TYPE> OnPushTab;
    public System.Action<uint> OnSubmitChannelChange;
    public System.Action OnPushPlayerSelect;

    /// <summary>
    /// Optional, because SetActive checks it for null before use.
    /// </summary>
    BoxCollider collision;

    public LobbyChatComponent()
        : base()
    {
    }

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        switch (obj.name)
        {
            case "grid":
                messageGridList = ChatUIUtils.MakeChatGridList(obj.obj);
                break;
            case "node0":
                chatTab = ChatTabComponent.MakeTabObject(obj.obj.transform);
                // Tab bar events pass through protected relays, which forward them to the public
                // Action fields.
                chatTab.OnSwitchTab = PushTab;
                chatTab.OnSubmitChannelChange = SubmitChannelChange;
                chatTab.OnPushPlayerSelect = PushPlayerSelect;
                break;
            case "button0":	// 大きさボタン.
                {
                    var btn = obj.obj.GetComponent<UIButton>();
                    EventDelegate.Add(btn.onClick, PushListSizeButton);
                }	// button0.
                break;
            case "button1":	// フリーワードテキストボックス.
                SetupFreeWordInput(obj.obj.GetComponent<UIInput>());
                break;
            case "icon0":	// テキストボックス背景画像.
                freeWordBGSprite = obj.obj.GetComponent<UISprite>();
                break;
            case "node1":	// ルート.
                rootWidget = obj.obj.GetComponent<UIWidget>();
                break;
            case "collision":
                collision = obj.obj.GetComponent<BoxCollider>();
                break;
        }
    }

    /// <summary>
    /// Sets the tab, the visible grid and background sprite, and the channel number. chatTab,
    /// messageGridList and freeWordBGSprite must already be bound.
    /// </summary>
    public void Setup(eCHAT_MESSAGE_TYPE initialType, uint channelNumber)
    {
        chatTab.SetDefaultTab(initialType);
        SwitchTabAndList(initialType);
        SetChannel(channelNumber);
    }

    /* メッセージ受信.
    */
    public void AddMessage(ChatMessageData message)
    {
        // A direct match wins, so only types without a grid reach the rules below.
        if (messageGridList.ContainsKey(message.Type))
        {
            // リストに対応表示窓がある.
            messageGridList[message.Type].AddMessage(message);
        }
        else
        {
            // GLOBAL has no grid of its own, so it is copied into every grid; with SYSTEM and
            // GUILD grids, for example, it appears in both.
            if (message.Type == eCHAT_MESSAGE_TYPE.GLOBAL)
            {
                // GLOBALはシステムメッセージ窓に流す.
                foreach (var ele in messageGridList.Values)
                {
                    ele.AddMessage(message);
                }
            }
            else if (message.Type == eCHAT_MESSAGE_TYPE.SYSTEM_NOTICE)
            {
                // お知らせはシステムメッセージ窓に流す.
                if (!messageGridList.ContainsKey(eCHAT_MESSAGE_TYPE.SYSTEM))
                {
                    // A notice is dropped silently when there is no SYSTEM grid.
                    return;
                }
                messageGridList[eCHAT_MESSAGE_TYPE.SYSTEM].AddMessage(message);
            }
            else if (message.IsFeed)
            {
                // A message with IsFeed set is assumed to be a FeedMessageData.
                var fdata = (FeedMessageData)message;
                switch (fdata.param.FeedType)
                {
                    case eFEED_TYPE.INVITE:
                        // The player's own invites are never shown.
                        if (message.FriendCode == G.UserInfo.FriendCode)
                        {
                            // フィード送信者が自分ならば出さない
                            return;
                        }

                        // The invite is shown only if its stage is in ActiveStages with a status
                        // other than NO_INSTALL.
                        var inviteData = (InviteFeedParameters)fdata.param;
                        if (!G.UserInfo.ActiveStages.ContainsKey(inviteData.MasterStageId))
                        {
                            // 未解放のステージならば出さない.
                            return;
                        }
                        else if (G.UserInfo.ActiveStages[inviteData.MasterStageId] == eSTAGE_USERSTATUS.NO_INSTALL)
                        {
                            // 未開放ならば出さない.
                            return;
                        }

                        // An invite can appear in both the SYSTEM grid and the GUILD grid.
                        if (messageGridList.ContainsKey(eCHAT_MESSAGE_TYPE.SYSTEM))
                        {
                            messageGridList[eCHAT_MESSAGE_TYPE.SYSTEM].AddFeedMessage(fdata);
                        }

                        // The invite goes to the guild grid only when the player is in a guild and
                        // the sender belongs to it.
                        if (G.UserInfo.IsGuild && G.GuildModel.IsMyGuildMember(fdata.FriendCode))
                        {
                            // ギルドに所属しているならば出す.
                            if (messageGridList.ContainsKey(eCHAT_MESSAGE_TYPE.GUILD))
                            {
                                messageGridList[eCHAT_MESSAGE_TYPE.GUILD].AddFeedMessage(fdata);
                            }
                        }
                        break;
                    // These feed types go to the SYSTEM grid without any checks. Feed types not
                    // listed in this switch are dropped.
                    case eFEED_TYPE.GACHA:
                    case eFEED_TYPE.EVOLVE:
                    case eFEED_TYPE.JEWEL:
                    case eFEED_TYPE.STORY_CLEAR:
                        if (messageGridList.ContainsKey(eCHAT_MESSAGE_TYPE.SYSTEM))
                        {
                            messageGridList[eCHAT_MESSAGE_TYPE.SYSTEM].AddFeedMessage(fdata);
                        }
                        break;
                    case eFEED_TYPE.ARENA:
                        // Like invites, the player's own arena feeds are skipped.
                        if (message.FriendCode == G.UserInfo.FriendCode)
                        {
                            return;
                        }
                        if (messageGridList.ContainsKey(eCHAT_MESSAGE_TYPE.SYSTEM))
                        {
                            messageGridList[eCHAT_MESSAGE_TYPE.SYSTEM].AddFeedMessage(fdata);
                        }
                        break;
                }
            }
        }
    }

    /* アクティブ設定.
    */
    public void SetActive(eCHAT_MESSAGE_TYPE initialType, bool isActive)
    {
        // Hidden through alpha rather than deactivation. AddMessage never checks IsActive, so the
        // grids keep receiving messages while the panel is hidden.
        IsActive = isActive;
        rootWidget.alpha = isActive ? 1 : 0;

        if (IsActive)
        {
            // The collider object is switched on and off to match visibility.
            if (collision != null)
            {
                collision.gameObject.SetActive(true);
            }
            // Only SetDefaultTab is called here. The visible grid and background sprite change
            // only through SwitchTabAndList.
            chatTab.SetDefaultTab(initialType);
        }
        else
        {
            if (collision != null)
            {
                collision.gameObject.SetActive(false);
            }
        }
    }

    public bool IsActive { get; private set; }

    public void SetChannel(uint number)
    {
        chatTab.SetChannelNumber(number);
    }

    /* 表示Alert設定.
    */
    public void SetAlert(eCHAT_MESSAGE_TYPE type, bool isEnable)
    {
        chatTab.EnableTabAlert(type, isEnable);
    }

    /* [PRIVATE] タブ切り替え.
    */
    protected void PushTab(eCHAT_MESSAGE_TYPE activeType)
    {
        if (OnPushTab != null)
        {
            OnPushTab(activeType);
        }
    }

    /* [PRIVATE] タブに合わせてテキストリストと入力テキストを切り替える.
    */
    void SwitchTabAndList(eCHAT_MESSAGE_TYPE activeType)
    {
        chatTab.SetDefaultTab(activeType);
        freeWordBGSprite.spriteName = ChatUIUtils.GetFreeWordBGSpriteName(activeType);

        foreach (var ele in messageGridList)
        {
            ele.Value.gameObject.SetActive(ele.Key == activeType);
        }
    }

    public void SwitchTab(eCHAT_MESSAGE_TYPE activeType)
    {
        SwitchTabAndList(activeType);
    }

    /* タブ表示選択.
    */
    public void ShowTab(bool isShow)
    {
        chatTab.gameObject.SetActive(isShow);
    }

    /* ささやきモード対象設定.
    */
    public void SetWhisperTarget(string targetName)
    {
        chatTab.SetWhisperTarget(targetName);
    }

    /* チャンネル入力ロック.
    */
    public void SetChannelLock(bool isLock)
    {
        chatTab.SetChannelLock(isLock);
    }

    /* チャットログロック設定.
    */
    public void SetLockTab(eCHAT_MESSAGE_TYPE type, bool isLock)
    {
        chatTab.SetTabLock(type, isLock);
    }

    /* チャットログロック取得.
    */
    public bool IsTabLocked(eCHAT_MESSAGE_TYPE type)
    {
        return chatTab.IsTabLocked(type);
    }

    /* [PRIVATE] テキスト入力・設定.
    */
    protected void SetupFreeWordInput(UIInput input)
    {
        // Pressing Return submits the text, and the label is limited to a single line.
        input.onReturnKey = UIInput.OnReturnKey.Submit;
        input.label.maxLineCount = 1;
        input.characterLimit = FreeWordCharacterLimit;

        // The submit event passes no text to OnInputFreeWord.
        EventDelegate.Add(input.onSubmit, OnSubmitFreeWord);
    }

    /* [PRIVATE] チャンネル入力.
    */
    protected void SubmitChannelChange(uint number)
    {
        if (OnSubmitChannelChange != null)
        {
            OnSubmitChannelChange(number);
        }
    }

    /* [PRIVATE] リストの展開・縮小ボタンが押された.
    */
    protected void PushListSizeButton()
    {
        if (OnPushSizeButton != null)
        {
            OnPushSizeButton();
        }
    }

    /* [PRIVATE] テキスト入力が決定された.
    */
    protected void OnSubmitFreeWord()
    {
        if (OnInputFreeWord != null)
        {
            OnInputFreeWord();
        }
    }

    /* [PRIVATE] プレイヤー選択.
    */
    protected void PushPlayerSelect()
    {
        if (OnPushPlayerSelect != null)
        {
            OnPushPlayerSelect();
        }
    }

    /* メッセージを消去する.
    */
    public void CleanMessages()
    {
        CleanMessages(eCHAT_MESSAGE_TYPE.SYSTEM);
    }

    /* 指定のタイプのメッセージを消去する.
    */
    public void CleanMessages(eCHAT_MESSAGE_TYPE type)
    {
        // A type with no grid is ignored.
        if (!messageGridList.ContainsKey(type))
        {
            return;
        }

        messageGridList[type].CleanMessages();
    }
}
