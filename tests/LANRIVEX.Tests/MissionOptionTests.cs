using System.Collections.Generic;
using System.Linq;
using GameServer;
using LANRIVEX;
using LANRIVEX.Api;
using LANRIVEX.Tables;
using LANRIVEX.Task;
using Message = LANRIVEX.Api.Message;
using Xunit;

/// <summary>The missions, the options' profile and the total-power ranking against the server stand-in.</summary>
[Collection("Engine")]
public class MissionOptionTests
{
    const string TOP = "pre_Pnl_Mission_Top/";

    static UnityEngine.GameObject Find(string path)
    {
        UnityEngine.Transform found = UnityEngine.GameObject.Find(UIManager.UI_ROOT_NAME).transform.Find(path);
        return found != null && found.gameObject.activeInHierarchy ? found.gameObject : null;
    }

    /// <summary>The mission screen as the lobby opens it: the list read, then shown.</summary>
    static MissionTopController OpenMissions()
    {
        MissionTopController missions = new MissionTopController();
        missions.OnInitialize();
        bool read = false;
        new RequestListupMissionList(ApiErrorConfig.eSCREENID.MISSION_NORMAL, () => read = true, (api, action) => read = true);
        GameFixture.Pump(() => read);
        missions.UpdateMissionList(G.UserInfo.ActiveMissions);
        missions.Open();
        GameFixture.Pump(() => missions.IsOpend);
        return missions;
    }

    [Fact]
    public void Mission_RewardOfAClearedMissionIsReceivedFromItsBanner()
    {
        using (GameFixture game = new GameFixture())
        {
            // The player has cleared Wolf Den: its mission waits for its reward (a gold pouch).
            game.Server.State.Player.MissionProgress[1] = 1;
            MissionTopController missions = OpenMissions();
            string banner = TOP + "scrollview/grid0/pre_Grp_missionBanner(Clone)/button0/";
            Assert.Equal("Clear Wolf Den", Find(banner + "text0").GetComponent<UILabel>().text);

            GameFixture.Tap(banner + "button1");
            GameFixture.Pump(() => Find("pre_Pnl_Mission_Reward/button0") != null);
            Assert.Contains(1, game.Server.State.Player.MissionsReceived);
            Assert.Equal(1, game.Server.State.Count(5));
            Assert.Equal(1u, G.StackedItemInventory.Inventory.Find(item => item.MasterStackedItemId == 5).Count);
            Assert.Empty(game.Exceptions);
        }
    }

    static string Label(string path)
    {
        return Find(path).GetComponent<UILabel>().text;
    }

