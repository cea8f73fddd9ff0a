/*
 * Drives the gacha top screen. SetupByGameObjectData wires named children into a tab strip, a
 * rebuilt banner, the consumed-item panel, open and close tweens and several swipe sources. Every
 * swipe handler and the left and right buttons call NextGacha or PreviousGacha, which only ask the
 * tab strip to move. Setup must run after that wiring: it hands the category list to the tab
 * strip, shows the initial gacha and applies the gacha feature lock. Confirmation and detail
 * requests leave this view only through the OnOpenConfirmation and OnOpenDetail callbacks.
 */
using System;
using System.Collections.Generic;
using LANRIVEX;
using LANRIVEX.Api;
using LANRIVEX.Controller;
using LANRIVEX.Task;
using UniRx;
using UnityEngine;
using FooterType = LANRIVEX.Task.HeaderFooterTask.FooterButtonType;

/// <summary>
/// ガチャView本体.
/// </summary>
public class GachaTopComponent : GameObjectListComponentBase
{
    /// <summary>
    /// アニメーション種別.
    /// </summary>
    private enum eANIMATION : byte
    {
        OPEN = 0,
        CLOSE = 1,
    }

    /// <summary>
    /// Filled from tween0 and tween1; Open and Close index it directly, so a missing tween throws
    /// KeyNotFoundException.
    /// </summary>
    private Dictionary<eANIMATION, Art_UIPlayTweens> anim = new Dictionary<eANIMATION, Art_UIPlayTweens>();

    private GachaTabComponent tabRoot;
    private GachaBannerComponent detailComponent;

    /// <summary>
    /// Wraps the consumed-item panel. Setup hands both the sprite and the texture to the caller's
    /// callback so the gacha data decides which icon to fill, then writes the count and shows icon2
    /// only when chargedOnly is true.
    /// </summary>
    private class UIConsumedItemAvailabilityInfo
    {
        private GameObject root;
        private UILabel countLabel;
        private UISprite iconSprite;
        private UITexture iconTexture;
        private GameObject chargedOnlyIcon;

        /// <summary>
        /// Looks up text0, icon0, icon1 and icon2 by name in the given list and keeps the list's
        /// own GameObject as the root for SetActive.
        /// </summary>
        public UIConsumedItemAvailabilityInfo(Art_GameObjectList objList)
        {
            root = objList.gameObject;
            countLabel = objList.FindByName("text0").GetComponent<UILabel>();
            iconSprite = objList.FindByName("icon0").GetComponent<UISprite>();
            iconTexture = objList.FindByName("icon1").GetComponent<UITexture>();
            chargedOnlyIcon = objList.FindByName("icon2");
        }

        public void Setup(Action<UISprite, UITexture> setupIcon, uint count, bool chargedOnly)
        {
            setupIcon(iconSprite, iconTexture);
            countLabel.text = count.ToString();
            chargedOnlyIcon.SetActive(chargedOnly);
        }

        public void SetActive(bool isActive)
        {
            root.SetActive(isActive);
        }
    }

    private UIButton detailButton;
    private UIRestrictionFeatureFilter lockShopObject;

    /// <summary>
    /// 消費アイテム 所持数情報.
    /// </summary>
    private UIConsumedItemAvailabilityInfo monolithInfo;

    /// <summary>
    /// ガチャ切り替えのスワイプ.
    /// </summary>
    private UISwipeComponent gachaSwipe;
    private UIButton swipeLeftButton;
    private UIButton swipeRightButton;

    public Action OnOpenConfirmation;
    public Action OnOpenDetail;
    /// <summary>
    /// Reads OnOpenConfirmation at call time, so a handler assigned after the banner was wired is
    /// still used; with none assigned the request is dropped.
    /// </summary>
    private void PushConfirmation()
    {
        if (OnOpenConfirmation != null)
        {
            OnOpenConfirmation();
        }
    }

    /// <summary>
    /// Same null-checked forwarding, used by the detail button.
    /// </summary>
    private void PushDetail()
    {
        if (OnOpenDetail != null)
        {
            OnOpenDetail();
        }
    }

