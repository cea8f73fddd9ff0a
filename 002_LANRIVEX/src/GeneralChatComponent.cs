/*
 * Puts a lobby chat panel, a battle chat panel and a full-size log panel behind one component. It
 * passes each panel's button and input events out through public callbacks, and sends state
 * changes in to the panels. The lobby and battle panels are attached in SetupByGameObjectData when
 * entries named "list0" and "list1" arrive, and the full panel is created from a resource prefab
 * in InitializeAfterSetupGameObjectList. Setup and the open and switch methods use all three
 * panels, so they must run after both setup steps. IsLobbyMode, written by SwitchChatUI, decides
 * which panel CloseFullChat goes back to and whether messages reach the battle panel.
 */
using LANRIVEX.Task;
using System;
using UnityEngine;

public class GeneralChatComponent : GameObjectListComponentBase
{
    private LobbyChatComponent lobbyChatUI;
    private BattleChatComponent battleChatUI;
    private LobbyChatComponent fullChatUI;

    public System.Action OnInputFreeWord;
    public System.Action<eCHAT_MESSAGE_TYPE> OnPushTab;
    public System.Action<uint> OnSubmitChannelChange;

    public System.Action OnOpenFullChat;
    public System.Action OnCloseFullChat;

    public System.Action OnPushPlayerSelect;

    public bool IsLobbyMode { get; set; }

    public bool IsLobbyActive { get { return this.lobbyChatUI.gameObject.activeSelf; } }

    /// <summary>
    /// True only while in battle mode with the full log hidden.
    /// </summary>
    public bool IsBatttleModeAndFullLogDisable { get { return (!this.IsLobbyMode && !this.fullChatUI.IsActive); } }


    /// <summary>
    /// These private forwarders are handed to the panels as callbacks, and each drops the event
    /// quietly when nothing is subscribed to the matching public action.
    /// </summary>
    private void InputFreeWord()
    {
        if (this.OnInputFreeWord != null)
        {
            this.OnInputFreeWord();
        }
    }

    private void PushTab(eCHAT_MESSAGE_TYPE type)
    {
        if (this.OnPushTab != null)
        {
            this.OnPushTab(type);
        }
    }
    private void SubmitChannelChange(uint number)
    {
        if (this.OnSubmitChannelChange != null)
        {
            this.OnSubmitChannelChange(number);
        }
    }

    private void PushOpenFullChatButton()
    {
        if (this.OnOpenFullChat != null)
        {
            this.OnOpenFullChat();
        }
    }

    private void PushCloseFullChatButton()
    {
        if (this.OnCloseFullChat != null)
        {
            this.OnCloseFullChat();
        }
    }

