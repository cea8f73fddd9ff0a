/*
 * Drives the guild tab. Open asks the server either for the player's guild or for the recommended
 * guilds, then shows the create node, the member node or the owner node to match. Initialize must
 * run first: it wires the tab's buttons, gives the guild list and the member list one shared grid
 * and scroll view, and builds the search and other-guild panels, whose callbacks come back here.
 * Each server action shows one shared loading overlay, and most successes call Open again so the
 * tab is redrawn from fresh data. selectedGuildId carries the guild opened by OpenOtherGuild to
 * the apply, cancel, accept and refuse buttons.
 */
using System.Collections.Generic;
using UniLinq;
using UnityEngine;
using LANRIVEX.Api;
using LANRIVEX.Task;
using LANRIVEX.Tables;

/// <summary>
/// The guild tab of the fellows screen. A member sees the own guild, its members, its owner, its
/// information and the leave button; the owner also edits the information and handles the members, the
/// applicants, the invited users and the friends to invite. A player without a guild sees the
/// recommended guilds and creates one. From there the guild search and the guild rankings open,
/// and a guild of the lists opens with its members and the buttons to apply to it or cancel the
/// application, or, when it has invited the player, to accept or refuse the invitation.
/// </summary>
public class GuildUIController : ICompanyUIController
{
    const string SearchPanelPath = "UI/Common/Component/pre_Pnl_GuildSearch";
    const string OtherGuildPanelPath = "UI/Common/Component/pre_Pnl_GuildOtherGuild";
    const string UserBannerPath = "UI/Common/Component/pre_Grp_guild_user";
    const string DuplicateNameText = "That guild name is already taken.";
    const string InvalidNameText = "Enter a guild name.";
    const int GuildNameLimit = 10;
    const ApiErrorConfig.eSCREENID ScreenId = ApiErrorConfig.eSCREENID.GUILD;

    /// <summary>
    /// One flag shared by all instances; INVALID_SHOWING_FLAG means no overlay is tracked. Because
    /// ShowLoading hides first, at most one overlay is tracked at a time.
    /// </summary>
    static byte loadingFlag = LoadingUITask.INVALID_SHOWING_FLAG;

    private UIManager uimanager = new UIManager();
    private GameObject nodeObject;
    private GrpGuildBannerComponent myGuildBanner;
    private GuildBannerScrollComponent guildList;
    private GuildFriendBannerScrollComponent memberList;
    private PnlGuildSearchComponent searchPanel;
    private PnlGuildOtherGuildComponent otherGuildPanel;
    /// <summary>
    /// Set by OpenOtherGuild and read by the four buttons of the other-guild panel, so it names the
    /// last guild opened, even while its fetch is still pending.
    /// </summary>
    private int selectedGuildId;
    private GuildRankingController ranking;
    private GameObject createNode;
    private GameObject memberNode;
    private GameObject masterNode;
    private UIInput nameInput;
    private UIInput informationInput;
    private UILabel informationLabel;
    private UILabel ownerLabel;
    private UIGrid userGrid;
    private GameObject acceptButton;
    private GameObject rejectButton;

    /// <summary>
    /// Hides the loading overlay the guild screens show while they wait for the server.
    /// </summary>
    public static void HideLoading()
    {
        // Resetting the flag makes repeated calls do nothing.
        if (loadingFlag != LoadingUITask.INVALID_SHOWING_FLAG)
        {
            LoadingUITask.Hide(loadingFlag);
            loadingFlag = LoadingUITask.INVALID_SHOWING_FLAG;
        }
    }

    static void ShowLoading()
    {
        // Without this, a second Show would overwrite the flag and leave the first overlay with no
        // way to be hidden.
        HideLoading();
        loadingFlag = LoadingUITask.Show();
    }

