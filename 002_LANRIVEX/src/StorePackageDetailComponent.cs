/*
 * Runs a package-detail popup. SetupByGameObjectData builds its parts from named children: a
 * StoreListBannerComponent instantiated under node0, up to packageMax
 * StoreInPackageBannerComponent slots under list0, the close and buy buttons, the open and close
 * tweens, and a background collision object. Setup then fills the description, the embedded
 * banner, the price, whether the buy button is enabled, and one slot per package entry. Open and
 * Close play the tweens, and bgCollision's active state is what IsOpened reports. Buy and close
 * clicks are forwarded through OnPushBuy with the item stored by Setup, or through OnPushClose.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StorePackageDetailComponent : GameObjectListComponentBase
{
    StoreListBannerComponent banner;
    UILabel packageInfoLabel;
    UILabel priceLabel;
    UIButton buyButton;

    public Action<LANRIVEX.Task.StoreItemData> OnPushBuy;
    public Action OnPushClose;
    /// <summary>
    /// Caps the slot count and sets the starting capacity of both lists.
    /// </summary>
    static int packageMax = 6;
    List<GameObject> packageRoots = new List<GameObject>(packageMax);

    GameObject prefab;
    /// <summary>
    /// The slots are in the order their roots were found; unused ones are hidden by SetupItems.
    /// </summary>
    List<StoreInPackageBannerComponent> inpackageItems = new List<StoreInPackageBannerComponent>(packageMax);

    GameObject bgCollision;

    LANRIVEX.Task.StoreItemData data;

    /// <summary>
    /// Filled from tween0 and tween1. Open and Close index it directly, so both keys must exist
    /// before either is called.
    /// </summary>
    Dictionary<eANIMATION, Art_UIPlayTweens> anim = new Dictionary<eANIMATION, Art_UIPlayTweens>();

    enum eANIMATION
    {
        OPEN,
        CLOSE
    }

    void pushBuy()
    {
        if (OnPushBuy != null)
        {
            OnPushBuy(data);
        }
    }

    void pushClose()
    {
        if (OnPushClose != null)
        {
            OnPushClose();
        }
    }

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        switch (obj.name)
        {
            case "list0": SetupPackageRoot(obj.obj.GetComponent<Art_GameObjectList>()); break;
            case "node0":
                // The old children are destroyed first, so only the newly built banner lives under
                // node0.
                obj.obj.DestroyAllChildren();
                GameObject bannerPrefab = StoreListBannerComponent.LoadPrefab();
                var bannerObj = UnityEngine.Object.Instantiate(bannerPrefab) as GameObject;
                bannerObj.transform.SetParentAndReset(obj.obj.transform);
                banner = bannerObj.AddComponent<StoreListBannerComponent>();
                break;
            case "text0":
                var titleLabel = obj.obj.GetComponent<UILabel>();
                titleLabel.text = LANRIVEX.Tables.String.ConvertString(328292u);
                break;
            case "text1": packageInfoLabel = obj.obj.GetComponent<UILabel> (); break;
            case "text2": priceLabel = obj.obj.GetComponent<UILabel>(); break;
            case "button0":
                var closeButton = obj.obj.GetComponent<UIButton>();
                EventDelegate.Add(closeButton.onClick, pushClose);
                closeButton.gameObject.AddComponent<UIBackKeyEventComponent>();
                break;
            case "button1":
                buyButton = obj.obj.GetComponent<UIButton>();
                EventDelegate.Add(buyButton.onClick, pushBuy);
                break;

            case "tween0":
                var openAnim = obj.obj.GetComponent<Art_UIPlayTweens>();
                openAnim.AttachTweenObserver();
                // Dictionary.Add throws on a repeated key, so a second child named tween0 stops
                // the binding.
                anim.Add(eANIMATION.OPEN, openAnim);
                break;
            case "tween1":
                var closeAnim = obj.obj.GetComponent<Art_UIPlayTweens>();
                closeAnim.AttachTweenObserver();
                anim.Add(eANIMATION.CLOSE, closeAnim);
                break;

            case "collision": bgCollision = obj.obj; break;
        }
    }

    /// <summary>
    /// Searches node0 through node5 and skips names that are missing, so slot indices stay packed:
    /// if node2 is absent, node3 becomes slot 2.
    /// </summary>
    void SetupPackageRoot(Art_GameObjectList artObj)
    {
        for (int i = 0; i < packageMax; ++i)
        {
            GameObject root = artObj.FindByName("node" + i.ToString());

            if (root != null)
            {
                root.DestroyAllChildren();
                packageRoots.Add(root);
                // The item is placed under the root just added.
                AddPackageItem(root);
            }
        }
    }

    void AddPackageItem(GameObject root)
    {
        // The prefab is loaded once, on first use, and reused for every slot.
        if (prefab == null)
        {
            prefab = StoreInPackageBannerComponent.LoadPrefab();
        }

        var packageItem = UnityEngine.Object.Instantiate(prefab) as GameObject;
        packageItem.transform.SetParentAndReset(root.transform);
        inpackageItems.Add(packageItem.AddComponent<StoreInPackageBannerComponent>());
    }

    public void Setup(LANRIVEX.Task.eSTORE_TYPE type, LANRIVEX.Task.StoreItemData itemData)
    {
        gameObject.SetActive(true);

        data = itemData;

        packageInfoLabel.text = data.DescriptionText;

        banner.Setup(type, data);

        priceLabel.text = data.Price.ToString("#,0");

        // Real-money purchases are always enabled. Otherwise the price must not exceed the held
        // count: a price of 300 with 250 held disables buying, and with 300 held enables it.
        if (LANRIVEX.Task.StoreUIUtil.IsConsumeRealMoney(type))
        {
            buyButton.isEnabled = true;
        }
        else
        {
            buyButton.isEnabled = data.Price <= LANRIVEX.Task.StoreUIUtil.GetConsumeItemCount(type);
        }

        SetupItems(type, data.PackageItems);
    }

    void SetupItems(LANRIVEX.Task.eSTORE_TYPE type, List<LANRIVEX.Task.StoreItemData.PackageItem> datas)
    {
        gameObject.SetActive(true);

        // Slots past the data count are hidden, and entries past the slot count are not shown:
        // with 6 slots, 4 entries hide slots 4 and 5, and 8 entries drop the last two.
        for (int index = 0; index < inpackageItems.Count; ++index)
        {
            inpackageItems[index].gameObject.SetActive(index < datas.Count);
            if (index < datas.Count)
            {
                inpackageItems[index].Setup(datas[index]);
            }
        }
    }

    public void Open()
    {
        gameObject.SetActive(true);
        // The collision is turned on together with the open tween, so IsOpened is true from the
        // moment Open is called.
        bgCollision.SetActive(true);
        anim[eANIMATION.OPEN].Play();
    }

    public void Close()
    {
        // Both deactivations wait for the close tween to finish, so IsOpened stays true while it
        // plays.
        anim[eANIMATION.CLOSE].Play(() =>
        {
            bgCollision.SetActive(false);
            gameObject.SetActive(false);
        });
    }

    public bool IsOpened
    {
        get
        {
            // activeInHierarchy is also false whenever this object or a parent is inactive.
            return bgCollision.activeInHierarchy;
        }
    }
}
