using System;
using System.Collections.Generic;
using System.Linq;
using GameServer;
using LANRIVEX.Api;
using LANRIVEX.Controller;
using LANRIVEX.Task;
using UnityEngine;
using Xunit;

/// <summary>The gacha, the store, the purchase, the restore and the exchange store against the server stand-in.</summary>
[Collection("Engine")]
public class GachaStoreTests
{
    const string Dialog = "pre_Pnl_CommonUI/common_text modal";
    const string SystemDialog = "pre_Pnl_CommonUI/system_modal";

    /// <summary>The logged-in game with the common dialogs and the store tasks GameMainObject's loaders add.</summary>
    static GameFixture StartGame()
    {
        GameFixture game = new GameFixture();
        G.taskScheduler.AddTask(new CommonUITask(), 50);
        G.taskScheduler.AddTask(new StoreTask(), 99);
        GameFixture.Frames(2);
        return game;
    }

    static GameObject Find(string path)
    {
        Transform t = GameObject.Find(UIManager.UI_ROOT_NAME).transform.Find(path);
        return t != null && t.gameObject.activeInHierarchy ? t.gameObject : null;
    }

    static string Text(string path)
    {
        return Find(path).GetComponent<UILabel>().text;
    }

    /// <summary>Waits for the object at the path to show, then taps it.</summary>
    static void TapWhenShown(string path)
    {
        GameFixture.Pump(() => Find(path) != null);
        GameFixture.Frames(1);
        GameFixture.Tap(path);
    }

    static void OpenGacha()
    {
        GameFixture.LoadBundles("uimovie.unity3d");
        LoadTask.LoadSetting setting = new LoadTask.LoadSetting(null, new GachaTask());
        setting.isFadeOut = false;
        LoadTaskManager.Load(setting);
        GameFixture.Pump(() => Find("pre_Pnl_GachaTop/list0/scrollview/grid") != null && G.taskScheduler.IsTask(TaskType.GachaTask));
        GameFixture.Frames(5);
    }

    [Fact]
    public void GachaPull_SpendsTheStonesAndGivesTheDrawnItem()
    {
        using (GameFixture game = StartGame())
        {
            int items = game.Player.Items.Count;
            OpenGacha();

            // The tab first open is the knight gacha (its focus order is the lowest): one pull for 50 stones.
            TapWhenShown("pre_Pnl_GachaTop/node0/pre_Grp_gachaImage(Clone)/button0");
            TapWhenShown("pre_Pnl_GachaConfirm/node0/pre_Grp_gachaBuyButton(Clone)/button0");
            Assert.Contains("50", Text(Dialog + "/text1"));
            TapWhenShown(Dialog + "/list1/button1");
            TapWhenShown("pre_Pnl_uiMovieStart/button0");
            TapWhenShown("pre_Pnl_uiMovieStart/button1");
            TapWhenShown("pre_Pnl_GachsResult/node0/pre_Btn_ItemIcon_Equip(Clone)");
            GameFixture.Tap("pre_Pnl_GachsResult/button0");
            GameFixture.Pump(() => Find("pre_Pnl_GachaConfirm") != null && Find("pre_Pnl_uiMovieStart") == null);

            Assert.Equal(450, game.Server.State.FreeStones);
            Assert.Equal(450, G.UserInfo.stone.free_stone);
            Assert.Equal("450", Text("pre_Pnl_GachaTop/list2/text0"));
            Assert.Equal(items + 1, game.Player.Items.Count);
            ItemState drawn = game.Player.Items.Values.Last();
            Assert.Equal(1, game.Player.GachaDraws[3]);
            Assert.Contains(game.Server.State.Rows("gacha_items"), row => row["gacha_type"] == "3" && row["master_item_id"] == drawn.MasterId.ToString());

            // Read back: the inventory the game holds is the server's.
            G.ItemInventory.IsUpdate = true;
            G.ItemInventory.UpdateInventory((list, type) => { });
            GameFixture.Pump(() => !G.ItemInventory.IsUpdate);
            Assert.Contains(G.ItemInventory.Inventory, item => item.Id == drawn.Id && item.MasterItemId == drawn.MasterId);
            Assert.Empty(game.Exceptions.Where(e => !e.Contains("PlayerModel")));
        }
    }

