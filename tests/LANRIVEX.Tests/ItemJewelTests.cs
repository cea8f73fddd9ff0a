/*
 * Runs item and jewel features end to end against the in-process server. Each test builds its own
 * GameFixture, so it starts with a newly registered player, read tables and filled inventories. It
 * then drives the game's tasks, controllers or UI paths with scheduler messages and Host-style
 * taps, and pumps frames until the expected state appears. Finally it compares the client's gold,
 * levels and inventories with what the server's state holds. Helpers find owned items by master
 * id, re-read inventories, and overwrite the campaign model's private list so prices and
 * experience can be checked with and without campaigns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GameServer;
using LANRIVEX.Api;
using LANRIVEX.Tables;
using LANRIVEX.Task;
using Xunit;

/// <summary>Items (enhance, evolve, sell, lock) and jewels (equip, release, enhance, sell) against the server stand-in.</summary>
[Collection("Engine")]
public class ItemJewelTests : IDisposable
{
    /// <summary>
    /// Master ids the registered player is expected to own. Owned and OwnedJewel fail the test if
    /// the player has none of a given master.
    /// </summary>
    const uint BRONZE_SWORD = 65792;
    const uint IRON_SWORD = 131328;
    const uint STEEL_SWORD = 196864;
    const uint COPPER_RING = 302055680;
    const uint LEATHER_HELM = 201392384;
    const uint TRAINING_STONE = 352387328;
    const ushort RUBY = 1;
    const ushort DIAMOND = 2;

    /// <summary>
    /// xUnit makes a new instance of the test class for each test, so every test gets its own
    /// server, player, scheduler and inventories.
    /// </summary>
    readonly GameFixture m_game = new GameFixture();

    public void Dispose()
    {
        // SetCampaigns with no arguments writes an empty list into G.CampaignModel, which the
        // fixture's Dispose does not touch. Without it, a campaign set by one test would still
        // change prices and experience in the next.
        SetCampaigns();
        m_game.Dispose();
    }

    static ItemInfo Owned(uint masterId)
    {
        // Returns the first match in inventory order. First throws when nothing matches, which
        // fails the test.
        return G.ItemInventory.Inventory.First(item => item.MasterItemId == masterId);
    }

    static List<ulong> OwnedIds(uint masterId, int count)
    {
        // Ids come in inventory order. If fewer than count are owned, Take returns fewer ids
        // without failing.
        return G.ItemInventory.Inventory.Where(item => item.MasterItemId == masterId).Take(count).Select(item => item.Id).ToList();
    }

    static JewelInfo OwnedJewel(ushort masterId)
    {
        return G.JewelInventory.Inventory.First(jewel => jewel.MasterJewelId == masterId);
    }

    /// <summary>The campaigns running today (campaign/list's reply as the model keeps it).</summary>
    static void SetCampaigns(params (int Type, int Rate)[] campaigns)
    {
        // Times are unix seconds from the game clock. Each campaign runs from a minute ago to an
        // hour ahead, so it is in force for the whole test. The empty DayOfWeeks list is what the
        // enhance-price test relies on to count as today's campaign.
        int now = (int)DateTimeExtensions.DateTimeToUnixTime(G.gameDateTime.Now);
        List<CampaignInfo> list = campaigns.Select(c => new CampaignInfo(new ActiveCampaign { Type = c.Type, StartAt = now - 60, EndAt = now + 3600, DayOfWeeks = new List<int>(), EffectRateNullable = c.Rate })).ToList();
        // Replaces the whole private list, so campaigns set earlier are dropped. If the field were
        // renamed, GetField would return null and the SetValue call would throw.
        typeof(CampaignModel).GetField("campaignInfoList", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(G.CampaignModel, list);
    }

    [Fact]
    public void Enhance_ThroughTheTask_TakesAtMostTheMaximumMaterials_AndTheServerKeepsGoldAndLevel()
    {
        m_game.AddDialogs();
        ItemInfo sword = Owned(BRONZE_SWORD);
        ItemEnhanceTask task = new ItemEnhanceTask();
        G.taskScheduler.AddTask(task);
        GameFixture.Frames(10);
        G.taskScheduler.SendMessage(TaskType.ItemEnhance, ItemEnhanceTask.MessageID_SetEnhanceBase, sword.Id);
        Assert.Equal((int)ItemEnhanceTask.UIStateType.EnhanceDetail, task.CurrentUIState.Value);
        G.taskScheduler.SendMessage(TaskType.ItemEnhance, ItemEnhanceTask.MessageID_OpenSelectMaterialPanel, null);

        // Offers one stone more than the maximum. The task must ignore the extra one, so the
        // player must own at least maximum + 1 stones for the count check to mean anything.
        foreach (ulong id in OwnedIds(TRAINING_STONE, Constants.ENHANCEMENT_MATERIAL_AMOUNT_MAXIMUM + 1))
            G.taskScheduler.SendMessage(TaskType.ItemEnhance, ItemEnhanceTask.MessageID_SetMaterial, id);
        Assert.Equal(Constants.ENHANCEMENT_MATERIAL_AMOUNT_MAXIMUM, task.materialIds.Count);
        // The list is cleared and exactly two stones are chosen, and the expected level and price
        // below are computed from those two.
        G.taskScheduler.SendMessage(TaskType.ItemEnhance, ItemEnhanceTask.MessageID_ClearMaterials, null);
        List<ulong> stones = OwnedIds(TRAINING_STONE, 2);
        stones.ForEach(id => G.taskScheduler.SendMessage(TaskType.ItemEnhance, ItemEnhanceTask.MessageID_SetMaterial, id));

        // Deciding the materials returns the task to the detail view, where the enhance is
        // confirmed.
        G.taskScheduler.SendMessage(TaskType.ItemEnhance, ItemEnhanceTask.MessageID_DecisionMaterials, null);
        Assert.Equal((int)ItemEnhanceTask.UIStateType.EnhanceDetail, task.CurrentUIState.Value);

        // The expected result and gold are computed before the request, while the sword is
        // unchanged and the stones still exist.
        ItemInfo expected = sword.CalcEnhancedItemInfo(stones);
        uint gold = G.UserInfo.gold - ItemTaskUtils.CalcItemEnhancePrice(sword, 2);
        G.taskScheduler.SendMessage(TaskType.ItemEnhance, ItemEnhanceTask.MessageID_ConfirmAndExecEnhance, null);
        // The reply is in once the task has moved on, either back to material selection or into
        // the animation.
        GameFixture.Pump(() => task.CurrentUIState.Value == (int)ItemEnhanceTask.UIStateType.SelectMaterial || task.CurrentUIState.Value == (int)ItemEnhanceTask.UIStateType.EnhanceAnimation);

        // The gold and the level the client shows are the server's, read back.
        ItemState kept = m_game.Player.Items[sword.Id];
        // The two gold checks compare the client against both the price the client computed and
        // the server's own total.
        Assert.Equal(gold, G.UserInfo.gold);
        Assert.Equal(m_game.Server.State.Gold, (int)G.UserInfo.gold);
        // After an excellent enhance the server's level is above the client's calculation.
        // Otherwise the two must match exactly.
        if (!task.isExcellentLastEnhance)
            Assert.Equal(expected.Level, kept.Level);
        Assert.True(kept.Level > expected.Level || !task.isExcellentLastEnhance);
        // The server deletes every stone it consumed.
        Assert.All(stones, id => Assert.False(m_game.Player.Items.ContainsKey(id)));
        // As in Refresh, IsUpdate is set before UpdateInventory so the list is read from the
        // server again. The sword's level is then compared with what the server keeps.
        G.ItemInventory.IsUpdate = true;
        bool done = false;
        G.ItemInventory.UpdateInventory((items, type) => done = true);
        GameFixture.Pump(() => done);
        Assert.Equal(kept.Level, Owned(BRONZE_SWORD).Level);
        // The task empties its material list once the enhancement is done.
        Assert.Empty(task.materialIds);
    }

    /// <summary>Takes the client's inventories from the server again.</summary>
    static void Refresh()
    {
        // Both inventories are marked before reading. The stacked inventory is read inside the
        // item inventory's callback, so done is set only after both replies.
        G.ItemInventory.IsUpdate = true;
        G.StackedItemInventory.IsUpdate = true;
        bool done = false;
        G.ItemInventory.UpdateInventory((items, type) => G.StackedItemInventory.UpdateInventory((stacked, stackedType) => done = true));
        GameFixture.Pump(() => done);
    }

    [Fact]
    public void Evolve_ThroughTheTask_PaysGoldAndCrystals_AndTheServerKeepsTheStage()
    {
        ItemInfo sword = Owned(IRON_SWORD);
        // Changes the level in the server's state only. Refresh then carries it into the client,
        // and the expected gold is taken from that refreshed copy.
        m_game.Player.Items[sword.Id].Level = 30;
        ulong steel = m_game.Server.State.NewItem((int)STEEL_SWORD).Id;
        Refresh();
        uint gold = G.UserInfo.gold - Owned(IRON_SWORD).CalcEvolvePrice();
        G.taskScheduler.AddTask(new ItemEvolveTask(0));
        GameFixture.Frames(5);
        // An N item is at its evolution limit, the SR steel sword has no evolve pattern: their detail does not
        // open; the R sword's does.
        G.taskScheduler.PostMessage(TaskType.ItemEvolve, TaskEventId.SELECT_ITEM, Owned(BRONZE_SWORD).Id);
        // Both selections are posted before any frame runs, so the two frames check that neither
        // one opened the mix panel.
        G.taskScheduler.PostMessage(TaskType.ItemEvolve, TaskEventId.SELECT_ITEM, steel);
        GameFixture.Frames(2);
        Assert.Null(Find("pre_Pnl_EvolveMix"));
        G.taskScheduler.PostMessage(TaskType.ItemEvolve, TaskEventId.SELECT_ITEM, sword.Id);
        GameFixture.Frames(2);
        Assert.NotNull(Find("pre_Pnl_EvolveMix"));
        // The request is posted, and the wait needs the gold, the evolution stage and a finished
        // stacked-inventory read all at once.
        G.taskScheduler.PostMessage(TaskType.ItemEvolve, ItemEvolveTask.MessageID_ExecEvolve, sword.Id);
        // The task takes both inventories again after the reply.
        GameFixture.Pump(() => G.UserInfo.gold == gold && Owned(IRON_SWORD).Evolution == 1 && !G.StackedItemInventory.IsUpdate);
        // Two more frames let the task finish handling the reply before the server is compared.
        GameFixture.Frames(2);

        Assert.Equal(1, m_game.Player.Items[sword.Id].Evolution);
        Assert.Equal(m_game.Server.State.Gold, (int)G.UserInfo.gold);
        // The server holds none of the evolution crystal after the evolve.
        Assert.Equal(0, m_game.Server.State.Count(PlayerState.EVOLUTION_CRYSTAL_ID));
        // The next stage's cap: 50 for R, its last: the detail closes to the list.
        Assert.Equal(50, Owned(IRON_SWORD).GetMaxLevelCurrentEvolve());
        // Ten frames give the detail time to close back to the list.
        GameFixture.Frames(10);
        Assert.Null(Find("pre_Pnl_EvolveMix"));
    }

    [Fact]
    public void Sale_ThroughTheTask_SellsTheTappedItemsAfterTheConfirmation()
    {
        GameFixture.Dialogs dialogs = m_game.AddDialogs();
        G.taskScheduler.AddTask(new ItemMultipleSellTask());
        GameFixture.Frames(5);
        List<ItemInfo> sale = new List<ItemInfo> { Owned(COPPER_RING), Owned(LEATHER_HELM) };
        // The expected gold is the client-side sum of the two sell prices.
        uint gold = G.UserInfo.gold + (uint)sale.Sum(item => item.SellPrice());
        sale.ForEach(item => G.taskScheduler.PostMessage(TaskType.ItemSell, (ushort)eTaskEventID.ITEM_TAP, item));
        G.taskScheduler.PostMessage(TaskType.ItemSell, (ushort)eTaskEventID.ITEM_ENHANCE_SELL_CONFIRM, null);
        GameFixture.Frames(2);
        // Tapping ok runs that button's action at once, which sends the sale.
        dialogs.Tap(CommonModalWindowData.eBUTTONCAPTION.ok);
        GameFixture.Pump(() => G.UserInfo.gold == gold);

        Assert.Equal(m_game.Server.State.Gold, (int)G.UserInfo.gold);
        Assert.All(sale, item => Assert.False(m_game.Player.Items.ContainsKey(item.Id)));
        // The client inventory drops the sold items as well as the server.
        Assert.All(sale, item => Assert.Null(G.ItemInventory.Inventory.GetItemInfoById(item.Id)));
    }

    [Fact]
    public void Lock_ThroughItemApi_OneRequestAtATime_AndALockedItemIsNoMaterial()
    {
        ItemInfo ring = Owned(COPPER_RING);
        int calls = 0;
        // Lock and unlock are sent back to back. Only one callback comes in, and the server ends
        // locked, so the second call is dropped while the first is out.
        G.ItemInventory.ItemApi.ApiItemGuard(ring.Id, true, info => calls++);
        G.ItemInventory.ItemApi.ApiItemGuard(ring.Id, false, info => calls++);
        GameFixture.Pump(() => calls > 0);
        GameFixture.Frames(5);

        Assert.Equal(1, calls);
        Assert.True(m_game.Player.Items[ring.Id].Guard);
        Assert.True(Owned(COPPER_RING).IsItemGuarded);
        // A locked item is not recommended as an enhancement material.
        Assert.False(Owned(BRONZE_SWORD).IsRecommendedMaterial(Owned(COPPER_RING)));
        // The server refuses an enhance that uses the locked ring. The expected error code is
        // looked up by its name in the server's state.
        ApiBase refused = GameFixture.Call(new ApiItemEnhance(new ItemEnhanceRequest { BaseItemId = Owned(BRONZE_SWORD).Id, MaterialItemIds = new List<ulong> { ring.Id } }));
        Assert.Equal(m_game.Server.State.ErrorCode("invalid_material_item"), refused.m_errorCode);
    }

    [Fact]
    public void JewelSale_WarnsForRareJewelsAndTheGoldLimit_BeforeItSells()
    {
        GameFixture.Dialogs dialogs = m_game.AddDialogs();
        GameFixture.Frames(1);
        JewelSellConfirmController controller = new JewelSellConfirmController();
        controller.Initialize();
        List<JewelInfo> sale = G.JewelInventory.Inventory.ToList();
        // Gold 1 below its limit: the sale's gold would pass it.
        m_game.Server.State.Add(m_game.Server.State.Int("stacked_item.master_id.gold"), (int)Constants.STACKED_ITEM_MAXIMUM_GOLD - 1 - m_game.Server.State.Gold);
        // The server's gold stack is raised to one below the maximum, and the client's copy is set
        // by hand to the same value because it is not read again.
        G.UserInfo.gold = Constants.STACKED_ITEM_MAXIMUM_GOLD - 1;
        bool sold = false;
        // Open brings up the sell panel, which is found by its type to press its sell button.
        controller.Open(sale, () => sold = true);
        // The sell button of the panel the controller opened.
        UnityEngine.Object.FindObjectOfType<Pnl_GemSellComponent>().OnSellDecide();

        // The amethyst is R: first the rarity warning, then the gold limit's, then the sale.
        Assert.Equal(LANRIVEX.Tables.String.ConvertString(394318), dialogs.Shown[0].text);
        // The jewels are all still on the server between the two dialogs, so nothing is sent until
        // the second ok.
        dialogs.Tap(CommonModalWindowData.eBUTTONCAPTION.ok);
        Assert.Equal(LANRIVEX.Tables.String.ConvertString(394329), dialogs.Shown[1].text);
        Assert.Equal(sale.Count, m_game.Player.Jewels.Count);
        dialogs.Tap(CommonModalWindowData.eBUTTONCAPTION.ok);
        GameFixture.Pump(() => sold);
        Assert.Empty(m_game.Player.Jewels);
        Assert.Empty(G.JewelInventory.Inventory);
        // The gold ends at exactly the maximum even though the sale would pass it.
        Assert.Equal((int)Constants.STACKED_ITEM_MAXIMUM_GOLD, (int)G.UserInfo.gold);
    }

    [Fact]
    public void JewelEquipAndRelease_ThroughTheControllers_AreKeptByTheServer()
    {
        ItemInfo sword = Owned(BRONZE_SWORD);
        JewelInfo ruby = OwnedJewel(RUBY);
        bool done = false;
        // Sends the equip request. The callback marks the reply handled.
        new JewelSetContoller().AttachJewelEquipmentItemApi(sword.Id, ruby, () => done = true);
        GameFixture.Pump(() => done);

        // The ruby's master names socket 1: the first of the item's four.
        Assert.Equal(ruby.Id, m_game.Player.Items[sword.Id].Jewels[1]);
        // The server's jewel map is keyed by socket number from 1, while the client's JewelIds are
        // indexed from 0.
        Assert.Equal(ruby.Id, Owned(BRONZE_SWORD).JewelIds[0]);
        Assert.True(G.JewelInventory.Inventory.GetItemInfoById(ruby.Id).IsEquip);

        // Released, it costs the releasing cost of its rarity (N).
        uint gold = G.UserInfo.gold;
        // The client's gold before the release is the base for the cost check.
        done = false;
        new JewelTopController().RemoveJewelFromItem(Owned(BRONZE_SWORD), ruby, () => done = true);
        GameFixture.Pump(() => done);
        Assert.Empty(m_game.Player.Items[sword.Id].Jewels);
        Assert.Equal(gold - (uint)Constants.JEWEL_RELEASING_COST_N, G.UserInfo.gold);
        Assert.Equal(m_game.Server.State.Gold, (int)G.UserInfo.gold);
        Assert.False(G.JewelInventory.Inventory.GetItemInfoById(ruby.Id).IsEquip);
    }

    /// <summary>
    /// The path of the character menu panel below the UI root.
    /// </summary>
    const string MENU = "pre_Pnl_Chatacter-Top/";

    static UnityEngine.GameObject Find(string path)
    {
        // Looks up the path below the UI root and returns null for an object that is missing or
        // inactive, so a hidden panel counts as closed.
        UnityEngine.Transform found = UnityEngine.GameObject.Find(UIManager.UI_ROOT_NAME).transform.Find(path);
        return found != null && found.gameObject.activeInHierarchy ? found.gameObject : null;
    }

    /// <summary>
    /// The character menu as the footer opens it for a player past the tutorial (its item and jewel buttons
    /// open), with the tables and campaigns the lobby has read.
    /// </summary>
    GameFixture.Dialogs OpenMenu()
    {
        // Loads the jewel table and the campaign table the lobby would have read. It then marks
        // the tutorial stage cleared on the server and reads the area info again so the client
        // sees the clear.
        GameFixture.LoadTables("JewelInventoryUtilTable");
        G.CampaignModel.InitializeCampaignTable();
        m_game.Player.StageClears[m_game.Server.State.Int("tutorial.master_stage_id")] = 1;
        bool read = false;
        new RequestAreaInfo(ApiErrorConfig.eSCREENID.UNSUPPORTED, () => read = true);
        GameFixture.Pump(() => read);
        GameFixture.Dialogs dialogs = m_game.AddDialogs();
        G.taskScheduler.AddTask(new HeaderFooterTask(), 50);
        int lists = 0;
        using (UniRx.ObservableExtensions.Subscribe(G.rpCharactersEquipmentInfo, characters => lists++))
        {
            G.taskScheduler.AddTask(new CharacterMenuTask(G.UserInfo.leaderJobCode));
            // The using disposes the subscription after the wait. Asking for a second delivery
            // makes the wait see a list that arrives after the menu task starts, not only the
            // first.
            GameFixture.Pump(() => lists > 1);
        }
        // The models are in the swipe view once their parts are loaded.
        ChangeSwipeCharacterView swipe = Find(MENU + "Grp_characters").GetComponent<ChangeSwipeCharacterView>();
        // The swipe view must have its models linked and be still before the menu is tapped.
        GameFixture.Pump(() => swipe.IsModelLinkEnd && !swipe.IsMoving);
        return dialogs;
    }

    [Fact]
    public void Jewels_FromTheMenu_SetARubyInTheSword_ThenEnhanceIt()
    {
        OpenMenu();
        // As after the login: no jewels read yet (only the lobby's chat would read them).
        G.JewelInventory = new JewelInventory();
        // The jewel inventory is replaced with an empty one, so opening the gem screen must read
        // the jewels itself.
        GameFixture.Tap(MENU + "Btn_gem");
        const string ICON = "grid/ItemIcon_000/";
        GameFixture.Pump(() => Find("pre_Pnl_Mix_baseSelect/" + ICON) != null && !LoadTaskManager.IsLoading());
        GameFixture.Tap("pre_Pnl_Mix_baseSelect/" + ICON + "pre_Btn_ItemIcon_Equip(Clone)");
        GameFixture.Frames(5);
        // The jewels are read before the screen.
        Assert.Equal(m_game.Player.Jewels.Count.ToString(), Find("pre_Pnl_GemTop/list1/list0/text0").GetComponent<UILabel>().text);
        // The first label shows the server's jewel count, and the item detail shows the sword's
        // master name id.
        Assert.Equal(Owned(BRONZE_SWORD).Master.name_str_id, Find("pre_Pnl_GemTop/list0/node0/pre_Grp_itemGemDetail(Clone)/list0/text0").GetComponent<UILabel>().text);

        // The ruby series, its one jewel, set, and the change confirmed.
        GameFixture.Tap("pre_Pnl_GemTop/list1/scrollview/grid/pre_Btn_gemType(Clone)(01)");
        GameFixture.Frames(10);
        // The gem type button ending in (01) opens the ruby list. Its one jewel is chosen, set
        // with button4 and confirmed with button1.
        GameFixture.Tap("pre_Pnl_GemSet/" + ICON + "pre_Btn_ItemIcon_GemParam(Clone)");
        GameFixture.Tap("pre_Pnl_GemSet/button4");
        GameFixture.Tap("pre_Pnl_GemChange/button1");
        ulong sword = Owned(BRONZE_SWORD).Id;
        JewelInfo ruby = OwnedJewel(RUBY);
        // The wait needs the ruby in one of the server's sockets and first in the client's socket
        // list.
        GameFixture.Pump(() => m_game.Player.Items[sword].Jewels.ContainsValue(ruby.Id) && Owned(BRONZE_SWORD).JewelIds[0] == ruby.Id);

        // Back on the top by the socket row, the ruby in socket 1 is enhanced: its cost is paid either way.
        GameFixture.Tap("pre_Pnl_GemSet/node0/pre_Grp_GemSocket(Clone)/button0");
        // The socket row's button goes back to the top, which then shows the ruby's name.
        GameFixture.Frames(10);
        Assert.Equal(ruby.Master.name, Find("pre_Pnl_GemTop/list0/list0/text0").GetComponent<UILabel>().text);
        uint gold = G.UserInfo.gold - G.JewelInventory.Util.EnhanceModel.CalcJewelEnhancePrice(ruby);
        // button0 opens the power-up and button1 on it sends the enhance. The price is expected
        // whatever level comes out.
        GameFixture.Tap("pre_Pnl_GemTop/list0/list0/button0");
        GameFixture.Tap("pre_Pnl_GemPowerUp/button1");
        GameFixture.Pump(() => G.UserInfo.gold == gold);
        int level = m_game.Player.Jewels[ruby.Id].Level;
        // The level comes from the server, and the screen must show it with its button enabled
        // again.
        GameFixture.Pump(() => OwnedJewel(RUBY).Level == level && Find("pre_Pnl_GemPowerUp/button0").GetComponent<UIButton>().isEnabled);
        Assert.Equal(m_game.Server.State.Gold, (int)G.UserInfo.gold);
        Assert.Equal(level.ToString(), Find("pre_Pnl_GemPowerUp/list0/node0/pre_Btn_ItemIcon_Gem(Clone)/label0").GetComponent<UILabel>().text);
    }

    [Fact]
    public void JewelRelease_IsRefusedWithoutAFreeJewelSlot_OrWithoutItsCost()
    {
        ItemInfo sword = Owned(BRONZE_SWORD);
        JewelInfo ruby = OwnedJewel(RUBY);
        bool done = false;
        // The ruby is equipped through the controller before the menu opens, so the enhance task
        // starts with it in a socket.
        new JewelSetContoller().AttachJewelEquipmentItemApi(sword.Id, ruby, () => done = true);
        GameFixture.Pump(() => done);
        GameFixture.Dialogs dialogs = OpenMenu();
        // The jewel task is added directly with the sword. The wait checks the label both for
        // existence and for the ruby's name.
        G.taskScheduler.AddTask(new JewelEnhanceTask(Owned(BRONZE_SWORD)));
        GameFixture.Pump(() => Find("pre_Pnl_GemTop/list0/list0/text0") != null && Find("pre_Pnl_GemTop/list0/list0/text0").GetComponent<UILabel>().text == ruby.Master.name);

        // 99 gold, under the N releasing cost: the confirmation, then the lack of gold; nothing is sent.
        G.UserInfo.gold = (uint)Constants.JEWEL_RELEASING_COST_N - 1;
        // button1 is the release. With too little gold, the cost confirmation comes first and the
        // lack of gold comes after ok.
        GameFixture.Tap("pre_Pnl_GemTop/list0/list0/button1");
        // The confirmation's text is the N releasing cost followed by the table string.
        Assert.Equal(Constants.JEWEL_RELEASING_COST_N + LANRIVEX.Tables.String.ConvertString(394322), dialogs.Shown[0].text);
        dialogs.Tap(CommonModalWindowData.eBUTTONCAPTION.ok);
        Assert.Equal(LANRIVEX.Tables.String.ConvertString(394321), dialogs.Shown[1].text);

        // The unset jewels fill the inventory: the release is refused before its cost is asked.
        G.UserInfo.gold = (uint)m_game.Server.State.Gold;
        // The client gold is set back to the server's so that gold no longer blocks the release.
        int free = G.JewelInventory.InventoryMaxCount() - G.JewelInventory.DisplayInventoryCount();
        // Fills every free slot with client-only diamonds, with ids from 900001 up that the server
        // never sees.
        G.JewelInventory.AddInventory(Enumerable.Range(1, free).Select(i => new JewelInfo(900000UL + (ulong)i, DIAMOND, 1, 0)).ToList());
        GameFixture.Tap("pre_Pnl_GemTop/list0/list0/button1");
        // Only one more dialog, the full-inventory one, appears. The cost confirmation is never
        // shown.
        Assert.Equal(3, dialogs.Shown.Count);
        Assert.Equal(LANRIVEX.Tables.String.ConvertString(394320), dialogs.Shown[2].text);
        GameFixture.Frames(5);
        // The ruby is still in socket 1 on the server, so no release was sent.
        Assert.Equal(ruby.Id, m_game.Player.Items[sword.Id].Jewels[1]);
    }

    [Fact]
    public void Enhance_FromTheMenu_AutoPicksMaterials_AndSkipsToTheResult()
    {
        OpenMenu();
        // The lobby leaves the header's back locked; the enhancement unlocks it.
        HeaderFooterTask.SetEnableReturnButton(false);
        // The header's back button (button1) is tapped on the base selection after the first open.
        GameFixture.Tap(MENU + "Grp_menu/Btn_enhance");
        GameFixture.Pump(() => Find("pre_Pnl_Mix_baseSelect/grid/ItemIcon_000") != null && !LoadTaskManager.IsLoading());
        // The header's back on the base selection goes back to the character menu.
        GameFixture.Tap("Pnl_HeaderFooter/Grp_header/button1");
        GameFixture.Pump(() => Find(MENU + "Grp_characters") != null && !LoadTaskManager.IsLoading());
        ChangeSwipeCharacterView swipe = Find(MENU + "Grp_characters").GetComponent<ChangeSwipeCharacterView>();
        GameFixture.Pump(() => swipe.IsModelLinkEnd && !swipe.IsMoving);
        // Going back removed the enhance task from the scheduler.
        Assert.False(G.taskScheduler.IsTask(TaskType.ItemEnhance));
        GameFixture.Tap(MENU + "Grp_menu/Btn_enhance");
        GameFixture.Pump(() => Find("pre_Pnl_Mix_baseSelect/grid/ItemIcon_000") != null && !LoadTaskManager.IsLoading());
        // The first icon becomes the base, and the equip icon on the detail's list3 opens the
        // material list.
        GameFixture.Tap("pre_Pnl_Mix_baseSelect/grid/ItemIcon_000/pre_Btn_ItemIcon_Equip(Clone)");
        GameFixture.Tap("pre_Pnl_PowerUpMix_AddDetail/list3/button0/pre_Btn_ItemIcon_Equip(Clone)");
        GameFixture.Frames(5);
        ItemEnhanceTask task = (ItemEnhanceTask)G.taskScheduler.GetTask(TaskType.ItemEnhance);
        // An N material picked by hand, then the list cleared and picked by itself.
        GameFixture.Tap("pre_Pnl_PowerUpMix_materialList/grid/ItemIcon_001/pre_Btn_ItemIcon_Equip(Clone)");
        // Exactly one material is chosen by hand, with evolve rarity 0.
        Assert.Equal(0, G.ItemInventory.Inventory.GetItemInfoById(Assert.Single(task.materialIds)).EvolveRarity());
        // button1 clears the list, button0 picks materials by itself and button2 decides them.
        GameFixture.Tap("pre_Pnl_PowerUpMix_materialList/button1");
        GameFixture.Tap("pre_Pnl_PowerUpMix_materialList/button0");
        GameFixture.Tap("pre_Pnl_PowerUpMix_materialList/button2");
        GameFixture.Pump(() => Find("pre_Pnl_PowerUpMix_AddDetail/button0") != null);
        // button0 on the detail sends the enhance.
        GameFixture.Tap("pre_Pnl_PowerUpMix_AddDetail/button0");
        // The skip button shows with the animation, once the server has answered; it ends the animation
        // and the result shows the level the server keeps.
        GameFixture.Pump(() => Find("pre_Pnl_PowerUpMix_Animation/button1") != null);
        // The task is in the animation state by the time the skip button shows.
        Assert.Equal((int)ItemEnhanceTask.UIStateType.EnhanceAnimation, task.CurrentUIState.Value);
        GameFixture.Tap("pre_Pnl_PowerUpMix_Animation/button1");
        GameFixture.Pump(() => task.CurrentUIState.Value == (int)ItemEnhanceTask.UIStateType.EnhanceResult);
        int level = m_game.Player.Items[task.baseItemId.Value].Level;
        // The level must be above 1, so the enhance changed it.
        Assert.True(level > 1);
        GameFixture.Pump(() => Find("pre_Pnl_PowerUpMix_Result/list0/text3").GetComponent<UILabel>().text == level.ToString());

        // A level-up run whose completion plays the next one: that one runs to its end too.
        ItemEnhanceLevelUpAnimation levelUp = Find("pre_Pnl_PowerUpMix_Result").GetComponent<ItemEnhanceLevelUpAnimation>();
        // before is a copy of the result one level lower with no experience, so the animation runs
        // a single level-up.
        ItemInfo after = G.ItemInventory.Inventory.GetItemInfoById(task.baseItemId.Value);
        ItemInfo before = new ItemInfo(after) { Level = (byte)(level - 1), Exp = 0 };
        int completed = 0;
        // The first completion starts a second play with its own copy of before. The test waits
        // until that play completes too.
        levelUp.Play(new ItemInfo(before), after, () => { if (++completed == 1) levelUp.Play(new ItemInfo(before), after, () => completed++); });
        GameFixture.Pump(() => completed == 2);
    }

    [Fact]
    public void Sale_FromTheMenu_DropsAnItemLockedWhileChosen_StaysOnARefusal_AndGoesBack()
    {
        GameFixture.Dialogs dialogs = OpenMenu();
        // The lobby leaves the header's back locked; the sale unlocks it.
        HeaderFooterTask.SetEnableReturnButton(false);
        GameFixture.Tap(MENU + "Grp_menu/Btn_sell");
        GameFixture.Pump(() => Find("pre_Pnl_ItemSaleList/grid/ItemIcon_000") != null && !LoadTaskManager.IsLoading());
        UIButton sell = Find("pre_Pnl_ItemSaleList/button2").GetComponent<UIButton>();
        ItemInfo ring = Owned(COPPER_RING);
        // Tapping the ring chooses it and enables the sell button.
        G.taskScheduler.PostMessage(TaskType.ItemSell, (ushort)eTaskEventID.ITEM_TAP, ring);
        GameFixture.Frames(2);
        Assert.True(sell.isEnabled);
        bool locked = false;
        // Locking the chosen ring through the API disables the sell button again.
        G.ItemInventory.ItemApi.ApiItemGuard(ring.Id, true, info => locked = true);
        GameFixture.Pump(() => locked);
        Assert.False(sell.isEnabled);

        // Locked elsewhere (the server knows, the list not): the refusal says so and the sale stays.
        ItemInfo helm = Owned(LEATHER_HELM);
        // The lock is set only in the server's state, so the client's list still offers the helm.
        m_game.Player.Items[helm.Id].Guard = true;
        G.taskScheduler.PostMessage(TaskType.ItemSell, (ushort)eTaskEventID.ITEM_TAP, helm);
        G.taskScheduler.PostMessage(TaskType.ItemSell, (ushort)eTaskEventID.ITEM_ENHANCE_SELL_CONFIRM, null);
        GameFixture.Frames(2);
        // ok on the confirmation sends the sale. The refusal comes as a second dialog, whose text
        // is checked before close is tapped.
        dialogs.Tap(CommonModalWindowData.eBUTTONCAPTION.ok);
        GameFixture.Pump(() => dialogs.Shown.Count == 2);
        Assert.Equal(LANRIVEX.Tables.String.ConvertString(394323), dialogs.Shown[1].text);
        dialogs.Tap(CommonModalWindowData.eBUTTONCAPTION.close);
        GameFixture.Frames(5);
        // The refusal is not taken as a fatal API error, and the sale list stays open.
        Assert.False(WebRequestManager.IsEmergenceFatalApiError);
        Assert.NotNull(Find("pre_Pnl_ItemSaleList/grid/ItemIcon_000"));

        // The header's back goes to the menu, and the list goes with the sale.
        GameFixture.Tap("Pnl_HeaderFooter/Grp_header/button1");
        // The back button returns to the menu, removes the sell task and destroys the list panel,
        // so even an inactive copy is gone.
        GameFixture.Pump(() => Find(MENU + "Grp_characters") != null && !LoadTaskManager.IsLoading());
        Assert.False(G.taskScheduler.IsTask(TaskType.ItemSell));
        Assert.Null(UnityEngine.GameObject.Find(UIManager.UI_ROOT_NAME).transform.Find("pre_Pnl_ItemSaleList"));
    }

    /// <summary>A long press on an item of the sale list (its detail) does not also choose it.</summary>
    [Fact]
    public void Sale_HoldOnAnItem_DoesNotChooseIt()
    {
        OpenMenu();
        // Host's hold takes its point through an event camera, which the scene lacks without this.
        GameFixture.AddEventCamera();
        GameFixture.Tap(MENU + "Grp_menu/Btn_sell");
        GameFixture.Pump(() => Find("pre_Pnl_ItemSaleList/grid/ItemIcon_000") != null && !LoadTaskManager.IsLoading());
        GameFixture.Hold("pre_Pnl_ItemSaleList/grid/ItemIcon_000/pre_Btn_ItemIcon_Equip(Clone)");
        GameFixture.Frames(2);
        // The sell button stays disabled, so the hold chose nothing.
        Assert.False(Find("pre_Pnl_ItemSaleList/button2").GetComponent<UIButton>().isEnabled);
    }

    [Fact]
    public void JewelSale_ThroughTheConfirmController_PaysItsRarityPrice()
    {
        JewelInfo diamond = OwnedJewel(DIAMOND);
        uint gold = G.UserInfo.gold;
        bool done = false;
        // SellJewel sends the sale directly, without the controller's panel or dialogs.
        new JewelSellConfirmController().SellJewel(new List<JewelInfo> { diamond }, (ids, before, after) => done = true);
        GameFixture.Pump(() => done);

        // The client gold rises by the diamond's client-side sell price and matches the server's
        // total.
        Assert.Equal(gold + diamond.SellPrice(), G.UserInfo.gold);
        Assert.Equal(m_game.Server.State.Gold, (int)G.UserInfo.gold);
        Assert.False(m_game.Player.Jewels.ContainsKey(diamond.Id));
        Assert.Null(G.JewelInventory.Inventory.GetItemInfoById(diamond.Id));
    }

    [Fact]
    public void EnhancePrice_IsTheLevelCostPerMaterial_LessTheCampaignDiscountRoundedUp()
    {
        ItemInfo sword = Owned(BRONZE_SWORD);
        // itemexpdata: rarity 0, level 1 costs 10 a material.
        Assert.Equal(30u, ItemTaskUtils.CalcItemEnhancePrice(sword, 3));
        // A 15% discount on 30 gives 25.5, which is rounded up to 26.
        SetCampaigns((Constants.CAMPAIGN_ITEM_ENHANCING_CONSUMPTION_GOLD_DISCOUNT, 15));
        Assert.Equal(26u, ItemTaskUtils.CalcItemEnhancePrice(sword, 3));
        // One of the same type held on another weekday, listed first, leaves today's in force.
        int now = (int)DateTimeExtensions.DateTimeToUnixTime(G.gameDateTime.Now);
        ((List<CampaignInfo>)typeof(CampaignModel).GetField("campaignInfoList", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(G.CampaignModel))
            .Insert(0, new CampaignInfo(new ActiveCampaign { Type = Constants.CAMPAIGN_ITEM_ENHANCING_CONSUMPTION_GOLD_DISCOUNT, StartAt = now - 60, EndAt = now + 3600, DayOfWeeks = new List<int> { ((int)G.gameDateTime.Now.DayOfWeek + 1) % 7 }, EffectRateNullable = 50 }));
        // Applying the 50% campaign would give 15, so 26 shows the campaign listed for another
        // weekday is skipped.
        Assert.Equal(26u, ItemTaskUtils.CalcItemEnhancePrice(sword, 3));
    }

    [Fact]
    public void EnhanceExperience_PerMaterialFormula_ThenTheLevelWalk()
    {
        ItemInfo sword = Owned(BRONZE_SWORD);
        ItemInfo stone = Owned(TRAINING_STONE);
        // floor((500 + 500 × 0.08 × 1) × 1.5): an N enhancement material's ratio, no category in common.
        Assert.Equal(810u, sword.GetExperience(stone));
        // floor((10 + 10 × 0.08) × 1.5) for an N equipment.
        Assert.Equal(16u, sword.GetExperience(Owned(COPPER_RING)));

        // Level n takes 10 × n: 810 passes levels 1 to 12 (780), 30 is left.
        ItemInfo enhanced = sword.CalcEnhancedItemInfo(new List<ulong> { stone.Id });
        Assert.Equal(13, enhanced.Level);
        Assert.Equal(30, enhanced.Exp);

        // A +50% experience campaign: ceil(810 × 1.5) = 1215 passes levels 1 to 15 (1200).
        SetCampaigns((Constants.CAMPAIGN_ITEM_ENHANCEMENT_EXP_UP, 50));
        // 1215 less the 1200 spent leaves the 15 asserted, at level 16.
        enhanced = sword.CalcEnhancedItemInfo(new List<ulong> { stone.Id });
        Assert.Equal(16, enhanced.Level);
        Assert.Equal(15, enhanced.Exp);

        // The walk stops at the stage's cap (30 for N).
        enhanced = sword.CalcEnhancedItemInfo(OwnedIds(TRAINING_STONE, 8));
        // Eight stones bring 6480 experience, past the 4350 that levels 1 to 29 take, so the walk
        // reaches the cap.
        Assert.Equal(30, enhanced.Level);
        Assert.True(enhanced.IsLevelMax());
    }

    [Fact]
    public void EvolvePrice_IsTheNextStageTimesTheRarityRatioTimes1000_LessTheDiscount()
    {
        ItemInfo sword = Owned(IRON_SWORD);
        // At stage 0 the next stage is 1, so the price is 1000. At stage 1 it is 2000, and 25% off
        // that gives 1500.
        Assert.Equal(1000u, sword.CalcEvolvePrice());
        sword.Evolution = 1;
        Assert.Equal(2000u, sword.CalcEvolvePrice());
        SetCampaigns((Constants.CAMPAIGN_ITEM_EVOLVING_CONSUMPTION_GOLD_DISCOUNT, 25));
        Assert.Equal(1500u, sword.CalcEvolvePrice());
    }

    [Fact]
    public void ItemIcon_ReusedAfterALockedSlot_ShowsTheItemsImage()
    {
        // The icon component is added to a new copy of the prefab.
        ItemIconComponent icon = UnityEngine.Object.Instantiate(ItemIconComponent.ItemIconPrefab).AddComponent<ItemIconComponent>();
        // The icon first shows a locked slot with no item, then the sword. The texture must be
        // turned back on for the item.
        icon.Initialize(null, true);
        icon.Initialize(Owned(BRONZE_SWORD));
        Assert.True(icon.GetComponent<UITexture>().enabled);
    }

    [Fact]
    public void AutoPick_TakesRecommendedMaterialsOnly_AndStopsAtTheMaxLevel()
    {
        ItemInfo sword = Owned(BRONZE_SWORD);
        // Every owned item other than the sword is a candidate.
        List<ItemInfo> candidates = G.ItemInventory.Inventory.Where(item => item.Id != sword.Id).ToList();
        List<ulong> picked = new ItemEnhanceTaskModel().ChoiceRecommendedMaterials(sword.Id, candidates);
        // The R sword (and what the characters wear) is no recommended material; the picks end at the
        // maximum or with the one that reaches the cap.
        Assert.All(picked, id => Assert.True(sword.IsRecommendedMaterial(G.ItemInventory.Inventory.GetItemInfoById(id))));
        // The R iron sword is among the candidates but is not picked.
        Assert.DoesNotContain(Owned(IRON_SWORD).Id, picked);
        Assert.True(picked.Count == Constants.ENHANCEMENT_MATERIAL_AMOUNT_MAXIMUM || sword.CalcEnhancedItemInfo(picked).IsLevelMax());
        // Dropping the last pick leaves the sword below the cap, so each pick was needed.
        Assert.False(sword.CalcEnhancedItemInfo(picked.Take(picked.Count - 1).ToList()).IsLevelMax());

        // 10 experience below the cap (level 29 takes 290), the first pick reaches it and the picking stops.
        sword.Level = 29;
        sword.Exp = 280;
        picked = new ItemEnhanceTaskModel().ChoiceRecommendedMaterials(sword.Id, candidates);
        Assert.Single(picked);
        Assert.True(sword.CalcEnhancedItemInfo(picked).IsLevelMax());
    }

    [Fact]
    public void EnhanceWarning_ForRareLeveledOrJewelledMaterialsAndAMaxedBase()
    {
        ItemEnhanceTaskModel model = new ItemEnhanceTaskModel();
        ItemInfo sword = Owned(BRONZE_SWORD);
        ItemInfo ring = Owned(COPPER_RING);
        // An N ring at level 1 with no jewels raises no warning.
        Assert.False(model.ContainsImportantToMaterial(sword, new[] { ring }));

        Assert.True(model.ContainsImportantToMaterial(sword, new[] { Owned(IRON_SWORD) }));
        // An R material warns, and its warning text includes the R rarity line.
        Assert.Contains(G.stringsParamHolder.Param<string>(WordID_ETI.WARNING_ENHANCE_MATERIAL_RARITY_R, 1), model.GetEnhanceLabelWarning(sword, new[] { Owned(IRON_SWORD) }));

        ItemInfo leveled = new ItemInfo(ring) { Level = 2 };
        // A copy of the ring at level 2 warns.
        Assert.True(model.ContainsImportantToMaterial(sword, new[] { leveled }));

        ItemInfo jewelled = new ItemInfo(ring);
        // A copy of the ring with a jewel in its first socket warns.
        jewelled.JewelIds[0] = OwnedJewel(RUBY).Id;
        Assert.True(model.ContainsImportantToMaterial(sword, new[] { jewelled }));

        ItemInfo maxed = new ItemInfo(sword) { Level = 30 };
        // A base already at level 30, the N cap, warns even with a plain material.
        Assert.True(model.ContainsImportantToMaterial(maxed, new[] { ring }));
        string text = model.GetEnhanceLabelWarning(maxed, new[] { ring });
        Assert.Contains(G.stringsParamHolder.Param<string>(WordID_ETI.WARNING_ENHANCE_MATERIAL_ALL_MAX, 1), text);
        // The warning text ends with the start-enhance line and a newline.
        Assert.EndsWith(G.stringsParamHolder.Param<string>(WordID_ETI.WARNING_START_ENHANCE, 1) + "\n", text);
    }

    [Fact]
    public void ItemSale_WarnsBeforeTheGoldLimitIsPassed_ThenConfirms()
    {
        GameFixture.Dialogs dialogs = m_game.AddDialogs();
        GameFixture.Frames(1);
        // The controller is built on a new list component on its own object.
        ItemMultipleSellTaskController controller = new ItemMultipleSellTaskController(new UnityEngine.GameObject("List").AddComponent<SelectSellItemIconListComponent>());
        List<ItemInfo> sale = new List<ItemInfo> { Owned(COPPER_RING), Owned(LEATHER_HELM) };

        bool done = false;
        // The stacked inventory is read first. The gold-limit check goes by it, so only it is read
        // again after the server's gold changes.
        G.StackedItemInventory.UpdateInventory((items, type) => done = true);
        GameFixture.Pump(() => done);
        controller.OpenConfirmSellModal(sale, null);
        Assert.Single(dialogs.Shown);
        // With room for the gold, only the plain confirmation shows, naming 2 items and 140 gold
        // in the large value format.
        Assert.Equal(LANRIVEX.Tables.String.Format(395218, 2, string.Format(ValueTextFormat.LargeValueTextFormat, 140)), dialogs.Shown[0].text);

        // Gold 1 below its limit: the 140 the sale brings would pass it.
        m_game.Server.State.Add(m_game.Server.State.Int("stacked_item.master_id.gold"), (int)Constants.STACKED_ITEM_MAXIMUM_GOLD - 1 - m_game.Server.State.Gold);
        // The stacked inventory is marked and read again so the controller sees the gold that is
        // one below the maximum.
        G.StackedItemInventory.IsUpdate = true;
        done = false;
        G.StackedItemInventory.UpdateInventory((items, type) => done = true);
        GameFixture.Pump(() => done);
        controller.OpenConfirmSellModal(sale, null);
        Assert.Equal(LANRIVEX.Tables.String.ConvertString(394329), dialogs.Shown[1].text);
        dialogs.Tap(CommonModalWindowData.eBUTTONCAPTION.ok);
        // After ok on the gold-limit warning, the plain confirmation shows again with the same
        // text as the first.
        Assert.Equal(dialogs.Shown[0].text, dialogs.Shown[2].text);
    }
}
