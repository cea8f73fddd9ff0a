/*
 * Drives the revenge store top panel, which lists store items for the selected store type under a
 * row of tabs. SetupByGameObjectData caches labels, sprites, the scroll view, the collision object
 * and the tweens. It also turns the grid into a StoreItemListComponent whose banner presses flow
 * through PushBanner to OnPushBanner. InitializeAfterSetupGameObjectList then builds the tab
 * control from list0, and that control reports tab presses through PushTab to OnPushTab.
 * SwitchList refreshes the tab, the cost display and the item grid for one store type, and Open
 * and Close play the panel tweens.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// リベンジストアトップコンポーネント.
/// </summary>
public class RevengeStoreTopComponent : GameObjectListComponentBase
{
    /// <summary>
    /// アニメーションの種類.
    /// </summary>
    private enum eANIMATION : byte
    {
        /// <summary>開くアニメ.</summary>
        OPEN = 0,
        /// <summary>閉じるアニメ.</summary>
        CLOSE,
    }
    /// <summary>アニメーション辞書.</summary>
    private Dictionary<eANIMATION, Art_UIPlayTweens> anim = new Dictionary<eANIMATION, Art_UIPlayTweens>();

    /// <summary>マネーアイテムリストのグリッド.</summary>
    private StoreItemListComponent moneyItemListGrid;
    /// <summary>タブ.</summary>
    private UIStoreTabAndAlertControl tab;
    /// <summary>消費アイテム数のラベル.</summary>
    private UILabel consumeItemCountLabel;
    /// <summary>消費アイテムアイコンスプライト.</summary>
    private UISprite consumeItemIconSprite;
    /// <summary>スクロールビュー.</summary>
    private UIScrollView scrollView;
    /// <summary>背景の当たり判定.</summary>
    private GameObject bgCollision;

    /// <summary>タブプッシュ時.</summary>
    public Action<LANRIVEX.Task.eSTORE_TYPE> OnPushTab;
    /// <summary>バナープッシュ時.</summary>
    public Action<LANRIVEX.Task.StoreItemData> OnPushBanner;
    /// <summary>閉じる.</summary>
    public Action OnPushClose;

    /// <summary>ランキング報酬ボタン.</summary>
    private UIButton rankRewardButton;
    /// <summary>ランキング報酬.</summary>
    public Action PushRankReward;

    /// <summary>
    /// タブをプッシュ.
    /// </summary>
    /// <param name="type">ショップ.</param>
    private void PushTab(LANRIVEX.Task.eSTORE_TYPE type)
    {
        // Forwards only when a listener is assigned, as do the other push methods here.
        if (this.OnPushTab != null)
        {
            this.OnPushTab(type);
        }
    }

    /// <summary>
    /// バナープッシュ時.
    /// </summary>
    /// <param name="data">ストアのアイテムデータ.</param>
    private void PushBanner(LANRIVEX.Task.StoreItemData data)
    {
        if (this.OnPushBanner != null)
        {
            this.OnPushBanner(data);
        }
    }

    /// <summary>
    /// 閉じる.
    /// </summary>
    private void pushClose() {
        if (this.OnPushClose != null) {
            this.OnPushClose();
        }
    }

    /// <summary>
    /// ランキング報酬押下時.
    /// </summary>
    private void pushRankReward()
    {
        if (this.PushRankReward != null)
        {
            this.PushRankReward();
        }
    }

    /// <summary>
    /// ゲームオブジェクトデータをもとにセットアップ.
    /// </summary>
    /// <param name="obj">ゲームオブジェクトデータ.</param>
    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        switch (obj.name)
        {
            case "text0": // タイトル
                {
                    UILabel label = obj.obj.GetComponent<UILabel>();
                    // The title text is set once, from the string table, when the entry is
                    // processed.
                    label.text = LANRIVEX.Tables.String.ConvertString(328288);
                }
                break;
            case "text1": // 消費アイテムの数
                {
                    this.consumeItemCountLabel = obj.obj.GetComponent<UILabel>();
                }
                break;
            case "icon0": // 消費アイテムのアイコン
                {
                    this.consumeItemIconSprite = obj.obj.GetComponent<UISprite>();
                }
                break;
            case "button0": // 閉じるボタン
                {
                    var btn = obj.obj.GetComponent<UIButton>();
					EventDelegate.Add(btn.onClick, pushClose);
                    btn.gameObject.AddComponent<UIBackKeyEventComponent>();
                }
                break;
            case "scrollview": // スクロールビュー
                {
                    this.scrollView = obj.obj.GetComponent<UIScrollView>();
                }
                break;
            case "grid":
                {
                    // Adds the list component at runtime and clears any children already under the
                    // grid. Its banner callback is chained to this panel's PushBanner, so a press
                    // travels from the banner through the list to OnPushBanner.
                    this.moneyItemListGrid = obj.obj.AddComponent<StoreItemListComponent>();
                    this.moneyItemListGrid.gameObject.DestroyAllChildren();
                    this.moneyItemListGrid.OnPushBanner = this.PushBanner;
                }
                break;
            case "collision":
                {
                    this.bgCollision = obj.obj;
                }
                break;
            case "tween1": // closeAnimation
                {
                    // Registering a tween name twice throws from Dictionary.Add. Open and Close
                    // index these entries directly, so both tweens must exist.
                    this.anim.Add(eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
                    this.anim[eANIMATION.CLOSE].AttachTweenObserver();
                }
                break;
            case "tween0": // openAnimation
                {
                    this.anim.Add(eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
                    this.anim[eANIMATION.OPEN].AttachTweenObserver();
                }
                break;
        }
    }

    /// <summary>
    /// ランキング報酬ボタンのアクティブを変更.
    /// </summary>
    /// <param name="flag">表示or非表示.</param>
    public void SetActiveRankRewardButton(bool flag)
    {
        this.rankRewardButton.gameObject.SetActive(flag);
    }

    /// <summary>
    /// GameObjectListのセットアップ後の初期化.
    /// </summary>
    protected override void InitializeAfterSetupGameObjectList()
    {
        // Runs after the named entries have been set up. If list0 is missing, tab stays null and
        // the tab calls in IntializeTab and SwitchList are skipped.
        GameObject obj0 = this.CurrentGameObjectList.FindByName("list0");
        if (obj0 != null)
        {
            Art_GameObjectList objList0 = obj0.GetComponent<Art_GameObjectList>();

            // The tab control receives PushTab as its callback and the revenge store's tab item
            // set.
            this.tab = new UIStoreTabAndAlertControl(objList0, this.PushTab, LANRIVEX.Task.StoreUIUtil.RevengeStoreTabItems);
        }
    }

    /// <summary>
    /// タブを初期化（ロック＋アラート）.
    /// </summary>
    /// <param name="type">ストアタイプ.</param>
    /// <param name="isLock">開放されているか.</param>
    /// <param name="isAlert">アラートを表示するか.</param>
    public void IntializeTab(LANRIVEX.Task.eSTORE_TYPE type, bool isLock, bool isAlert) {
        // Activates the panel first, then applies the lock state and the alert state to the tab
        // for the given store type.
        this.gameObject.SetActive(true);

        if (this.tab != null) {
            this.tab.LookTab(type, isLock);
            this.tab.SetAlert(type, isAlert);
        }
    }

    /// <summary>
    /// スワイプによる切り替え時.
    /// </summary>
    /// <param name="type">リスト.</param>
    /// <param name="items">アイテム一覧.</param>
    public void SwitchList(LANRIVEX.Task.eSTORE_TYPE type, List<LANRIVEX.Task.StoreItemData> items)
    {
        this.gameObject.SetActive(true);
        if (this.tab != null) {
            this.tab.SwtichTab(type);
        }
        // The cost icon changes only for store types that do not cost real money; for real-money
        // types the sprite keeps whatever it showed before.
        if (!LANRIVEX.Task.StoreUIUtil.IsConsumeRealMoney(type)) {
            uint consumeItemId = LANRIVEX.Task.StoreUIUtil.GetConsumeItemId(type);
            this.consumeItemIconSprite.spriteName = EtcItemData.UIIcon.ConsumeItemIconName(consumeItemId);
        }

        // The held count is refreshed for every type and uses digit grouping; 1500 shows as
        // "1,500" under comma grouping.
        this.consumeItemCountLabel.text = LANRIVEX.Task.StoreUIUtil.GetConsumeItemCount(type).ToString("#,0");

        // The list component reuses its pooled banners and hides any that are not needed for this
        // type.
        this.moneyItemListGrid.SetStoreItems(type, items);

        // Resets the vertical scroll bar to its start so a switched list begins at the top.
        this.scrollView.verticalScrollBar.value = 0;
    }

    /// <summary>
    /// 開く.
    /// </summary>
    public void Open()
    {
        this.gameObject.SetActive(true);
        // Enables the background collision before the open tween starts, and it stays on until the
        // close tween has finished.
        this.bgCollision.SetActive(true);
        this.anim[eANIMATION.OPEN].Play();
    }

    /// <summary>
    /// 閉じる.
    /// </summary>
    /// <param name="onTweenEnd">閉じるアニメ終了時のコールバック.</param>
    public void Close(Action onTweenEnd)
    {
        // The steps run when the close tween ends: collision off, then the caller's callback, then
        // the panel is deactivated.
        this.anim[eANIMATION.CLOSE].Play(()=> {
            this.bgCollision.SetActive(false);
            if (onTweenEnd!=null) {
                onTweenEnd();
            }

            this.gameObject.SetActive(false);
        });
    }
}