    private void PushPlayerSelect()
    {
        if (this.OnPushPlayerSelect != null)
        {
            this.OnPushPlayerSelect();
        }
    }

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);

        switch (obj.name)
        {
            case "list0":
                this.lobbyChatUI = obj.obj.AddComponent<LobbyChatComponent>();
                // The lobby panel's size button opens the full log, while the full panel's size
                // button, wired later, closes it.
                this.lobbyChatUI.OnPushSizeButton = this.PushOpenFullChatButton;
                this.lobbyChatUI.OnInputFreeWord = this.InputFreeWord;
                this.lobbyChatUI.OnPushTab = this.PushTab;
                this.lobbyChatUI.OnPushPlayerSelect = this.PushPlayerSelect;
                this.lobbyChatUI.OnSubmitChannelChange = this.SubmitChannelChange;
                break;
            case "list1":
                this.battleChatUI = obj.obj.AddComponent<BattleChatComponent>();
                // The battle panel forwards only its size button and gets no input, tab, player or
                // channel callbacks.
                this.battleChatUI.OnPushSizeButton = this.PushOpenFullChatButton;
                break;
            // Entries with any other name get only the base setup.
            default:
                break;
        }
    }


    /// <summary>
    /// ロビーのフルチャットUIのセットアップのため
    /// </summary>
    protected override void InitializeAfterSetupGameObjectList()
    {
        var prefab = Resources.Load("UI/Chat/Component/pre_Pnl_ChatLogFull") as GameObject;
        var instatiated = Instantiate(prefab);
        // The full panel is parented under this component, so it is shown and hidden together with
        // it.
        instatiated.transform.SetParentAndReset(this.transform);

        this.fullChatUI = instatiated.AddComponent<LobbyChatComponent>();
        this.fullChatUI.OnPushSizeButton = this.PushCloseFullChatButton;
        this.fullChatUI.OnInputFreeWord = this.InputFreeWord;
        this.fullChatUI.OnPushTab = this.PushTab;
        this.fullChatUI.OnPushPlayerSelect = this.PushPlayerSelect;
        this.fullChatUI.OnSubmitChannelChange = this.SubmitChannelChange;
    }

    public void Setup(eCHAT_MESSAGE_TYPE initialType, uint channelNumber)
    {
        this.lobbyChatUI.Setup(initialType, channelNumber);
        this.battleChatUI.Setup(initialType, channelNumber);
        this.fullChatUI.Setup(initialType, channelNumber);
    }

    public void OpenBattleChat(eCHAT_MESSAGE_TYPE activeType)
    {
        this.SwitchChatUI(activeType, false);
    }

    public void OpenLobbyChat(eCHAT_MESSAGE_TYPE activeType)
    {
        this.SwitchChatUI(activeType, true);
    }

    public void OpenFullChat(eCHAT_MESSAGE_TYPE activeType)
    {
        // Opening the full log hides both smaller panels but leaves IsLobbyMode as it was, so
        // CloseFullChat can bring back whichever panel was showing before.
        this.fullChatUI.SetActive(activeType, true);
        this.lobbyChatUI.SetActive(activeType, false);
        this.battleChatUI.SetActive(false);
    }

    public void CloseFullChat(eCHAT_MESSAGE_TYPE activeType)
    {
        // For example, when the full log was opened during battle, IsLobbyMode is false, so
        // closing it shows the battle panel again and keeps the lobby panel hidden.
        this.SwitchChatUI(activeType, this.IsLobbyMode);
    }

    public void SetActive(bool isActive)
    {
        this.gameObject.SetActive(isActive);
    }

    /// <summary>
    /// The battle panel has no channel, lock, tab, alert, whisper or cleanup calls here, so only
    /// the lobby and full panels are updated by this and the methods that follow.
    /// </summary>
    public void SetChanngel(UInt32 number)
    {
        this.lobbyChatUI.SetChannel(number);
        this.fullChatUI.SetChannel(number);
    }

    public void SetChannelLock(bool isLock)
    {
        this.lobbyChatUI.SetChannelLock(isLock);
        this.fullChatUI.SetChannelLock(isLock);
    }

    public void SetLockTab(eCHAT_MESSAGE_TYPE type, bool isLock)
    {
        this.lobbyChatUI.SetLockTab(type, isLock);
        this.fullChatUI.SetLockTab(type, isLock);
    }

    public bool IsTabLocked(eCHAT_MESSAGE_TYPE type)
    {
        // A tab counts as locked only when both the lobby and full panels report it locked, and
        // SetLockTab keeps the two in step.
        return this.lobbyChatUI.IsTabLocked(type) && this.fullChatUI.IsTabLocked(type);
    }

    public void AddMessage(ChatMessageData message)
    {
        this.fullChatUI.AddMessage(message);
        this.lobbyChatUI.AddMessage(message);
        // Lobby and full panels get every message. In battle mode the battle panel also gets
        // messages whose IsFeed is false, and in lobby mode it gets none.
        if (!this.IsLobbyMode && !message.IsFeed)
        {
            this.battleChatUI.AddMessage(message);
        }
    }

    public void SetAlert(eCHAT_MESSAGE_TYPE type, bool isEnable)
    {
        this.fullChatUI.SetAlert(type, isEnable);
        this.lobbyChatUI.SetAlert(type, isEnable);
    }

    private void SwitchChatUI(eCHAT_MESSAGE_TYPE activeType, bool islobby)
    {
        // The mode is stored first because the next lines read it, and the full log is always
        // closed on a switch.
        this.IsLobbyMode = islobby;
        this.fullChatUI.SetActive(activeType, false);
        this.lobbyChatUI.SetActive(activeType, this.IsLobbyMode);
        this.battleChatUI.SetActive(!this.IsLobbyMode);
    }

    public void CleanMessages()
    {
        this.fullChatUI.CleanMessages();
        this.lobbyChatUI.CleanMessages();
    }

    public void CleanMessages(eCHAT_MESSAGE_TYPE type)
    {
        this.fullChatUI.CleanMessages(type);
        this.lobbyChatUI.CleanMessages(type);
    }

    public void SwitchLog(eCHAT_MESSAGE_TYPE type)
    {
        this.fullChatUI.SwitchTab(type);
        this.lobbyChatUI.SwitchTab(type);
    }

    public void ShowTab(bool isShow)
    {
        this.fullChatUI.ShowTab(isShow);
        this.lobbyChatUI.ShowTab(isShow);
    }

    public void SetWhisperTarget(string targetName)
    {
        this.fullChatUI.SetWhisperTarget(targetName);
        this.lobbyChatUI.SetWhisperTarget(targetName);
    }
}
