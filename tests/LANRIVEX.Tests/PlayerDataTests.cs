using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GameServer;
using LANRIVEX.Tables;
using LANRIVEX.Task;
using Xunit;

/// <summary>The rules of the player's inventories, friends and equipment, through the game's own code
/// against the server stand-in.</summary>
[Collection("Engine")]
public class PlayerDataTests : IDisposable
{
    /// <summary>The other tests start without the inventories, tables and scheduler these leave in G.</summary>
    public void Dispose()
    {
        G.ItemInventory = new ItemInventory();
        G.JewelInventory = new JewelInventory();
        G.itemParamHolder = null;
        G.jewelItemParamHolder = null;
        G.jewelInfoList = null;
        G.stringsParamHolder = null;
        G.taskScheduler = null;
        G.FriendModel = new LANRIVEX.Model.FriendshipModel();
        G.charactersEquipmentInfo = null;
        G.RestrictionFeature = new RestrictionFeatureModel();
        G.UserInfo = new UserInfo();
    }

    /// <summary>The item inventory, then the jewel inventory, fetched as the character screen fetches them.</summary>
    static void FetchInventories()
    {
        bool fetched = false;
        G.ItemInventory.UpdateInventory((items, itemResult) => G.JewelInventory.UpdateInventory((jewels, jewelResult) => fetched = true));
        GameFixture.Pump(() => fetched);
        Assert.True(fetched);
    }

    /// <summary>The jewel inventory is full once the unequipped jewels reach the jewel maximum: a jewel
    /// set in an item's socket does not count.</summary>
    [Fact]
    public void JewelInventory_IsFullOnlyWhenTheUnequippedJewelsReachTheMaximum()
    {
        GameFixture.WithServer(server =>
        {
            Player player = GameFixture.Login(server);
            // Without the jewels a new player starts with.
            player.Jewels.Clear();
            server.State.Integers["jewel.maximum"] = 2;
            GameFixture.LoadConstants();
            GameFixture.LoadTables("ItemTable", "JewelItemTable", "JewelInfoTable");
            player.Items.Values.First().Jewels[1] = server.State.NewJewel(1).Id;
            server.State.NewJewel(2);
            FetchInventories();

            Assert.Equal(2, G.JewelInventory.Inventory.Count);
            Assert.False(G.JewelInventory.IsItemFull());

            server.State.NewJewel(3);
            G.JewelInventory.IsUpdate = true;
            FetchInventories();
            Assert.True(G.JewelInventory.IsItemFull());
        });
    }

    /// <summary>Takes the texts of the dialogs the game opens (CommonUITask.OpenModalDialog).</summary>
    class DialogRecorder : TaskBase
    {
        public readonly List<string> Texts = new List<string>();

        public DialogRecorder() : base(TaskType.CommonUI) { }

        public override object HandleMessage(Message message)
        {
            if (message.ID == CommonUITask.MessageID_ShowModalDialog)
                Texts.Add(((CommonModalWindowData)message.param).text);
            return null;
        }
    }

    static LANRIVEX.Api.Friend FriendOf(UserState user)
    {
        return new LANRIVEX.Api.Friend { FriendCode = user.FriendCode, Name = user.Name };
    }