    /// <summary>A stone draw of an N item (no sky clip for it): the reveal goes on to the item and the list.</summary>
    [Fact]
    public void GachaPull_OfAnItemBelowR_ShowsTheItemAndTheList()
    {
        using (GameFixture game = StartGame())
        {
            Dictionary<string, string> knight = game.Server.State.Rows("gachas").Find(g => g["id"] == "3");
            knight["weight_n"] = "100";
            knight["weight_r"] = knight["weight_sr"] = "0";
            game.Server.State.Rows("gacha_items").Add(new Dictionary<string, string> { { "gacha_type", "3" }, { "master_item_id", "65792" }, { "pickup_order", "0" }, { "job_code", "0" } });
            OpenGacha();
            TapWhenShown("pre_Pnl_GachaTop/node0/pre_Grp_gachaImage(Clone)/button0");
            TapWhenShown("pre_Pnl_GachaConfirm/node0/pre_Grp_gachaBuyButton(Clone)/button0");
            TapWhenShown(Dialog + "/list1/button1");
            TapWhenShown("pre_Pnl_uiMovieStart/button0");
            TapWhenShown("pre_Pnl_uiMovieStart/button1");
            GameFixture.Pump(() => Find("pre_Pnl_GachsResult/node0/pre_Btn_ItemIcon_Equip(Clone)") != null);
            Assert.NotNull(Find("pre_Pnl_GachsResult/node0/pre_Btn_ItemIcon_Equip(Clone)"));
            Assert.Equal(65792, game.Player.Items.Values.Last().MasterId);
            Assert.Empty(game.Exceptions.Where(e => !e.Contains("PlayerModel")));
        }
    }

    /// <summary>A ten-draw's result: a long press on any of its icons (the last here) opens that item's detail.</summary>
    [Fact]
    public void GachaTenDraw_HoldOnAnyResultIconOpensItsDetail()
    {
        using (GameFixture game = StartGame())
        {
            GameFixture.AddEventCamera();
            OpenGacha();
            TapWhenShown("pre_Pnl_GachaTop/node0/pre_Grp_gachaImage(Clone)/button0");
            TapWhenShown("pre_Pnl_GachaConfirm/node1/pre_Grp_gachaBuyButton(Clone)/button0");
            TapWhenShown(Dialog + "/list1/button1");
            TapWhenShown("pre_Pnl_uiMovieStart/button0");
            TapWhenShown("pre_Pnl_uiMovieStart/button1");
            GameFixture.Pump(() => Find("pre_Pnl_GachsResult/node0") != null && Find("pre_Pnl_GachsResult/node0").transform.GetChild(9).gameObject.activeSelf);
            GameFixture.Frames(5);
            GameFixture.Hold("pre_Pnl_GachsResult/node0/pre_Btn_ItemIcon_Equip(Clone)[9]");
            GameFixture.Pump(() => Find("pre_Pnl_CommonUI/item_detail/button5") != null);
            Assert.Empty(game.Exceptions.Where(e => !e.Contains("PlayerModel")));
        }
    }

    /// <summary>
    /// gacha/list answers the groups out of order, one group wholly sold out and the knight's ten-draw sold out
    /// (total limits): the tabs follow the order numbers without the empty group, and the knight tab (lowest
    /// focus order) is the one open.
    /// </summary>
    [Fact]
    public void GachaTabs_FollowTheOrderNumbers_WithoutSoldOutDraws_OpeningTheFocusedOne()
    {
        using (GameFixture game = StartGame())
        {
            PlayerState state = game.Server.State;
            state.Rows("gacha_groups").Reverse();
            state.Rows("gacha_groups").Insert(0, new Dictionary<string, string> { { "gacha_type", "6" }, { "order_number", "0" }, { "focus_order", "0" }, { "tab_code", "tab_campaign" }, { "banner_code", "banner_campaign" } });
            Dictionary<string, string> campaign = new Dictionary<string, string>(state.Rows("gachas")[0]);
            campaign["id"] = "9";
            campaign["gacha_type"] = "6";
            campaign["limit_type"] = "2";
            campaign["limit_count"] = "1";
            state.Rows("gachas").Add(campaign);
            game.Player.GachaDraws[9] = 1;
            game.Player.GachaDraws[4] = 1;

            OpenGacha();

            List<GachaTabItemConponent> tabs = GameObject.Find(UIManager.UI_ROOT_NAME).transform.Find("pre_Pnl_GachaTop/list0/scrollview/grid")
                .GetComponentsInChildren<GachaTabItemConponent>().Where(tab => tab.IsActiveTab).ToList();
            Assert.Equal(new[] { 2, 3 }, tabs.Select(tab => tab.GachaType));
            Assert.True(tabs[1].IsSelected);
            // The knight's draws are its single one alone: the multiple button shows the single pull's price.
            TapWhenShown("pre_Pnl_GachaTop/node0/pre_Grp_gachaImage(Clone)/button0");
            GameFixture.Pump(() => Find("pre_Pnl_GachaConfirm/node1/pre_Grp_gachaBuyButton(Clone)/button0/text0") != null);
            Assert.Equal("50", Text("pre_Pnl_GachaConfirm/node1/pre_Grp_gachaBuyButton(Clone)/button0/text0"));
        }
    }

