// Stand-in for the game's servers: what the player has, read back (the area info, the characters, the
// inventories, the blocked users, the avatars).
using System;
using System.Collections.Generic;
using System.Linq;
using LANRIVEX.Api;

namespace GameServer
{
    public partial class Server
    {
        partial void RegisterLists()
        {
            Add("area/info", AreaInfo);
            Add("character/list", request => new CharacterListResponse { Value = new CharacterListResponseData { Characters = State.Player.Characters.Values.Select(CharacterOf).ToList() } });
            Add("inventory/items", request => new InventoryItemsResponse { Value = new InventoryItemsResponseData { Items = State.Player.Items.Values.Select(ItemOf).ToList() } });
            Add("inventory/jewels", request => new InventoryJewelsResponse { Value = new InventoryJewelsResponseData { Jewels = State.Player.Jewels.Values.Select(JewelOf).ToList() } });
            Add("inventory/stacked_items", StackedItems);
            Add("blocking/list", request => new BlockingListResponse { Value = new BlockingListResponseData { BlockingUsers = State.Player.Blocks.Select(code => FriendOf(State.Users[code], 0)).ToList() } });
            Add("user/avatars", Avatars);
            Add("stacked_item/details", StackedItemDetails);
        }

        ApiResponseBase AreaInfo(ApiRequest request)
        {
            Player player = State.Player;
            AreaUserInfo user = new AreaUserInfo
            {
                Name = player.Name,
                Level = player.Level,
                Exp = player.Exp,
                Gold = State.Gold,
                Stones = StonesOf(player),
                Stamina = StaminaNow(),
                LeaderJobCode = player.LeaderJob,
                ItemLimitCount = player.ItemLimitCount,
                GuildId = player.GuildId,
                ArenaRank = State.ArenaRankOf(State.ArenaRate(player)),
                ArenaRate = State.ArenaRate(player),
                ArenaRankingNullable = State.ArenaRanking().IndexOf(player) + 1,
            };
            return new AreaInfoResponse { Value = new AreaInfoResponseData { UserInfo = user, LimitedItems = new List<LimitedItem>(), LoginBonusReceipts = State.LoginBonus(), ArenaInProgress = ArenaInProgress(), Features = State.UnlockedFeatures().Concat(State.ArenaFeatures()).Select(id => new Feature { Id = id }).ToList(),
                BattleInProgress = BattleInProgress() } };
        }

        Stones StonesOf(Player player)
        {
            List<ChargedStone> charged = new List<ChargedStone>();
            if (player.ChargedStones > 0)
                charged.Add(new ChargedStone { StoreType = LANRIVEX.Api.Store.StoreType.GooglePlay, Amount = player.ChargedStones });
            return new Stones { Free = State.Count(State.Int("stacked_item.master_id.free_stone")), Charged = charged };
        }

        /// <summary>The stacked items asked for (all when none are named), gold and free stones among them.</summary>
        ApiResponseBase StackedItems(ApiRequest request)
        {
            InventoryStackedItemsRequest body = request.Read<InventoryStackedItemsRequest>();
            IEnumerable<int> ids = body != null && body.MasterStackedItemIdsNullable != null ? body.MasterStackedItemIdsNullable : State.Player.Stacked.Keys;
            return new InventoryStackedItemsResponse { Value = new InventoryStackedItemsResponseData { StackedItems = ids.Select(id => new StackedItem { MasterStackedItemId = id, Count = State.Count(id) }).ToList() } };
        }

        /// <summary>
        /// Where each stacked item of the master table is found: the stages whose clear drops or region drops
        /// (stagedata drop_stageclear1-3, drop_id1-2) hold it.
        /// </summary>
        ApiResponseBase StackedItemDetails(ApiRequest request)
        {
            List<MasterStackedItemDetail> details = new List<MasterStackedItemDetail>();
            foreach (Dictionary<string, string> item in State.Rows("etcitemdata"))
            {
                int id = PlayerState.Number(item, "id");
                List<int> stages = new List<int>();
                foreach (Dictionary<string, string> stage in State.Rows("stagedata"))
                {
                    if (Drops(stage, "drop_stageclear", 3, "drop_stageclear", id) || Drops(stage, "drop_id", 2, "drop_region", id))
                        stages.Add(PlayerState.Number(stage, "id"));
                }
                details.Add(new MasterStackedItemDetail { Id = id, Source = new MasterStackedItemSource { StageIds = stages } });
            }
            return new StackedItemDetailsResponse { Value = new StackedItemDetailsResponseData { MasterStackedItemDetails = details } };
        }

        /// <summary>Whether one of the stage's drop ids (column1..columnN) names a drop of the table that holds the item.</summary>
        bool Drops(Dictionary<string, string> stage, string column, int count, string table, int itemId)
        {
            for (int i = 1; i <= count; i++)
            {
                int dropId = PlayerState.Number(stage, column + i);
                if (dropId != 0 && State.Rows(table).Exists(d => PlayerState.Number(d, "drop_id") == dropId && PlayerState.Number(d, "item_id") == itemId))
                    return true;
            }
            return false;
        }

