/*
 * Drives an item evolution detail panel that is assembled from named child objects.
 * SetupByGameObjectData turns each child into a sub-view (levels, base stats, skill, four material
 * slots), spawns the item icon and the gold cost UI, and registers the open/close tweens and the
 * evolve button handler. The panel starts hidden. Open looks the item up by id, fills the
 * sub-views, enables the evolve button only when level, gold and materials all suffice, then plays
 * the open tween. Pressing evolve posts the stored id to the item-evolve task, and Close hides the
 * panel once the close tween ends.
 */
using LANRIVEX;
using LANRIVEX.Task;
using Task = LANRIVEX.Task;
using LANRIVEX.Tables;
using System;
using System.Collections.Generic;
using UniLinq;
using UnityEngine;


/// <summary>
/// 強化詳細の制御
/// </summary>
public class EvolveMixDetailComponent : GameObjectListComponentBase
{
    public enum eAnimationType : byte
    {
        Open,
        Close
    }

    /// <summary>
    /// Filled only when tween0/tween1 children exist; Dictionary.Add throws if the same child name
    /// arrives twice, and PlayTween skips any type that has no entry.
    /// </summary>
    private Dictionary<eAnimationType, Art_UIPlayTweens> Tweens = new Dictionary<eAnimationType, Art_UIPlayTweens>();

    private GameObject itemIconNode;
    private ItemIconComponent itemIconComponent;

    private ItemLevels itemLevels;
    private ItemParams itemParams;
    private SkillDetail skillDetail;
    private Materials materials;
    private UIGrid materialGrid;

    private UIButton evolveButton;
    private BoxCollider evolveCollider;
    private ConsumeGoldComponent goldConsumeUI;
    private UILabel messageLabel;

    /// <summary>
    /// Set by Open before the inventory lookup, and sent as the message payload by OnPushEvolve.
    /// </summary>
    private ulong selectEvolveItemId;