    /// <summary>With one friend, three requests and room for three friends, approve-all accepts the
    /// first two requests only; a single approve is then refused, as the list is full.</summary>
    [Fact]
    public void FriendApproveAll_AcceptsOnlyAsManyAsThereAreFreeSlots()
    {
        GameFixture.WithServer(server =>
        {
            Player player = GameFixture.Login(server);
            server.State.Integers["friendship.maximum"] = 3;
            GameFixture.LoadConstants();
            GameFixture.LoadTables("StringTable");
            new TaskScheduler(false);
            DialogRecorder dialogs = new DialogRecorder();
            G.taskScheduler.AddTask(dialogs);
            List<UserState> others = server.State.Users.Values.Where(user => user != player).ToList();
            player.Friends[others[0].FriendCode] = PlayerState.Now();
            player.RequestsReceived.Clear();
            others.Skip(1).ToList().ForEach(user => player.RequestsReceived[user.FriendCode] = PlayerState.Now());
            // The lists the friend screen has fetched: one friend, three requests.
            G.FriendModel = new LANRIVEX.Model.FriendshipModel();
            G.FriendModel.CurrentFriends.Value = new List<LANRIVEX.Api.Friend> { FriendOf(others[0]) };
            G.FriendModel.ApprovalFriends.Value = others.Skip(1).Select(FriendOf).ToList();
            FriendListController controller = new FriendListController();

            // The screen's approve-all button.
            typeof(FriendListController).GetMethod("ApprovalAll", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(controller, null);
            GameFixture.Pump(() => G.FriendModel.ApprovalFriends.Value.Count == 1);

            Assert.Equal(others.Take(3).Select(user => user.FriendCode).OrderBy(code => code), player.Friends.Keys.OrderBy(code => code));
            Assert.Equal(new[] { others[3].FriendCode }, player.RequestsReceived.Keys);
            Assert.Equal(3, G.FriendModel.CurrentFriends.Value.Count);
            Assert.Equal(others[3].FriendCode, G.FriendModel.ApprovalFriends.Value.Single().FriendCode);

            // At the maximum, the approve button of the last request is refused with the list-full notice.
            dialogs.Texts.Clear();
            controller.OnApprovalBannerButton(OperationFriendBannerListUIComponent.ButtonType.ApprovalButton, G.FriendModel.ApprovalFriends.Value[0]);
            Assert.Equal(new[] { G.stringsParamHolder.Param<string>(393918, 1) }, dialogs.Texts);
            // Requests go one at a time: once this one is answered, nothing was sent before it.
            GameFixture.Call(new LANRIVEX.Api.ApiConstantList());
            Assert.Equal(new[] { others[3].FriendCode }, player.RequestsReceived.Keys);
            Assert.Equal(3, player.Friends.Count);
        });
    }

    /// <summary>The recommendation of all three characters, as CharacterMenuTask's auto-equip builds it.</summary>
    static List<CharacterInfoForEquipment> Recommend()
    {
        return new List<CharacterInfoForEquipment>
        {
            CharacterUtil.GetRecommendEquipment(eCLASS.KNIGHT),
            CharacterUtil.GetRecommendEquipment(eCLASS.HEALER),
            CharacterUtil.GetRecommendEquipment(eCLASS.HUNTER),
        };
    }

    static void FetchCharacters()
    {
        bool fetched = false;
        new ApiGetCharacterInfoForEquipmentList().Request(characters => fetched = true);
        GameFixture.Pump(() => fetched);
        Assert.True(fetched);
    }

    /// <summary>Auto-equip's recommendation raises the total power while stronger items lie unused, and
    /// leaves it equal once they are worn: CharacterMenuTask plays its power-up only on a strict rise.</summary>
    [Fact]
    public void AutoEquip_RaisesTheTotalPowerOnlyWhileStrongerItemsAreUnused()
    {
        GameFixture.WithServer(server =>
        {
            Player player = GameFixture.Login(server);
            GameFixture.LoadConstants();
            GameFixture.LoadTables("ItemTable", "JewelItemTable", "JewelInfoTable", "UserBaseTable");
            // The character list refreshes the character models through it.
            G.CreateCachedObjectManager();
            bool areaInfo = false;
            new RequestAreaInfo(ApiErrorConfig.eSCREENID.UNSUPPORTED, () => areaInfo = true);
            GameFixture.Pump(() => areaInfo);
            FetchInventories();
            FetchCharacters();

            List<CharacterInfoForEquipment> recommended = Recommend();
            Assert.True(UserInfo.CalculateTotalBattlePower(recommended) > G.UserInfo.CalculateTotalBattlePower());

            // The player wears the recommendation (what character/equip_all stores).
            foreach (CharacterInfoForEquipment character in recommended)
            {
                foreach (LANRIVEX.Api.Equipment equipment in character.Equipment.ToList().Where(e => e.ItemId != 0))
                    player.Characters[(int)character.ClassCode].Equipment[(equipment.Region, equipment.Slot)] = equipment.ItemId;
            }
            FetchCharacters();
            Assert.Equal(UserInfo.CalculateTotalBattlePower(recommended), G.UserInfo.CalculateTotalBattlePower());
            Assert.Equal(G.UserInfo.CalculateTotalBattlePower(), UserInfo.CalculateTotalBattlePower(Recommend()));
        });
    }
}