        ApiResponseBase Avatars(ApiRequest request)
        {
            UserAvatarsRequest body = request.Read<UserAvatarsRequest>();
            List<Avatar> avatars = new List<Avatar>();
            foreach (string code in body != null && body.FriendCodes != null ? body.FriendCodes : new List<string>())
            {
                UserState user;
                if (State.Users.TryGetValue(code, out user))
                    avatars.Add(AvatarOf(user));
            }
            return new UserAvatarsResponse { Value = new UserAvatarsResponseData { Avatars = avatars } };
        }

        Character CharacterOf(CharacterState character)
        {
            return new Character
            {
                Id = character.JobCode,
                ClassCode = character.JobCode,
                Equipment = character.Equipment.Select(e => new Equipment { Region = e.Key.Region, Slot = e.Key.Slot, ItemId = e.Value }).ToList(),
                CostumeEquipment = character.Costume.Select(c => new CostumeEquipment { Region = c.Key, ItemId = c.Value }).ToList(),
                VisibleHeadEquipment = character.VisibleHeadEquipment,
                Avatar = AvatarOf(State.Player, character),
            };
        }

        /// <summary>
        /// A user's look: the player's from its characters; another user's from what is known of them, and as the
        /// server keeps no gear for the others, the gear the player's character of their job shows (as in the arena).
        /// </summary>
        Avatar AvatarOf(UserState user, CharacterState character = null)
        {
            Avatar avatar = new Avatar { FriendCode = user.FriendCode, Name = user.Name, ClassCode = user.LeaderJob, HairCode = user.HairCode, FaceCode = user.FaceCode };
            if (character == null)
                State.Player.Characters.TryGetValue(user.LeaderJob, out character);
            if (character != null)
            {
                avatar.ClassCode = character.JobCode;
                avatar.HairCode = user == State.Player ? character.HairCode : user.HairCode;
                avatar.FaceCode = user == State.Player ? character.FaceCode : user.FaceCode;
                avatar.VoiceCode = character.VoiceCode;
                avatar.WeaponMasterItemId = VisibleMaster(character, State.Int("region.weapon"));
                avatar.HeadMasterItemId = VisibleMaster(character, State.Int("region.head"));
                avatar.BodyMasterItemId = VisibleMaster(character, State.Int("region.body"));
            }
            return avatar;
        }

        int EquippedMaster(CharacterState character, int region)
        {
            foreach (KeyValuePair<(int Region, int Slot), ulong> equipment in character.Equipment)
            {
                if (equipment.Key.Region == region && State.Player.Items.ContainsKey(equipment.Value))
                    return State.Player.Items[equipment.Value].MasterId;
            }
            return 0;
        }

        Friend FriendOf(UserState user, int receivedAt)
        {
            return new Friend { FriendCode = user.FriendCode, Name = user.Name, Level = user.Level, TotalPower = user.TotalPower, ArenaRank = user.ArenaRank, LatestLoggedInAt = user.LastLoginAt, ReceivedAt = receivedAt, Leader = new CharacterFace { JobCode = user.LeaderJob, HairCode = user.HairCode, FaceCode = user.FaceCode } };
        }

        /// <summary>
        /// The player's total power by the game's own rule (UserInfo.CalculateTotalBattlePower): what each character
        /// wears, at its level, the sub equipment by its ratio. The jewels' effects are left out.
        /// </summary>
        int TotalPowerOf(Player player)
        {
            List<ItemInfo> inventory = player.Items.Values.Select(item => new ItemInfo(ItemOf(item))).ToList();
            return (int)player.Characters.Values.Sum(character => new LANRIVEX.Utils.Equipment(character.Equipment.Select(e => new Equipment { Region = e.Key.Region, Slot = e.Key.Slot, ItemId = e.Value }).ToList(), inventory).GetDefaultStatus().TotalBattlePower);
        }

        Item ItemOf(ItemState item)
        {
            return new Item
            {
                Id = item.Id,
                MasterItemId = item.MasterId,
                Level = item.Level,
                Exp = item.Exp,
                SkillLevel = item.SkillLevel,
                Evolution = item.Evolution,
                NormalSockets = item.Jewels.Select(j => new NormalSocket { Slot = j.Key, JewelId = j.Value }).ToList(),
                RandomSockets = new List<RandomSocket>(),
                Guard = item.Guard,
                CreatedAt = item.CreatedAt,
            };
        }

        Jewel JewelOf(JewelState jewel)
        {
            return new Jewel { Id = jewel.Id, MasterJewelId = jewel.MasterId, Level = jewel.Level, Sub = jewel.Sub, CreatedAt = jewel.CreatedAt };
        }
    }
}
