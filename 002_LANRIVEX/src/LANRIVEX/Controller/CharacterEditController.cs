/*
 * Builds and edits per-class character previews for a character edit screen, and sends each change
 * to the server as it is made. CharacterEditPreviewDataHolder loads the face and hair lists from
 * CSV tables and groups the player's head and body items by master item. It keeps indexes into
 * those lists and writes the chosen codes into its own CharacterInfoForEquipment before rebuilding
 * a PlayerModel. CharacterEditController creates one holder per entry in
 * G.charactersEquipmentInfo, wires UI callbacks to them, and routes each tap to the holder of the
 * active class. Callers must check IsModelLoading before an edit and call RefreshModel after it,
 * because the holder's update methods report change but do not rebuild the model themselves.
 */
using LANRIVEX.Api;
using LANRIVEX.Tables;
using LANRIVEX.Units;
using System;
using System.Collections;
using System.Collections.Generic;

public class CharacterEditPreviewDataHolder
{
    /// <summary>
    /// Groups one equipment slot's inventory items in two levels: one representative per master
    /// item id in MatserItems, and every owned copy of that master item in ClassifiedItemsList
    /// keyed by the id.
    /// </summary>
    public class EquipmentItemsTable
    {
        public List<ItemInfo> MatserItems = new List<ItemInfo>();
        public Dictionary<uint, List<ItemInfo>> ClassifiedItemsList = new Dictionary<uint, List<ItemInfo>>();

        public EquipmentItemsTable(CharacterInfoForEquipment.eEQUIPMENT type)
        {
            Type = type;
        }

        /// <summary>path body/head</summary>
        public CharacterInfoForEquipment.eEQUIPMENT Type { get; private set; }

        /// <summary>
        /// The first item seen for a master id becomes its representative and gets an empty bucket,
        /// and every item, including that first one, goes into the bucket. Example: A(master 10),
        /// B(master 10), C(master 20) gives MatserItems [A, C] and buckets {10: [A, B], 20: [C]}.
        /// Because of this, each representative has a bucket with at least one entry, and the
        /// Exists check keeps Dictionary.Add from seeing a duplicate key.
        /// </summary>
        public void AddItem(ItemInfo info)
        {
            if (MatserItems.Exists(item => item.MasterItemId == info.MasterItemId) == false)
            {
                MatserItems.Add(info);
                ClassifiedItemsList.Add(info.MasterItemId, new List<ItemInfo>());
            }
            ClassifiedItemsList[info.MasterItemId].Add(info);
        }

        /// <summary>
        /// 現在彯着しているアイテムのIndexをSet。
        /// </summary>
        public void GetIndex(CharacterInfoForEquipment previewItems, out int mainIndex, out int subIndex)
        {
            var itemId = previewItems.LookingEquipment.Get(Type);
            var findInfo = G.ItemInventory.Inventory.Find(info => info.Id == itemId);

            if (findInfo == null)
            {
                mainIndex = -1;
                subIndex = -1;
                return;
            }

            mainIndex = MatserItems.FindIndex(info => info.MasterItemId == findInfo.MasterItemId);
            subIndex = ClassifiedItemsList[findInfo.MasterItemId].FindIndex(info => info.Id == findInfo.Id);
        }

        /// <summary>
        /// Must run after all AddItem calls, since the indexes from GetIndex and the controls are
        /// positions in the sorted lists.
        /// </summary>
        public void Sort()
        {
            MatserItems.Sort(SortMasterItem);
            foreach(var realItems in ClassifiedItemsList.Values)
            {
                realItems.Sort(SortRealItem);
            }
        }

        /// <summary>
        /// Orders representatives by DisplayRarity descending, then item_id descending. Example: x
        /// rarity 3, y rarity 5 returns 5 - 3 = 2, so x sorts after y and the rarity 5 item comes
        /// first.
        /// </summary>
        private static int SortMasterItem(ItemInfo x, ItemInfo y)
        {
            if (x.Master.DisplayRarity != y.Master.DisplayRarity)
            {
                return y.Master.DisplayRarity - x.Master.DisplayRarity;
            }
            if (y.Master.item_id > x.Master.item_id)
            {
                return 1;
            }
            else if (y.Master.item_id < x.Master.item_id)
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// Orders copies of one master item by Level descending, then guarded items before
        /// unguarded ones. Equal level and guard state compare as 0.
        /// </summary>
        private static int SortRealItem(ItemInfo x, ItemInfo y)
        {
            if (y.Level > x.Level)
            {
                return 1;
            }
            else if (y.Level < x.Level)
            {
                return -1;
            }
            else if (!x.IsItemGuarded && y.IsItemGuarded)
            {
                return 1;
            }
            else if (x.IsItemGuarded && !y.IsItemGuarded)
            {
                return -1;
            }

            return 0;
        }
    }

    /// <summary>
    /// Holds the UI selection for one slot: MainIndex picks a representative in the table and
    /// SubIndex picks a copy in that representative's bucket, with -1 meaning nothing selected.
    /// </summary>
    public class EquipmentItemControl
    {
        private EquipmentItemsTable Table;
        public int MainIndex;
        public int SubIndex;


