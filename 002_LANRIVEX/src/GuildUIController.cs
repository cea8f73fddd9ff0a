using System.Collections.Generic;
using UnityEngine;
using LANRIVEX.Api;
using LANRIVEX.Task;
using LANRIVEX.Tables;

/// <summary>
/// The guild tab of the fellows screen. A member sees the own guild and its members; a player
/// without a guild sees the recommended guilds. From there the guild search opens, and a guild of
/// the lists opens with its members and the buttons to apply to it or cancel the application.
/// </summary>
public class GuildUIController : ICompanyUIController
{
    const string SearchPanelPath = "UI/Common/Component/pre_Pnl_GuildSearch";
    const string OtherGuildPanelPath = "UI/Common/Component/pre_Pnl_GuildOtherGuild";
    const int GuildNameLimit = 10;
    const ApiErrorConfig.eSCREENID ScreenId = ApiErrorConfig.eSCREENID.UNSUPPORTED;

    static byte loadingFlag = LoadingUITask.INVALID_SHOWING_FLAG;

    private UIManager uimanager = new UIManager();
    private GameObject nodeObject;
    private GrpGuildBannerComponent myGuildBanner;
    private GuildBannerScrollComponent guildList;
    private GuildFriendBannerScrollComponent memberList;
    private PnlGuildSearchComponent searchPanel;
    private PnlGuildOtherGuildComponent otherGuildPanel;
    private GuildSummary selectedGuild;

    /// <summary>
    /// Hides the loading overlay the guild screens show while they wait for the server.
    /// </summary>
    public static void HideLoading()
    {
        if (loadingFlag != LoadingUITask.INVALID_SHOWING_FLAG)
        {
            LoadingUITask.Hide(loadingFlag);
            loadingFlag = LoadingUITask.INVALID_SHOWING_FLAG;
        }
    }

    static void ShowLoading()
    {
        HideLoading();
        loadingFlag = LoadingUITask.Show();
    }

    public void Initialize(GameObject node)
    {
        this.nodeObject = node;
        Art_GameObjectList objList = node.GetComponent<Art_GameObjectList>();

        this.myGuildBanner = objList.FindByName("list0").AddComponent<GrpGuildBannerComponent>();
        this.myGuildBanner.SetDisableDetail();

        UIGrid grid = objList.FindByName("grid").GetComponent<UIGrid>();
        UIScrollView scrollView = objList.FindByName("scrollview").GetComponent<UIScrollView>();
        this.guildList = node.AddComponent<GuildBannerScrollComponent>();
        this.guildList.Initialize(grid, scrollView);
        this.guildList.SetController(this);
        this.memberList = node.AddComponent<GuildFriendBannerScrollComponent>();
        this.memberList.Initialize(grid, scrollView);
        this.memberList.SetController(this);

        EventDelegate.Add(objList.FindByName("button0").GetComponent<UIButton>().onClick, OpenSearch);

        ushort searchId = this.uimanager.addPanel(SearchPanelPath);
        this.searchPanel = this.uimanager.getTransform(searchId).gameObject.AddComponent<PnlGuildSearchComponent>();
        this.searchPanel.SetController(this);
        this.searchPanel.SetupGuildNameInput(GuildNameLimit, string.Empty);
        this.searchPanel.PushClose = () => this.searchPanel.PlayTween(PnlGuildSearchComponent.eAnimationType.CLOSE);
        this.searchPanel.PushSearch = Search;

        ushort otherId = this.uimanager.addPanel(OtherGuildPanelPath);
        this.otherGuildPanel = this.uimanager.getTransform(otherId).gameObject.AddComponent<PnlGuildOtherGuildComponent>();
        this.otherGuildPanel.SetController(this);
        this.otherGuildPanel.PushClose = () => this.otherGuildPanel.PlayTween(PnlGuildOtherGuildComponent.eAnimationType.CLOSE);
        this.otherGuildPanel.PushJoinApplyRequest = ApplyToSelectedGuild;
        this.otherGuildPanel.PushJoinCancel = CancelSelectedGuild;
    }

    /// <summary>
    /// The tab is read again from the server on every open.
    /// </summary>
    public void Open()
    {
        this.nodeObject.SetActive(true);
        ShowLoading();
        if (G.UserInfo.IsGuild)
        {
            G.GuildModel.UpdateCurrentAll(() =>
            {
                this.myGuildBanner.gameObject.SetActive(true);
                this.myGuildBanner.SetGuildInfo(G.GuildModel.Guild);
                this.memberList.UpdateObjectList(G.GuildModel.Guild.Members);
                HideLoading();
            }, ScreenId);
        }
        else
        {
            G.NotBelongGuild.CurrentAllUpdate(() =>
            {
                this.myGuildBanner.gameObject.SetActive(false);
                this.guildList.UpdateObjectList(G.NotBelongGuild.RecommendGuilds);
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
        this.uimanager.cleanUp();
    }

    /// <summary>
    /// Opens a guild of the lists with its members.
    /// </summary>
    public void OpenOtherGuild(GuildSummary summary)
    {
        this.selectedGuild = summary;
        ShowLoading();
        G.GuildModel.GetOtherGuild(summary.Id, guild =>
        {
            this.otherGuildPanel.SetGuildInfo(guild);
            this.otherGuildPanel.SetCancelButton(G.NotBelongGuild.IsRequestedGuild(summary.Id));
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

    void Search()
    {
        ShowLoading();
        G.GuildModel.SearchGuild(this.searchPanel.GetGuildName(), this.searchPanel.GetRecruitment(), this.searchPanel.GetInitiation(),
            guilds => this.searchPanel.UpdateGuildList(guilds, HideLoading), ScreenId);
    }

    void ApplyToSelectedGuild()
    {
        ShowLoading();
        G.NotBelongGuild.RequestJoin(this.selectedGuild.Id, () =>
        {
            HideLoading();
            this.otherGuildPanel.PlayTween(PnlGuildOtherGuildComponent.eAnimationType.CLOSE, Open);
        }, null, ScreenId);
    }

    void CancelSelectedGuild()
    {
        ShowLoading();
        G.NotBelongGuild.RequestCancel(this.selectedGuild.Id, () =>
        {
            HideLoading();
            this.otherGuildPanel.SetCancelButton(false);
        }, ScreenId);
    }
}
