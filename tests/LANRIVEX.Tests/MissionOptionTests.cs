using System.Collections.Generic;
using System.Linq;
using GameServer;
using LANRIVEX;
using LANRIVEX.Api;
using LANRIVEX.Tables;
using LANRIVEX.Task;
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
}
