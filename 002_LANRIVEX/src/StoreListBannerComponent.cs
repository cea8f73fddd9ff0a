/*
 * Builds one store banner row. SetupByGameObjectData binds named child objects to fields, wraps
 * two nested lists in the UIStone and UINormal helpers and hooks the banner button to PushBanner,
 * and InitializeAfterSetupGameObjectList then builds UILimited from the whole list. Setup(type,
 * data) needs all of these bound: it keeps the item in viewData and fills the icon, exactly one of
 * the stone or normal panels, the purchase-limit panel, sale end, price, resale notice, hot/new
 * badges and three background sprites. A button click hands the stored viewData to OnPushBanner,
 * and Hide clears it.
 */
using System;
using UnityEngine;

public class StoreListBannerComponent : GameObjectListComponentBase
{
    MultipleItemIconComponent itemIcon = null;
    UIStone stoneUI = null;
    UINormal normalUI = null;
    UILimited limitUI = null;
    UILabel EndOfSaleTimeLabel = null;
    GameObject EndOfSaleTimeRoot = null;
    UILabel PriceLabel = null;
    UILabel SoldOutLabel = null;
    GameObject hotIcon = null;
    GameObject newIcon = null;
    UISprite priceIconSprite = null;
    UISprite itemBgSprite = null;
    UISprite bannerBgSprite = null;
    UISprite limitBgSprite = null;
    UIButton bannerButton = null;
    UILabel headlineLabel = null;

    /// <summary>
    /// Called with the item from the latest Setup; it receives null after Hide.
    /// </summary>
    public Action<LANRIVEX.Task.StoreItemData> OnPushBanner = null;
    /// <summary>
    /// Set by Setup and read when the button is pushed, so a click always reports the item
    /// currently on display.
    /// </summary>
    LANRIVEX.Task.StoreItemData viewData;

    public static GameObject LoadPrefab()
    {
        // Resources.Load gives null when no asset exists at the path, and the cast gives null when
        // the asset is not a GameObject, so callers get null in either case.
        return Resources.Load("UI/Common/Component/pre_Grp_store_banner") as GameObject;
    }

    public static GameObject LoadPrefabForRevenge()
    {
        return Resources.Load("UI/Common/Component/pre_Grp_revengeStore_banner") as GameObject;
    }