    /// <summary>
    /// ゲームオブジェクトによる初期化.
    /// </summary>
    /// <param name="obj">ゲームオブジェクト.</param>
    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);
        switch (obj.name)
        {
            case "list0":
                // ガチャ切り替え
                tabRoot = obj.obj.AddComponent<GachaTabComponent>();
                break;
            // Existing children are destroyed first so the banner from MakeBanner is the only
            // content under node0; its confirmation goes through PushConfirmation and its swipes
            // to the same tab navigation as the rest of the view.
            case "node0":
                // ガチャバナー親
                // 一度中身をすべて破棄し、自分で中身を構成する方式にする
                obj.obj.DestroyAllChildren();
                // ガチャバナー
                detailComponent = GachaBannerComponent.MakeBanner(obj.obj.transform);
                detailComponent.OnOpenConfirmation = PushConfirmation;
                detailComponent.OnSwipePrevious = this.PreviousGacha;
                detailComponent.OnSwipeNext = this.NextGacha;
                break;
            case "list2":
                // 必要アイテムと現在の所持数
                monolithInfo = new UIConsumedItemAvailabilityInfo(obj.obj.GetComponent<Art_GameObjectList>());
                break;
            case "tween0":
                // オープン用アニメーション
                anim.Add(eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "tween1":
                // クローズ用アニメーション
                anim.Add(eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            // The detail button opens the detail through PushDetail and also gets its own swipe
            // component, so swiping on it changes gacha too.
            case "button0":
                // 詳細へのボタン
                detailButton = obj.obj.GetComponent<UIButton>();
                detailButton.onClick.Add(new EventDelegate(PushDetail));
                // 詳細説明にスワイプが反応するように
                // スワイプ
                var swipe0 = obj.obj.AddComponent<UISwipeComponent>();
                swipe0.OnSwipeNext = this.NextGacha;
                swipe0.OnSwipePrevious = this.PreviousGacha;
                break;
            case "unlock0":
                // ショップボタンのロック
                lockShopObject = obj.obj.AddComponent<UIRestrictionFeatureFilter>();
                break;
            case "trigger0":
                // スワイプトリガー
                gachaSwipe = obj.obj.AddComponent<UISwipeComponent>();
                gachaSwipe.OnSwipeNext = this.NextGacha;
                gachaSwipe.OnSwipePrevious = this.PreviousGacha;
                break;
            // Tapping calls PreviousGacha, and a swipe on the button itself is routed like the
            // trigger area; button2 mirrors this with NextGacha.
            case "button1":
                // 左ボタン
                swipeLeftButton = obj.GetComponent<UIButton>();
                swipeLeftButton.onClick.Add(new EventDelegate(PreviousGacha));
                // スワイプ
                var swipe1 = obj.obj.AddComponent<UISwipeComponent>();
                swipe1.OnSwipeNext = this.NextGacha;
                swipe1.OnSwipePrevious = this.PreviousGacha;
                break;
            case "button2":
                // 右ボタン
                swipeRightButton = obj.GetComponent<UIButton>();
                swipeRightButton.onClick.Add(new EventDelegate(NextGacha));
                // スワイプ
                var swipe2 = obj.obj.AddComponent<UISwipeComponent>();
                swipe2.OnSwipeNext = this.NextGacha;
                swipe2.OnSwipePrevious = this.PreviousGacha;
                break;
        }
    }

    /// <summary>
    /// ビューのセットアップ.
    /// </summary>
    /// <param name="categoryInfos">切り替えできるガチャたち.</param>
    /// <param name="initialInfo">初期状態にて表示するガチャ.</param>
    public void Setup(List<IGachaViewData> categoryInfos, IGachaViewData initialInfo)
    {
        // The tab strip receives the whole list and the initial type, then SwitchCategory fills
        // the banner and item panel from initialInfo.
        tabRoot.Setup(categoryInfos, initialInfo.GachaType);
        this.SwitchCategory(initialInfo);

        // 機能解放での制御
        this.detailButton.isEnabled = G.RestrictionFeature.IsUnlockGachaFeature;
        // The detail button is enabled and the shop lock mask hidden exactly when the gacha
        // feature is unlocked; both follow the one flag.
        this.lockShopObject.SetActive(3276851u, !G.RestrictionFeature.IsUnlockGachaFeature);
    }

    /// <summary>
    /// 開く(上からウィンドウがスライドイン).
    /// </summary>
    public void Open()
    {
        anim[eANIMATION.OPEN].Play();
    }

    /// <summary>
    /// ガチャのタブ切り替え.
    /// </summary>
    /// <param name="info">切り替え先のガチャの情報.</param>
    public void SwitchCategory(IGachaViewData info)
    {
        // バナー切り替え
        this.UpdateBannerData(info);
        // モノリス切り替え
        monolithInfo.Setup(info.SetupConsumeItemIcon, info.ConsumedItemAvailability, info.ChargedOnly);
    }

    /// <summary>
    /// ガチャ情報を最新にします.
    /// </summary>
    /// <param name="info">このビューが表しているガチャの最新情報.</param>
    public void Refresh(IGachaViewData info)
    {
        // Same steps as SwitchCategory: the banner and the item panel are refilled from info.
        this.UpdateBannerData(info);
        // モノリス切り替え
        monolithInfo.Setup(info.SetupConsumeItemIcon, info.ConsumedItemAvailability, info.ChargedOnly);
    }

    /// <summary>
    /// 閉じる(ウィンドウが上にスライド).
    /// </summary>
    public void Close()
    {
        anim[eANIMATION.CLOSE].Play();
    }

    /// <summary>
    /// バナーの切り替え.
    /// </summary>
    /// <param name="info">切り替え先のガチャの情報.</param>
    private void UpdateBannerData(IGachaViewData info)
    {
        this.detailComponent.Setup(info);
    }

    #region IGachaViewProtocol

    private void NextGacha()
    {
        // The banner is not refreshed here; this method only moves the tab strip.
        this.tabRoot.SwipeNextTab();
    }

    private void PreviousGacha()
    {
        this.tabRoot.SwipePreviousTab();
    }

    #endregion
}
