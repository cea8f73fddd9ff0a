/*
 * Shows a pop-up with an item's jewel details alongside its battle stats and jewel bonuses.
 * SetupByGameObjectData maps seven base stats and five elements to label pairs and builds the
 * element graph. Open takes the item's base status and the summed jewel and jewel-set effects,
 * draws the graph from both, and writes each stat as a total plus its bonus. Close plays the close
 * tween and hides the collider and panel when it ends.
 */
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX.Tables;
using UniRx;

public class Pnl_GemSetEffectDetailComponent : GameObjectListComponentBase
{
    public enum eAnimationType
    {
        Open,
        Close,
    }

    /// <summary>
    /// The item last passed to Open; it is kept after Close.
    /// </summary>
    public ItemInfo CurrentItemInfo { get; private set; }
    private Dictionary<eAnimationType, Art_UIPlayTweens> animations = new Dictionary<eAnimationType, Art_UIPlayTweens>();

    #region Ui

    private UIButton closeButton;
    private ItemJewelDetailComponent itemJewelDetail;

    private ElementGraphComponent elementGraph;
    private Collider backscreenCollider;

    /// <summary>
    /// One label pair per status, filled once during setup; Dictionary.Add throws if a status is
    /// registered twice.
    /// </summary>
    private Dictionary<Item.eStatus, DefaultAndDiffView> paramViews = new Dictionary<Item.eStatus, DefaultAndDiffView>();

    #endregion

    public static string PrefabPath = "UI/Common/Component/pre_Pnl_GemSetEffectDetail";