    public void Initialize(GameObject node)
    {
        this.nodeObject = node;
        Art_GameObjectList objList = node.GetComponent<Art_GameObjectList>();

        this.myGuildBanner = objList.FindByName("list0").AddComponent<GrpGuildBannerComponent>();
        // The own-guild banner never offers details.
        this.myGuildBanner.SetDisableDetail();

        UIGrid grid = objList.FindByName("grid").GetComponent<UIGrid>();
        UIScrollView scrollView = objList.FindByName("scrollview").GetComponent<UIScrollView>();
        this.guildList = node.AddComponent<GuildBannerScrollComponent>();
        this.guildList.Initialize(grid, scrollView);
        this.guildList.SetController(this);
        // Both lists fill the same grid and each clears it before filling it, so the list updated
        // last is the one that shows.
        this.memberList = node.AddComponent<GuildFriendBannerScrollComponent>();
        this.memberList.Initialize(grid, scrollView);
        this.memberList.SetController(this);

        EventDelegate.Add(objList.FindByName("button0").GetComponent<UIButton>().onClick, OpenSearch);
        EventDelegate.Add(objList.FindByName("button1").GetComponent<UIButton>().onClick, OpenRanking);
        EventDelegate.Add(objList.FindByName("button2").GetComponent<UIButton>().onClick, Create);
        EventDelegate.Add(objList.FindByName("button3").GetComponent<UIButton>().onClick, Leave);
        EventDelegate.Add(objList.FindByName("button4").GetComponent<UIButton>().onClick, UpdateStatus);
        this.createNode = objList.FindByName("node0");
        this.memberNode = objList.FindByName("node1");
        this.masterNode = objList.FindByName("node2");
        this.nameInput = objList.FindByName("input0").GetComponent<UIInput>();
        this.nameInput.characterLimit = GuildNameLimit;
        this.informationInput = objList.FindByName("input1").GetComponent<UIInput>();
        this.informationLabel = objList.FindByName("text0").GetComponent<UILabel>();
        this.ownerLabel = objList.FindByName("text1").GetComponent<UILabel>();
        this.userGrid = objList.FindByName("grid1").GetComponent<UIGrid>();

        ushort searchId = this.uimanager.addPanel(SearchPanelPath);
        this.searchPanel = this.uimanager.getTransform(searchId).gameObject.AddComponent<PnlGuildSearchComponent>();
        this.searchPanel.SetController(this);
        this.searchPanel.SetupGuildNameInput(GuildNameLimit, string.Empty);
        // The panel is built once and kept; closing it only plays the close tween.
        this.searchPanel.PushClose = () => this.searchPanel.PlayTween(PnlGuildSearchComponent.eAnimationType.CLOSE);
        this.searchPanel.PushSearch = Search;

        ushort otherId = this.uimanager.addPanel(OtherGuildPanelPath);
        this.otherGuildPanel = this.uimanager.getTransform(otherId).gameObject.AddComponent<PnlGuildOtherGuildComponent>();
        this.otherGuildPanel.SetController(this);
        this.otherGuildPanel.PushClose = () => this.otherGuildPanel.PlayTween(PnlGuildOtherGuildComponent.eAnimationType.CLOSE);
        this.otherGuildPanel.PushJoinApplyRequest = ApplyToSelectedGuild;
        this.otherGuildPanel.PushJoinCancel = CancelSelectedGuild;
        // Accept and refuse are wired here, not through the panel's callbacks. OpenOtherGuild
        // shows them only for a guild that has invited the player.
        Art_GameObjectList otherList = this.otherGuildPanel.GetComponent<Art_GameObjectList>();
        this.acceptButton = otherList.FindByName("button3");
        EventDelegate.Add(this.acceptButton.GetComponent<UIButton>().onClick, AcceptInvitation);
        this.rejectButton = otherList.FindByName("button4");
        EventDelegate.Add(this.rejectButton.GetComponent<UIButton>().onClick, RejectInvitation);
    }

    /// <summary>
    /// The tab is read again from the server on every open.
    /// </summary>
    public void Open()
    {
        this.nodeObject.SetActive(true);
        ShowLoading();
        // Create stores the new guild's id in G.UserInfo.GuildID before it calls Open.
        if (G.UserInfo.IsGuild)
        {
            G.GuildModel.UpdateCurrentAll(() =>
            {
                this.myGuildBanner.gameObject.SetActive(true);
                this.myGuildBanner.SetGuildInfo(G.GuildModel.Guild);
                this.memberList.UpdateObjectList(G.GuildModel.Guild.Members);
                this.createNode.SetActive(false);
                this.memberNode.SetActive(true);
                this.informationLabel.text = G.GuildModel.Guild.Information;
                // The owner's name is that of the first member the model marks as master; if no
                // member is marked, the text is null.
                this.ownerLabel.text = G.GuildModel.Guild.Members.Where(member => G.GuildModel.IsMaster(member.FriendCode)).Select(member => member.Name).FirstOrDefault();
                this.masterNode.SetActive(G.GuildModel.IsGuildMaster);
                if (G.GuildModel.IsGuildMaster)
                {
                    // Only the owner gets the list of members, applicants, invited users and
                    // friends.
                    UpdateUsers();
                }
                // HideLoading runs only in the success callbacks. A server error leaves the
                // overlay up until the next ShowLoading or HideLoading, for example from OnClean.
                HideLoading();
            }, ScreenId);
        }
        else
        {
            G.NotBelongGuild.CurrentAllUpdate(() =>
            {
                this.myGuildBanner.gameObject.SetActive(false);
                this.guildList.UpdateObjectList(G.NotBelongGuild.RecommendGuilds);
                this.createNode.SetActive(true);
                this.memberNode.SetActive(false);
                this.masterNode.SetActive(false);
                HideLoading();
            }, ScreenId);
        }
    }