        public EquipmentItemControl(EquipmentItemsTable table)
        {
            Table = table;
        }

        public CharacterInfoForEquipment.eEQUIPMENT Type
        {
            get { return Table.Type; }
        }

        public List<ItemInfo> MainItems
        {
            get { return Table.MatserItems; }
        }

        /// <summary>
        /// Shared empty list returned while no representative is selected, so callers can enumerate
        /// SubItems without a null check.
        /// </summary>
        private static readonly List<ItemInfo> nullTable = new List<ItemInfo>();
        public List<ItemInfo> SubItems
        {
            get
            {
                if (MainIndex == -1)
                {
                    return nullTable;
                }
                // Looks up the bucket through the selected representative's master id. A MainIndex
                // outside MatserItems other than -1 would throw here.
                return Table.ClassifiedItemsList[Table.MatserItems[MainIndex].MasterItemId];
            }
        }

        public void InitializeIndex(CharacterInfoForEquipment previewItems)
        {
            Table.GetIndex(previewItems, out MainIndex, out SubIndex);
        }
    }

    /// <summary>
    /// Order matters here. Both tables must be loaded and both controls created before
    /// SetupActiveIndex searches them, and RefreshModel runs last so the first model is built from
    /// the fully set up preview state. All later edits go to the object returned by info.Clone(),
    /// not to info.
    /// </summary>
    public CharacterEditPreviewDataHolder(CharacterInfoForEquipment info)
    {
        previewItems = info.Clone();

        LoadFaceTable();
        LoadHairTable();

        SetupItemLineup((eCLASS)info.ClassCode);
        SetupActiveIndex();

        ActiveVoiceCode = info.VoiceCode;

        RefreshModel();
    }

    /// <summary>
    /// Preview equipment state that face, hair, item and head-visibility edits write into, and that
    /// RefreshModel and the API requests read from.
    /// </summary>
    private CharacterInfoForEquipment previewItems;

    /// <summary>
    /// Masking a hair code with this value gives the style key; hair codes with equal masked values
    /// are treated as colors of one style.
    /// </summary>
    private readonly uint hairMask = NyIDParser.PcNpcIdFromData(0xff, 0xff, 0);

    public List<uint> FaceTypes { get; private set; }

    /// <summary>
    /// Hairs[i] lists the full hair codes of style HairStyles[i], so the two lists always have the
    /// same length and order.
    /// </summary>
    public List<List<uint>> Hairs { get; private set; }
    public List<uint> HairStyles { get; private set; }

    public EquipmentItemControl HeadItemControl;
    public EquipmentItemControl BodyItemControl;

    private CharacterEditPreviewDataHolder.EquipmentItemsTable HeadItems;

    private CharacterEditPreviewDataHolder.EquipmentItemsTable BodyItems;

    public PlayerModel Model { get; private set; }

    public int FaceTypeIndex { get; private set; }

    public int HairStyleIndex { get; private set; }

    public int HairColorIndex { get; private set; }

    /// <summary>
    /// Fails if either index is -1 or out of range, so it relies on SetupActiveIndex having found
    /// the current hair code.
    /// </summary>
    public uint ActiveHairCode
    {
        get { return Hairs[HairStyleIndex][HairColorIndex]; }
    }

    public uint ActiveFaceCode
    {
        get { return FaceTypes[FaceTypeIndex]; }
    }

    public int ActiveVoiceCode { get; private set; }

    public eCLASS ActiveClassId
    {
        get { return (eCLASS)previewItems.ClassCode; }
    }

    /// <summary>
    /// Keeps only rows whose exclusive_flag is 0, in table order. If the table fails to load,
    /// FaceTypes stays an empty list.
    /// </summary>
    private void LoadFaceTable()
    {
        FaceTypes = new List<uint>();

        string csvPath = "Data/Tables/avatar_face";
        TableCSVLoader loader = new TableCSVLoader();

        if (!loader.LoadTable(csvPath))
        {
            return;
        }
        {
            do
            {
                if (0 == loader.ToByte("exclusive_flag"))
                    FaceTypes.Add(loader.ToUint(string.Empty));
            } while (loader.MoveNextLine());
        }
    }

    /// <summary>
    /// Reads the hair codes like LoadFaceTable, then splits them by style. Example: codes [a, b, c]
    /// where a and c mask to style s1 and b to s2 give HairStyles [s1, s2] and Hairs [[a, c], [b]].
    /// If the table fails to load, the method returns before HairStyles and Hairs are assigned, so
    /// both stay null.
    /// </summary>
    private void LoadHairTable()
    {
        List<uint> Hair = new List<uint>();

        string csvPath = "Data/Tables/avatar_hair";

        TableCSVLoader loader = new TableCSVLoader();

        if (!loader.LoadTable(csvPath))
        {
            return;
        }
        {
            do
            {
                if (0 == loader.ToByte("exclusive_flag"))
                    Hair.Add(loader.ToUint(string.Empty));
            } while (loader.MoveNextLine());
        }

        HairStyles = new List<uint>();
        Hairs = new List<List<uint>>();

        for (int n = 0; n < Hair.Count; n++)
        {
            uint newStyle = Hair[n] & hairMask;
            if (HairStyles.Exists(id => id == newStyle) == false)
            {
                HairStyles.Add(newStyle);
                Hairs.Add(new List<uint>());
            }
            // Finds the list for this style whether it was just added or already present, so codes
            // are appended in table order.
            var index = HairStyles.FindIndex(id => id == newStyle);
            Hairs[index].Add(Hair[n]);
        }
    }