    public static Pnl_GemSetEffectDetailComponent AddPanel(UIManager uimanager)
    {
        ushort panelid = uimanager.addPanel(PrefabPath);
        return uimanager.getTransform(panelid).gameObject.AddComponent<Pnl_GemSetEffectDetailComponent>();
    }

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);

        switch (obj.name)
        {
            case "list0":
                var listObject0 = obj.GetComponent<Art_GameObjectList>();
                // The order of these calls binds each row of the first list to its status, and
                // every row must contain "text0" and "text1" labels for AddParamView.
                AddParamView(Item.eStatus.HP,        listObject0.FindByName("list0").GetComponent<Art_GameObjectList>());
                AddParamView(Item.eStatus.Attack,    listObject0.FindByName("list1").GetComponent<Art_GameObjectList>());
                AddParamView(Item.eStatus.Defense,   listObject0.FindByName("list2").GetComponent<Art_GameObjectList>());
                AddParamView(Item.eStatus.Accuracy,  listObject0.FindByName("list3").GetComponent<Art_GameObjectList>());
                AddParamView(Item.eStatus.Evasion,   listObject0.FindByName("list4").GetComponent<Art_GameObjectList>());
                AddParamView(Item.eStatus.Critical,  listObject0.FindByName("list5").GetComponent<Art_GameObjectList>());
                AddParamView(Item.eStatus.Technique, listObject0.FindByName("list6").GetComponent<Art_GameObjectList>());
                break;

            case "list1":
                var listObject = obj.GetComponent<Art_GameObjectList>();
                var graphParent = listObject.FindByName("list5").GetComponent<Art_GameObjectList>();

                // The graph is built on the "list5" row from its five node transforms, next to the
                // five element rows.
                elementGraph = graphParent.gameObject.AddComponent<ElementGraphComponent>();
                elementGraph.Initialize(
                    graphParent.FindByName("node0").transform,
                    graphParent.FindByName("node1").transform,
                    graphParent.FindByName("node2").transform,
                    graphParent.FindByName("node3").transform,
                    graphParent.FindByName("node4").transform
                );

                AddParamView(Item.eStatus.Fire,  listObject.FindByName("list0").GetComponent<Art_GameObjectList>());
                AddParamView(Item.eStatus.Water, listObject.FindByName("list1").GetComponent<Art_GameObjectList>());
                AddParamView(Item.eStatus.Tree,  listObject.FindByName("list2").GetComponent<Art_GameObjectList>());
                AddParamView(Item.eStatus.Light, listObject.FindByName("list3").GetComponent<Art_GameObjectList>());
                AddParamView(Item.eStatus.Dark,  listObject.FindByName("list4").GetComponent<Art_GameObjectList>());
                break;

            case "text0":
                obj.GetComponent<UILabel>().text = G.stringsParamHolder.Param<string>(stringdId: 328792u);
                break;

            case "button0":
                closeButton = obj.GetComponent<UIButton>();
                closeButton.gameObject.AddComponent<UIBackKeyEventComponent>();
                break;

            case "node0":
                // The jewel detail view is created under "node0" in its set-effect layout.
                itemJewelDetail = ItemJewelDetailComponent.Instantiate(obj.obj);
                itemJewelDetail.Initialize(ItemJewelDetailComponent.eUIType.ItemSetEffect, true);
                break;

            case "collision":
                backscreenCollider = obj.GetComponent<Collider>();
                break;

            case "tween0":
                animations.Add(eAnimationType.Open, obj.GetComponent<Art_UIPlayTweens>());
                break;

            case "tween1":
                animations.Add(eAnimationType.Close, obj.GetComponent<Art_UIPlayTweens>());
                break;
        }
    }

    private void AddParamView(Item.eStatus type, Art_GameObjectList ol)
    {
        paramViews.Add(type, new DefaultAndDiffView(ol.FindByName("text0").GetComponent<UILabel>(), ol.FindByName("text1").GetComponent<UILabel>()));
    }

    /// <summary>
    /// For every registered status, writes the total and, only when the bonus is positive, "(
    /// +bonus)", e.g. total 115 with bonus 15 shows "115" and "( +15)"; a bonus of 0 or less leaves
    /// the second label empty.
    /// </summary>
    private void UpdateParamViews(ItemBattleStatus current, ItemBattleStatus diff)
    {
        foreach (var pair in paramViews)
        {
            pair.Value.UpdateUI(current.GetStatus(pair.Key).ToString(), diff.GetStatus(pair.Key) <= 0 ? string.Empty : "( +" + diff.GetStatus(pair.Key).ToString() + ")");
        }
    }

    /// <summary>
    /// The close subscription lasts as long as this component; both tweens are indexed directly, so
    /// both must exist, and the panel stays hidden until Open.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        closeButton.ClickAsObservable().Subscribe(_ =>
        {
            G.audioManager.PlaySE((ushort)1001, eSOUNDPRIORITY.SYSTEM_SE);
            Close();
        }).AddTo(this);

        animations[eAnimationType.Open].AttachTweenObserver();
        animations[eAnimationType.Close].AttachTweenObserver();

        gameObject.SetActive(false);
    }
    public void Open(ItemInfo itemInfo)
    {
        gameObject.SetActive(true);
        CurrentItemInfo = itemInfo;

        itemJewelDetail.UpdateUI(itemInfo);

        ItemBattleStatus baseStatus =  itemInfo.CurrentLevelStatus(false);
        // The jewel effect and the jewel set effect are added into one bonus status.
        ItemBattleStatus jewelEffectStatus = itemInfo.CurrentLevelJewelEffect() + itemInfo.CurrentLevelJewelSetEffect();

        // The graph gets the base status and the bonus separately, while the labels get their sum.
        this.elementGraph.UpdateView(baseStatus, jewelEffectStatus);

        UpdateParamViews(baseStatus + jewelEffectStatus, jewelEffectStatus);

        // The back collider is active only from Open until the close tween finishes.
        backscreenCollider.gameObject.SetActive(true);
        animations[eAnimationType.Open].Play();
    }

	public void Close()
	{
        animations[eAnimationType.Close].Play(() => {
            backscreenCollider.gameObject.SetActive(false);
            gameObject.SetActive(false);
        });
    }
}
