/*
 * Builds its view only after the inventory refresh returns, so until then HandleMessage ignores
 * every message because view is null. The selection lives in selectedItems, matched by Id, and
 * after each change the whole list goes to view.Controller.SetSelectedItems so the view mirrors
 * it. The confirm event opens the modal over a copy of the selection. The separate confirmed
 * message then calls RequestSell, which sells a snapshot of the selection and rebuilds the list
 * when the server answers.
 */
using System.Collections.Generic;
using System.Linq;
using LANRIVEX.Api;
using LANRIVEX.Tables;
using LANRIVEX.Task;
using Message = LANRIVEX.Task.Message;

/// <summary>
/// アイテムのまとめ売り画面のタスク。所持アイテムを一覧し、タップで売る物を選び(Constants.ITEM_SELL_MAXIMUM まで)、
/// 確認の後 item/sell を送る。売れたアイテムはインベントリから除き、所持金はサーバーの値にする。
/// </summary>
public class ItemMultipleSellTask : TaskBase
{
    /// <summary>
    /// Null until the inventory refresh started in OnAddTask completes; HandleMessage and OnRelease
    /// both check it before use.
    /// </summary>
    ItemMultipleSellTaskView view;
    /// <summary>
    /// Selected items in tap order. Entries are matched by Id, not by reference, so a newer
    /// ItemInfo for the same item counts as already chosen.
    /// </summary>
    List<ItemInfo> selectedItems = new List<ItemInfo>();
    /// <summary>
    /// True while an item/sell request is in flight; both the success and the error callback clear
    /// it.
    /// </summary>
    bool isRequesting;

    public ItemMultipleSellTask()
        : base( TaskType.ItemSell )
    {
    }

    public override void OnAddTask()
    {
        base.OnAddTask();
        // The icon pool is switched on here and off in OnRelease, so the two calls must stay
        // paired.
        EquipIconPoolTask.ActivateIconPool( true );
        // The loading overlay stays up until the view's initialize callback hides it with this
        // flag.
        var loadingFlag = LoadingUITask.Show();
        G.ItemInventory.UpdateInventory( ( items, responseType ) =>
        {
            view = new ItemMultipleSellTaskView();
            view.initialize( () =>
            {
                view.Controller.UpdateList( G.ItemInventory.Inventory );
                view.Controller.ItemIconllList.Open();
                LoadingUITask.Hide( loadingFlag );
                G.taskScheduler.PostMessage( TaskType.Scene, ItemEnhanceMenuTask.MessageID_DispBackSideButton, null );
                HeaderFooterTask.SetTask( new HeaderFooterTask.HeaderFooterSetting( this, true, true, () =>
                {
                    G.taskScheduler.PostMessage( TaskType.Scene, SceneTask.MessageID_TaskFinish, null );
                } ) );
            } );
        } );
    }

    public override void OnRelease()
    {
        base.OnRelease();
        EquipIconPoolTask.ActivateIconPool( false );
        if ( view != null )
        {
            view.Release();
        }
    }

    public override object HandleMessage( Message message )
    {
        base.HandleMessage( message );
        if ( view == null || view.Controller == null )
        {
            return null;
        }
        switch ( message.ID )
        {
            case (ushort)eTaskEventID.ITEM_TAP:
                ToggleSelect( (ItemInfo)message.param );
                break;
            case (ushort)eTaskEventID.ITEM_ENHANCE_SELL_UPDATE_SELECT:
                UpdateSelect( (ItemInfo)message.param );
                break;
            case (ushort)eTaskEventID.ITEM_ENHANCE_SELL_RESET_SELECT:
                selectedItems.Clear();
                view.Controller.SetSelectedItems( selectedItems );
                break;
            case (ushort)eTaskEventID.ITEM_SWITCH_FILTER:
                view.Controller.SortUpdateByClass( (eCLASS)message.param, G.ItemInventory.Inventory );
                break;
            case (ushort)eTaskEventID.ITEM_ENHANCE_SELL_CONFIRM:
                // With nothing selected, the confirm event does nothing. The copy keeps later taps
                // from changing the list the modal was given.
                if ( selectedItems.Count > 0 )
                {
                    view.Controller.OpenConfirmSellModal( new List<ItemInfo>( selectedItems ), () => { } );
                }
                break;
            case (ushort)SellMessages.PostMessage.ON_SELL_CONFIRMED:
                RequestSell();
                break;
        }
        return null;
    }

    void ToggleSelect( ItemInfo item )
    {
        // Tapping a selected item removes every entry with that Id. A new item is added only while
        // the count is below Constants.ITEM_SELL_MAXIMUM, so a tap past the limit changes nothing
        // but still refreshes the view.
        if ( selectedItems.Exists( selected => selected.Id == item.Id ) )
        {
            selectedItems.RemoveAll( selected => selected.Id == item.Id );
        }
        else if ( selectedItems.Count < Constants.ITEM_SELL_MAXIMUM )
        {
            selectedItems.Add( item );
        }
        view.Controller.SetSelectedItems( selectedItems );
    }

    /// <summary>
    /// 入れ替わったアイテム(ロックなど)を選択にも映す。売れなくなった物は選択から外す。
    /// </summary>
    void UpdateSelect( ItemInfo item )
    {
        int index = selectedItems.FindIndex( selected => selected.Id == item.Id );
        if ( index < 0 )
        {
            return;
        }
        // A guarded or equipped item can no longer be sold, so it is dropped. Otherwise the new
        // instance replaces the old one, so its current state is what gets shown and sold.
        if ( item.IsItemGuarded || item.IsEquiped() )
        {
            selectedItems.RemoveAt( index );
        }
        else
        {
            selectedItems[index] = item;
        }
        view.Controller.SetSelectedItems( selectedItems );
    }

    /// <summary>
    /// 一度に一つだけ送る。
    /// </summary>
    void RequestSell()
    {
        if ( isRequesting || selectedItems.Count == 0 )
        {
            return;
        }
        isRequesting = true;
        // Snapshot of the selection: the success callback removes exactly these items from the
        // inventory, even if selectedItems changes while the request is pending.
        List<ItemInfo> sellItems = new List<ItemInfo>( selectedItems );
        ItemSellRequest request = new ItemSellRequest();
        request.ItemIds = sellItems.Select( item => item.Id ).ToList();
        ApiItemSell api = new ApiItemSell( request );
        api.Initialize( ApiErrorConfig.eSCREENID.INVENTORY_TOP, data =>
        {
            isRequesting = false;
            foreach ( ItemInfo item in sellItems )
            {
                G.ItemInventory.Remove( item );
            }
            // Gold is overwritten with the server's total rather than adjusted locally.
            G.UserInfo.gold = (uint)( (ApiItemSell)data ).ApiResponse.Value.Gold;
            selectedItems.Clear();
            view.Controller.SetSelectedItems( selectedItems );
            view.Controller.UpdateList( G.ItemInventory.Inventory );
        }, ( data, action ) =>
        {
            // On failure the selection and inventory stay as they were, so the same items can be
            // confirmed again.
            isRequesting = false;
        } );
        WebRequestManager.WebRequest( api );
    }
}