    /// <summary>
    /// Only items whose master class matches the previewed class are offered. Each item goes to the
    /// head table, the body table or neither, checked in that order.
    /// </summary>
    private void SetupItemLineup(eCLASS classCode)
    {
        HeadItems = new EquipmentItemsTable(CharacterInfoForEquipment.eEQUIPMENT.HEAD);
        BodyItems = new EquipmentItemsTable(CharacterInfoForEquipment.eEQUIPMENT.BODY);

        foreach (var item in G.ItemInventory.Inventory)
        {
            if (item.Master.GetClassCode() != classCode)
            {
                continue;
            }

            if (item.Master.IsHeadArmor())
            {
                HeadItems.AddItem(item);
            }
            else if (item.Master.IsBodyArmor())
            {
                BodyItems.AddItem(item);
            }
        }

        // Sorting happens before the controls are built and before SetupActiveIndex computes
        // positions, so the stored indexes match the sorted order.
        HeadItems.Sort();
        BodyItems.Sort();

        HeadItemControl = new EquipmentItemControl(HeadItems);
        BodyItemControl = new EquipmentItemControl(BodyItems);
    }

    /// <summary>
    /// Turns the preview's current face, hair and equipped items into list indexes. The hair style
    /// is found by masking the hair code, and the color is the exact code within that style.
    /// </summary>
    private void SetupActiveIndex()
    {
        FaceTypeIndex = FaceTypes.FindIndex(id => id == previewItems.FaceCode);

        HairStyleIndex = HairStyles.FindIndex(id => id == (previewItems.HairCode & hairMask));
        HairColorIndex = Hairs[HairStyleIndex].FindIndex(id => id == previewItems.HairCode);

        HeadItemControl.InitializeIndex(previewItems);
        BodyItemControl.InitializeIndex(previewItems);
    }

    //==============Update==============

    public void RefreshModel()
    {
        if (previewItems != null)
        {
            if (Model != null)
            {
                ClearMotion();
                Model.RequestReplaceParts(previewItems, G.ItemInventory.Inventory);
            }
            else
            {
                Model = new PlayerModel(
                    modelBaseObject =>
                    {
                        ChangeLayer.Change(modelBaseObject, ChangeLayer.eLAYER.OBJECTHIDE, false);
                    }, 
                    previewItems, G.ItemInventory.Inventory);
            }
        }
    }

    /// <summary>
    /// True while the model is in the REPLACE_PARTS state. The controller ignores edits during this
    /// state so a new change does not start while parts are still being replaced.
    /// </summary>
    public bool IsModelLoading
    {
        get { return Model.State == eUNITSTATE.REPLACE_PARTS; }
    }

    /// <summary>
    /// Returns false and sends nothing when the index is already selected. Otherwise it stores the
    /// new face code and sends it, and returns true so the caller knows to call RefreshModel.
    /// </summary>
    public bool UpdateFace(int index)
    {
        if (FaceTypeIndex == index)
        {
            return false;
        }

        FaceTypeIndex = index;
        previewItems.FaceCode = ActiveFaceCode;
        SendFaceAndBodyUpdate(ApiErrorConfig.eSCREENID.EQUIP_VISUAL_FACECHANGE);
        return true;
    }
    /// <summary>
    /// Style and color are set together, so the color index is looked up inside the new style's
    /// list. A call with the same style and color does nothing and returns false.
    /// </summary>
    public bool UpdateHair(int styleIndex, int colorIndex)
    {
        if (HairStyleIndex == styleIndex && HairColorIndex == colorIndex)
        {
            return false;
        }

        HairStyleIndex = styleIndex;
        HairColorIndex = colorIndex;
        previewItems.HairCode = ActiveHairCode;
        SendFaceAndBodyUpdate(ApiErrorConfig.eSCREENID.EQUIP_VISUAL_HAIRCHANGE);
        return true;
    }
    /// <summary>
    /// Always sends, even if the voice code has not changed, and does not touch the model.
    /// </summary>
    public void UpdateVoice(int voiceCode)
    {
        ActiveVoiceCode = voiceCode;
        SendVoiceUpdate();
    }

    /// <summary>
    /// Tells whether two positions in itemList refer to the same master item. Equal positions,
    /// including both -1, count as the same, and one -1 against a valid position counts as
    /// different.
    /// </summary>
    private bool SameMasterItemId(List<ItemInfo> itemList, int beforeIndex, int afterIndex)
    {
        if (beforeIndex == afterIndex)
        {
            return true;
        }
        if (beforeIndex == -1 || afterIndex == -1)
        {
            return false;
        }
        return itemList[beforeIndex].MasterItemId == itemList[afterIndex].MasterItemId;
    }

