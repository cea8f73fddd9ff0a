/*
 * Drives the detail popup for one store item. SetupByGameObjectData caches labels, sprites,
 * buttons, tweens and description parts, and it instantiates a StoreListBannerComponent under
 * node1. Setup fills that banner and chooses between a yen icon and a consume item icon, depending
 * on whether the store type costs real money. It also sets the price, the description taken from
 * the first package item, and whether the buy button is enabled. The buy and close buttons forward
 * to OnPushBuy and OnPushClose. Open and Close play the tweens, and IsOpened reports whether the
 * background collision is active.
 */
using System;
using UnityEngine;
using LANRIVEX;

/// <summary>
/// ストアのアイテム詳細.
/// </summary>
public class StoreItemDetailComponent : GameObjectListComponentBase
{
    /// <summary>
    /// アニメーションの種類.
    /// </summary>
    private enum eANIMATION
    {
        /// <summary>開くアニメ.</summary>
        OPEN = 0,
        /// <summary>閉じるアニメ.</summary>
        CLOSE,
    }
    /// <summary>アニメーション辞書.</summary>
    private System.Collections.Generic.Dictionary<eANIMATION, Art_UIPlayTweens> anim = new System.Collections.Generic.Dictionary<eANIMATION, Art_UIPlayTweens>();

    /// <summary>バナーコンポーネント.</summary>
    private StoreListBannerComponent banner;
    /// <summary>消費アイテムのルート.</summary>
    private GameObject consumeItemRoot;
    /// <summary>消費アイテム数のラベル.</summary>
    private UILabel consumeItemCountLabel;
    /// <summary>消費アイテムのアイコン.</summary>
    private UISprite consumeItemIconSprite;
    /// <summary>値段のラベル.</summary>
    private UILabel priceLabel;
    /// <summary>値段のアイコン.</summary>
    private UISprite priceIconSprite;
    /// <summary>購入ボタンのアイコン.</summary>
    private UISprite buyButtonIconSprite;
    /// <summary>購入ボタンのテキスト.</summary>
    private UISprite buyButtonTextSprite;
    /// <summary>購入ボタン.</summary>
    private UIButton buyButton;
    /// <summary>背景の当たり判定.</summary>
    private GameObject bgCollision;
    /// <summary>通常の説明のルート.</summary>
    private GameObject normalDescriptionRoot;
    /// <summary>通常の説明のラベル.</summary>
    private UILabel normalDescriptionLabel;
    /// <summary>スキルの説明.</summary>
    private StoreItemSkillDetailComponent skillDetail;

    /// <summary>閉じる.</summary>
    public Action OnPushClose;
    /// <summary>購入をプッシュ.</summary>
    public Action<LANRIVEX.Task.StoreItemData> OnPushBuy;

    /// <summary>データ.</summary>
    private LANRIVEX.Task.StoreItemData data;

    /// <summary>
    /// 閉じる.
    /// </summary>
    private void PushClose()
    {
        // Forwards only when a listener is assigned.
        if (this.OnPushClose != null)
        {
            this.OnPushClose();
        }
    }