    [Fact]
    public void Options_ProfileNameAndCommentAreCheckedThenSent()
    {
        using (GameFixture game = new GameFixture())
        {
            // A player past the tutorial: the header's menu answers.
            game.Server.State.Player.StageClears[game.Server.State.Int("tutorial.master_stage_id")] = 1;
            game.Server.State.Player.Name = "Aria";
            game.Server.State.Player.Comment = "Hello";
            bool read = false;
            new RequestAreaInfo(ApiErrorConfig.eSCREENID.UNSUPPORTED, () => read = true);
            GameFixture.Pump(() => read);
            GameFixture.Dialogs dialogs = game.AddDialogs();
            G.taskScheduler.AddTask(new HeaderFooterTask(), 50);
            GameFixture.Frames(30);
            GameFixture.Tap("Pnl_HeaderFooter/Grp_header/menu_btn");
            GameFixture.Frames(15);
            Assert.True(G.taskScheduler.IsTask(TaskType.OptionTask));
            GameFixture.Tap("Pre_Pnl_Menu_top/button1");
            GameFixture.Frames(15);
            Assert.NotNull(Find("Pre_Pnl_Menu_profile/button1/Lbl_comment"));
            GameFixture.Pump(() => Find("Pre_Pnl_Menu_profile/button1/Lbl_comment") != null && Label("Pre_Pnl_Menu_profile/button1/Lbl_comment") == "Hello");
            Assert.Equal("Aria", Label("Pre_Pnl_Menu_profile/button0/Lbl_name"));

            // A one-letter name and a name with a restricted word are refused with the dialog, and the old name is back.
            foreach (string refused in new[] { "B", "cheater" })
            {
                GameFixture.Type("Pre_Pnl_Menu_profile/button0", refused);
                Assert.Equal(LANRIVEX.Tables.String.ConvertString(65546u), dialogs.Shown.Last().text);
                Assert.Equal("Aria", Label("Pre_Pnl_Menu_profile/button0/Lbl_name"));
            }
            // The word check sees the whole comment, before the cut to 20 characters.
            GameFixture.Type("Pre_Pnl_Menu_profile/button1", "Twenty characters in, cheat");
            Assert.Equal(3, dialogs.Shown.Count);
            GameFixture.Frames(10);
            Assert.Equal("Aria", game.Server.State.Player.Name);
            Assert.Equal("Hello", game.Server.State.Player.Comment);

            GameFixture.Type("Pre_Pnl_Menu_profile/button0", "Brammy");
            GameFixture.Pump(() => game.Server.State.Player.Name == "Brammy");
            GameFixture.Type("Pre_Pnl_Menu_profile/button1", "Good luck everyone\nsee you");
            GameFixture.Pump(() => G.UserInfo.usercomment != "Hello");
            // The newline goes, then the cut to 20.
            Assert.Equal("Good luck everyonese", game.Server.State.Player.Comment);
            Assert.Equal("Brammy", G.UserInfo.username);
            // A refusal after them puts back the new name and comment, not those the profile opened with.
            GameFixture.Type("Pre_Pnl_Menu_profile/button0", "B");
            Assert.Equal("Brammy", Label("Pre_Pnl_Menu_profile/button0/Lbl_name"));
            GameFixture.Type("Pre_Pnl_Menu_profile/button1", "cheat");
            Assert.Equal("Good luck everyonese", Label("Pre_Pnl_Menu_profile/button1/Lbl_comment"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void Ranking_ListsUsersByTotalPowerAndOpensAnothersProfile()
    {
        using (GameFixture game = new GameFixture())
        {
            TotalPowerRankingController ranking = new TotalPowerRankingController();
            ranking.CreateUI();
            ranking.Open();
            string grid = "pre_Pnl_TotalPower_Ranking/scrollview/scrollview_grid/";
            GameFixture.Pump(() => Find(grid + "rank_004/button/text0") != null && Label(grid + "rank_000/button/text0").Length > 0);
            // Dorn 2200, Cleo 1800, Bram 1400, Aria 1000 and the player by the power of what its characters wear.
            List<UserState> users = game.Server.State.Users.Values.OrderByDescending(u => u.TotalPower).ThenBy(u => u.FriendCode).ToList();
            Assert.True(game.Server.State.Player.TotalPower > 0);
            Assert.Equal(users.Select(u => u.Name).ToArray(), Enumerable.Range(0, 5).Select(i => Label(grid + "rank_00" + i + "/button/text0")).ToArray());
            Assert.Equal((users.IndexOf(game.Server.State.Player) + 1).ToString(), Label("pre_Pnl_TotalPower_Ranking/list0/list1/text0"));

            GameFixture.Tap(grid + "rank_001/button");
            GameFixture.Pump(() => Find("pre_Pnl_OtherProfileDialog(Clone)/Lbl_name") != null || Find("pre_Pnl_OtherProfileDialog/Lbl_name") != null);
            Assert.Empty(game.Exceptions);
        }
    }

    static ActiveMasterMission Mission(int id, ActiveMasterMission.eSTATUS status)
    {
        return new ActiveMasterMission { Id = id, Status = status, Progress = new LANRIVEX.Api.MissionProgress { CurrentNullable = 0, TargetNullable = 1 } };
    }

    /// <summary>The titles of the banners shown, in order.</summary>
    static string[] Banners()
    {
        UnityEngine.Transform grid = Find(TOP + "scrollview/grid0").transform;
        List<string> titles = new List<string>();
        for (int i = 0; i < grid.childCount; i++)
        {
            if (grid.GetChild(i).gameObject.activeSelf)
                titles.Add(grid.GetChild(i).Find("button0/text0").GetComponent<UILabel>().text);
        }
        return titles.ToArray();
    }

    /// <summary>
    /// The list splits by tab (clear missions on the normal tab, a daily completion target on its own tab, stage norms on
    /// none) and by received or not; the unreceived put the cleared first, then by id; a mission whose
    /// condition mission is not received is hidden.
    /// </summary>
    [Fact]
    public void MissionList_SplitsByTabAndFilterAndSortsClearedFirst()
    {
        using (GameFixture game = new GameFixture())
        {
            MissionTopController missions = new MissionTopController();
            missions.OnInitialize();
            missions.UpdateMissionList(new List<ActiveMasterMission>
            {
                Mission(4, ActiveMasterMission.eSTATUS.CLEARED), Mission(2, ActiveMasterMission.eSTATUS.IN_PROGRESS),
                Mission(1, ActiveMasterMission.eSTATUS.IN_PROGRESS), Mission(3, ActiveMasterMission.eSTATUS.CLEARED),
                Mission(5, ActiveMasterMission.eSTATUS.RECEIVED), Mission(6, ActiveMasterMission.eSTATUS.CLEARED),
            });
            missions.Open();
            GameFixture.Pump(() => missions.IsOpend);
            // Normal: the item enhancing (cleared) before Wolf Den; Dragon Nest waits for Wolf Den's reward.
            Assert.Equal(new[] { "Enhance an item", "Clear Wolf Den" }, Banners());
            GameFixture.Tap(TOP + "list0/button3");
            Assert.Equal(new[] { "Log in today" }, Banners());
            GameFixture.Tap(TOP + "list0/button2");
            Assert.Empty(Banners());
            GameFixture.Tap(TOP + "list0/button0");
            Assert.Empty(Banners());
            GameFixture.Tap(TOP + "button0");
            Assert.Equal(new[] { "Defeat the Ember Dragon" }, Banners());
            GameFixture.Tap(TOP + "list0/button1");
            Assert.Empty(Banners());

            missions.UpdateMissionList(new List<ActiveMasterMission> { Mission(1, ActiveMasterMission.eSTATUS.RECEIVED), Mission(2, ActiveMasterMission.eSTATUS.IN_PROGRESS) });
            Assert.Equal(new[] { "Clear Wolf Den" }, Banners());
            GameFixture.Tap(TOP + "button0");
            Assert.Equal(new[] { "Clear Dragon Nest" }, Banners());
            Assert.Empty(game.Exceptions);
        }
    }

    /// <summary>
    /// The sound panel's sliders, moved by a finger, set the volumes; closing the menu releases the option task, which saves them under their
    /// keys, and the header's menu opens the menu anew; its close-all closes the news page it opened with the menu.
    /// </summary>
    [Fact]
    public void Options_VolumesAreSavedWhenTheMenuCloses()
    {
        using (GameFixture game = new GameFixture())
        {
            game.Server.State.Player.StageClears[game.Server.State.Int("tutorial.master_stage_id")] = 1;
            bool read = false;
            new RequestAreaInfo(ApiErrorConfig.eSCREENID.UNSUPPORTED, () => read = true);
            GameFixture.Pump(() => read);
            G.taskScheduler.AddTask(new CommonUITask(), 50);
            G.taskScheduler.AddTask(new HeaderFooterTask(), 50);
            GameFixture.Frames(30);
            GameFixture.Tap("Pnl_HeaderFooter/Grp_header/menu_btn");
            GameFixture.Frames(15);
            GameFixture.Tap("Pre_Pnl_Menu_top/button3");
            GameFixture.Frames(15);
            GameFixture.AddEventCamera();
            GameFixture.Slide("Pre_Pnl_Menu_sound/BGM_objectList/slider", "0.25");
            float slid = Find("Pre_Pnl_Menu_sound/BGM_objectList/slider").GetComponent<UISlider>().value;
            Assert.Equal(0.25f, slid, 3);
            float bgm = G.audioManager.GetVolume(eVOLUME.BGM);
            Assert.Equal(bgm, G.audioManager.ConvertLinearValueToDecibel(eVOLUME.BGM, slid));
            GameFixture.Tap("Pre_Pnl_Menu_sound/button0");
            GameFixture.Frames(15);
            GameFixture.Tap("Pre_Pnl_Menu_top/button0");
            GameFixture.Pump(() => !G.taskScheduler.IsTask(TaskType.OptionTask));
            GameFixture.Frames(2);
            Assert.Equal(bgm, LANRIVEX.Utils.TerminalStorageParamator.Load("BGMVolume", 0f));

            GameFixture.Tap("Pnl_HeaderFooter/Grp_header/menu_btn");
            GameFixture.Frames(15);
            Assert.True(G.taskScheduler.IsTask(TaskType.OptionTask));
            Assert.NotNull(Find("Pre_Pnl_Menu_top/button1"));
            G.WebUrls[G.eWebPath.INFORMATION] = "news";
            GameFixture.Tap("Pre_Pnl_Menu_top/button4");
            GameFixture.Frames(15);
            Assert.NotNull(Find("pre_Pnl_CommonUI/webviewNormal modal/button0"));
            GameFixture.Tap("Pre_Pnl_Menu_top/button8");
            GameFixture.Pump(() => !G.taskScheduler.IsTask(TaskType.OptionTask));
            GameFixture.Frames(15);
            Assert.Null(Find("pre_Pnl_CommonUI/webviewNormal modal"));
            Assert.Empty(game.Exceptions);
        }
    }

    /// <summary>
    /// Receiving all messages gives what fits; a message that expired since the list was read and one whose item the
    /// player holds the maximum of are told apart in the dialog, and the latter stays in the inbox.
    /// </summary>
    [Fact]
    public void Inbox_ReceiveAll_GivesWhatFitsAndTellsTheExpiredAndTheFull()
    {
        using (GameFixture game = new GameFixture())
        {
            PlayerState state = game.Server.State;
            state.Send("Ticket", Message.MessageItemType.StackedItem, state.Int("stacked_item.master_id.ticket.mix"), 1);
            GameFixture.Dialogs dialogs = game.AddDialogs();
            ServiceMessageController inbox = new ServiceMessageController();
            inbox.MakeUI();
            inbox.Open();
            // The welcome gifts, the login bonus (gold) and the ticket.
            GameFixture.Pump(() => Find("Pre_Pnl_Menu_message/scroll_view/grid") != null && Find("Pre_Pnl_Menu_message/scroll_view/grid").transform.childCount == 4);
            // The warning that there is nothing to receive does not show while messages are listed.
            Assert.DoesNotContain(Find("Pre_Pnl_Menu_message").GetComponentsInChildren<UILabel>(), label => label.text == G.stringsParamHolder.Param<string>(85563u, 1));

            // The welcome stones expire meanwhile; the gold is at its maximum, so both gold messages stay.
            game.Server.State.Player.Messages.Find(m => m.ItemType == Message.MessageItemType.FreeCp).ExpiresAt = PlayerState.Now() - 1;
            state.Add(state.Int("stacked_item.master_id.gold"), state.Int("stacked_item.maximum.gold"));
            GameFixture.Tap("Pre_Pnl_Menu_message/Btn_acceptAll");
            GameFixture.Pump(() => dialogs.Shown.Count == 1);
            string text = dialogs.Shown[0].text;
            Assert.Contains("Gacha Ticket x1", text);
            Assert.DoesNotContain("Gold", text);
            Assert.DoesNotContain("Star Stone", text);
            Assert.Contains(LANRIVEX.Tables.String.ConvertString(2031634u), text);
            Assert.Contains(LANRIVEX.Tables.String.ConvertString(2031635u), text);
            Assert.Equal(1, state.Count(state.Int("stacked_item.master_id.ticket.mix")));
            Assert.Equal(new[] { Message.MessageItemType.Gold, Message.MessageItemType.Gold }, state.Player.Messages.Where(m => m.ExpiresAt > PlayerState.Now()).Select(m => m.ItemType).ToArray());
            Assert.Empty(game.Exceptions);
        }
    }

    /// <summary>Receiving all on the inbox's last page, when fewer pages are left, shows the new last page.</summary>
    [Fact]
    public void Inbox_ReceiveAllOnTheLastPage_ShowsTheNewLastPage()
    {
        using (GameFixture game = new GameFixture())
        {
            PlayerState state = game.Server.State;
            // The welcome gifts, the login bonus and eight tickets: twelve messages, two pages.
            for (int i = 0; i < 8; i++)
                state.Send("Ticket", Message.MessageItemType.StackedItem, state.Int("stacked_item.master_id.ticket.mix"), 1);
            GameFixture.Dialogs dialogs = game.AddDialogs();
            ServiceMessageController inbox = new ServiceMessageController();
            inbox.MakeUI();
            inbox.Open();
            GameFixture.Pump(() => Find("Pre_Pnl_Menu_message/Lbl_all") != null && Find("Pre_Pnl_Menu_message/Lbl_all").GetComponent<UILabel>().text == "2");
            GameFixture.Tap("Pre_Pnl_Menu_message/Btn_fore");
            GameFixture.Tap("Pre_Pnl_Menu_message/Btn_acceptAll");
            GameFixture.Pump(() => dialogs.Shown.Count == 1);
            dialogs.Tap(CommonModalWindowData.eBUTTONCAPTION.ok);
            GameFixture.Pump(() => Find("Pre_Pnl_Menu_message/Lbl_all").GetComponent<UILabel>().text == "1");
            Assert.Equal("1", Find("Pre_Pnl_Menu_message/Lbl_now").GetComponent<UILabel>().text);
            Assert.Equal(10, Find("Pre_Pnl_Menu_message/scroll_view/grid").GetComponentsInChildren<ServiceMessageListItemComponent>().Length);
            Assert.Empty(game.Exceptions);
        }
    }
}