    public bool UpdateVisualHead(int index)
    {
        return UpdateVisualItem(index, HeadItemControl);
    }

    public bool UpdateVisualBody(int index)
    {
        return UpdateVisualItem(index, BodyItemControl);
    }




    /// <summary>
    /// Changes only which copy of the selected master item is shown and sends it. It returns
    /// nothing, so callers have no flag telling them to refresh the model.
    /// </summary>
    public void UpdateRealHead(int index)
    {
        if (HeadItemControl.SubIndex != index)
        {
            HeadItemControl.SubIndex = index;
            UpdateRealItem(HeadItemControl);
        }
    }


    public void UpdateRealBody(int index)
    {
        if (BodyItemControl.SubIndex != index)
        {
            BodyItemControl.SubIndex = index;
            UpdateRealItem(BodyItemControl);
        }
    }


    /// <summary>
    /// Returns true only when the selected master item changed. Since MatserItems holds one entry
    /// per master id, any two different valid indexes count as a change. Even when it returns
    /// false, a new index still moves the selection and resends. A valid index selects bucket entry
    /// 0, the highest level copy after sorting. An index of -1 or past the end clears the
    /// selection.
    /// </summary>
    private bool UpdateVisualItem(int index, EquipmentItemControl itemControl)
    {
        if (itemControl.MainIndex == index)
        {
            return false;
        }

        bool isChange = !SameMasterItemId(itemControl.MainItems, itemControl.MainIndex, index);

        itemControl.MainIndex = index;

        if (itemControl.MainIndex != -1 &&
            itemControl.MainIndex < itemControl.MainItems.Count)
        {
            itemControl.SubIndex = 0;
        }
        else
        {
            itemControl.SubIndex = -1;
        }

        UpdateRealItem(itemControl);

        return isChange;
    }


    /// <summary>
    /// Sets the slot's shown item id to the selected copy's inventory id, or to 0 when nothing
    /// valid is selected, then sends the full costume set for this slot type.
    /// </summary>
    private void UpdateRealItem(EquipmentItemControl itemControl)
    {
        if (itemControl.MainIndex != -1 &&
            itemControl.MainIndex < itemControl.MainItems.Count)
        {
            previewItems.ChangeVisibleItemId(itemControl.Type, itemControl.SubItems[itemControl.SubIndex].Id, G.ItemInventory.Inventory);
        }
        else
        {
            previewItems.ChangeVisibleItemId(itemControl.Type, 0, G.ItemInventory.Inventory);
        }

        SendVisualEquipmentUpdate(itemControl.Type);
    }

    public bool IsVisibleHeadItem
    {
        get { return previewItems.visibleHeadEquipment; }
    }

    /// <summary>
    /// Returns false when the visibility is already isVisible. Otherwise it stores and sends the
    /// new value, and returns true only if the head slot has a shown or real item. Toggling an
    /// empty head does not change the model, so no refresh is needed.
    /// </summary>
    public bool UpdateVisibleHeadItem(bool isVisible)
    {
        if (IsVisibleHeadItem == isVisible)
        {
            return false;
        }
        previewItems.visibleHeadEquipment = isVisible;

        SendVisibleHeadEquipmentUpdate();

        return previewItems.LookingEquipment.Get(CharacterInfoForEquipment.eEQUIPMENT.HEAD) != 0 || 
            previewItems.Equipment.Get(CharacterInfoForEquipment.eEQUIPMENT.HEAD)!=0;
    }

    //==============MOTIONS==============

    private readonly static List<eUNITMOTION> PlayingMotions = new List<eUNITMOTION>()
                {
                    eUNITMOTION.BTL_EMO2_1,
                    eUNITMOTION.BTL_EMO2_2,
                    eUNITMOTION.BTL_EMO2_3,
                    eUNITMOTION.BTL_EMO2_4,
                };

    /// <summary>
    /// Passed to m_motion.Play together with each emotion.
    /// </summary>
    private readonly static float MotionSwitchTime = 0.5f;

    /// <summary>
    /// Position in PlayingMotions of the next emotion to play. It wraps around, so with four
    /// motions index 3 moves on to (3 + 1) % 4 = 0.
    /// </summary>
    private int nowPlayIndex;
    /// <summary>
    /// Running emotion coroutine, or null when none is active. While it is set, new play requests
    /// are ignored.
    /// </summary>
    private IEnumerator motionWait;

    /// <summary>
    /// Only creates the iterator. Because PlayEmotion is an iterator method, none of its body runs
    /// until UpdateMotion calls MoveNext on the next late update.
    /// </summary>
    public void OnPlayMotion()
    {
        if (motionWait != null || Model == null || Model.m_motion == null)
        {
            return;
        }

        motionWait = PlayEmotion(Model);
    }