    /// <summary>
    /// 購入プッシュ.
    /// </summary>
    private void PushBuy()
    {
        if (this.OnPushBuy != null)
        {
            // Passes the data kept by the last Setup call.
            this.OnPushBuy(this.data);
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
                    label.text = LANRIVEX.Tables.String.ConvertString(328292);
                }
                break;
            case "node1": // バナー用のコンポーネント
                {
                    // Destroys any placeholder children, then instantiates the banner prefab under
                    // node1 and attaches the banner script to that instance.
                    obj.obj.DestroyAllChildren();
                    GameObject prefab = StoreListBannerComponent.LoadPrefab();
                    GameObject instance = GameObject.Instantiate(prefab) as GameObject;
                    instance.transform.SetParentAndReset(obj.obj.transform);
                    this.banner = instance.AddComponent<StoreListBannerComponent>();
                }
                break;
            case "text1": // 消費アイテムの数
                {
                    this.consumeItemCountLabel = obj.obj.GetComponent<UILabel>();
                }
                break;
            case "text2": // 値段
                {
                    this.priceLabel = obj.obj.GetComponent<UILabel>();
                }
                break;
            case "icon0": // 消費アイテムのアイコン
                {
                    this.consumeItemIconSprite = obj.obj.GetComponent<UISprite>();
                }
                break;
            case "icon1": // 値段のアイコン
                {
                    this.priceIconSprite = obj.obj.GetComponent<UISprite>();
                }
                break;
            case "icon2": // 購入ボタンのアイコン
                {
                    this.buyButtonIconSprite = obj.obj.GetComponent<UISprite>();
                }
                break;
            case "icon3": // 購入ボタンのテキスト
                {
                    this.buyButtonTextSprite = obj.obj.GetComponent<UISprite>();
                }
                break;
            case "button0": // 閉じるボタン
                {
                    var btn = obj.obj.GetComponent<UIButton>();
                    EventDelegate.Add(btn.onClick, this.PushClose);
                    // Besides the click handler, the close button also gets a
                    // UIBackKeyEventComponent.
                    btn.gameObject.AddComponent<UIBackKeyEventComponent>();
                }
                break;
            case "button1": // 購入ボタン
                {
                    this.buyButton = obj.obj.GetComponent<UIButton>();
                    EventDelegate.Add(this.buyButton.onClick, this.PushBuy);
                }
                break;
            case "node0": // 消費アイテムのルート
                {
                    this.consumeItemRoot = obj.obj;
                }
                break;
            case "tween0": // openAnimation
                {
                    var tween = obj.obj.GetComponent<Art_UIPlayTweens>();
                    tween.AttachTweenObserver();
                    this.anim.Add(eANIMATION.OPEN, tween);
                }
                break;
            case "tween1": // closeAnimation
                {
                    var tween = obj.obj.GetComponent<Art_UIPlayTweens>();
                    tween.AttachTweenObserver();
                    this.anim.Add(eANIMATION.CLOSE, tween);
                }
                break;
            case "collision":
                {
                    this.bgCollision = obj.obj;
                }
                break;
            case "list0": // 通常の説明
                {
                    this.normalDescriptionRoot = obj.obj;
                    // The description label is the text0 child inside the list0 object list.
                    this.normalDescriptionLabel = obj.obj.GetComponent<Art_GameObjectList>().FindByName("text0").GetComponent<UILabel>();
                }
                break;
            case "list1":
                {
                    // The skill detail component is added at runtime to the list1 object.
                    this.skillDetail = obj.obj.AddComponent<StoreItemSkillDetailComponent>();
                }
                break;
        }
    }

    /// <summary>
    /// GameObjectListのセットアップ後の初期化.
    /// </summary>
    protected override void InitializeAfterSetupGameObjectList()
    {
        // Both tween entries are indexed here, so a missing tween0 or tween1 throws
        // KeyNotFoundException when the list finishes setting up.
        this.anim[eANIMATION.OPEN].AttachTweenObserver();
        this.anim[eANIMATION.CLOSE].AttachTweenObserver();
    }

    /// <summary>
    /// 設定.
    /// </summary>
    /// <param name="itemData">ストアのアイテムデータ.</param>
    public void Setup(LANRIVEX.Task.eSTORE_TYPE type, LANRIVEX.Task.StoreItemData itemData)
    {
        this.gameObject.SetActive(true);

        this.data = itemData;
        this.banner.Setup(type, itemData);
        // The flag is true for real-money store types. In that case the held-item row is hidden,
        // since there is no held count to show.
        bool otherFlag = LANRIVEX.Task.StoreUIUtil.IsConsumeRealMoney(type);
        this.consumeItemRoot.SetActive(!otherFlag);

        // アイコンのスプライト（通貨orアイテム）
        string spriteName = string.Empty;
        if (otherFlag)
        {
            spriteName = EtcItemData.UIIcon.ConsumeItemYenIconName();
        }
        else
        {
            spriteName = EtcItemData.UIIcon.ConsumeItemIconName(LANRIVEX.Task.StoreUIUtil.GetConsumeItemId(type));
        }
        // The same sprite goes to all three currency icons, so they always agree with each other.
        this.consumeItemIconSprite.spriteName = spriteName;
        this.priceIconSprite.spriteName = spriteName;
        this.buyButtonIconSprite.spriteName = spriteName;

        this.consumeItemCountLabel.text = LANRIVEX.Task.StoreUIUtil.GetConsumeItemCount(type).ToString();
        this.priceLabel.text = this.data.Price.ToString();
        // Real-money types show the buy text sprite, and the other types show the exchange text
        // sprite.
        this.buyButtonTextSprite.spriteName = otherFlag ? "txt_normal_buy" : "txt_normal_exchange";

        // 説明
        LANRIVEX.Task.StoreItemData.PackageItem packageItem = itemData.PackageItems[0];
        // Only the first package item is used, so PackageItems must hold at least one entry. A
        // Stack shows its note text in the normal description, and an Item shows the skill detail
        // for its skill1.
        this.normalDescriptionRoot.SetActive(packageItem.Stack != null);
        this.skillDetail.gameObject.SetActive(packageItem.Item != null);
        if (packageItem.Stack != null)
        {
            this.normalDescriptionLabel.text = packageItem.Stack.Master.note_str_id;
        }
        else if (packageItem.Item != null)
        {
            this.skillDetail.SetSkillUI(new LANRIVEX.Tables.Skill(packageItem.Item.Master.skill1));
        }

        // 購入ボタンの制御
        if (otherFlag)
        {
            // Real-money purchases are always enabled here. Exchanges are enabled only when the
            // price is no more than the held count: a price of 300 with 250 held disables the
            // button, while 300 held enables it.
            this.buyButton.isEnabled = true;
        }
        else
        {
            this.buyButton.isEnabled = (this.data.Price <= LANRIVEX.Task.StoreUIUtil.GetConsumeItemCount(type));
        }
    }

    /// <summary>
    /// 開く.
    /// </summary>
    public void Open()
    {
        this.gameObject.SetActive(true);
        this.bgCollision.SetActive(true);
        // The background collision is turned on here and turned off only when the close tween
        // finishes.
        this.anim[eANIMATION.OPEN].Play();
    }

    /// <summary>
    /// 閉じる.
    /// </summary>
    public void Close()
    {
        // When the close tween ends, the collision is turned off and the popup is deactivated.
        this.anim[eANIMATION.CLOSE].Play(()=> {
            this.bgCollision.SetActive(false);
            this.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// 開かれているか.
    /// </summary>
    public bool IsOpened
    {
        get
        {
            // True from Open until the close tween finishes. activeInHierarchy is also false
            // whenever a parent object is inactive.
            return this.bgCollision.activeInHierarchy;
        }
    }
}