    void PushBanner()
    {
        if (OnPushBanner != null)
        {
            OnPushBanner(viewData);
        }
    }

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        switch (obj.name)
        {
            // These two children are hidden at binding, and nothing else in this class turns them
            // back on.
            case "list0": obj.obj.SetActive(false); break;
            case "list1": obj.obj.SetActive(false); break;
            case "node0": itemIcon = obj.obj.AddComponent<MultipleItemIconComponent>(); break;
            case "text2": EndOfSaleTimeLabel = obj.obj.GetComponent<UILabel>(); break;
            case "text3": PriceLabel = obj.obj.GetComponent<UILabel>(); break;
            case "text4": SoldOutLabel = obj.obj.GetComponent<UILabel>(); break;
            case "icon0": hotIcon = obj.obj; break;
            case "icon1": newIcon = obj.obj; break;
            case "icon2": priceIconSprite = obj.obj.GetComponent<UISprite>(); break;
            case "icon3": itemBgSprite = obj.obj.GetComponent<UISprite>(); break;
            case "button0":
                bannerButton = obj.obj.GetComponent<UIButton>();
                // PushBanner reads viewData when clicked, not when wired, so one handler serves
                // every later Setup.
                EventDelegate.Add(bannerButton.onClick, PushBanner);
                break;
            case "text5": headlineLabel = obj.obj.GetComponent<UILabel>(); break;
            case "node2": EndOfSaleTimeRoot = obj.obj; break;
            // Both nested lists must be bound before Setup runs, because Setup calls SetActive on
            // both helpers without a null check.
            case "list2": stoneUI = new UIStone(obj.obj.GetComponent<Art_GameObjectList>()); break;
            case "list3": normalUI = new UINormal(obj.obj.GetComponent<Art_GameObjectList>()); break;
            case "icon4": bannerBgSprite = obj.obj.GetComponent<UISprite>(); break;
            case "icon5": limitBgSprite = obj.obj.GetComponent<UISprite>(); break;
        }
    }

    /// <summary>
    /// Fills the stone variant of the banner, showing the first package entry's base count, bonus
    /// count and distribution days.
    /// </summary>
    class UIStone
    {
        GameObject root;
        UILabel nameLabel;
        UILabel chargedCountLabel;
        UILabel freeCountLabel;
        UILabel distributionDayCountLabel;
        GameObject freeCaptionObject;

        public UIStone(Art_GameObjectList objList)
        {
            root = objList.gameObject;
            nameLabel = objList.FindByName("text0").GetComponent<UILabel>();
            chargedCountLabel = objList.FindByName("text1").GetComponent<UILabel>();
            freeCountLabel = objList.FindByName("text2").GetComponent<UILabel>();
            distributionDayCountLabel = objList.FindByName("text3").GetComponent<UILabel>();
            freeCaptionObject = objList.FindByName("icon0");
        }

        /// <summary>
        /// Reads only PackageItems[0], so the list must hold at least one entry. Counts use the
        /// "#,0" format: 12000 becomes "12,000" under a culture that groups digits with commas.
        /// </summary>
        public void Setup(LANRIVEX.Task.StoreItemData data)
        {
            string colorCode = G.ArtParams.FindOtherColorData("STORE_NUMBER").ToNGUILabelColorCode;
            nameLabel.text = data.Name;
            chargedCountLabel.text = LANRIVEX.Tables.String.Format(393854u, colorCode, data.PackageItems[0].BasicCount.ToString("#,0"));
            // The free caption and the free count follow the same test, so a bonus of 0 hides the
            // caption and blanks the label.
            freeCaptionObject.SetActive(data.PackageItems[0].BonusCount != 0);
            if (data.PackageItems[0].BonusCount != 0)
            {
                freeCountLabel.text = LANRIVEX.Tables.String.Format(393854u, colorCode, data.PackageItems[0].BonusCount.ToString("#,0"));
            }
            else
            {
                freeCountLabel.text = string.Empty;
            }
            // The day count shows only above 1: a value of 1 leaves the label empty, and 30 fills
            // it.
            if (data.PackageItems[0].DevideDays > 1)
            {
                distributionDayCountLabel.text = LANRIVEX.Tables.String.Format(393853u, colorCode, data.PackageItems[0].DevideDays.ToString());
            }
            else
            {
                distributionDayCountLabel.text = string.Empty;
            }
        }

        public void SetActive(bool isActive)
        {
            root.SetActive(isActive);
        }
    }

    /// <summary>
    /// Fills the non-stone variant: one label that carries either the package name alone or the
    /// name together with the count.
    /// </summary>
    class UINormal
    {
        GameObject root;
        UILabel nameAndCountLabel;

        public UINormal(Art_GameObjectList objList)
        {
            root = objList.gameObject;
            nameAndCountLabel = objList.FindByName("text0").GetComponent<UILabel>();
        }

        public void Setup(LANRIVEX.Task.StoreItemData data)
        {
            string colorCode = G.ArtParams.FindOtherColorData("STORE_NUMBER").ToNGUILabelColorCode;
            // A package shows just its name, while a single item also shows
            // PackageItems[0].BasicCount.
            if (data.IsPackage)
            {
                nameAndCountLabel.text = data.Name;
            }
            else
            {
                nameAndCountLabel.text = LANRIVEX.Tables.String.Format(393848u, colorCode, data.Name, data.PackageItems[0].BasicCount.ToString("#,0"));
            }
        }

        public void SetActive(bool isActive)
        {
            root.SetActive(isActive);
        }
    }

    /// <summary>
    /// Runs after the per-child binding, because UILimited looks its children up by name across the
    /// banner's whole list.
    /// </summary>
    protected override void InitializeAfterSetupGameObjectList()
    {
        limitUI = new UILimited(CurrentGameObjectList);
    }

    /// <summary>
    /// Purchase-limit panel. It finds node1, text1 and text0 directly in the banner's list, not in
    /// a nested list.
    /// </summary>
    class UILimited
    {
        public GameObject Root;
        public UILabel MaxCountLabel;
        public UILabel RestCountLabel;

        public UILimited(Art_GameObjectList objList)
        {
            Root = objList.FindByName("node1");
            MaxCountLabel = objList.FindByName("text1").GetComponent<UILabel>();
            RestCountLabel = objList.FindByName("text0").GetComponent<UILabel>();
        }

        public void SetActive(bool isActive)
        {
            Root.SetActive(isActive);
        }

        internal void Setup(LANRIVEX.Task.StoreItemData viewData)
        {
            if (viewData.BuyLimitType == Constants.STORE_LIMIT_TYPE_DAILY)
            {
                MaxCountLabel.text = LANRIVEX.Tables.String.Format(393837u, viewData.BuyLimit.ToString("#,0"));
            }
            else if (viewData.BuyLimitType == Constants.STORE_LIMIT_TYPE_WEEKLY)
            {
                MaxCountLabel.text = LANRIVEX.Tables.String.Format(393838u, viewData.BuyLimit.ToString("#,0"));
            }
            else if (viewData.BuyLimitType == Constants.STORE_LIMIT_TYPE_MONTHLY)
            {
                MaxCountLabel.text = LANRIVEX.Tables.String.Format(393839u, viewData.BuyLimit.ToString("#,0"));
            }
            else if (viewData.BuyLimitType == Constants.STORE_LIMIT_TYPE_TOTAL)
            {
                MaxCountLabel.text = LANRIVEX.Tables.String.Format(393840u, viewData.BuyLimit.ToString("#,0"));
            }
            else
            {
                MaxCountLabel.text = string.Empty;
            }

            RestCountLabel.text = viewData.RestCount.ToString("#,0");
        }
    }

    public void Setup(LANRIVEX.Task.eSTORE_TYPE type, LANRIVEX.Task.StoreItemData data)
    {
        gameObject.SetActive(true);

        viewData = data;
        // The icon is cleared first. A single item whose Item, Stack and Jewel are all null
        // therefore shows an empty icon and does not keep the previous banner's one.
        itemIcon.Clear();
        if (!viewData.IsPackage)
        {
            // The first non-null of Item, Stack and Jewel, in that order, decides which icon
            // overload is used.
            var item = viewData.SingleItem;
            if (item.Item != null)
            {
                itemIcon.Setup(item.Item);
            }
            else if (item.Stack != null)
            {
                itemIcon.Setup(item.Stack);
            }
            else if (item.Jewel != null)
            {
                itemIcon.Setup(item.Jewel);
            }
        }
        else
        {
            itemIcon.SetupPackage(viewData.MasterProductItem.IconCode, (byte)viewData.MasterProductItem.IconBackground);
        }

        headlineLabel.text = data.HeadLineText;

        // The stone layout needs all three conditions: a single item, a stacked first entry, and a
        // stacked id that IsStoneType accepts. Packages always use the normal layout.
        var isStone = !viewData.IsPackage && viewData.PackageItems[0].Stack != null && EtcItemData.IsStoneType(viewData.PackageItems[0].Stack.MasterStackedItemId);

        // Exactly one of the two panels is active after these two lines.
        stoneUI.SetActive(isStone);
        normalUI.SetActive(!isStone);

        if (isStone)
        {
            stoneUI.Setup(viewData);
        }
        else
        {
            normalUI.Setup(viewData);
        }

        // Unlimited items hide the limit panel and skip Setup, so its labels keep text from an
        // earlier item while hidden.
        limitUI.SetActive(viewData.BuyLimitType != Constants.STORE_LIMIT_TYPE_UNLIMITED);
        if (viewData.BuyLimitType != Constants.STORE_LIMIT_TYPE_UNLIMITED)
        {
            limitUI.Setup(viewData);
        }

        EndOfSaleTimeRoot.SetActive(viewData.EndOfSaleTime.HasValue);

        // The label is hidden when there is no end time, so the fallback text on the else branch
        // is written into an inactive label.
        EndOfSaleTimeLabel.gameObject.SetActive(viewData.EndOfSaleTime.HasValue);
        if (viewData.EndOfSaleTime != null)
            EndOfSaleTimeLabel.text = LANRIVEX.Tables.String.Format(393841u, viewData.EndOfSaleTime.Value.ToString("yyyy/MM/dd"), viewData.EndOfSaleTime.Value.ToString("HH:mm"));
        else
            EndOfSaleTimeLabel.text = LANRIVEX.Tables.String.ConvertString(393842u);

        PriceLabel.text = viewData.Price.ToString("#,0");

        // Sold-out banners cannot be clicked, so OnPushBanner never fires for them.
        bannerButton.isEnabled = !data.IsSoldOut;

        SoldOutLabel.gameObject.SetActive(viewData.IsResaleInformation);
        // The resale text is built only when the flag is set, and ResaleTime must then have a
        // value. Otherwise the label is hidden and keeps its old text.
        if (viewData.IsResaleInformation == true)
            SoldOutLabel.text = LANRIVEX.Tables.String.Format(393836u, viewData.ResaleTime.Value.ToString("yyyy/MM/dd"), viewData.ResaleTime.Value.ToString("HH:mm"));

        hotIcon.SetActive(viewData.IsHot);
        newIcon.SetActive(viewData.IsNew);

        // Real-money stores always show the same currency icon, and other stores show the icon of
        // the item spent, taken from ConsumeItemId.
        if (LANRIVEX.Task.StoreUIUtil.IsConsumeRealMoney(type))
        {
            priceIconSprite.spriteName = EtcItemData.UIIcon.ConsumeItemYenIconName();
        }
        else
        {
            priceIconSprite.spriteName = EtcItemData.UIIcon.ConsumeItemIconName(viewData.ConsumeItemId);
        }

        itemBgSprite.spriteName = ItemBGSpriteName(type, viewData.IsHot || viewData.IsNew);
        bannerBgSprite.spriteName = BannerBGSpriteName(type);
        limitBgSprite.spriteName = TimeLimitBGSpriteName(type);
    }


    /// <summary>
    /// Returns the item background sprite. Revenge stores all share one name, and five store types
    /// map to four names because BARGAIN and STONE share one. Any other type gets an empty string.
    /// </summary>
    string ItemBGSpriteName(LANRIVEX.Task.eSTORE_TYPE type, bool isHotOrNew)
    {
        string retString = string.Empty;
        if (LANRIVEX.Task.StoreUIUtil.IsRevengeTypeStore(type))
        {
            retString = "bg_storeBana_revenge";
        }
        else
        {
            switch (type)
            {
                case LANRIVEX.Task.eSTORE_TYPE.BARGAIN:
                    retString = "bg_storeBana_package";
                    break;
                case LANRIVEX.Task.eSTORE_TYPE.STONE:
                    retString = "bg_storeBana_package";
                    break;
                case LANRIVEX.Task.eSTORE_TYPE.ACCESSORY_AND_MATERIAL:
                    retString = "bg_storeBana_accessory";
                    break;
                case LANRIVEX.Task.eSTORE_TYPE.GUILD:
                    retString = "bg_storeBana_guild";
                    break;
                case LANRIVEX.Task.eSTORE_TYPE.ARENA:
                    retString = "bg_storeBana_arena";
                    break;
            }
        }

        // An unmapped type returns empty before the suffix step, so it never becomes "_h".
        if (string.IsNullOrEmpty(retString))
        {
            return string.Empty;
        }

        // Hot or new items get the highlighted variant: a hot GUILD banner gives
        // "bg_storeBana_guild_h".
        if (isHotOrNew)
        {
            return retString += "_h";
        }

        return retString;
    }

    /// <summary>
    /// Two-way choice between the revenge banner background and the regular one.
    /// </summary>
    string BannerBGSpriteName(LANRIVEX.Task.eSTORE_TYPE type)
    {
        if(LANRIVEX.Task.StoreUIUtil.IsRevengeTypeStore(type))
        {
            return "bg_revengeStoreBana";
        }

        return "bg_storeBana";
    }

    /// <summary>
    /// Picks the time-limit background in the same revenge or regular way, by suffix _1 or _0.
    /// </summary>
    string TimeLimitBGSpriteName(LANRIVEX.Task.eSTORE_TYPE type)
    {
        if (LANRIVEX.Task.StoreUIUtil.IsRevengeTypeStore(type))
        {
            return "bg_timeLimit_1";
        }

        return "bg_timeLimit_0";
    }

    public void Hide()
    {
        // Clearing viewData means a click event that is still queued passes null to OnPushBanner.
        viewData = null;
        gameObject.SetActive(false);
    }
}