    /// <summary>
    /// On its first step it puts the model into the emotion state, starts the next motion and
    /// advances nowPlayIndex. After that it yields once per update until the motion stops playing.
    /// </summary>
    private IEnumerator PlayEmotion(PlayerModel model)
    {
        model.State = eUNITSTATE.CHARACTEREDIT_EMOTION;
        model.m_motion.Play(PlayingMotions[nowPlayIndex], MotionSwitchTime);
        nowPlayIndex = (nowPlayIndex + 1) % PlayingMotions.Count;
        while (model.m_motion.IsPlaying())
        {
            yield return null;
        }
    }

    /// <summary>
    /// Steps the current emotion once per call and clears it when the iterator finishes, so another
    /// emotion can then be started.
    /// </summary>
    public void UpdateMotion()
    {
        if (motionWait == null)
        {
            return;
        }
        if (motionWait.MoveNext() == false)
        {
            motionWait = null;
        }
    }

    /// <summary>
    /// Called before a part replacement so an emotion in progress does not keep driving the model
    /// while its parts change.
    /// </summary>
    private void ClearMotion()
    {
        Model.State = eUNITSTATE.WAITING;
        motionWait = null;
    }

    /// <summary>
    /// Sends class, hair and face together in one request whichever of them changed; screenId is
    /// passed to Initialize along with the result callbacks.
    /// </summary>
    private void SendFaceAndBodyUpdate(ApiErrorConfig.eSCREENID screenId)
    {
        CharacterUpdateFaceRequest request = new CharacterUpdateFaceRequest();
        request.CharacterFace = new CharacterFace();
        request.CharacterFace.JobCode = previewItems.ClassCode;
        request.CharacterFace.HairCode = (int)previewItems.HairCode;
        request.CharacterFace.FaceCode = (int)previewItems.FaceCode;

        var api = new ApiCharacterUpdateFace(request);

        api.Initialize(screenId, ApiCharacterUpdateFaceComplete, ApiCharacterUpdateFaceError);
        WebRequestManager.WebRequest(api);
    }

    private void ApiCharacterUpdateFaceComplete(ApiBase data)
    {
    }

    private void ApiCharacterUpdateFaceError(ApiBase data, ApiErrorConfig.eACTION selecedAction)
    {
    }

    /// <summary>
    /// Sends the class code and ActiveVoiceCode.
    /// </summary>
    private void SendVoiceUpdate()
    {
        CharacterUpdateVoiceRequest request = new CharacterUpdateVoiceRequest();
        request.JobCode = previewItems.ClassCode;
        request.VoiceCode = ActiveVoiceCode;

        var api = new ApiCharacterUpdateVoice(request);

        api.Initialize(ApiErrorConfig.eSCREENID.EQUIP_VOICECHANGE, ApiCharacterUpdateVoiceComplete, ApiCharacterUpdateVoiceError);
        WebRequestManager.WebRequest(api);
    }

    private void ApiCharacterUpdateVoiceComplete(ApiBase data)
    {
    }

    private void ApiCharacterUpdateVoiceError(ApiBase data, ApiErrorConfig.eACTION selecedAction)
    {
    }

    /// <summary>
    /// Sends only the class code and the head visibility flag.
    /// </summary>
    void SendVisibleHeadEquipmentUpdate()
    {
        CharacterChangeVisibleEquipmentRequest request = new CharacterChangeVisibleEquipmentRequest();
        request.JobCode = previewItems.ClassCode;
        request.VisibleHeadEquipment = previewItems.visibleHeadEquipment;

        var api = new ApiCharacterChangeVisibleEquipment(request);

        api.Initialize(ApiErrorConfig.eSCREENID.EQUIP_VISUAL_HEADCHANGE, ApiCharacterChangeVisibleEquipmentComplete, ApiCharacterChangeVisibleEquipmentError);
        WebRequestManager.WebRequest(api);
    }

    /// <summary>
    /// Stores the returned character in the shared G.charactersEquipmentInfo list. The entry with
    /// the same class code is refreshed, or a new one is added if none exists.
    /// </summary>
    private void ApiCharacterChangeVisibleEquipmentComplete(ApiBase data)
    {
        var api = data as ApiCharacterChangeVisibleEquipment;
        var character = api.ApiResponse.Value.Character;

        var exessiveInfo = G.charactersEquipmentInfo.Find(info => info.ClassCode == api.ApiResponse.Value.Character.ClassCode);
        if (exessiveInfo != null)
        {
            exessiveInfo.Refresh(character, G.ItemInventory.Inventory);
        }
        else
        {
            G.charactersEquipmentInfo.Add(new CharacterInfoForEquipment(character, G.ItemInventory.Inventory));
        }
    }

    private void ApiCharacterChangeVisibleEquipmentError(ApiBase data, ApiErrorConfig.eACTION selecedAction)
    {
    }