    public void Close()
    {
        this.nodeObject.SetActive(false);
    }

    public void OnClean()
    {
        HideLoading();
        // The rankings controller exists only once the rankings have been opened.
        if (this.ranking != null)
        {
            this.ranking.OnRelease();
        }
        this.uimanager.cleanUp();
    }

    /// <summary>
    /// Opens a guild of the lists or the rankings with its members.
    /// </summary>
    public void OpenOtherGuild(int guildId)
    {
        // Stored before the fetch, so the panel's buttons act on this guild.
        this.selectedGuildId = guildId;
        ShowLoading();
        G.GuildModel.GetOtherGuild(guildId, guild =>
        {
            this.otherGuildPanel.SetGuildInfo(guild);
            // Cancel shows for a guild the player has applied to. Accept and refuse use one test,
            // so they appear or hide together.
            this.otherGuildPanel.SetCancelButton(G.NotBelongGuild.IsRequestedGuild(guildId));
            this.acceptButton.SetActive(G.NotBelongGuild.IsInvitedGuild(guildId));
            this.rejectButton.SetActive(G.NotBelongGuild.IsInvitedGuild(guildId));
            this.otherGuildPanel.PlayTween(PnlGuildOtherGuildComponent.eAnimationType.OPEN);
            HideLoading();
        }, ScreenId);
    }

    /// <summary>
    /// Opens the profile of a guild member on the fellows screen.
    /// </summary>
    public void OpenProfile(Friend member)
    {
        G.taskScheduler.SendMessage(TaskType.CompanyTask, CompanyTask.MessageId_OpenFriendProfileUI, member);
    }

    void OpenSearch()
    {
        this.searchPanel.CleanupGuildList();
        this.searchPanel.PlayTween(PnlGuildSearchComponent.eAnimationType.OPEN);
    }

    /// <summary>
    /// The rankings panel is made on its first opening; its close only hides it.
    /// </summary>
    void OpenRanking()
    {
        // Built lazily on the first open and reused afterwards.
        if (this.ranking == null)
        {
            this.ranking = new GuildRankingController();
            this.ranking.CreateUI();
            // A guild picked in the rankings opens in the same other-guild panel.
            this.ranking.OnOpenOtherGuildUI = OpenOtherGuild;
        }
        this.ranking.Open();
    }

    void Search()
    {
        ShowLoading();
        // The panel hides the overlay once it has filled its list, because HideLoading is passed
        // to it as the callback.
        G.GuildModel.SearchGuild(this.searchPanel.GetGuildName(), this.searchPanel.GetRecruitment(), this.searchPanel.GetInitiation(),
            guilds => this.searchPanel.UpdateGuildList(guilds, HideLoading), ScreenId);
    }

    void ApplyToSelectedGuild()
    {
        ShowLoading();
        G.NotBelongGuild.RequestJoin(this.selectedGuildId, () =>
        {
            HideLoading();
            // The tab is reopened only after the close tween has ended.
            this.otherGuildPanel.PlayTween(PnlGuildOtherGuildComponent.eAnimationType.CLOSE, Open);
        }, null, ScreenId);
    }

    void CancelSelectedGuild()
    {
        ShowLoading();
        G.NotBelongGuild.RequestCancel(this.selectedGuildId, () =>
        {
            HideLoading();
            // Cancelling keeps the panel open and only hides the cancel button.
            this.otherGuildPanel.SetCancelButton(false);
        }, ScreenId);
    }

    void AcceptInvitation()
    {
        ShowLoading();
        G.NotBelongGuild.InvitedAccept(this.selectedGuildId, () =>
        {
            HideLoading();
            // Joining by invitation closes the panel and reloads the tab, as applying does.
            this.otherGuildPanel.PlayTween(PnlGuildOtherGuildComponent.eAnimationType.CLOSE, Open);
        }, null, ScreenId);
    }

    void RejectInvitation()
    {
        ShowLoading();
        G.NotBelongGuild.InvitedReject(this.selectedGuildId, () =>
        {
            HideLoading();
            this.otherGuildPanel.PlayTween(PnlGuildOtherGuildComponent.eAnimationType.CLOSE, Open);
        }, ScreenId);
    }

