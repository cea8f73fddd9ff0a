using System;
using System.Collections.Generic;
using System.Linq;
using GameServer;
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
}
