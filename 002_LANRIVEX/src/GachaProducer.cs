/*
 * Runs the gacha reveal sequence as a chain of callbacks. MakeUI must have built the panels and
 * SetAltarAnimation must have supplied the altar before StartMonolithDirection or
 * StartStoneDirection is called. A start call stores the items and takes their highest display
 * rarity, then each animation end or screen tap triggers the next step: tap to start, wipe, a
 * rarity-dependent sky movie, one item card per tap, and the item list. onScreenTapAction and
 * onPushSkipAction hold whatever the current step wants from the tap and skip buttons. IsPlaying
 * is true from the start call until DirectionEnd runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX;

public class GachaProducer
{
    /// <summary>
    /// Chooses which set of sky movies and sound effects the reveal uses.
    /// </summary>
    private enum ConsumeItemType
    {
        Monolith, // モノリス
        Stone, //　砥石
    }

    private Transform worldTransform;
    private GachaAltarComponent altarAnimation;
    private GachaTapScreenComponent tapScreen;
    /// <summary>
    /// The pnl_ fields hold panel IDs returned by UIManager.addPanel; OnRelease uses them to remove
    /// panels.
    /// </summary>
    private ushort pnl_SkipButton;
    private WipeBlackComponent wipeComponent;
    private ushort pnl_wipe;
    private ushort pnl_CompositionResult;
    private UICompositionResultController compositionResult;
    private ushort pnl_uiMovieMessage;
    private GachaCompositionItemInfoComponent resultInfo;
    private ushort pnl_ItemList;
    private GachaResultItemListComponent resultItemList;

    private UIManager uiManager;
    private ConsumeItemType consumeType;

    /// <summary>
    /// Highest DisplayRarity among the received items, starting from N; it selects the sky movie
    /// and its sound.
    /// </summary>
    private byte maxRarity;
    private List<ItemInfo> receivedItems;
    /// <summary>
    /// Sky movie instance for the current draw; destroyed when the item reveal starts or on
    /// release.
    /// </summary>
    private GachaGoddessComponent goodlnessDirection;
    /// <summary>
    /// Handler for taps on the screen, replaced at each step and set to null while taps should do
    /// nothing.
    /// </summary>
    private Action onScreenTapAction;
    private Action onPushSkipAction;
    /// <summary>
    /// Sound effect ID returned by PlayMovieSE, kept so skipping the movie can stop it.
    /// </summary>
    private ushort seID;
    /// <summary>
    /// Index of the next item card to show; as a byte it counts up to 255.
    /// </summary>
    private byte showItemIndex;

    public GachaProducer()
    {
    }

    public bool IsPlaying { get; private set; }

    public void SetAltarAnimation(GachaAltarComponent altarAnimation)
    {
        this.altarAnimation = altarAnimation;
    }

    /// <summary>
    /// Monolith draws have movies for N through L, with N and HN sharing one and SR and L sharing
    /// another; stone draws have movies only for R, SR and L. Any other combination returns null,
    /// and ActionGoodness then goes straight to the items.
    /// </summary>
    private GameObject LoadSkyAnimationObject(ConsumeItemType type, byte rarity)
    {
        if (type == ConsumeItemType.Monolith)
        {
            if (rarity == Constants.ITEM_RARITY_N)
            {
                return G.dataloadManager.LoadAsGameObject("UiMovie/UiMovie_Gacha_02/UiMovie_Gacha_02-1");
            }

            if (rarity == Constants.ITEM_RARITY_HN)
            {
                return G.dataloadManager.LoadAsGameObject("UiMovie/UiMovie_Gacha_02/UiMovie_Gacha_02-1");
            }

            if (rarity == Constants.ITEM_RARITY_R)
            {
                return G.dataloadManager.LoadAsGameObject("UiMovie/UiMovie_Gacha_02/UiMovie_Gacha_02-2");
            }

            if (rarity == Constants.ITEM_RARITY_SR)
            {
                return G.dataloadManager.LoadAsGameObject("UiMovie/UiMovie_Gacha_02/UiMovie_Gacha_02-3");
            }

            if (rarity == Constants.ITEM_RARITY_L)
            {
                return G.dataloadManager.LoadAsGameObject("UiMovie/UiMovie_Gacha_02/UiMovie_Gacha_02-3");
            }
        }
        else
        {
            if (rarity == Constants.ITEM_RARITY_R)
            {
                return G.dataloadManager.LoadAsGameObject("UiMovie/UiMovie_Gacha_01/UiMovie_Gacha_01-1");
            }

            if (rarity == Constants.ITEM_RARITY_SR)
            {
                return G.dataloadManager.LoadAsGameObject("UiMovie/UiMovie_Gacha_01/UiMovie_Gacha_01-2");
            }

            if (rarity == Constants.ITEM_RARITY_L)
            {
                return G.dataloadManager.LoadAsGameObject("UiMovie/UiMovie_Gacha_01/UiMovie_Gacha_01-3");
            }
        }

        return null;
    }

    /// <summary>
    /// Uses the same type and rarity split as LoadSkyAnimationObject and plays the chosen sound;
    /// rarities without a sound return 0 and play nothing, for example a stone draw whose best item
    /// is below R.
    /// </summary>
    private ushort PlayMovieSE(ConsumeItemType type, byte rarity)
    {
        ushort SEID = 0;
        if(type == ConsumeItemType.Monolith){
            if (rarity == Constants.ITEM_RARITY_N)
            {
                SEID = 1022;
            }

            if (rarity == Constants.ITEM_RARITY_HN)
            {
                SEID = 1022;
            }

            if (rarity == Constants.ITEM_RARITY_R)
            {
                SEID = 1023;
            }

            if (rarity == Constants.ITEM_RARITY_SR)
            {
                SEID = 1024;
            }

            if (rarity == Constants.ITEM_RARITY_L)
            {
                SEID = 1024;
            }            
        }
        else{
            if (rarity == Constants.ITEM_RARITY_R)
            {
                SEID = 1019;
            }

            if (rarity == Constants.ITEM_RARITY_SR)
            {
                SEID = 1020;
            }

            if (rarity == Constants.ITEM_RARITY_L)
            {
                SEID = 1021;
            }
        }

        if(SEID != 0){
            G.audioManager.PlaySE(SEID, eSOUNDPRIORITY.SYSTEM_SE);
        }

        return SEID;
    }

    /// <summary>
    /// Instantiates the loaded movie, repairs its materials, parents it under the world transform
    /// and adds the component that drives playback.
    /// </summary>
    private GachaGoddessComponent InstantiateSkyAnimation(ConsumeItemType type, byte rarity)
    {
        var ActionObject = LoadSkyAnimationObject(type, rarity);
        if (ActionObject != null)
        {
            var obj = MonoBehaviour.Instantiate(ActionObject);
            G.dataloadManager.RepairMaterialOfInstantiatedObject(obj);
            obj.transform.SetParentAndReset(worldTransform);
            return obj.AddComponent<GachaGoddessComponent>();
        }

        return null;
    }

    public void Initialize()
    {
    }

    /// <summary>
    /// Removes the skip, wipe, result and message panels and destroys any sky movie still showing.
    /// </summary>
    public void OnRelease()
    {
        if (uiManager != null)
        {
            uiManager.remove(pnl_SkipButton);
            uiManager.remove(pnl_wipe);
            uiManager.remove(pnl_CompositionResult);
            uiManager.remove(pnl_uiMovieMessage);
        }

        tapScreen = null;
        wipeComponent = null;
        compositionResult = null;
        resultInfo = null;

        if (goodlnessDirection != null)
        {
            GameObject.Destroy(goodlnessDirection.gameObject);
            goodlnessDirection = null;
        }
    }

    /// <summary>
    /// Both buttons forward to OnTapToScreen and OnSkipDirection, which call whatever action the
    /// current step has set. Every panel except the item list starts hidden.
    /// </summary>
    public void MakeUI(UIManager manager, Transform worldTransform)
    {
        this.uiManager = manager;
        this.worldTransform = worldTransform;
        pnl_SkipButton = this.uiManager.addPanel(GachaTapScreenComponent.PrefabPathForGachaMovie);
        pnl_wipe = this.uiManager.addPanel("UI/Common/Component/pre_Pnl_uiMovieWipe");
        tapScreen = this.uiManager.getTransform(pnl_SkipButton).gameObject.AddComponent<GachaTapScreenComponent>();
        EventDelegate.Add(tapScreen.ScreenButton.onClick, OnTapToScreen);
        EventDelegate.Add(tapScreen.SkipButton.onClick, OnSkipDirection);
        wipeComponent = this.uiManager.getTransform(pnl_wipe).gameObject.AddComponent<WipeBlackComponent>();
        CreateResultPanel();

        pnl_ItemList = this.uiManager.addPanel("UI/Common/Component/pre_Pnl_GachsResult");
        resultItemList = this.uiManager.getTransform(pnl_ItemList).gameObject.AddComponent<GachaResultItemListComponent>();
		
        tapScreen.gameObject.SetActive(false);
        wipeComponent.gameObject.SetActive(false);
        compositionResult.gameObject.SetActive(false);
        resultInfo.gameObject.SetActive(false);
    }

    private void CreateResultPanel()
    {
        pnl_CompositionResult = this.uiManager.addPanel("UI/Common/Component/pre_Pnl_compositionResult");
        compositionResult = this.uiManager.getTransform(pnl_CompositionResult).gameObject.AddComponent<UICompositionResultController>();

        pnl_uiMovieMessage = this.uiManager.addPanel("UI/Common/Component/pre_Pnl_uiMovieMessage");
        resultInfo = this.uiManager.getTransform(pnl_uiMovieMessage).gameObject.AddComponent<GachaCompositionItemInfoComponent>();
    }

    /// <summary>
    /// A skip press does nothing while no skip action is set.
    /// </summary>
    void OnSkipDirection()
    {
        if (onPushSkipAction != null)
        {
            onPushSkipAction();
        }
    }

    void OnTapToScreen()
    {
        if (onScreenTapAction != null)
        {
            onScreenTapAction();
        }
    }

    public void StartMonolithDirection(List<ItemInfo> receivedItems)
    {
		StartDirection(ConsumeItemType.Monolith, receivedItems);
	}

    public void StartStoneDirection(List<ItemInfo> receivedItems)
    {
		StartDirection(ConsumeItemType.Stone, receivedItems);
	}

    /// <summary>
    /// IsPlaying is set before the altar animation starts, so callers see the sequence as running
    /// at once.
    /// </summary>
    private void StartDirection(ConsumeItemType type, List<ItemInfo> receivedItems)
    { 
		G.audioManager.PlayBGM(9, 1.0f);
        IsPlaying = true;
        Initialize(type, receivedItems);
    }

    /// <summary>
    /// For example, items with rarities R and SR give maxRarity SR, and an empty list leaves N.
    /// When the altar reaches ToReady, ShowTapToStart runs.
    /// </summary>
    void Initialize(ConsumeItemType type, List<ItemInfo> receivedItems)
    {
        consumeType = type;
        this.receivedItems = receivedItems;
        maxRarity = Constants.ITEM_RARITY_N;
        foreach (var items in receivedItems)
        {
            if (maxRarity < items.Master.DisplayRarity)
            {
                maxRarity = items.Master.DisplayRarity;
            }
        }

        altarAnimation.PlayAnimation(GachaAltarComponent.eANIMATION.ToReady, ShowTapToStart);
    }

    /// <summary>
    /// The first tap on the screen runs WipeOut.
    /// </summary>
    void ShowTapToStart()
    {
        tapScreen.gameObject.SetActive(true);
        tapScreen.Open();
        tapScreen.SetGachaStartMode();
        onScreenTapAction = new Action(WipeOut);
    }

    /// <summary>
    /// Clearing the tap action first means more taps during the wipe do nothing.
    /// </summary>
    void WipeOut()
    {
        onScreenTapAction = null;
        tapScreen.SetGoddnessDirectionMode();
        altarAnimation.PlayAnimation(GachaAltarComponent.eANIMATION.ToGoddess, null);
        // 暗転前に祭壇アニメーション再生
        wipeComponent.gameObject.SetActive(true);
        wipeComponent.PlayWipe(ActionGoodness);
    }

    /// <summary>
    /// While the movie plays, a tap skips it; the altar is hidden until PopItem shows it again.
    /// </summary>
    void ActionGoodness()
    {
        onScreenTapAction = new Action(SkipGoddessAction);
        altarAnimation.gameObject.SetActive(false);
        // This is null for stone draws below R rarity, and the item reveal then starts at once.
        goodlnessDirection = InstantiateSkyAnimation(consumeType, maxRarity);
        seID = PlayMovieSE(consumeType, maxRarity);
        if (goodlnessDirection == null)
        {
            PopItem();
            return;
        }
        goodlnessDirection.PlayGoddessAnimation(receivedItems.Count, PopItem);
    }

    /// <summary>
    /// Stops the movie's sound and then continues just as when the movie ends; PopItem destroys the
    /// movie.
    /// </summary>
    void SkipGoddessAction()
    {
        G.audioManager.StopSE(seID);
        PopItem();
    }

    /// <summary>
    /// Reached when the movie ends, when it is skipped, or when there is no movie. It resets the
    /// item index and plays ToGotItem, and taps are ignored until PopItemDirection runs.
    /// </summary>
    void PopItem()
    {
        if (goodlnessDirection != null)
        {
            GameObject.Destroy(goodlnessDirection.gameObject);
        }
        goodlnessDirection = null;
        showItemIndex = 0;

        altarAnimation.gameObject.SetActive(true);
        onScreenTapAction = null;
        G.audioManager.PlaySE(1013, eSOUNDPRIORITY.JINGLE_SE);
        altarAnimation.PlayAnimation(GachaAltarComponent.eANIMATION.ToGotItem, PopItemDirection);
    }

    /// <summary>
    /// Each call shows one card and advances the index, and each tap calls it again; with three
    /// items the taps show items 0, 1 and 2, and the fourth call moves to the list. The skip button
    /// jumps straight to the list.
    /// </summary>
    void PopItemDirection()
    {
        onScreenTapAction = new Action(PopItemDirection);
        if (showItemIndex < receivedItems.Count)
        {
            onPushSkipAction = new Action(PopItemDirectionToShowItemList);
            tapScreen.SetItemViewMode();
            resultInfo.gameObject.SetActive(true);
            compositionResult.gameObject.SetActive(true);
            G.audioManager.PlaySE(1014, eSOUNDPRIORITY.JINGLE_SE);
            compositionResult.Show(receivedItems[showItemIndex], true);
            resultInfo.Open(receivedItems[showItemIndex].Master.name_str_id);
            showItemIndex++;
        }
        else
        {
            PopItemDirectionToShowItemList();
        }
    }

    /// <summary>
    /// Hides the item card, clears both button actions and hides the tap screen, then plays
    /// ToStandby and shows the list.
    /// </summary>
    void PopItemDirectionToShowItemList()
    {
        resultInfo.Close();
        compositionResult.gameObject.SetActive(false);
        onScreenTapAction = null;
        onPushSkipAction = null;
        tapScreen.gameObject.SetActive(false);
        altarAnimation.PlayAnimation(GachaAltarComponent.eANIMATION.ToStandby, ShowItemlist);
    }

    void ShowItemlist()
    {
        tapScreen.gameObject.SetActive(false);
        // DirectionEnd is passed as the list's callback, so the sequence finishes only after the
        // list has run it.
        resultItemList.Open(receivedItems, DirectionEnd);
    }

    /// <summary>
    /// Hides the panels, clears IsPlaying and switches the background music again.
    /// </summary>
    void DirectionEnd()
    {
        tapScreen.gameObject.SetActive(false);
        wipeComponent.gameObject.SetActive(false);
        compositionResult.gameObject.SetActive(false);
        resultInfo.gameObject.SetActive(false);
        IsPlaying = false;
		G.audioManager.PlayBGM(1, 1.0f);
    }
}