    /// <summary>
    /// The server refuses an empty name and one another guild has; the input keeps GuildNameLimit letters.
    /// </summary>
    void Create()
    {
        ShowLoading();
        // On success the new id is saved before Open so the reload sees it. On error, the
        // duplicate-name code gets its own text, and every other code gets the empty-name text.
        G.GuildModel.CreateGuild(this.nameInput.value, guild =>
        {
            G.UserInfo.GuildID = guild.Id;
            Open();
        }, errorCode => CommonUITask.ShowOkDialog(errorCode == Constants.ERROR_CODE_DUPLICATE_GUILD_NAME ? DuplicateNameText : InvalidNameText), ScreenId);
    }

    void Leave()
    {
        ShowLoading();
        // Open is the callback, so the tab is read again after leaving.
        G.GuildModel.LeaveGuild(Open, ScreenId);
    }

    /// <summary>
    /// The owner changes the information; the other settings are sent as they are.
    /// </summary>
    void UpdateStatus()
    {
        Guild guild = G.GuildModel.Guild;
        ShowLoading();
        // Name, recruitment, initiation and introduction are copied from the cached guild, so only
        // the information text changes.
        G.GuildModel.UpdateGuildStatus(guild.Name, guild.Recruitment, guild.Initiation, this.informationInput.value, guild.Introduction, Open, ScreenId);
    }

    /// <summary>
    /// The owner's list: the other members, the applicants, the invited users and the friends who are
    /// none of these, each with the owner's buttons.
    /// </summary>
    void UpdateUsers()
    {
        // The grid is emptied first, so each call rebuilds the whole list.
        this.userGrid.gameObject.DestroyAllChildren();
        // The owner is left out by comparing friend codes.
        foreach (Friend member in G.GuildModel.Guild.Members.Where(member => member.FriendCode != G.UserInfo.FriendCode))
        {
            // Each button shows the overlay and, on success, reloads the tab through Open. These
            // two actions also pass HideLoading as a further callback.
            AddUser(member, "Member", "Remove", code => { ShowLoading(); G.GuildModel.PurgeGuildMember(code, Open, HideLoading, ScreenId); },
                "Make owner", code => { ShowLoading(); G.GuildModel.ChangeGuildOwner(code, Open, HideLoading, ScreenId); });
        }
        foreach (Friend applicant in G.GuildModel.RequestedUsers)
        {
            AddUser(applicant, "Applicant", "Accept", code => { ShowLoading(); G.GuildModel.RequestAccept(code, Open, ScreenId); },
                "Refuse", code => { ShowLoading(); G.GuildModel.RequestReject(code, Open, ScreenId); });
        }
        foreach (Friend invited in G.GuildModel.InvitedUsers)
        {
            AddUser(invited, "Invited", "Cancel", code => { ShowLoading(); G.GuildModel.InviteCancel(code, Open, ScreenId); }, null, null);
        }
        // Friends the model reports as members are left out, and so are friends whose code matches
        // an invited user.
        foreach (Friend friend in G.FriendModel.CurrentFriends.Value.Where(friend => !G.GuildModel.IsMyGuildMember(friend.FriendCode) && !G.GuildModel.InvitedUsers.Any(invited => invited.FriendCode == friend.FriendCode)))
        {
            // A failed invite still calls Open, so the tab is redrawn either way.
            AddUser(friend, "Friend", "Invite", code => { ShowLoading(); G.GuildModel.InviteUser(code, Open, errorCode => Open(), ScreenId); }, null, null);
        }
        this.userGrid.Reposition();
    }

    /// <summary>
    /// label1 and action1 may be null; SetUserButton then hides the second button.
    /// </summary>
    void AddUser(Friend user, string state, string label0, System.Action<string> action0, string label1, System.Action<string> action1)
    {
        Art_GameObjectList banner = NGUITools.AddChild(this.userGrid.gameObject, Resources.Load(UserBannerPath) as GameObject).GetComponent<Art_GameObjectList>();
        banner.FindByName("text0").GetComponent<UILabel>().text = user.Name;
        banner.FindByName("text1").GetComponent<UILabel>().text = state;
        SetUserButton(banner.FindByName("button0"), label0, action0, user.FriendCode);
        SetUserButton(banner.FindByName("button1"), label1, action1, user.FriendCode);
    }

    static void SetUserButton(GameObject button, string label, System.Action<string> action, string friendCode)
    {
        // A hidden button gets no label and no handler. Every banner has a first action, so each
        // banner shows one or two buttons.
        button.SetActive(action != null);
        if (action != null)
        {
            button.GetComponentInChildren<UILabel>().text = label;
            // The friend code is captured per banner and handed to the action on tap.
            EventDelegate.Add(button.GetComponent<UIButton>().onClick, () => action(friendCode));
        }
    }
}