    static GachaData Gacha(int itemId, int price, bool chargedOnly = false, int? discount = null, int limitType = 0, int remaining = 0)
    {
        GachaInfo info = new GachaInfo
        {
            Id = 1,
            ViewType = Constants.GACHA_VIEW_TYPE_SINGLE,
            ConsumptionItem = new MasterAbstractItem { Type = Constants.ABSTRACT_ITEM_TYPE_STACKED_ITEM, Id = itemId, Count = price },
            ChargedOnly = chargedOnly,
            DiscountState = discount != null,
            GachaDiscountLogic = discount != null ? new GachaDiscountLogic { ConsumptionAmount = discount.Value, LimitType = Constants.STORE_LIMIT_TYPE_TOTAL, LimitCount = 1 } : null,
            LimitType = limitType == 0 ? Constants.STORE_LIMIT_TYPE_UNLIMITED : limitType,
            RemainingCountNullable = limitType == 0 ? (int?)null : remaining,
            GachaItems = new List<GachaItem>(),
            Lotteries = new List<GachaLottery>(),
        };
        return new GachaData(info, new GachaGroup { GachaType = 1, GachaInfo = new List<GachaInfo> { info } });
    }

    /// <summary>
    /// What a pull may spend: charged stones alone for a charged-only gacha; the discount price for the stone
    /// only; possible pulls capped by the draws left.
    /// </summary>
    [Fact]
    public void PullPrice_ChargedOnlyCountsChargedStones_DiscountOnlyForStones_PullsCappedByDrawsLeft()
    {
        using (GameFixture game = StartGame())
        {
            G.UserInfo.stone = new UserInfo.StoneInfo(100, 0, 30);
            G.StackedItemInventory.UpdateInventory(new StackedItem { MasterStackedItemId = (int)Constants.STACKED_ITEM_MASTER_ID_TICKET_MIX, Count = 4 });
            int stone = (int)Constants.STACKED_ITEM_MASTER_ID_FREE_STONE;
            int ticket = (int)Constants.STACKED_ITEM_MASTER_ID_TICKET_MIX;

            Assert.Equal(30u, Gacha(stone, 50, chargedOnly: true).ConsumeItemAvailability);
            Assert.Equal(130u, Gacha(stone, 50).ConsumeItemAvailability);
            Assert.Equal(4u, Gacha(ticket, 1).ConsumeItemAvailability);

            Assert.Equal(25u, Gacha(stone, 50, discount: 25).DrawingPriceForAPI);
            Assert.Equal(1u, Gacha(ticket, 1, discount: 0).DrawingPriceForAPI);

            GachaData limited = Gacha(stone, 10, limitType: Constants.STORE_LIMIT_TYPE_TOTAL, remaining: 3);
            GachaGroup group = new GachaGroup { GachaType = 1, GachaInfo = new List<GachaInfo> { limited.Master } };
            Assert.Equal(3u, new GachaTypeGroupData(group, null, null, null).SingleDrawingPossibilityCount);
            Assert.Equal(13u, new GachaTypeGroupData(new GachaGroup { GachaType = 1, GachaInfo = new List<GachaInfo> { Gacha(stone, 10).Master } }, null, null, null).SingleDrawingPossibilityCount);
        }
    }

