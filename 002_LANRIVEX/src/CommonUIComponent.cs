/*
 * Keeps one instance of each shared popup and exposes open and close calls for them. The popups
 * are the text, system and stone modals, the skill and item details, the jewel socket detail, two
 * web views and two non-equipment item details. As each named child is set up, the matching
 * component is added to it and the child is deactivated, so every popup starts hidden. Opening
 * activates the popup object and then hands it the data. Most closes pass a callback that
 * deactivates the object once the close tween ends and then runs the caller's callback. A handler
 * on the item inventory refreshes the item detail when the item it shows is replaced.
 */
using System;
using LANRIVEX.Task;

public class CommonUIComponent : GameObjectListComponentBase
{
    CommonItemDetailComponent itemDetail;
    CommonModalWindowComponent modalWindow;
    CommonModalWindowComponent systemWindow;
    CommonModalStoneComponent stoneWindow;
    CommonSKillDetailComponent skillDetail;
    CommonItemSocketDetailPanelComponent jewelSocketDetail;
    CommonWebViewComponent normalWebView;
    CommonWebViewComponent fullWebView;
    CommonNonEquipedItemDetailComponent nonEquipmentItemDetail;
    CommonNonEquipedItemDetailComponent nonEquipmentItemDetailSimple;

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);

        string name = obj.name;
        switch (name)
        {
            case "common_text modal":
                modalWindow = obj.obj.AddComponent<CommonModalWindowComponent>();
                modalWindow.gameObject.SetActive(false);
                break;
            case "system_modal":
                systemWindow = obj.obj.AddComponent<CommonModalWindowComponent>();
                systemWindow.gameObject.SetActive(false);
                break;
            case "dia_modal":
                stoneWindow = obj.obj.AddComponent<CommonModalStoneComponent>();
                stoneWindow.gameObject.SetActive(false);
                break;
            case "skill_detail_modal":
                skillDetail = obj.obj.AddComponent<CommonSKillDetailComponent>();
                skillDetail.gameObject.SetActive(false);
                break;
            case "item_detail":
                itemDetail = obj.obj.AddComponent<CommonItemDetailComponent>();
                itemDetail.gameObject.SetActive(false);
                break;
            case "gem_detail_simple":
                jewelSocketDetail = obj.obj.AddComponent<CommonItemSocketDetailPanelComponent>();
                jewelSocketDetail.gameObject.SetActive(false);
                break;
            case "webviewNormal modal":
                normalWebView = obj.obj.AddComponent<CommonWebViewComponent>();
                normalWebView.gameObject.SetActive(false);
                break;

            case "webviewFull modal":
                fullWebView = obj.obj.AddComponent<CommonWebViewComponent>();
                fullWebView.gameObject.SetActive(false);
                break;

            case "nonequip detail":
                nonEquipmentItemDetail = obj.obj.AddComponent<CommonNonEquipedItemDetailComponent>();
                nonEquipmentItemDetail.gameObject.SetActive(false);
                break;

            case "nonequipSimple detail":
                nonEquipmentItemDetailSimple = obj.obj.AddComponent<CommonNonEquipedItemDetailComponent>();
                nonEquipmentItemDetailSimple.gameObject.SetActive(false);
                break;
        }
    }

    protected override void Awake()
    {
        base.Awake();

        // Paired with the unsubscribe in OnDestroy, so the inventory stops calling into this
        // component once it is destroyed.
        G.ItemInventory.OnReplace += OnReplaceItemInfo;
    }

    void OnDestroy()
    {
        G.ItemInventory.OnReplace -= OnReplaceItemInfo;
    }

    private void OnReplaceItemInfo(ItemInfo itemInfo)
    {
        // Refreshes only when the detail is showing an item with the same Id. It reuses the
        // current UI type, so the layout stays the same.
        if (itemDetail.CurrentItemInfo != null && itemDetail.CurrentItemInfo.Id == itemInfo.Id)
        {
            itemDetail.SetData(itemInfo,itemDetail.CurrentUIType);
        }
    }

    #region ItemDetail

    public void OpenItemDetail(ItemInfo info, CommonItemDetailComponent.eUIType uiType)
    {
        itemDetail.gameObject.SetActive(true);
        itemDetail.SetData(info, uiType);
        itemDetail.Open(null);
    }
    public void CloseItemDetail()
    {
        itemDetail.Close(null);
    }
    #endregion

    #region ModalWindow
    public void OpenCommonModalWindow(CommonModalWindowData data)
    {
        modalWindow.gameObject.SetActive(true);
        modalWindow.Open(data);
    }
    public void CloseCommonModalWindow(Action onTweenEnd)
    {
        // Deactivation waits for the close tween's callback, so the tween plays on an active
        // object. onTweenEnd may be null.
        modalWindow.Close(() =>
        {
            modalWindow.gameObject.SetActive(false);
            if (onTweenEnd != null)
                onTweenEnd();
        });
    }
    #endregion

    #region SystemModalWindow
    public void OpenSystemModalWindow(CommonModalWindowData data)
    {
        systemWindow.gameObject.SetActive(true);
        systemWindow.Open(data);
    }
    public void CloseSystemModalWindow(Action onTweenEnd)
    {
        systemWindow.Close(() =>
        {
            systemWindow.gameObject.SetActive(false);
            if (onTweenEnd != null)
                onTweenEnd();
        });
    }
    #endregion

    #region WebView
    /// <summary>
    /// Shared by the normal and full-size views. A request made while the given view is already
    /// open is only logged and dropped, so the first caller's callback stays in place.
    /// </summary>
    void OpenWebView(CommonWebViewComponent webview, eWEBVIEW_MODE mode, string url, Action onClosedEnd)
    {
        if (!webview.IsOpen)
        {
            webview.gameObject.SetActive(true);
            // This callback hides the view object when the web view's close finishes, then runs
            // the caller's onClosedEnd if one was given.
            webview.Open(mode, url, () =>
                {
                    webview.gameObject.SetActive(false);
                    if (onClosedEnd != null)
                        onClosedEnd();
                });
        }
        else
        {
            TriLogger.LogError("webview duplicate open request : " + url);
        }
    }
    #region NormalView
    public void OpenNormalWebView(eWEBVIEW_MODE mode, string url, Action onClosedEnd)
    {
        OpenWebView(normalWebView, mode, url, onClosedEnd);
    }
    public void CloseNormalWebView()
    {
        normalWebView.Close();
    }
    #endregion
    #region FullSizeView
    public void OpenFullSizeWebView(eWEBVIEW_MODE mode, string url, Action onClosedEnd)
    {
        OpenWebView(fullWebView, mode, url, onClosedEnd);
    }
    public void CloseFullSizeWebView()
    {
        fullWebView.Close();
    }
    #endregion
    #endregion

    #region SkillDetail

    public void OpenSkillDetail(LANRIVEX.Tables.Skill master, byte level)
    {
        // There is no SetActive here because the skill detail's Open activates its own object.
        skillDetail.Open(master, level);
    }
    public void CloseSkillDetail()
    {
        skillDetail.Close();
    }
    #endregion

    public void OpenJewelSocketDetail(ItemInfo info)
    {
        // The item info is set before Open, so the panel opens showing this item's data.
        jewelSocketDetail.SetItemInfo(info);
        jewelSocketDetail.Open();
    }
    public void CloseJewelSocketDetail()
    {
        jewelSocketDetail.Close();
    }


    #region DiaModalWindow
    public void OpenCommonModalStoneWindow(CommonModalWindowData data)
    {
        stoneWindow.gameObject.SetActive(true);
        stoneWindow.Open(data);
    }
    public void CloseCommonModalStoneWindow(Action onTweenEnd)
    {
        // Uses the same close pattern as the text modals: deactivate after the tween, then run the
        // optional callback.
        stoneWindow.Close(() =>
        {
            stoneWindow.gameObject.SetActive(false);
            if (onTweenEnd != null)
                onTweenEnd();
        });
    }
    #endregion

    public void PopupNonEquipedItemDetailWindow(EtcItemData item)
    {
        // Items whose IsSourceEmpty is false get the full detail window; all others get the simple
        // one.
        if (item.IsSourceEmpty == false)
        {
            nonEquipmentItemDetail.Open(item);
        }
        else
        {
            nonEquipmentItemDetailSimple.Open(item);
        }
    }
}
