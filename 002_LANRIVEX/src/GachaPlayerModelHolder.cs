/*
 * Builds and keeps 3D player models that show off the pickup equipment of each gacha type.
 * AddPickupData destroys any earlier models for that type and groups the pickup items by job. For
 * each job it stores a ModelAndItem and queues a PickupRequest that combines that job's default
 * look with the pickup gear. OnLateUpdate has to be called every frame: it starts at most one
 * model-building coroutine at a time, and that coroutine hands the finished PlayerModel to the
 * request's ModelAndItem. Get and IsExist expose the per-type lists, and OnRelease stops the
 * running build and drops pending requests.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LANRIVEX;
using LANRIVEX.Tables;
using LANRIVEX.Task;
using LANRIVEX.Units;
using LANRIVEX.Api;
using Item = LANRIVEX.Tables.Item;
using UniRx;
using UnityEngine;
using userData = global::UserInfo;
public class GachaPlayerModelHolder
{
    /// <summary>
    /// Pending model builds in arrival order; OnLateUpdate takes one off only when no build is
    /// running.
    /// </summary>
    private Queue<PickupRequest> requestQueue = new Queue<PickupRequest>();
    /// <summary>
    /// Parent for models while they load and after UnLink; it is moved far below the scene so they
    /// stay out of view.
    /// </summary>
    private GameObject loadingPlayerModelRoot;
    /// <summary>
    /// Coroutine currently building a model; null means idle, which is the condition OnLateUpdate
    /// checks before starting the next request.
    /// </summary>
    private IEnumerator makePickupProgress;
    /// <summary>
    /// Model being built by makeModel; it becomes null again once it is handed over or destroyed by
    /// OnRelease.
    /// </summary>
    private PlayerModel makingModel;

    /// <summary>
    /// The loading root is parented under the gacha world and placed at y = -1000.
    /// </summary>
    public GachaPlayerModelHolder(GameObject gachaWorldRoot)
    {
        pickupItemDatas = new Dictionary<int, List<ModelAndItem>>();
        loadingPlayerModelRoot = new GameObject("LoadingPlayerModelRoot");
        loadingPlayerModelRoot.transform.SetParentAndReset(gachaWorldRoot.transform);
        loadingPlayerModelRoot.transform.localPosition = new Vector3(0, -1000, 0);
    }

    /// <summary>
    /// Keyed by gacha type, with one ModelAndItem per job that had pickup items; entries are added
    /// before their models exist, so Model can still be null.
    /// </summary>
    private Dictionary<int, List<ModelAndItem>> pickupItemDatas { get; set; }

    /// <summary>
    /// Stops the running build and destroys its half-built model; entries already in
    /// pickupItemDatas are left as they are.
    /// </summary>
    public void OnRelease()
    {
        if (makePickupProgress != null)
        {
            G.dataloadManager.StopCoroutine(makePickupProgress);
            makePickupProgress = null;
        }

        if (makingModel != null)
        {
            makingModel.OnDestroy();
            makingModel = null;
        }

        requestQueue.Clear();
    }

    public void AddPickupData(int gachaType, List<GachaItem> pickupItems)
    {
        MakeGachaPickup(gachaType, pickupItems);
    }

    private void MakeGachaPickup(int gachaType, List<GachaItem> pickupItems)
    {
        // Adding a gacha type again replaces it: every previous model is destroyed and the entry
        // removed before new requests are built.
        List<ModelAndItem> prevData = null;
        if (pickupItemDatas.TryGetValue(gachaType, out prevData))
        {
            foreach (var modelData in prevData)
            {
                modelData.OnDestroy();
            }

            pickupItemDatas.Remove(gachaType);
        }

        // Sorts the caller's list in place, ascending by PickupOrder, so each job's group below
        // keeps that order.
        pickupItems.Sort(SortPickupItem);

        var sepalatedItemList = new Dictionary<int, List<GachaItem>>();
        foreach (var pickupItem in pickupItems)
        {
            // Items with no job or a PickupOrder of 0 are not put on any model.
            if (pickupItem.JobCodeNullable == null || pickupItem.PickupOrder == 0)
                continue;
            List<GachaItem> itemList = null;
            // Groups by JobCode; for example items with jobs 2, 1, 2 give two groups, and job 2
            // holds two items.
            if (!sepalatedItemList.TryGetValue(pickupItem.JobCode, out itemList))
            {
                sepalatedItemList.Add(pickupItem.JobCode, new List<GachaItem>(1));
                sepalatedItemList.TryGetValue(pickupItem.JobCode, out itemList);
            }

            itemList.Add(pickupItem);
        }

        // One model is requested per job group; the key is narrowed to a byte before it becomes an
        // eCLASS.
        foreach (var itemList in sepalatedItemList)
        {
            MakePickupModel((eCLASS)(byte)itemList.Key, itemList.Value, gachaType);
        }
    }

    /// <summary>
    /// Starts from the equipment of the matching G.charactersEquipmentInfo entry, with 0 for any
    /// empty head, body or first weapon slot, then lets the pickup items override those slots.
    /// </summary>
    private void MakePickupModel(eCLASS classCode, List<GachaItem> pickupItems, int gachaType)
    {
        var OthetModelInfo = G.charactersEquipmentInfo.Find((info) => info.ClassCode == (byte)classCode);

        var head = 0U;
        if (OthetModelInfo.Equipment.GetItemInfo(CharacterInfoForEquipment.eEQUIPMENT.HEAD) != null)
        {
            head = OthetModelInfo.Equipment.GetItemInfo(CharacterInfoForEquipment.eEQUIPMENT.HEAD).MasterItemId;
        }

        var body = 0U;
        if (OthetModelInfo.Equipment.GetItemInfo(CharacterInfoForEquipment.eEQUIPMENT.BODY) != null)
        {
            body = OthetModelInfo.Equipment.GetItemInfo(CharacterInfoForEquipment.eEQUIPMENT.BODY).MasterItemId;
        }

        var weapon = 0U;
        if (OthetModelInfo.Equipment.GetItemInfo(CharacterInfoForEquipment.eEQUIPMENT.WEAPON1) != null)
        {
            weapon = OthetModelInfo.Equipment.GetItemInfo(CharacterInfoForEquipment.eEQUIPMENT.WEAPON1).MasterItemId;
        }

        var itemDatas = new List<Item>();
        // Main category 1 replaces the weapon, otherwise head or body armor replaces that slot; if
        // two items fit one slot, the later one in PickupOrder wins, and items that fit no slot
        // are still listed in itemDatas.
        foreach (var gachaItem in pickupItems)
        {
            var itemId = (uint)gachaItem.MasterItemId;
            var itemData = new Item((uint)gachaItem.MasterItemId);
            if (itemData.GetMainCategory() == 1)
            {
                weapon = itemId;
            }
            else if (itemData.IsHeadArmor())
            {
                head = itemId;
            }
            else if (itemData.IsBodyArmor())
            {
                body = itemId;
            }

            itemDatas.Add(itemData);
        }

        List<ModelAndItem> itemModelDataSet;
        // The list for a gacha type is created by its first job group.
        if (!pickupItemDatas.TryGetValue(gachaType, out itemModelDataSet))
        {
            pickupItemDatas.Add(gachaType, new List<ModelAndItem>());
            pickupItemDatas.TryGetValue(gachaType, out itemModelDataSet);
        }

        // The entry is stored now and filled in later by makeModel; LinkLoadingModelRoot is passed
        // so UnLink can move the model back under the hidden root.
        var holdData = new ModelAndItem(itemDatas, LinkLoadingModelRoot);
        itemModelDataSet.Add(holdData);

        requestQueue.Enqueue(new PickupRequest(gachaType, classCode,
            OthetModelInfo.HairCode, OthetModelInfo.FaceCode,
            head, body, weapon,
            holdData
        ));
    }

    /// <summary>
    /// A new request starts only when makePickupProgress is null, so models are built strictly one
    /// after another.
    /// </summary>
    public void OnLateUpdate()
    {
        if (makePickupProgress == null)
        {
            if (requestQueue.Count != 0)
            {
                var request = requestQueue.Dequeue();
                makePickupProgress = makeModel(request);
                G.dataloadManager.StartCoroutine(makePickupProgress);
            }
        }
    }

    /// <summary>
    /// Creates the model under the hidden root and yields once per frame until its state is
    /// WAITING; if makingModel is cleared meanwhile, nothing is handed over.
    /// </summary>
    private IEnumerator makeModel(PickupRequest request)
    {
        makingModel = new PlayerModel(LinkLoadingModelRoot,
            request.Job, request.HairCode, request.FaceCode,
            request.Head, request.Body, request.Weapon);

        while (makingModel != null && makingModel.State != eUNITSTATE.WAITING)
        {
            yield return null;
        }

        if (makingModel == null)
        {
            makePickupProgress = null;
            yield break;
        }

        // Clearing makePickupProgress at the end lets the next OnLateUpdate start the following
        // request.
        request.holdDataSet.OnModelCreateComplete(makingModel);
        makingModel = null;
        makePickupProgress = null;
    }

    public bool IsExist(int gachaType)
    {
        return pickupItemDatas.ContainsKey(gachaType);
    }

    /// <summary>
    /// Returns null for an unknown type; the models inside the returned list may still be loading.
    /// </summary>
    public List<ModelAndItem> Get(int gachaType)
    {
        if (IsExist(gachaType))
        {
            return pickupItemDatas[gachaType];
        }

        return null;
    }

    /// <summary>
    /// Ascending order: PickupOrder 3 against 1 gives 2, so the item with 1 sorts first.
    /// </summary>
    int SortPickupItem(GachaItem x, GachaItem y)
    {
        return x.PickupOrder - y.PickupOrder;
    }

    void LinkLoadingModelRoot(GameObject unitObject)
    {
        unitObject.transform.SetParentAndReset(loadingPlayerModelRoot.transform);
    }

    /// <summary>
    /// Pairs one job's pickup items with their preview model, which stays null until makeModel
    /// completes.
    /// </summary>
    public class ModelAndItem
    {
        private Action<GameObject> onUnlink;

        public ModelAndItem(List<Item> itemDatas, Action<GameObject> _onUnlink)
        {
            Model = null;
            ItemDatas = itemDatas;
            onUnlink = _onUnlink;
        }

        public PlayerModel Model { get; private set; }
        public List<Item> ItemDatas { get; private set; }

        /// <summary>
        /// Destroys only the model; ItemDatas is kept.
        /// </summary>
        public void OnDestroy()
        {
            if (Model != null)
            {
                Model.OnDestroy();
            }

            Model = null;
        }

        /// <summary>
        /// Moves the model back under the hidden loading root and hides it; does nothing while the
        /// model is not built.
        /// </summary>
        public void UnLink()
        {
            if (Model != null && Model.UnitObject != null)
            {
                onUnlink(Model.UnitObject);
                Model.UnitObject.SetActive(false);
            }
        }

        public void OnModelCreateComplete(PlayerModel model)
        {
            Model = model;
        }
    }

    class PickupRequest
    {
        public int GachaType;
        public eCLASS Job;
        public uint HairCode;
        public uint FaceCode;
        public uint Head;
        public uint Body;
        public uint Weapon;
        public ModelAndItem holdDataSet;

        public PickupRequest(int gachaType, eCLASS job, uint hairCode, uint faceCode, uint head, uint body, uint weapon, ModelAndItem holdDataSet)
        {
            this.GachaType = gachaType;
            this.Job = job;
            this.HairCode = hairCode;
            this.FaceCode = faceCode;
            this.Head = head;
            this.Body = body;
            this.Weapon = weapon;
            this.holdDataSet = holdDataSet;
        }
    }
}