    /// <summary>
    /// Before a pull: stones short for it show the stone-short dialog, whose shop button opens the stone store;
    /// a full item box shows the overflow dialog, whose release buys item slots with stones. Neither pulls.
    /// </summary>
    [Fact]
    public void PreDrawChecks_StonesShortOpenTheStoneStore_FullItemBoxShowsTheOverflowDialog()
    {
        using (GameFixture game = StartGame())
        {
            bool pulled = false;
            new GachaDrawingCheckTransition().StartTransition(Gacha((int)Constants.STACKED_ITEM_MASTER_ID_FREE_STONE, 600), 1, () => pulled = true, () => { });
            TapWhenShown(Dialog + "/list1/button1");
            GameFixture.Pump(() => Find(Dialog) != null && Text(Dialog + "/text1").Contains(LANRIVEX.Tables.String.ConvertString(95559)));
            GameFixture.Tap(Dialog + "/list1/button1");
            GameFixture.Pump(() => Find("pre_Pnl_Store_Top_NoTab/scrollview/node0/grid0/pre_Grp_store_banner(Clone)") != null);
            Assert.Equal(2, Find("pre_Pnl_Store_Top_NoTab/scrollview/node0/grid0").GetComponentsInChildren<StoreListBannerComponent>().Length);

            GameFixture.Pump(() => Find(Dialog) == null);
            G.UserInfo.ItemLimits.Item = G.ItemInventory.Inventory.Count;
            new GachaDrawingCheckTransition().StartTransition(Gacha((int)Constants.STACKED_ITEM_MASTER_ID_FREE_STONE, 50), 1, () => pulled = true, () => { });
            TapWhenShown(Dialog + "/list1/button1");
            GameFixture.Pump(() => Find(Dialog) != null && Text(Dialog + "/text1").Contains(LANRIVEX.Tables.String.ConvertString(393736)));
            Assert.False(pulled);
            Assert.Equal(500, game.Server.State.FreeStones);

            // Its release button (the right one of three), once confirmed, buys item slots with stones.
            GameFixture.Tap(Dialog + "/list2/button2");
            GameFixture.Pump(() => Find(Dialog) != null && Text(Dialog + "/text1").Contains(LANRIVEX.Tables.String.Format(393737, Constants.ITEM_LIMIT_STONE_USED_QUANTITY, Constants.ITEM_LIMIT_RELEASE_QUANTITY)));
            GameFixture.Tap(Dialog + "/list1/button1");
            GameFixture.Pump(() => Find(Dialog) != null && Text(Dialog + "/text1").Contains(LANRIVEX.Tables.String.Format(393739, Constants.ITEM_LIMIT_RELEASE_QUANTITY)));
            Assert.Equal(500 - (int)Constants.ITEM_LIMIT_STONE_USED_QUANTITY, game.Server.State.FreeStones);
            Assert.Equal(game.Server.State.Int("item.inventory.initial_size") + (int)Constants.ITEM_LIMIT_RELEASE_QUANTITY, game.Player.ItemLimitCount);
            Assert.Equal(game.Player.ItemLimitCount, (int)G.UserInfo.ItemLimits.Item);
        }
    }

    static List<Product> ListProducts()
    {
        List<Product> products = null;
        new ListRoutine(list => products = list).Run();
        GameFixture.Pump(() => products != null);
        return products;
    }

    /// <summary>The store's lineup is the server's products the platform store also sells.</summary>
    [Fact]
    public void ProductListing_KeepsOnlyWhatThePlatformStoreSells()
    {
        using (GameFixture game = StartGame())
        {
            try
            {
                Assert.Equal(4, ListProducts().Count);
                LinkPurchase.TestStoreProducts = new[] { "stone_500" };
                Assert.Equal(new[] { "stone_500" }, ListProducts().Select(product => product.ProductCode));
            }
            finally
            {
                LinkPurchase.TestStoreProducts = null;
            }
        }
    }

    /// <summary>A purchase through BuyRoutine: the server would sell it, the store answers unpaid, no stone comes.</summary>
    [Fact]
    public void Purchase_AnsweredUnpaid_GivesNoStones()
    {
        using (GameFixture game = StartGame())
        {
            Product product = ListProducts().Find(p => p.ProductCode == "stone_100");
            bool? bought = null;
            new BuyRoutine(product, succeeded => bought = succeeded).Run();
            TapWhenShown(SystemDialog + "/list0/button0");
            GameFixture.Pump(() => bought != null);

            Assert.False(bought);
            Assert.Equal(0, game.Player.ChargedStones);
            Assert.Equal(500, game.Server.State.FreeStones);
            Assert.Equal(0, G.UserInfo.stone.GetChargedStone());
        }
    }

