/*
 * Displays a non-equipment item icon with a rarity background and an optional count, and passes
 * taps on to caller-supplied handlers. SetupByGameObjectData caches the child nodes by name.
 * InitializeAfterSetupGameObjectList then adds a long-tap component wired to the private tap
 * handlers. One of the Setup variants fills in the visuals and records the item that later tap
 * callbacks receive; SetupPackage records none, so its taps do nothing.
 */
using System;
using UnityEngine;
using LANRIVEX;

public class EtcItemIconComponent : GameObjectListComponentBase
{
    public static GameObject ItemIconPrefab
    {
        get
        {
            return Resources.Load("UI/Common/Component/pre_Btn_ItemIcon_Other") as GameObject;
        }
    }

    private UILabel countLabel;
    private GameObject batuObject;
    private UITexture iconTexture;
    private UISprite bgSprite;
    private EtcItemData showingItem;

    public Action<EtcItemData> OnShortTapItemButton;
    public Action<EtcItemData> OnLongTapItemButton;

    private UIButtonLongTapComponent tapComponent;

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        // Names not listed are ignored; every Setup variant dereferences all four fields, so each
        // of these nodes must exist.
        switch (obj.name)
        {
            case "label0":
                countLabel = obj.obj.GetComponent<UILabel>();
                break;
            case "label1":
                batuObject = obj.obj;
                break;
            case "icon0":
                iconTexture = obj.obj.GetComponent<UITexture>();
                break;
            case "icon1":
                bgSprite = obj.obj.GetComponent<UISprite>();
                break;
        }
    }

    protected override void InitializeAfterSetupGameObjectList()
    {
        base.InitializeAfterSetupGameObjectList();
        // The tap component exists only from here on, so SetActiveButton must not be called before
        // this method has run.
        tapComponent = gameObject.AddComponent<UIButtonLongTapComponent>();
        tapComponent.SetButtonAction(OnShortTapButton, OnLongTapButton);
    }

    private void OnShortTapButton()
    {
        // Returns early while no item is recorded, as after SetupPackage, or when no short-tap
        // handler is set.
        if (showingItem == null)
            return;

        if (OnShortTapItemButton == null)
            return;
        OnShortTapItemButton(showingItem);
    }

    private void OnLongTapButton()
    {
        if (showingItem == null)
            return;

        // Without a long-tap handler, the item's detail dialog opens as the default.
        if (OnLongTapItemButton != null)
            OnLongTapItemButton(showingItem);
        else
            LANRIVEX.Task.CommonUITask.ShowNonEquipedItemDetailDialog(showingItem);
    }

    public void Setup(EtcItemData item)
    {
        showingItem = item;

        // This variant hides both the count label and batuObject. The count variant below shows
        // them, with the count as text: 12 becomes "12".
        batuObject.SetActive(false);
        countLabel.gameObject.SetActive(false);
        
        countLabel.text = string.Empty;
        
        iconTexture.mainTexture = G.dataloadManager.LoadAsItemIcon(item.Id);
        bgSprite.spriteName = SpriteNameFormat.GetEtcItemRarityIconName(item.rarity);
    }

    public void Setup(EtcItemData item, uint itemCount)
    {
        showingItem = item;

        batuObject.SetActive(true);
        countLabel.gameObject.SetActive(true);

        countLabel.text = itemCount.ToString();

        iconTexture.mainTexture = G.dataloadManager.LoadAsItemIcon(item.Id);
        bgSprite.spriteName = SpriteNameFormat.GetEtcItemRarityIconName(item.rarity);
    }

    public void SetupPackage(string iconName, byte rarity)
    {
        // Clearing the item makes both tap handlers return early. The count label stays active but
        // empty, and the texture loads by icon name rather than item id.
        showingItem = null;

        batuObject.SetActive(false);
        countLabel.gameObject.SetActive(true);

        countLabel.text = string.Empty;

        iconTexture.mainTexture = G.dataloadManager.LoadAsItemIcon(iconName);
        bgSprite.spriteName = SpriteNameFormat.GetEtcItemRarityIconName(rarity);
    }

    public static EtcItemIconComponent MakeIcon(Transform parent)
    {
        // ItemIconPrefab calls Resources.Load on every read. The new component is added after
        // reparenting, to the instantiated object.
        GameObject go = UnityEngine.Object.Instantiate(ItemIconPrefab) as GameObject;
        if (parent != null)
            go.transform.SetParentAndReset(parent);
        return go.AddComponent<EtcItemIconComponent>();
    }

    /// <summary>
    /// 長押しを可能にするボタンの有効化/無効化
    /// </summary>
    public void SetActiveButton(bool flag)
    {
        tapComponent.enabled = flag;
    }
}
