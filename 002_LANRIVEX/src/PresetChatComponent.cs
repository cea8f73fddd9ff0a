/*
 * Drives a chat panel with preset phrase buttons. On setup it picks out named child objects (root,
 * tab bar, scroll view, free-word input, preset button), loads a phrase table for each preset kind
 * into m_PresetDatas, and builds four scroll pages. ChangeSerifButton turns one kind's phrases
 * into button objects under each page's node slots. It then hands them to PresetChatPageComponent,
 * which attaches the message components. The tab bar, free-word input and menu buttons report back
 * through the public Action fields, and each is checked for null before it is raised.
 * SetupByGameObjectData must have run before InitializeAfterSetupGameObjectList, which uses the
 * scroll view and toggle it stores.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX;
using LANRIVEX.Task;

public class PresetChatComponent : GameObjectListComponentBase
{
    /// <summary>
    /// Table file name for each preset kind. LoadPresetChatMessage reads each one from Data/Tables/
    /// and uses these keys to create the lists in m_PresetDatas.
    /// </summary>
    private static readonly Dictionary<ePRESETTYPE, string> presetTableNames =
    new Dictionary<ePRESETTYPE, string>
    {
        { ePRESETTYPE.LOBBY, "presetchat_home_jp" },
        { ePRESETTYPE.BATTLE, "presetchat_pve_jp" },
        { ePRESETTYPE.PVP, "presetchat_pvp_jp" },
    };

    /// <summary>
    /// Pages 0 and 1 hold text phrases and pages 2 and 3 hold icon phrases, so icon pages start at
    /// index PRESET_ICONPAGE_MAX. PRESET_PAGEOBJECT_MAX is the total page count and the number of
    /// list, button and icon objects looked up at setup.
    /// </summary>
    private const int PRESET_ICONPAGE_MAX = 2;
    private const int PRESET_ICONBUTTON_MAX = 4;
    private const int PRESET_TEXTPAGE_MAX = 2;
    private const int PRESET_TEXTBUTTON_MAX = 6;
    private const int PRESET_PAGEOBJECT_MAX = 4;

    /// <summary>
    /// Both lists are filled in the same order in InitializeAfterSetupGameObjectList, so index i in
    /// each refers to object list i and equals that page's PageIndex; ChangeSerifButton depends on
    /// this.
    /// </summary>
    private List<PresetChatPageComponent> m_ScrollPages = new List<PresetChatPageComponent>();
    private List<Art_GameObjectList> m_ScrollPageObjects = new List<Art_GameObjectList>();
    /// <summary>
    /// Phrase rows for each preset kind, cleared and refilled by LoadPresetChatMessage.
    /// </summary>
    private Dictionary<ePRESETTYPE, List<PresetChatData>> m_PresetDatas =
        new Dictionary<ePRESETTYPE, List<PresetChatData>>();

    private GameObject uiRoot;
    private ChatTabComponent chatTab;
    private PresetChatScrollViewComponent scrollViewComponent;

    private const int FreeWordCharacterLimit = 20;
    protected UISprite freeWordBGSprite;
    private List<UISprite> m_MenuTabBGSprites = new List<UISprite>();

    private UIToggle chatToggle;
    private UIButton chatButton;
    private List<UISprite> tabLabels = new List<UISprite>();

    public Action OnInputFreeWord;
    public Action<uint> OnSubmitChannelChange;
    public Action<eCHAT_MESSAGE_TYPE> OnPushTab;
    public Action OnPushPresetOpen;
    public Action OnPushPlayerSelect;

    protected void OnSubmitFreeWord()
    {
        if (OnInputFreeWord != null) { OnInputFreeWord(); }
    }

    protected void SubmitChannelChange(uint number)
    {
        if (OnSubmitChannelChange != null) { OnSubmitChannelChange(number); }
    }

    private void PushPresetOpen()
    {
        if (OnPushPresetOpen != null) { OnPushPresetOpen(); }
    }

    private void PushPlayerSelect()
    {
        if (OnPushPlayerSelect != null) { OnPushPlayerSelect(); }
    }

    private GameObject serifIconPrefab;

    /// <summary>
    /// Loads the icon phrase button prefab on first use and caches it; if the load returns null, it
    /// is tried again on the next access.
    /// </summary>
    private GameObject serifIcon
    {
        get
        {
            if (serifIconPrefab == null) { serifIconPrefab = Resources.Load("UI/Chat/Component/pre_Grp_serifButton-icon") as GameObject; }
            return serifIconPrefab;
        }
    }

    private GameObject serifTextPrefab;

    /// <summary>
    /// Same lazy load and cache as serifIcon, for the text phrase button prefab.
    /// </summary>
    private GameObject serifText
    {
        get
        {
            if (serifTextPrefab == null) { serifTextPrefab = Resources.Load("UI/Chat/Component/pre_Grp_serifButton-text") as GameObject; }
            return serifTextPrefab;
        }
    }

    /// <summary>
    /// Picks out the named objects this panel needs; any other name is ignored. A name that never
    /// arrives leaves its field null for the later methods that use it.
    /// </summary>
    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        switch (obj.name)
        {
            case "node0":
                uiRoot = obj.obj;
                break;

            case "node1":
                // Tab switches, channel changes and player-select presses from the tab bar are
                // routed through this component's own handlers, so the owner subscribes only here.
                chatTab = ChatTabComponent.MakeTabObject(obj.obj.transform);
                chatTab.OnSwitchTab = PushTab;
                chatTab.OnSubmitChannelChange = SubmitChannelChange;
                chatTab.OnPushPlayerSelect = PushPlayerSelect;
                break;

            case "node2":
                scrollViewComponent = obj.obj.AddComponent<PresetChatScrollViewComponent>();
                var scrollView = obj.obj.GetComponent<UIScrollView>();
                scrollView.momentumAmount = 100.0f;
                scrollView.scrollWheelFactor = 5.0f;
                break;

            case "button0":
                SetupFreeWordInput(obj.obj.GetComponent<UIInput>());
                break;

            case "icon0":
                freeWordBGSprite = obj.obj.GetComponent<UISprite>();
                break;
            case "button5":
                chatToggle = obj.obj.GetComponent<UIToggle>();
                chatButton = obj.obj.GetComponent<UIButton>();
                // Pressing the preset button only raises OnPushPresetOpen; opening the panel is
                // left to whoever handles that event.
                EventDelegate.Add(chatButton.onClick, PushPresetOpen);
                break;

            default:
                break;
        }
    }

    protected override void InitializeAfterSetupGameObjectList()
    {
        // Phrase data is loaded before the pages exist and is laid out by ChangeSerifButton
        // further down.
        LoadPresetChatMessage();

        m_ScrollPages.Clear();
        for (int i = 0; i < PRESET_PAGEOBJECT_MAX; ++i)
        {
            // Expects objects named list0 to list3, each carrying an Art_GameObjectList; a
            // PresetChatPageComponent is added to each and numbered to match.
            var list = CurrentGameObjectList.FindByName("list" + i);
            m_ScrollPageObjects.Add(list.GetComponent<Art_GameObjectList>());
            var page = list.AddComponent<PresetChatPageComponent>();
            page.PageIndex = i;

            m_ScrollPages.Add(page);
        }

        scrollViewComponent.Pages = m_ScrollPages;
        for (int i = 0; i < PRESET_PAGEOBJECT_MAX; ++i)
        {
            var obj = CurrentGameObjectList.FindByName("button" + (i + 1));
            scrollViewComponent.SetToggle(i, obj.GetComponent<UIToggle>());

            // Copies i so each click handler keeps its own page number. Without the copy, every
            // lambda would capture the shared loop variable and see its final value, 4.
            int pageIndex = i;
            var menuButton = obj.GetComponent<UIButton>();
            EventDelegate.Add(menuButton.onClick,
                () => { scrollViewComponent.SetPage(pageIndex); });

            var menuToggle = obj.GetComponent<UIToggle>();
            // The toggle's active sprite is kept so PushTab can recolor all menu tabs at once.
            // icon1 to icon4 are the page title sprites that ChangeSerifButton renames.
            m_MenuTabBGSprites.Add(menuToggle.activeSprite.gameObject.GetComponent<UISprite>());

            tabLabels.Add(CurrentGameObjectList.FindByName("icon" + (i + 1)).GetComponent<UISprite>());
        }

        // Starts with the BATTLE phrase set, the first page selected and the preset button toggled
        // off.
        ChangeSerifButton(ePRESETTYPE.BATTLE);
        scrollViewComponent.SetPage(0);

        chatToggle.Set(false, isTween: true);
    }

    private void LoadCSV(ePRESETTYPE type, string dataPath)
    {
        var textAsset = DataloadManager.LoadAsTextAsset("Data/Tables/" + dataPath, false);

        // A missing table leaves that kind's list empty, which later yields empty pages.
        if (textAsset != null)
        {
            var lines = textAsset.text.Split('\n');
            foreach (var line in lines)
            {
                // Removes carriage returns, tabs and every space, including spaces inside a row,
                // before parsing; a line that is empty afterwards is skipped.
                var noCampusText = line.Replace("\r", string.Empty)
                    .Replace("\n", string.Empty)
                    .Replace("\t", string.Empty)
                    .Replace(" ", string.Empty);
                if (noCampusText == string.Empty) { continue; }

                // Rows that ConvertCSV rejects come back null and are skipped. A row is stored
                // under the kind it reports rather than the type argument, so that kind must
                // already have a list in m_PresetDatas.
                var data = PresetChatData.ConvertCSV(type, noCampusText);
                if (data == null) { continue; }
                m_PresetDatas[data.m_ChatType].Add(data);
            }
        }
    }

    public void LoadPresetChatMessage()
    {
        foreach (var pair in presetTableNames)
        {
            // Existing lists are cleared rather than replaced, so a reload does not duplicate
            // rows.
            if (m_PresetDatas.ContainsKey(pair.Key))
            {
                m_PresetDatas[pair.Key].Clear();
            }
            else
            {
                m_PresetDatas.Add(pair.Key, new List<PresetChatData>());
            }

            LoadCSV(pair.Key, pair.Value);
        }
    }

    /// <summary>
    /// Shows or hides the preset button and puts it back into its Normal state.
    /// </summary>
    public void SetActiveButton(bool isActive)
    {
        chatButton.gameObject.SetActive(isActive);
        UpdateButtonStatus();
    }

    public bool IsActiveChatButton()
    {
        return chatButton.gameObject.activeSelf;
    }

    public void Open(eCHAT_MESSAGE_TYPE activeType)
    {
        SwitchTab(activeType);
        SetActiveUI(true);
    }

    public bool IsOpend
    {
        // activeInHierarchy is false when uiRoot or any of its parents is inactive.
        get { return uiRoot.activeInHierarchy; }
    }

    public void Close()
    {
        SetActiveUI(false);
    }

    /// <summary>
    /// Unlike Close, this also turns the preset button's toggle off.
    /// </summary>
    public void PresetClose()
    {
        SetActiveUI(false);
        chatToggle.Set(false, isTween: true);
    }

    public void SwitchTab(eCHAT_MESSAGE_TYPE type)
    {
        chatTab.SetDefaultTab(type);
    }

    public void SetAlert(eCHAT_MESSAGE_TYPE type, bool isEnable)
    {
        chatTab.EnableTabAlert(type, isEnable);
    }

    public void SetLockTab(eCHAT_MESSAGE_TYPE type, bool isLock)
    {
        chatTab.SetTabLock(type, isLock);
    }

    public bool IsTabLocked(eCHAT_MESSAGE_TYPE type)
    {
        return chatTab.IsTabLocked(type);
    }

    public void SetChannel(uint number)
    {
        chatTab.SetChannelNumber(number);
    }

    public void SetWhisperTarget(string targetName)
    {
        chatTab.SetWhisperTarget(targetName);
    }

    private void SetActiveUI(bool isActive)
    {
        uiRoot.SetActive(isActive);
        UpdateButtonStatus();
    }

    private void UpdateButtonStatus()
    {
        // Called after every show or hide of the root or the button, so the preset button is set
        // straight back to its Normal state.
        chatButton.SetState(UIButtonColor.State.Normal, true);
    }

    /// <summary>
    /// Lays out phrases for one preset kind: text entries go in order onto pages 0–1 and icon
    /// entries onto pages 2–3; entries beyond the 12 text or 8 icon slots are dropped. For example, 9
    /// text entries give 6 on page 0 and 3 on page 1.
    /// </summary>
    public void ChangeSerifButton(ePRESETTYPE type)
    {
        // Page title sprites are named by kind plus position; for example, PVP and the third label
        // give txt_page_arena_2. Any kind other than BATTLE or PVP uses the lobby names.
        int labelIndex = 0;
        foreach (var label in tabLabels)
        {
            switch (type)
            {
                case ePRESETTYPE.BATTLE:
                    label.spriteName = "txt_page_battle_" + labelIndex;
                    break;

                case ePRESETTYPE.PVP:
                    label.spriteName = "txt_page_arena_" + labelIndex;
                    break;

                default:
                    label.spriteName = "txt_page_lobby_" + labelIndex;
                    break;
            }
            ++labelIndex;
        }


        // Maps a page index to the buttons created for that page; a page that receives no phrase
        // has no key.
        var messages = new Dictionary<int, List<SerifData>>();
        int iconPageIndex = PRESET_ICONPAGE_MAX;
        int iconCount = 0;
        int textPageIndex = 0;
        int textCount = 0;
        foreach (var data in m_PresetDatas[type])
        {
            if (data.m_Icons.Count > 0)
            {
                // Once the icon pages are full, every later icon row is skipped. Trace: icons 1 to
                // 4 go to page 2 nodes 0 to 3 and icons 5 to 8 go to page 3. The ninth moves the
                // index to 4 and is dropped at the next check.
                if (iconPageIndex > (PRESET_PAGEOBJECT_MAX - 1)) { continue; }

                if (iconCount >= PRESET_ICONBUTTON_MAX)
                {
                    ++iconPageIndex;
                    iconCount = 0;
                }
                if (iconPageIndex > (PRESET_PAGEOBJECT_MAX - 1)) { continue; }
                if (!messages.ContainsKey(iconPageIndex)) { messages.Add(iconPageIndex, new List<SerifData>()); }

                // Each slot's previous button is destroyed before the new one is added, so
                // switching kinds replaces buttons slot by slot.
                var spawnPoint = m_ScrollPageObjects[iconPageIndex].FindByName("node" + iconCount);
                spawnPoint.DestroyAllChildren();

                var serif = NGUITools.AddChild(spawnPoint, serifIcon);
                messages[iconPageIndex].Add(new SerifData(serif, data));
                iconCount++;
            }
            else
            {
                // Text rows follow the same scheme on pages 0 and 1, with six node slots per page,
                // moving to the next page after six.
                if (textPageIndex > (PRESET_ICONPAGE_MAX - 1)) { continue; }

                if (textCount >= PRESET_TEXTBUTTON_MAX)
                {
                    ++textPageIndex;
                    textCount = 0;
                }
                if (textPageIndex > (PRESET_TEXTPAGE_MAX - 1)) { continue; }
                if (!messages.ContainsKey(textPageIndex)) { messages.Add(textPageIndex, new List<SerifData>()); }

                var spawnPoint = m_ScrollPageObjects[textPageIndex].FindByName("node" + textCount);
                spawnPoint.DestroyAllChildren();

                var serif = NGUITools.AddChild(spawnPoint, serifText);
                messages[textPageIndex].Add(new SerifData(serif, data));
                textCount++;
            }
        }
        // A page with no entry in messages is given an empty list.
        int index = 0;
        foreach (var page in m_ScrollPages)
        {
            // The index follows m_ScrollPages order, which matches the PageIndex set at setup.
            page.Initialize(messages.ContainsKey(index) ? messages[index] : new List<SerifData>());
            ++index;
        }
    }

    /// <summary>
    /// Makes the free-word field a single line of at most 20 characters; submitting it raises
    /// OnInputFreeWord without passing the text.
    /// </summary>
    protected void SetupFreeWordInput(UIInput input)
    {
        input.onReturnKey = UIInput.OnReturnKey.Default;
        input.label.maxLineCount = 1;
        input.characterLimit = FreeWordCharacterLimit;
        EventDelegate.Add(input.onSubmit, OnSubmitFreeWord);
    }

    /// <summary>
    /// Runs when the tab bar reports a switch. The free-word background and every menu tab
    /// background take the sprite for the new tab type before OnPushTab is raised.
    /// </summary>
    protected void PushTab(eCHAT_MESSAGE_TYPE activeType)
    {
        freeWordBGSprite.spriteName = ChatUIUtils.GetFreeWordBGSpriteName(activeType);

        string tabName = ChatUIUtils.GetPresetTabBGSpriteName(activeType);
        foreach (var menuButtonSprite in m_MenuTabBGSprites)
        {
            menuButtonSprite.spriteName = tabName;
        }

        if (OnPushTab != null) { OnPushTab(activeType); }
    }
}