    /// <summary>
    /// Sends every shown costume item from LookingEquipment, not only the changed slot. The slot
    /// type only picks the screen id, which falls back to the body change screen for types other
    /// than HEAD and BODY.
    /// </summary>
    void SendVisualEquipmentUpdate(CharacterInfoForEquipment.eEQUIPMENT type)
    {
        ApiErrorConfig.eSCREENID screenId = ApiErrorConfig.eSCREENID.EQUIP_VISUAL_BODYCHANGE;
        switch (type)
        {
            case CharacterInfoForEquipment.eEQUIPMENT.HEAD:
                {
                    screenId = ApiErrorConfig.eSCREENID.EQUIP_VISUAL_HEADCHANGE;
                    break;
                }
            case CharacterInfoForEquipment.eEQUIPMENT.BODY:
                {
                    screenId = ApiErrorConfig.eSCREENID.EQUIP_VISUAL_BODYCHANGE;
                    break;
                }
        }

        CharacterEquipCostumeRequest request = new CharacterEquipCostumeRequest();
        request.CharacterCostumeEquipment = new CharacterCostumeEquipment();
        request.CharacterCostumeEquipment.CharacterId = (int)previewItems.Id;
        request.CharacterCostumeEquipment.CostumeEquipment = previewItems.LookingEquipment.ConvertCostumeEquipment();

        ApiCharacterEquipCostume api = new ApiCharacterEquipCostume(request);
        api.Initialize(screenId, ApiCharacterEquipCostumeComplete, ApiCharacterEquipCostumeError);
        WebRequestManager.WebRequest(api);
    }

    /// <summary>
    /// Updates the shared per-class equipment list from the response, in the same way as the
    /// visible-head completion.
    /// </summary>
    private void ApiCharacterEquipCostumeComplete(ApiBase data)
    {
        var api = data as ApiCharacterEquipCostume;
        var character = api.ApiResponse.Value.Character;

        var exessiveInfo = G.charactersEquipmentInfo.Find(info => info.ClassCode == api.ApiResponse.Value.Character.ClassCode);
        if (exessiveInfo != null)
        {
            exessiveInfo.Refresh(character, G.ItemInventory.Inventory);
        }
        else
        {
            G.charactersEquipmentInfo.Add(new CharacterInfoForEquipment(character, G.ItemInventory.Inventory));
        }
    }

    private void ApiCharacterEquipCostumeError(ApiBase data, ApiErrorConfig.eACTION selecedAction)
    {
    }
}

namespace LANRIVEX.Controller
{
    /// <summary>
    /// Drives the edit and voice panels. It keeps one preview holder per class and passes each UI
    /// action to the holder of ActiveClassCode.
    /// </summary>
    public class CharacterEditController
    {
        private UIManager uiManager;

        private const string pnlCharacterEditPrefabName = "UI/Common/Component/pre_Pnl_CharacterEdit";
        private ushort pnlCharacterEditId;

        /// <summary>
        /// Holds one preview per class in G.charactersEquipmentInfo. Dictionary.Add throws if two
        /// entries share a class code.
        /// </summary>
        private Dictionary<eCLASS, CharacterEditPreviewDataHolder> viewDatas =
                new Dictionary<eCLASS, CharacterEditPreviewDataHolder>();

        public eCLASS ActiveClassCode { get; private set;}

        public enum eEDITPARTS
        {
            Hair,
            Face,
            Head,
            Body,
        }

        private CharacterEditComponent topComponent;

        private const string pnlCharacterVoicePrefabName = "UI/Common/Component/pre_Pnl_CharacterVoice";
        private ushort pnlCharacterVoiceId;
        private CharacterEditVoiceComponent VoiceComponent;

        private CharacterEditComponent.eEDITPARTS ActiveParts;

        public CharacterEditController()
        {
        }

        /// <summary>
        /// Must run before Setup, since Setup reads each holder's Model and the topComponent
        /// created in CreateUI.
        /// </summary>
        public void Initialize()
        {
            for (int n = 0; n < G.charactersEquipmentInfo.Count; ++n)
            {
                viewDatas.Add((eCLASS)G.charactersEquipmentInfo[n].ClassCode, new CharacterEditPreviewDataHolder(G.charactersEquipmentInfo[n]));
            }

            CreateUI();
        }

        /// <summary>
        /// Creates both panels and attaches their components. The edit panel's callbacks are bound
        /// here, so UI events reach this controller only after this runs.
        /// </summary>
        private void CreateUI()
        {
            uiManager = new UIManager();

            pnlCharacterEditId = uiManager.addPanel(pnlCharacterEditPrefabName);

            var component = uiManager.getTransform(pnlCharacterEditId).gameObject.AddComponent<CharacterEditComponent>();

            component.OnPushTab = OnPushTab;
            component.OnPlayMotion = OnPlayMotion;
            component.OnPushMainIcon = OnPushMainIcon;
            component.OnPushSubIcon = OnPushSubIcon;
            component.OnChangeCharacter = OnChangeCharacter;
            component.OnPushRemove = OnPushRemove;
            component.OnSwitchShow = OnSwitchShow;
            component.OnPushVoice = OnPushVoice;
            topComponent = component;


            pnlCharacterVoiceId = uiManager.addPanel(pnlCharacterVoicePrefabName);

            var voiceComponent = uiManager.getTransform(pnlCharacterVoiceId).gameObject.AddComponent<CharacterEditVoiceComponent>();

            voiceComponent.OnOk = OnOk;
            VoiceComponent = voiceComponent;
        }

