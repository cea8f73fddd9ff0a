// Stand-in for the game's servers: the characters' equipment, looks and equipment sets.
using System;
using System.Collections.Generic;
using System.Linq;
using LANRIVEX.Api;
using Equipment = LANRIVEX.Api.Equipment;

namespace GameServer
{
    public partial class Server
    {
        /// <summary>The error the game's equipment-set screen takes for a name with a word that may not be used (no constant names it).</summary>
        const int NG_WORD_ERROR_CODE = 112;

        void RegisterCharacter()
        {
            Add("character/equip", Equip);
            Add("character/equip_all", EquipAll);
            Add("character/change_visible_equipment", ChangeVisibleEquipment);
            Add("character/equip_costume", EquipCostume);

            Add("equipment_set/list", request => new EquipmentSetListResponse { Value = new EquipmentSetListResponseData { EquipmentSets = State.Player.EquipmentSets.Select(set => EquipmentSetOf(set.Key.CharacterId, set.Key.GroupNumber, set.Value)).ToList() } });
            Add("equipment_set/name", NameEquipmentSet);
            Add("equipment_set/register", RegisterEquipmentSet);
            Add("equipment_set/equip", EquipEquipmentSet);
        }

        ApiResponseBase Equip(ApiRequest request)
        {
            CharacterEquipRequest body = request.Read<CharacterEquipRequest>();
            if (body == null || body.CharacterEquipment == null)
                return Error(State.ErrorCode("invalid_parameters"));
            int error = Wear(new List<CharacterEquipment> { body.CharacterEquipment });
            if (error != 0)
                return Error(error);
            return new CharacterEquipResponse { Value = new CharacterEquipResponseData { Character = CharacterOf(Character(body.CharacterEquipment.CharacterId)) } };
        }

        ApiResponseBase EquipAll(ApiRequest request)
        {
            CharacterEquipAllRequest body = request.Read<CharacterEquipAllRequest>();
            if (body == null || body.CharacterEquipments == null || body.CharacterEquipments.Contains(null))
                return Error(State.ErrorCode("invalid_parameters"));
            int error = Wear(body.CharacterEquipments);
            if (error != 0)
                return Error(error);
            return new CharacterEquipAllResponse { Value = new CharacterEquipAllResponseData { Characters = body.CharacterEquipments.Select(change => CharacterOf(Character(change.CharacterId))).ToList() } };
        }

        /// <summary>
        /// Puts the given equipment on the characters named, in place of what they wear; the others keep
        /// theirs. Each item must be the player's, worn once, in a slot of its own region (or an assist
        /// slot) by the job it is made for. Returns 0, or the error and nothing changes.
        /// </summary>
        int Wear(List<CharacterEquipment> changes)
        {
            Dictionary<CharacterState, Dictionary<(int Region, int Slot), ulong>> worn = State.Player.Characters.Values.ToDictionary(c => c, c => new Dictionary<(int Region, int Slot), ulong>(c.Equipment));
            foreach (CharacterEquipment change in changes)
            {
                CharacterState character = Character(change.CharacterId);
                if (character == null || change.Equipment == null || change.Equipment.Select(e => (e.Region, e.Slot)).Distinct().Count() != change.Equipment.Count)
                    return State.ErrorCode("invalid_parameters");
                worn[character] = change.Equipment.Where(e => e.ItemId != 0).ToDictionary(e => (e.Region, e.Slot), e => e.ItemId);
            }
            List<ulong> itemIds = worn.Values.SelectMany(slots => slots.Values).ToList();
            if (itemIds.Distinct().Count() != itemIds.Count)
                return State.ErrorCode("invalid_parameters");
            foreach (KeyValuePair<CharacterState, Dictionary<(int Region, int Slot), ulong>> character in worn)
            {
                foreach (KeyValuePair<(int Region, int Slot), ulong> slot in character.Value)
                {
                    ItemState item = Item(slot.Value);
                    if (item == null)
                        return State.ErrorCode("item_not_found");
                    int region = State.EquipmentRegion(item.MasterId);
                    bool fits = region != 0 && (slot.Key.Region == region || slot.Key.Region == State.Int("region.assist"));
                    if (!fits || State.EquipmentJob(item.MasterId) != character.Key.JobCode || slot.Key.Slot < 1 || slot.Key.Slot > State.RegionSlots(slot.Key.Region))
                        return State.ErrorCode("invalid_parameters");
                }
            }
            foreach (KeyValuePair<CharacterState, Dictionary<(int Region, int Slot), ulong>> character in worn)
            {
                character.Key.Equipment.Clear();
                foreach (KeyValuePair<(int Region, int Slot), ulong> slot in character.Value)
                    character.Key.Equipment[slot.Key] = slot.Value;
            }
            return 0;
        }

        ApiResponseBase ChangeVisibleEquipment(ApiRequest request)
        {
            CharacterChangeVisibleEquipmentRequest body = request.Read<CharacterChangeVisibleEquipmentRequest>();
            CharacterState character = body != null ? Character(body.JobCode) : null;
            if (character == null)
                return Error(State.ErrorCode("invalid_parameters"));
            character.VisibleHeadEquipment = body.VisibleHeadEquipment;
            return new CharacterChangeVisibleEquipmentResponse { Value = new CharacterChangeVisibleEquipmentResponseData { Character = CharacterOf(character) } };
        }

