/*
 * Builds and drives the limited-store top panel for one store item. For each named entry it is
 * given, SetupByGameObjectData caches a label, grid, tween, scroll view or collision object, or
 * wires a button click to a private push method; each push method forwards to the matching public
 * Action only when one is assigned. Setup then fills the top banner, the price and the package
 * item list from one StoreItemData, and keeps that data so the buy callback can pass it on. Open
 * and Close show and hide the panel through the cached tweens. Setup, Open and Close all rely on
 * fields filled by SetupByGameObjectData, so the named entries must be processed first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX;

/// <summary>
/// 限定ショップのトップ.
/// </summary>
public class LimitedStoreTopComponent : GameObjectListComponentBase
{
    /// <summary>
    /// UIバナー.
    /// </summary>
    private class UILimitedTopBanner
    {
        /// <summary>ラベル.</summary>
        public UILabel limitLabel;
        /// <summary>吹き出し.</summary>
        public GameObject balloonRoot;
        /// <summary>期間限定表示板.</summary>
        public UITexture boardTexture;
        /// <summary>期間限定.</summary>
        public GameObject limitRoot;

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="objList">オブジェクトリスト.</param>
        public UILimitedTopBanner(Art_GameObjectList objList)
        {
            // The four banner parts are looked up by fixed child names inside the banner's own
            // object list; the label and the board texture are components on those children.
            this.limitLabel = objList.FindByName("text0").GetComponent<UILabel>();
            this.balloonRoot = objList.FindByName("node0");
            this.boardTexture = objList.FindByName("icon0").GetComponent<UITexture>();
            this.limitRoot = objList.FindByName("node1");
        }

        /// <summary>
        /// セットアップ.
        /// </summary>
        /// <param name="data">ストアデータ.</param>
        public void Setup(LANRIVEX.Task.StoreItemData data)
        {
            // EndOfSaleTime is nullable, and the whole time-limit group is shown only when the
            // item has an end of sale.
            this.limitRoot.SetActive(data.EndOfSaleTime != null);
            if (data.EndOfSaleTime != null)
            {
                // The display format for the end time comes from the string table by ID rather
                // than being written in code.
                this.limitLabel.text = data.EndOfSaleTime.Value.ToString(LANRIVEX.Tables.String.ConvertString(393845));

                // The balloon shows when less than one day remains. An end 2 days 12 hours away
                // gives 2.5 and stays hidden, while 18 hours away gives 0.75 and shows. An end
                // already passed gives a negative value, which is also below 1, so the balloon
                // shows.
                this.balloonRoot.SetActive((data.EndOfSaleTime.Value - G.gameDateTime.Now).TotalDays < 1);
            }
            else
            {
                // The banner is reused on every Setup call, so the label and balloon are reset
                // here to keep a previous item's end time from staying on screen.
                this.limitLabel.text = string.Empty;
                this.balloonRoot.SetActive(false);
            }

            // The board texture is assigned whether or not the item has an end time.
            Texture tex = LANRIVEX.Task.StoreUIUtil.GetLimitedStoreTexture(data);
            this.boardTexture.mainTexture = tex;
        }
    }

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
    /// <summary>UIバナー.</summary>
    private UILimitedTopBanner topBanner;
    /// <summary>値段ラベル.</summary>
    private UILabel priceLabel;
    /// <summary>リストのグリッド.</summary>
    private UIGrid listGrid;
    /// <summary>背景の当たり判定.</summary>
    private GameObject bgCollision;
    /// <summary>スクロールビュー.</summary>
    private UIScrollView scrollView;

    /// <summary>確認の説明をプッシュ.</summary>
    public Action OnPushCheckStackRecept;
    /// <summary>年齢の説明をプッシュ.</summary>
    public Action OnPushCheckAge;
    /// <summary>取引方法の説明をプッシュ.</summary>
    public Action OnPushHowToTrade;
    /// <summary>購入をプッシュ.</summary>
    public Action<LANRIVEX.Task.StoreItemData> OnPushBuy;
    /// <summary>閉じる.</summary>
    public Action OnPushClose;

    /// <summary>ストアデータ.</summary>
    private LANRIVEX.Task.StoreItemData data;
    /// <summary>パッケージ内アイテムリスト.</summary>
    private List<LimitedStoreItemComponent> items = new List<LimitedStoreItemComponent>();

    /// <summary>
    /// 確認の説明をプッシュ.
    /// </summary>
    private void PushCheckStackRecept()
    {
        // Each push method forwards only when a listener is assigned, so a click with no handler
        // does nothing.
        if (this.OnPushCheckStackRecept != null) {
            this.OnPushCheckStackRecept();
        }
    }

    /// <summary>
    /// 年齢の説明をプッシュ.
    /// </summary>
    private void PushCheckAge()
    {
        if (this.OnPushCheckAge != null) {
            this.OnPushCheckAge();
        }
    }

    /// <summary>
    /// 取引方法の説明をプッシュ.
    /// </summary>
    private void PushHowToTrade()
    {
        if (this.OnPushHowToTrade != null) {
            this.OnPushHowToTrade();
        }
    }

    /// <summary>
    /// 購入をプッシュ.
    /// </summary>
    private void pushBuy()
    {
        if (this.OnPushBuy != null) {
            // Passes the data kept by Setup, which is null until Setup has run once.
            this.OnPushBuy(this.data);
        }
    }

    /// <summary>
    /// 閉じる.
    /// </summary>
    private void pushClose()
    {
        if (this.OnPushClose != null) {
            this.OnPushClose();
        }
    }

    /// <summary>
    /// ゲームオブジェクトデータをもとにセットアップ.
    /// </summary>
    /// <param name="obj">ゲームオブジェクトデータ.</param>
    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        // Names not listed here are ignored.
        switch (obj.name) {
            case "list0":{
                    topBanner = new UILimitedTopBanner(obj.obj.GetComponent<Art_GameObjectList>());
                }
                break;
            case "list1":{
                    SetTradeButtons(obj.obj.GetComponent<Art_GameObjectList>());
                }
                break;
            case "text0":{
                    priceLabel = obj.obj.GetComponent<UILabel>();
                }
                break;
            case "button0":{
                    var btn = obj.obj.GetComponent<UIButton>();
                    EventDelegate.Add(btn.onClick, pushClose);
                    // Besides the click handler, the close button also gets a
                    // UIBackKeyEventComponent.
                    btn.gameObject.AddComponent<UIBackKeyEventComponent>();
                }
                break;
            case "button1":{
                    UIButton btn = obj.obj.GetComponent<UIButton>();
                    EventDelegate.Add(btn.onClick, pushBuy);
                }
                break;
            case "grid":{
                    listGrid = obj.obj.GetComponent<UIGrid>();
                    // Destroys any children in the grid so the grid holds only the rows that
                    // SetPackageItems creates and tracks in items.
                    listGrid.gameObject.DestroyAllChildren();
                }
                break;
            case "tween0":{
                    var tween = obj.obj.GetComponent<Art_UIPlayTweens>();
                    // Dictionary.Add throws if the same tween name is processed twice. Open and
                    // Close throw KeyNotFoundException if the matching tween was never registered.
                    tween.AttachTweenObserver();
                    anim.Add(eANIMATION.OPEN, tween);
                }
                break;
            case "tween1":{
                    var tween = obj.obj.GetComponent<Art_UIPlayTweens>();
                    tween.AttachTweenObserver();
                    anim.Add(eANIMATION.CLOSE, tween);
                }
                break;
            case "collision":{
                    this.bgCollision = obj.obj;
                } 
                break;
            case "scrollview":{
                    this.scrollView = obj.obj.GetComponent<UIScrollView>();

                }
                break;
        }
    }

    /// <summary>
    /// 取引ボタンの登録.
    /// </summary>
    /// <param name="objList">リストオブジェクト.</param>
    private void SetTradeButtons(Art_GameObjectList objList) {
        // The three info buttons live inside the list1 object list and are wired by their fixed
        // names there.
        EventDelegate.Add(objList.FindByName("button0").GetComponent<UIButton>().onClick, PushCheckStackRecept);
        EventDelegate.Add(objList.FindByName("button1").GetComponent<UIButton>().onClick, PushCheckAge);
        EventDelegate.Add(objList.FindByName("button2").GetComponent<UIButton>().onClick, PushHowToTrade);
    }

    /// <summary>
    /// セットアップ.
    /// </summary>
    /// <param name="itemData">ストアアイテムデータ.</param>
    public void Setup(LANRIVEX.Task.StoreItemData itemData)
    {
        this.gameObject.SetActive(true);

        this.data = itemData;
        this.topBanner.Setup(this.data);
        // Formats the price with digit grouping and no decimals; under a culture that groups with
        // commas, 12345 becomes "12,345".
        this.priceLabel.text = itemData.Price.ToString("#,0");

        // Resets the scroll position to its start so each newly shown item begins at the top of
        // its list.
        this.scrollView.SetDragAmount(0, 0, true);

        this.SetPackageItems(itemData.PackageItems);
    }

    /// <summary>
    /// セットアップ.
    /// </summary>
    /// <param name="packageItems">パッケージ内アイテムリスト.</param>
    private void SetPackageItems(List<LANRIVEX.Task.StoreItemData.PackageItem> packageItems)
    {
        // The row prefab is loaded on each call, even when no new rows are needed.
        GameObject prefab = LimitedStoreItemComponent.LoadPrefab();

        // The pool only grows. Rows left over from a larger earlier package are kept and cleared
        // below, not destroyed.
        if (this.items.Count < packageItems.Count) {
            int diff = packageItems.Count - this.items.Count;
            for (int i = 0; i < diff; ++i) {
                GameObject obj = UnityEngine.GameObject.Instantiate(prefab) as GameObject;
                obj.transform.SetParentAndReset(this.listGrid.transform);
                this.items.Add(obj.AddComponent<LimitedStoreItemComponent>());
            }
        }

        // After the growth step, items.Count is never smaller than packageItems.Count, so this
        // equals the pool size. With 5 pooled rows and 3 package items, rows 0 to 2 are set up and
        // rows 3 and 4 are cleared. With 7 items and 5 rows, 2 rows are created and all 7 are set
        // up.
        int count = Mathf.Max(packageItems.Count, this.items.Count);
        for (int i = 0; i < count; ++i) {
            if (i < packageItems.Count) {
                this.items[i].Setup(packageItems[i]);
            } else {
                this.items[i].Clear();
            }
        }

        // Repositions once, after every row has been set up or cleared, so the grid lays out the
        // final contents.
        this.listGrid.Reposition();
    }

    /// <summary>
    /// 開く.
    /// </summary>
    public void Open()
    {
        this.gameObject.SetActive(true);
        // The background collision is turned on for as long as the panel is open, and it is turned
        // off only when the close tween finishes.
        this.bgCollision.SetActive(true);
        this.anim[eANIMATION.OPEN].Play();
    }

    /// <summary>
    /// 閉じる.
    /// </summary>
    /// <param name="OnTweenEnd">閉じるアニメ終了時のコールバック.</param>
    public void Close(Action OnTweenEnd)
    {
        // The steps run when the close tween ends: collision off, then the caller's callback, then
        // the panel object is deactivated.
        this.anim[eANIMATION.CLOSE].Play(()=>{
            this.bgCollision.SetActive(false);
            if (OnTweenEnd != null) {
                OnTweenEnd();
            }
            this.gameObject.SetActive(false);
        });
    }
}
