// Stand-in for the game's servers: item enhancement and evolution, jewels into and out of sockets.
using System;
using System.Collections.Generic;
using System.Linq;
using LANRIVEX.Api;

namespace GameServer
{
    public partial class Server
    {
        /// <summary>The chance (percent) that an enhancement is excellent, which gives half as much experience again.</summary>
        const int EXCELLENT_PERCENT = 10;

        /// <summary>Sockets 1 to 4 take jewels; a jewel of a higher socket is a random jewel.</summary>
        const int NORMAL_SOCKET_MAX = 4;

        static readonly string[] s_jewelRarities = { "n", "hn", "r", "sr", "l", "ll", "unknown" };

        void RegisterItems()
        {
            Add("item/enhance", EnhanceItem);
            Add("item/evolve", EvolveItem);
            Add("item/equip_jewel", EquipJewel);
            Add("item/release_jewel", ReleaseJewel);
        }

        /// <summary>
        /// The materials (1 to enhancement.material_amount.maximum unguarded, unequipped items other than
        /// the base) go; the base gains their experience, and the gold is the base level's cost per material.
        /// </summary>
        ApiResponseBase EnhanceItem(ApiRequest request)
        {
            ItemEnhanceRequest body = request.Read<ItemEnhanceRequest>();
            ItemState baseItem = body != null ? Item(body.BaseItemId) : null;
            if (baseItem == null || PlayerState.Number(State.ItemMaster(baseItem.MasterId), "item_type") != State.Int("item.main_category.equipment"))
                return Error(State.ErrorCode("invalid_base_item"));
            if (body.MaterialItemIds == null || body.MaterialItemIds.Count == 0 || body.MaterialItemIds.Count > State.Int("enhancement.material_amount.maximum") || body.MaterialItemIds.Distinct().Count() != body.MaterialItemIds.Count)
                return Error(State.ErrorCode("invalid_parameters"));
            if (body.MaterialItemIds.Contains(baseItem.Id))
                return Error(State.ErrorCode("base_item_include_material_items"));
            List<ItemState> materials = body.MaterialItemIds.Select(Item).ToList();
            if (materials.Contains(null) || materials.Any(material => material.Guard))
                return Error(State.ErrorCode("invalid_material_item"));
            if (materials.Any(material => Equipped(material.Id)))
                return Error(State.ErrorCode("material_items_include_equipping_item"));
            int cost = State.EnhanceCost(baseItem) * materials.Count;
            if (State.Gold < cost)
                return Error(State.ErrorCode("lack_of_gold"));

            int exp = materials.Sum(material => State.Experience(baseItem, material));
            bool excellent = State.Random.Next(100) < EXCELLENT_PERCENT;
            if (excellent)
                exp = (int)Math.Ceiling(exp * 1.5);
            State.AddExperience(baseItem, exp);
            foreach (ItemState material in materials)
            {
                State.Player.Items.Remove(material.Id);
                foreach (ulong jewelId in material.Jewels.Values)
                    State.Player.Jewels.Remove(jewelId);
            }
            State.Add(State.Int("stacked_item.master_id.gold"), -cost);
            return new ItemEnhanceResponse { Value = new ItemEnhanceResponseData { Item = ItemOf(baseItem), Excellent = excellent, Cost = cost, Gold = State.Gold } };
        }

        /// <summary>An item at its stage's level cap, with a next stage, pays the evolve price and the pattern's stacked items.</summary>
        ApiResponseBase EvolveItem(ApiRequest request)
        {
            ItemEvolveRequest body = request.Read<ItemEvolveRequest>();
            ItemState item = body != null ? Item(body.ItemId) : null;
            if (item == null)
                return Error(State.ErrorCode("item_not_found"));
            List<KeyValuePair<int, int>> materials = State.EvolveMaterials(item);
            if (!State.HasNextEvolution(item) || materials == null)
                return Error(State.ErrorCode("not_exist_next_evolution_stage"));
            if (item.Level < State.MaxLevel(item))
                return Error(State.ErrorCode("cannot_evolve_for_not_max_level"));
            int cost = State.EvolvePrice(item);
            if (State.Gold < cost)
                return Error(State.ErrorCode("lack_of_gold"));
            if (materials.Any(material => State.Count(material.Key) < material.Value))
                return Error(State.ErrorCode("lack_of_materials"));
            foreach (KeyValuePair<int, int> material in materials)
                State.Add(material.Key, -material.Value);
            State.Add(State.Int("stacked_item.master_id.gold"), -cost);
            item.Evolution++;
            return new ItemEvolveResponse { Value = new ItemEvolveResponseData { Cost = cost, Gold = State.Gold } };
        }

        /// <summary>
        /// A loose jewel goes into the socket its master names (1 to 4) of an equipment; a jewel already
        /// there is destroyed.
        /// </summary>
        ApiResponseBase EquipJewel(ApiRequest request)
        {
            ItemEquipJewelRequest body = request.Read<ItemEquipJewelRequest>();
            ItemState item = body != null ? Item(body.ItemId) : null;
            if (item == null)
                return Error(State.ErrorCode("item_not_found"));
            if (PlayerState.Number(State.ItemMaster(item.MasterId), "item_type") != State.Int("item.main_category.equipment"))
                return Error(State.ErrorCode("item_cannot_equip_jewel"));
            JewelState jewel = Jewel(body.JewelId);
            if (jewel == null)
                return Error(State.ErrorCode("jewel_not_found"));
            if (Socketed(jewel.Id))
                return Error(State.ErrorCode("equipped_jewel"));
            int socket = State.Column("gemitemdata", jewel.MasterId, "socket");
            if (body.Socket != socket || socket < 1 || socket > NORMAL_SOCKET_MAX)
                return Error(State.ErrorCode("invalid_jewel_socket"));
            ulong replaced;
            if (item.Jewels.TryGetValue(socket, out replaced))
                State.Player.Jewels.Remove(replaced);
            item.Jewels[socket] = jewel.Id;
            return new ItemEquipJewelResponse { Value = new ItemEquipJewelResponseData { Item = ItemOf(item) } };
        }

        /// <summary>The jewel of a socket goes back to the inventory, for jewel.releasing_cost of its rarity.</summary>
        ApiResponseBase ReleaseJewel(ApiRequest request)
        {
            ItemReleaseJewelRequest body = request.Read<ItemReleaseJewelRequest>();
            ItemState item = body != null ? Item(body.ItemId) : null;
            if (item == null)
                return Error(State.ErrorCode("item_not_found"));
            ulong jewelId;
            if (!item.Jewels.TryGetValue(body.Socket, out jewelId))
                return Error(State.ErrorCode("invalid_jewel_socket"));
            int rarity = State.Column("gemitemdata", State.Player.Jewels[jewelId].MasterId, "rarity");
            int cost = State.Int("jewel.releasing_cost." + s_jewelRarities.First(name => State.Int("jewel.rarity." + name) == rarity));
            if (State.Gold < cost)
                return Error(State.ErrorCode("lack_of_gold"));
            if (State.Player.Jewels.Keys.Count(id => !Socketed(id)) >= State.Int("jewel.maximum"))
                return Error(State.ErrorCode("inventory_jewel_full"));
            item.Jewels.Remove(body.Socket);
            State.Add(State.Int("stacked_item.master_id.gold"), -cost);
            return new ItemReleaseJewelResponse { Value = new ItemReleaseJewelResponseData { Item = ItemOf(item), Gold = State.Gold } };
        }
    }
}