        /// <summary>The looks shown in place of the head and body worn: the player's items of those regions made for the job.</summary>
        ApiResponseBase EquipCostume(ApiRequest request)
        {
            CharacterEquipCostumeRequest body = request.Read<CharacterEquipCostumeRequest>();
            CharacterState character = body != null && body.CharacterCostumeEquipment != null ? Character(body.CharacterCostumeEquipment.CharacterId) : null;
            List<CostumeEquipment> costumes = character != null ? body.CharacterCostumeEquipment.CostumeEquipment : null;
            if (costumes == null || costumes.Select(c => c.Region).Distinct().Count() != costumes.Count)
                return Error(State.ErrorCode("invalid_parameters"));
            foreach (CostumeEquipment costume in costumes.Where(c => c.ItemId != 0))
            {
                ItemState item = Item(costume.ItemId);
                if (item == null)
                    return Error(State.ErrorCode("item_not_found"));
                if ((costume.Region != State.Int("region.head") && costume.Region != State.Int("region.body")) || State.EquipmentRegion(item.MasterId) != costume.Region || State.EquipmentJob(item.MasterId) != character.JobCode)
                    return Error(State.ErrorCode("invalid_parameters"));
            }
            character.Costume.Clear();
            foreach (CostumeEquipment costume in costumes.Where(c => c.ItemId != 0))
                character.Costume[costume.Region] = costume.ItemId;
            return new CharacterEquipCostumeResponse { Value = new CharacterEquipCostumeResponseData { Character = CharacterOf(character) } };
        }

        /// <summary>The master of what a character shows in a region: the look in its place or the item worn; no head while it is hidden.</summary>
        int VisibleMaster(CharacterState character, int region)
        {
            if (region == State.Int("region.head") && !character.VisibleHeadEquipment)
                return 0;
            ulong costume;
            if (character.Costume.TryGetValue(region, out costume) && Item(costume) != null)
                return Item(costume).MasterId;
            return EquippedMaster(character, region);
        }

        LANRIVEX.Api.EquipmentSet EquipmentSetOf(int characterId, int groupNumber, EquipmentSetState set)
        {
            return new LANRIVEX.Api.EquipmentSet { CharacterId = characterId, GroupNumber = groupNumber, Name = set.Name, Equipment = set.Equipment.Select(e => new Equipment { Region = e.Key.Region, Slot = e.Key.Slot, ItemId = e.Value }).ToList() };
        }

        bool SetNumberValid(int characterId, int groupNumber)
        {
            return Character(characterId) != null && groupNumber >= 1 && groupNumber <= State.Int("equipment_set.size");
        }

        /// <summary>A registered set takes a new name, one without a word of the naming NG list.</summary>
        ApiResponseBase NameEquipmentSet(ApiRequest request)
        {
            EquipmentSetNameRequest body = request.Read<EquipmentSetNameRequest>();
            EquipmentSetState set;
            if (body == null || string.IsNullOrEmpty(body.Name) || !State.Player.EquipmentSets.TryGetValue((body.CharacterId, body.GroupNumber), out set))
                return Error(State.ErrorCode("invalid_parameters"));
            if (State.Rows("ngwordnamingdata").Any(row => row.ContainsKey("word") && row["word"].Length > 0 && body.Name.IndexOf(row["word"], StringComparison.OrdinalIgnoreCase) >= 0))
                return Error(NG_WORD_ERROR_CODE);
            set.Name = body.Name;
            return new EquipmentSetNameResponse { Value = new EquipmentSetNameResponseData() };
        }

        /// <summary>The set takes what the character wears now; a new set takes its default name.</summary>
        ApiResponseBase RegisterEquipmentSet(ApiRequest request)
        {
            EquipmentSetRegisterRequest body = request.Read<EquipmentSetRegisterRequest>();
            if (body == null || !SetNumberValid(body.CharacterId, body.GroupNumber))
                return Error(State.ErrorCode("invalid_parameters"));
            EquipmentSetState set;
            if (!State.Player.EquipmentSets.TryGetValue((body.CharacterId, body.GroupNumber), out set))
            {
                set = new EquipmentSetState { Name = State.DefaultSetName(Character(body.CharacterId).JobCode, body.GroupNumber) };
                State.Player.EquipmentSets[(body.CharacterId, body.GroupNumber)] = set;
            }
            set.Equipment = new Dictionary<(int Region, int Slot), ulong>(Character(body.CharacterId).Equipment);
            return new EquipmentSetRegisterResponse { Value = new EquipmentSetRegisterResponseData() };
        }

        /// <summary>The character wears the set, but for items the player no longer has.</summary>
        ApiResponseBase EquipEquipmentSet(ApiRequest request)
        {
            EquipmentSetEquipRequest body = request.Read<EquipmentSetEquipRequest>();
            EquipmentSetState set;
            if (body == null || !State.Player.EquipmentSets.TryGetValue((body.CharacterId, body.GroupNumber), out set))
                return Error(State.ErrorCode("invalid_parameters"));
            LANRIVEX.Api.EquipmentSet equipment = EquipmentSetOf(body.CharacterId, body.GroupNumber, set);
            int error = Wear(new List<CharacterEquipment> { new CharacterEquipment { CharacterId = body.CharacterId, Equipment = equipment.Equipment.Where(e => Item(e.ItemId) != null).ToList() } });
            if (error != 0)
                return Error(error);
            return new EquipmentSetEquipResponse { Value = new EquipmentSetEquipResponseData { Character = CharacterOf(Character(body.CharacterId)) } };
        }
    }
}