    /// <summary>
    /// With the free stones at their maximum the server refuses the bonus product before the platform store is
    /// asked (one that would take the payment): the stone-full message, and nothing bought.
    /// </summary>
    [Fact]
    public void Purchase_WithStonesAtTheirMaximum_IsRefusedWithTheStoneFullMessage()
    {
        using (GameFixture game = StartGame())
        {
            PlayerState state = game.Server.State;
            int freeStone = state.Int("stacked_item.master_id.free_stone");
            state.Add(freeStone, state.Int("stacked_item.maximum.free_stone") - state.Count(freeStone));
            Product product = ListProducts().Find(p => p.ProductCode == "stone_1200_bonus");
            try
            {
                LinkPurchase.TestBuyResult = LinkErrorHandle.ResultCode.SUCCESS;
                bool? bought = null;
                new BuyRoutine(product, succeeded => bought = succeeded).Run();
                GameFixture.Pump(() => Find(SystemDialog) != null);
                Assert.Contains(LANRIVEX.Tables.String.ConvertString(393720), Text(SystemDialog + "/text1"));
                GameFixture.Tap(SystemDialog + "/list0/button0");
                GameFixture.Pump(() => bought != null);
                Assert.False(bought);
                Assert.Equal(0, game.Player.ChargedStones);
            }
            finally
            {
                LinkPurchase.TestBuyResult = LinkErrorHandle.ResultCode.CANCELED;
            }
        }
    }

    /// <summary>Nothing was ever paid for, so a restore has nothing to restore.</summary>
    [Fact]
    public void Restore_WithNothingBought_SaysThereIsNothingToRestore()
    {
        using (GameFixture game = StartGame())
        {
            new RestoreRoutine().Run();
            GameFixture.Pump(() => Find(SystemDialog) != null);
            Assert.Contains(LANRIVEX.Tables.String.ConvertString(393821), Text(SystemDialog + "/text1"));
            Assert.Equal(0, G.UserInfo.stone.GetChargedStone());
        }
    }

    /// <summary>
    /// The store as the lobby's buttons open it (StoreControlTask): a stone product bought from its detail is
    /// answered unpaid and gives nothing; an exchange-tab item spends the hero points, gives the item and closes its
    /// detail; the limited store, which the lobby shows while a pack is for sale, lists the pack's stones.
    /// </summary>
    [Fact]
    public void Store_FromTheLobby_BuyingStaysUnpaid_ExchangeSpendsPointsAndClosesTheDetail()
    {
        using (GameFixture game = StartGame())
        {
            // The points the exchange's buy button weighs the price against, read as the lobby reads them.
            G.StackedItemInventory.UpdateInventory((list, type) => { });
            GameFixture.Pump(() => !G.StackedItemInventory.IsUpdate);
            bool updated = false;
            G.taskScheduler.SendMessage(TaskType.StoreControlTask, StoreControlTask.MessageID_UpdateLineup, new Action(() => updated = true));
            GameFixture.Pump(() => updated);
            G.taskScheduler.SendMessage(TaskType.StoreControlTask, StoreControlTask.MessageID_OpenNormal, new Action(() => { }));
            TapWhenShown("pre_Pnl_Store_Top/list0/button1");
            TapWhenShown("pre_Pnl_Store_Top/scrollview/node0/grid0/pre_Grp_store_banner(Clone)/button0");
            TapWhenShown("pre_Pnl_Store_Check/button1");
            GameFixture.Pump(() => Find(SystemDialog) != null);
            Assert.Contains(LANRIVEX.Tables.String.ConvertString(393822), Text(SystemDialog + "/text1"));
            GameFixture.Tap(SystemDialog + "/list0/button0");
            Assert.Equal(0, game.Player.ChargedStones);
            Assert.Equal(500, game.Server.State.FreeStones);

            GameFixture.Tap("pre_Pnl_Store_Check/button0");
            GameFixture.Pump(() => Find("pre_Pnl_Store_Check") == null);
            int hero = (int)Constants.STACKED_ITEM_MASTER_ID_STORE_POINT_HERO;
            int points = game.Server.State.Count(hero);
            int items = game.Player.Items.Count;
            TapWhenShown("pre_Pnl_Store_Top/list0/button2");
            TapWhenShown("pre_Pnl_Store_Top/scrollview/node1/grid1/pre_Grp_store_banner(Clone)/button0");
            TapWhenShown("pre_Pnl_Store_Check/button1");
            GameFixture.Pump(() => game.Server.State.Count(hero) != points);
            GameFixture.Pump(() => Find("pre_Pnl_Store_Check") == null);
            Assert.Equal(points - 100, game.Server.State.Count(hero));
            Assert.Equal(items + 1, game.Player.Items.Count);

            Assert.True((bool)G.taskScheduler.SendMessage(TaskType.StoreControlTask, StoreControlTask.MessageID_HasMerdalForLimited, null));
            G.taskScheduler.SendMessage(TaskType.StoreControlTask, StoreControlTask.MessageID_OpenLimited, new Action(() => { }));
            GameFixture.Pump(() => Find("pre_Pnl_Limited_Store/scrollview/grid/pre_Grp_item_list(Clone)/text0") != null);
            Assert.Contains("300", Text("pre_Pnl_Limited_Store/scrollview/grid/pre_Grp_item_list(Clone)/text0"));
            Assert.Empty(game.Exceptions);
        }
    }