    protected override void Awake()
    {
        base.Awake();
    }

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);

        // Each case matches a child name from the object list; other names get only the base
        // handling.
        switch (obj.name)
        {
            case "list0": itemLevels = new ItemLevels(obj.obj.GetComponent<Art_GameObjectList>()); break;
            case "list1": itemParams = new ItemParams(obj.obj.GetComponent<Art_GameObjectList>()); break;
            case "list2": skillDetail = new SkillDetail(obj.obj.GetComponent<Art_GameObjectList>()); break;
            case "list3": materials = new Materials(obj.obj.GetComponent<Art_GameObjectList>()); break;
            case "node0":
                {
                    itemIconNode = obj.obj;
                    // The icon prefab is cloned and parented under node0, taking node0's layer
                    // because NGUI draws a widget with the camera whose culling mask covers its
                    // layer.
                    var itemIconObj = UnityEngine.Object.Instantiate(ItemIconComponent.ItemIconPrefab) as GameObject;
                    this.itemIconComponent = itemIconObj.AddComponent<ItemIconComponent>();
                    itemIconObj.transform.SetParentAndReset(this.itemIconNode.transform);
                    itemIconObj.layer = this.itemIconNode.layer;
                }
                break;
            case "node1":
                {
                    var goldConsumeUIObj = UnityEngine.Object.Instantiate(ConsumeGoldComponent.UIPrefab) as GameObject;
                    goldConsumeUIObj.transform.SetParentAndReset(obj.obj.transform);
                    this.goldConsumeUI = goldConsumeUIObj.AddComponent<ConsumeGoldComponent>();
                }
                break;
            case "button0":
                evolveButton = obj.obj.GetComponent<UIButton>();
                this.evolveCollider = obj.obj.GetComponent<BoxCollider>();

                // The button always runs OnPushEvolve; SetActiveButton decides whether it can be
                // clicked.
                EventDelegate.Add(this.evolveButton.onClick, OnPushEvolve);
                break;
            case "text1":
                messageLabel = obj.obj.GetComponent<UILabel>();
                break;
            case "grid": materialGrid = obj.obj.GetComponent<UIGrid>(); break;
            case "tween0":
                Tweens.Add(eAnimationType.Open, obj.obj.GetComponent<Art_UIPlayTweens>());
                Tweens[eAnimationType.Open].AttachTweenObserver();
                break;
            case "tween1":
                Tweens.Add(eAnimationType.Close, obj.obj.GetComponent<Art_UIPlayTweens>());
                Tweens[eAnimationType.Close].AttachTweenObserver();
                break;
        }
    }

    protected override void InitializeAfterSetupGameObjectList()
    {
        // The panel stays hidden until Open activates it.
        this.gameObject.SetActive(false);
    }

    public void Open(ulong id)
    {
        // Activation and the stored id come before the lookup, so an unknown id returns with the
        // panel active and the sub-views holding whatever they showed last.
        this.gameObject.SetActive(true);
        this.selectEvolveItemId = id;

        var itemInfo = G.ItemInventory.Inventory.GetItemInfoById(this.selectEvolveItemId);
        if (itemInfo == null) { return; }

        this.itemIconComponent.Initialize(itemInfo);
        // The level check is passed in so the current-level label can switch to the warning
        // colour.
        this.itemLevels.Set(itemInfo, IsEnoghLevel(itemInfo));
        this.itemParams.Set(itemInfo);
        this.skillDetail.Set(itemInfo);
        this.SetRequiredItemsUI(itemInfo);
        this.goldConsumeUI.SetNeedGold(itemInfo.CalcEvolvePrice());
        this.goldConsumeUI.SetEvolveAppeal();

        // The colour code prefix makes NGUI draw the string-table message in the dialog default
        // colour.
        messageLabel.text = G.ArtParams.FindOtherColorData("DIALOG_DEFALUT").ToNGUILabelColorCode + LANRIVEX.Tables.String.ConvertString(85587);

        // All three checks must pass, e.g. level reached and materials held but gold 500 against a
        // price of 800 leaves the button disabled.
        SetActiveButton(IsEnoghLevel(itemInfo) && HaveEnoghGold(itemInfo) && !G.StackedItemInventory.HaveNotEnoghMaterial(itemInfo));

        this.PlayTween(eAnimationType.Open);
    }

    public void Close()
    {
        // The hide runs as the tween's completion callback; with no Close tween registered,
        // PlayTween returns early and the panel stays active.
        this.PlayTween(eAnimationType.Close, () => { this.gameObject.SetActive(false); });
    }

    private void PlayTween(eAnimationType type, Action action = null)
    {
        // A missing tween is skipped silently, and the callback is not run either.
        if (!this.Tweens.ContainsKey(type)) { return; }

        this.Tweens[type].Play(action);
    }

    private bool HaveEnoghGold(ItemInfo info)
    {
        // Inclusive check: gold 1000 against a price of 1000 is enough.
        return G.UserInfo.gold >= info.CalcEvolvePrice();
    }

    //所持Lvが進化可能Lv以上
    private bool IsEnoghLevel(ItemInfo info)
    {
        return info.CanEvolve();
    }

    private void SetRequiredItemsUI(ItemInfo itemInfo)
    {
        // The loop runs once per material slot (four) and indexes this array with the same i, so
        // it needs at least that many entries; entries with ItemId 0 hide their slot.
        var requiredItems = itemInfo.GetRequiredEvolveItem().ToArray();
        for (int i = 0; i < this.materials.Count(); i++)
        {
            // The first stack whose master id matches, or null when none is held; a null stack
            // shows as 0 in the warning colour.
            var hasItem = G.StackedItemInventory.Inventory.FirstOrDefault(
                stackItem =>
                {
                    return stackItem.MasterStackedItemId == requiredItems[i].ItemId;
                });

            this.materials.Set(requiredItems[i], hasItem, (int)i);
        }
        // Re-lays out the grid after the slots have been shown or hidden.
        this.materialGrid.Reposition();
    }

    private void OnPushEvolve()
    {
        // The item-evolve task receives the id stored by the last Open.
        G.taskScheduler.PostMessage(Task.TaskType.ItemEvolve, ItemEvolveTask.MessageID_ExecEvolve, this.selectEvolveItemId);
    }

    private void SetActiveButton(bool flag)
    {
        // Both the button and its collider are switched so a disabled button ignores clicks;
        // SetState with true applies the normal or disabled look at once.
        this.evolveButton.enabled = flag;
        this.evolveCollider.enabled = flag;
        if (flag) { this.evolveButton.SetState(UIButtonColor.State.Normal, true); }
        else { this.evolveButton.SetState(UIButtonColor.State.Disabled, true); }
    }



    //進化可能Lv
    class ItemLevels
    {
        private UILabel itemNameLabel;
        private UILabel nowLevelLabel;
        private UILabel maxLevelLabel;
        private UILabel afterLevelLabel;



        /// <summary>
        /// The children are not mapped in name order: text3 holds the current evolve's max level
        /// and text2 the next one's.
        /// </summary>
        public ItemLevels(Art_GameObjectList objlist)
        {
            this.itemNameLabel = objlist.FindByName("text0").GetComponent<UILabel>();
            this.nowLevelLabel = objlist.FindByName("text1").GetComponent<UILabel>();
            this.maxLevelLabel = objlist.FindByName("text3").GetComponent<UILabel>();
            this.afterLevelLabel = objlist.FindByName("text2").GetComponent<UILabel>();
        }


        public void Set(ItemInfo itemInfo, bool isEnoghLevel)
        {
            this.itemNameLabel.text = itemInfo.GetItemMaster().name_str_id;
            this.nowLevelLabel.text = itemInfo.Level.ToString();
            // White when the item can evolve, otherwise the colour named SCORE_WARNING from the
            // art params.
            this.nowLevelLabel.color = isEnoghLevel ? Color.white : G.ArtParams.OtherColor.FirstOrDefault(item => { return item.name == "SCORE_WARNING"; }).color;
            this.maxLevelLabel.text = itemInfo.GetMaxLevelCurrentEvolve().ToString();
            this.afterLevelLabel.text = itemInfo.GetMaxLevelNextEvolve().ToString();
        }
    }

    //基礎パラメータ
    class ItemParams
    {
        private UILabel atkLabel;
        private UILabel defLabel;
        private UILabel hitLabel;
        private UILabel avoidLabel;


        public ItemParams(Art_GameObjectList objlist)
        {
            this.atkLabel = objlist.FindByName("text0").GetComponent<UILabel>();
            this.defLabel = objlist.FindByName("text1").GetComponent<UILabel>();
            this.hitLabel = objlist.FindByName("text2").GetComponent<UILabel>();
            this.avoidLabel = objlist.FindByName("text3").GetComponent<UILabel>();
        }

        public void Set(ItemInfo itemInfo)
        {
            // Each stat reads its own CurrentLevelStatus(false) result.
            atkLabel.text = itemInfo.CurrentLevelStatus(false).atk.ToString();
            defLabel.text= itemInfo.CurrentLevelStatus(false).def.ToString();
            hitLabel.text= itemInfo.CurrentLevelStatus(false).accuracy.ToString();
            avoidLabel.text= itemInfo.CurrentLevelStatus(false).evasion.ToString();
        }
    }


    //スキル詳細
    class SkillDetail
    {
        private UISprite elementSprite;
        private UISprite skillSprite;
        private UILabel skillNameLabel;
        private UILabel skillInfoLabel;
        private UILabel skillCostLabel;

        private Action PushSkill;
        private UIButton skillButton;

        public SkillDetail(Art_GameObjectList objlist)
        {
            this.elementSprite = objlist.FindByName("icon0").GetComponent<UISprite>();
            this.skillSprite = objlist.FindByName("icon1").GetComponent<UISprite>();
            this.skillNameLabel = objlist.FindByName("text0").GetComponent<UILabel>();
            this.skillInfoLabel = objlist.FindByName("text1").GetComponent<UILabel>();
            this.skillCostLabel = objlist.FindByName("text2").GetComponent<UILabel>();

            this.skillButton = objlist.FindByName("button0").GetComponent<UIButton>();
            EventDelegate.Add(this.skillButton.onClick, OnPushSkill);
        }

        private void OnPushSkill()
        {
            if (this.PushSkill != null) { this.PushSkill(); }
        }

        public void Set(ItemInfo itemInfo)
        {
            // Only the item's first skill is shown.
            var skillParam = new Skill(itemInfo.Master.skill1);
            // Sprite names are built from the enum byte values, e.g. sub_attribute 3 gives
            // "ico_skills_element_3".
            this.elementSprite.spriteName = "ico_skills_element_" + (byte)skillParam.sub_attribute;
            this.skillSprite.spriteName = "ico_skills_mark_" + (byte)skillParam.mark_category;
            this.skillNameLabel.text = skillParam.oneLineSkillName + itemInfo.GetDisplaySkillLevelText();
            this.skillInfoLabel.text = skillParam.skill_simple_str_id;
            this.skillCostLabel.text = skillParam.skill_cost.ToString();

            // Replaced on every Set, so the skill button opens the detail window for the item
            // shown most recently; before the first Set, a press does nothing.
            PushSkill = () => {
                CommonUITask.OpenSkillDetail(new SkillDetailWindowData() { skill = skillParam, level = itemInfo.Skill1Lv });
            };
        }
    }

    //必要素材
    class Materials
    {
        /// <summary>
        /// Parallel lists: index n in Icons and objs both refer to child listn.
        /// </summary>
        private List<MaterialIcon> Icons = new List<MaterialIcon>();
        private List<GameObject> objs = new List<GameObject>();

        public Materials(Art_GameObjectList objlist)
        {
            this.Icons.Add(new MaterialIcon(objlist.FindByName("list0").GetComponent<Art_GameObjectList>()));
            this.Icons.Add(new MaterialIcon(objlist.FindByName("list1").GetComponent<Art_GameObjectList>()));
            this.Icons.Add(new MaterialIcon(objlist.FindByName("list2").GetComponent<Art_GameObjectList>()));
            this.Icons.Add(new MaterialIcon(objlist.FindByName("list3").GetComponent<Art_GameObjectList>()));
            this.objs.Add(objlist.FindByName("list0"));
            this.objs.Add(objlist.FindByName("list1"));
            this.objs.Add(objlist.FindByName("list2"));
            this.objs.Add(objlist.FindByName("list3"));
        }

        public int Count()
        {
            return Icons.Count;
        }

        public void Set(EvolveItemData evolveItem, StackedItemInfo stackedItem, int index)
        {
            // Indices past the four slots are ignored.
            if (index >= this.Count()) { return; }

            this.Icons[index].SetIcon(evolveItem);
            this.Icons[index].SetCount(evolveItem, stackedItem);

            // A slot whose ItemId is 0 is hidden as a whole.
            this.objs[index].SetActive(evolveItem.ItemId != 0 ? true : false);
        }
    }

    //素材アイテム
    class MaterialIcon
    {
        private UIButton nodeButton;
        private UILabel nowNumLabel;
        private UILabel maxNumLabel;
        private EtcItemIconComponent itemComponent;


        public MaterialIcon(Art_GameObjectList objlist)
        {
            this.nodeButton = objlist.FindByName("button0").GetComponent<UIButton>();
            // The slot is shown as an icon only, so its UIButton component is turned off.
            this.nodeButton.enabled = false;

            this.nowNumLabel = objlist.FindByName("text0").GetComponent<UILabel>();
            this.maxNumLabel = objlist.FindByName("text1").GetComponent<UILabel>();

            // The item icon is created as a child of the button's node.
            var component = NGUITools.AddChild(nodeButton.gameObject, EtcItemIconComponent.ItemIconPrefab);
            itemComponent = component.AddComponent<EtcItemIconComponent>();
        }


        public void SetIcon(EvolveItemData evolveItem)
        {
            // The icon is shown and set up only for a real item id.
            itemComponent.gameObject.SetActive(evolveItem.ItemId != 0);
            if (evolveItem.ItemId != 0) { this.itemComponent.Setup(EtcItemData.Get(evolveItem.ItemId)); }
        }

        public void SetCount(EvolveItemData evolveItem, StackedItemInfo stackedItem)
        {
            this.maxNumLabel.text = evolveItem.ItemId != 0 ? evolveItem.Count.ToString() : string.Empty;
            // Owned count is "0" when no stack is held, and both labels are blank for an empty
            // slot.
            this.nowNumLabel.text = evolveItem.ItemId != 0 ? (stackedItem != null ? stackedItem.Count.ToString() : "0") : string.Empty;

            // Owned minus required, e.g. owned 3 and required 5 gives -2 and the warning colour,
            // while owned 5 gives 0 and white; a null stack always gets the warning colour.
            var diffCount = (int)(stackedItem == null ? 0 : stackedItem.Count) - (int)evolveItem.Count;
            var errColor = G.ArtParams.OtherColor.FirstOrDefault(item => { return item.name == "SCORE_WARNING"; }).color;
            this.nowNumLabel.color = stackedItem != null && diffCount >= 0 ? Color.white : errColor;
        }
    }
}