        /// <summary>
        /// Calls RecoveryMyCharacterModel and then RefreshMyCharacterModels on
        /// G.cachedObjectManager before the panels are cleaned up.
        /// </summary>
        public void OnFinalize()
        {
            G.cachedObjectManager.RecoveryMyCharacterModel();

            G.cachedObjectManager.RefreshMyCharacterModels();

            uiManager.cleanUp();
        }

        /// <summary>
        /// Advances motion coroutines for every class preview, not only the active one, so an
        /// emotion started before a class switch still runs to its end.
        /// </summary>
        public void OnLateUpdate()
        {
            foreach(var preview in viewDatas.Values)
            {
                preview.UpdateMotion();
            }
        }

        /// <summary>
        /// Passes the models of all previews to the component, selects the default class and shows
        /// the Hair tab.
        /// </summary>
        public void Setup(eCLASS defaultClass)
        {
            List<PlayerModel> previewModelList = new List<PlayerModel>();
            foreach (var preview in viewDatas.Values)
            {
                previewModelList.Add(preview.Model);
            }

            ActiveClassCode = defaultClass;
            topComponent.Setup(previewModelList, defaultClass, viewDatas[ActiveClassCode].IsVisibleHeadItem);
            topComponent.UpdateClassInfo();
            UpdateTab(CharacterEditComponent.eEDITPARTS.Hair);
        }

        public void Open()
        {
            topComponent.Open();
        }

        private void OnPushTab(CharacterEditComponent.eEDITPARTS type)
        {
            UpdateTab(type);
        }

        /// <summary>
        /// Does nothing when the requested tab is already active; otherwise records it and rebuilds
        /// the icons for that tab.
        /// </summary>
        private void UpdateTab(CharacterEditComponent.eEDITPARTS type)
        {
            if (type == ActiveParts)
            {
                return;
            }

            ActiveParts = type;

            RefreshIcon();
        }

        /// <summary>
        /// Fills the icon lists for the active tab from the active class's preview, including its
        /// current selection indexes.
        /// </summary>
        private void RefreshIcon()
        {
            var preview = viewDatas[ActiveClassCode];

            switch (ActiveParts)
            {
                case CharacterEditComponent.eEDITPARTS.Face:
                    {
                        topComponent.SetupFaceIcon(preview.FaceTypes, preview.FaceTypeIndex);
                        break;
                    }
                case CharacterEditComponent.eEDITPARTS.Hair:
                    {
                        topComponent.SetupHairIcons(preview.HairStyles, preview.Hairs[preview.HairStyleIndex], preview.HairStyleIndex, preview.HairColorIndex, preview.IsVisibleHeadItem);
                        break;
                    }
                case CharacterEditComponent.eEDITPARTS.Head:
                    {
                        topComponent.SetupHeadItemIcons(preview.HeadItemControl, preview.IsVisibleHeadItem);
                        break;
                    }
                case CharacterEditComponent.eEDITPARTS.Body:
                    {
                        topComponent.SetupBodyItemIcons(preview.BodyItemControl);
                        break;
                    }
            }
        }


        /// <summary>
        /// Switching class only changes which preview later callbacks use; each preview keeps its
        /// own selections and model.
        /// </summary>
        public void OnChangeCharacter(eCLASS type)
        {
            if (ActiveClassCode == type)
            {
                return;
            }

            ActiveClassCode = type;
            topComponent.UpdateClassInfo();
            RefreshIcon();
        }

        /// <summary>
        /// changedIndex and updateModel are kept apart on purpose. The change effect plays when
        /// either is true, but the model is rebuilt only when updateModel is true.
        /// </summary>
        private void OnPushMainIcon(int index)
        {
            var preview = viewDatas[ActiveClassCode];

            if (preview.IsModelLoading)
            {
                return;
            }

            bool updateModel = false;
            bool changedIndex = false;

            switch (ActiveParts)
            {
                case CharacterEditComponent.eEDITPARTS.Face:
                    {
                        changedIndex = preview.FaceTypeIndex != index;
                        updateModel = preview.UpdateFace(index);
                        break;
                    }
                case CharacterEditComponent.eEDITPARTS.Hair:
                    {
                        // Picking a style keeps the current color index and applies it to the new
                        // style's color list, then shows that style's color icons.
                        changedIndex = preview.HairStyleIndex != index;
                        updateModel = preview.UpdateHair(index, preview.HairColorIndex);
                        if (changedIndex)
                        {
                            topComponent.RefreshHairColorIcons(preview.Hairs[index], preview.HairColorIndex);
                        }
                        break;
                    }
                case CharacterEditComponent.eEDITPARTS.Head:
                    {
                        changedIndex = preview.HeadItemControl.MainIndex != index;

                        // Picking a head item while head equipment is hidden first turns it
                        // visible, which alone requires a model rebuild.
                        if (preview.IsVisibleHeadItem == false)
                        {
                            preview.UpdateVisibleHeadItem(true);
                            topComponent.SwitchShowHeadItemButton(preview.IsVisibleHeadItem);
                            updateModel = true;
                        }

                        if (preview.UpdateVisualHead(index))
                        {
                            updateModel = true;
                        }
                        topComponent.SetupRealItemIcons(preview.HeadItemControl.SubItems, preview.HeadItemControl.SubIndex);
                        break;
                    }
                case CharacterEditComponent.eEDITPARTS.Body:
                    {
                        changedIndex = preview.BodyItemControl.MainIndex != index;
                        updateModel = preview.UpdateVisualBody(index);
                        topComponent.SetupRealItemIcons(preview.BodyItemControl.SubItems, preview.BodyItemControl.SubIndex);
                        break;
                    }
            }

            if (updateModel)
            {
                preview.RefreshModel();
            }

            if (updateModel || changedIndex)
            {
                topComponent.PlayChangeEffect();
            }
        }