    /// <summary>
    /// After the gacha's "Shop" (the stone store StoreTask opens, with a store's panels of its own), the lobby's store
    /// answers the taps of its paths: a path takes the shown one of the panels of a name.
    /// </summary>
    [Fact]
    public void Store_FromTheLobbyAfterTheGachasShop_AnswersTheTapsOfItsPaths()
    {
        using (GameFixture game = StartGame())
        {
            G.taskScheduler.SendMessage(TaskType.StoreTask, StoreTask.MessageID_OpenSpecialStore, new CommonSpecialStoreData(eSTORE_TYPE.STONE, null));
            GameFixture.Pump(() => Find("pre_Pnl_Store_Top_NoTab") != null);
            bool updated = false;
            G.taskScheduler.SendMessage(TaskType.StoreControlTask, StoreControlTask.MessageID_UpdateLineup, new Action(() => updated = true));
            GameFixture.Pump(() => updated);
            G.taskScheduler.SendMessage(TaskType.StoreControlTask, StoreControlTask.MessageID_OpenNormal, new Action(() => { }));
            GameFixture.Frames(30);
            GameFixture.Tap("pre_Pnl_Store_Top/list0/button1");
            GameFixture.Frames(30);
            GameFixture.Tap("pre_Pnl_Store_Top/scrollview/node0/grid0/pre_Grp_store_banner(Clone)/button0");
            Assert.Empty(game.Exceptions);
        }
    }

    static List<ExchangeStoreLineup> ListLineups()
    {
        List<ExchangeStoreLineup> lineups = null;
        new ListExchangeRoutine(list => lineups = list).Run();
        GameFixture.Pump(() => lineups != null);
        return lineups;
    }

    /// <summary>
    /// An exchange spends its price in hero points (the game's count too) and gives the item, which the game's
    /// list then shows; a lineup of a total limit, once sold out, is no longer listed.
    /// </summary>
    [Fact]
    public void Exchange_SpendsHeroPointsAndGivesTheItem_SoldOutLineupIsNoLongerListed()
    {
        using (GameFixture game = StartGame())
        {
            int hero = (int)Constants.STACKED_ITEM_MASTER_ID_STORE_POINT_HERO;
            G.StackedItemInventory.UpdateInventory((list, type) => { });
            GameFixture.Pump(() => !G.StackedItemInventory.IsUpdate);
            uint points = G.StackedItemInventory.GetCount((uint)hero);
            ExchangeStoreLineup crystal = ListLineups().Find(lineup => lineup.LineupId == 3);
            int crystals = game.Server.State.Count(crystal.Item.Id);

            bool? exchanged = null;
            new BuyExchangeRoutine(crystal, succeeded => exchanged = succeeded).Run();
            GameFixture.Pump(() => exchanged != null);

            Assert.True(exchanged);
            Assert.Equal(points - 300, G.StackedItemInventory.GetCount((uint)hero));
            Assert.Equal((int)points - 300, game.Server.State.Count(hero));
            Assert.Equal(crystals + 1, game.Server.State.Count(crystal.Item.Id));
            // The game's own list takes the item in at once, as the item box reads it.
            G.StackedItemInventory.UpdateInventory((list, type) => { });
            GameFixture.Pump(() => !G.StackedItemInventory.IsUpdate);
            Assert.Equal((uint)crystals + 1, G.StackedItemInventory.GetCount((uint)crystal.Item.Id));
            Assert.DoesNotContain(ListLineups(), lineup => lineup.LineupId == 3);
        }
    }
}