        /// <summary>
        /// Hair colors rebuild the model here. Head and body copies are sent by UpdateRealHead and
        /// UpdateRealBody, which return no result, so no rebuild or change effect follows from this
        /// method.
        /// </summary>
        private void OnPushSubIcon(int index)
        {
            var preview = viewDatas[ActiveClassCode];

            if (preview.IsModelLoading)
            {
                return;
            }

            bool updateModel = false;
            bool changedIndex = false;

            switch (ActiveParts)
            {
                case CharacterEditComponent.eEDITPARTS.Hair:
                    {
                        changedIndex = preview.HairColorIndex != index;
                        updateModel = preview.UpdateHair(preview.HairStyleIndex, index);
                        if (updateModel)
                        {
                            preview.RefreshModel();
                        }

                        if (updateModel || changedIndex)
                        {
                            topComponent.PlayChangeEffect();
                        }

                        break;
                    }
                case CharacterEditComponent.eEDITPARTS.Head:
                    {
                        preview.UpdateRealHead(index);
                        break;
                    }
                case CharacterEditComponent.eEDITPARTS.Body:
                    {
                        preview.UpdateRealBody(index);
                        break;
                    }
            }
        }

        /// <summary>
        /// Removal passes -1 as the index, which clears the slot's selection and sends a shown item
        /// id of 0.
        /// </summary>
        private void OnPushRemove()
        {
            var preview = viewDatas[ActiveClassCode];

            if (preview.IsModelLoading)
            {
                return;
            }

            bool updateModel = false;

            switch (ActiveParts)
            {
                case CharacterEditComponent.eEDITPARTS.Head:
                    {
                        updateModel = preview.UpdateVisualHead(-1);
                        break;
                    }
                case CharacterEditComponent.eEDITPARTS.Body:
                    {
                        updateModel = preview.UpdateVisualBody(-1);
                        break;
                    }
            }

            if (updateModel)
            {
                // A hidden head item is not drawn, so removing one only needs a rebuild when head
                // equipment is visible; body removal always rebuilds.
                if (ActiveParts == CharacterEditComponent.eEDITPARTS.Body || preview.IsVisibleHeadItem)
                {
                    preview.RefreshModel();
                }

                topComponent.RemoveItem();
                topComponent.PlayChangeEffect();
            }
        }

        private void OnSwitchShow(bool isHide)
        {
            var preview = viewDatas[ActiveClassCode];

            if (preview.IsModelLoading)
            {
                return;
            }

            // Computed before UpdateVisibleHeadItem, because that call changes IsVisibleHeadItem.
            // isHide is inverted into the visibility value.
            bool changedIndex = preview.IsVisibleHeadItem != (isHide == false);
            bool updateModel = preview.UpdateVisibleHeadItem(isHide == false);
            if (updateModel)
            {
                preview.RefreshModel();
            }

            if (updateModel || changedIndex)
            {
                G.audioManager.PlaySE(1002, eSOUNDPRIORITY.SYSTEM_SE);

                topComponent.PlayChangeEffect();
            }
        }

        private void OnPlayMotion()
        {
            var preview = viewDatas[ActiveClassCode];

            if (preview.IsModelLoading)
            {
                return;
            }

            preview.OnPlayMotion();
        }

        /// <summary>
        /// Fills the voice panel with the active class's current hair, face, class and voice before
        /// opening it.
        /// </summary>
        private void OnPushVoice()
        {
            var preview = viewDatas[ActiveClassCode];

            VoiceComponent.SetUp(preview.ActiveHairCode, preview.ActiveFaceCode, preview.ActiveClassId, preview.ActiveVoiceCode);
            VoiceComponent.Open();
        }

        /// <summary>
        /// Applies the voice chosen in the voice panel to the class that is active when OK is
        /// pressed.
        /// </summary>
        private void OnOk(int voiceId)
        {
            var preview = viewDatas[ActiveClassCode];
            preview.UpdateVoice(voiceId);
        }
    }
}
