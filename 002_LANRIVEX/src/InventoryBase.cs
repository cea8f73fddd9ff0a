/*
 * Holds a cached item list and a staleness flag, and raises events when items are added, removed
 * or replaced. The base UpdateInventory never fetches: it hands the current list back marked as
 * cached, and leaves fetching to overriding types. AddInventory only raises OnAdd and does not put
 * the items into Inventory.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 所持品キャッシュの基底。Inventory が一覧、IsUpdate が立っている間は次の UpdateInventory でサーバーから取り直す。
/// 追加・削除・差し替えはイベントで画面に知らせる。
/// </summary>
public class InventoryBase<T>
{
    public enum eResponseType
    {
        /// <summary>サーバーから取得した</summary>
        Complete,
        /// <summary>キャッシュをそのまま返した</summary>
        UseChached,
        /// <summary>取得に失敗した(Inventory は以前のまま)</summary>
        Error,
        /// <summary>
        /// Success and Complete have the same value, so one switch cannot use both as case labels.
        /// </summary>
        Success = Complete,
    }

    public event Action<List<T>> OnAdd;
    public event Action<T> OnRemove;
    public event Action<T> OnReplace;

    public InventoryBase()
    {
        Inventory = new List<T>();
        IsUpdate = true;
    }

    public List<T> Inventory { get; set; }

    /// <summary>
    /// true の間はキャッシュが古い。最初は true。
    /// </summary>
    public bool IsUpdate { get; set; }

    public virtual void AddInventory( List<T> items )
    {
        if ( OnAdd != null )
        {
            OnAdd( items );
        }
    }

    public virtual void UpdateInventory( Action<List<T>, eResponseType> OnComplete )
    {
        // Passes no error handler.
        UpdateInventory( OnComplete, null );
    }

    /// <summary>
    /// Without a fetch of its own the cached list is handed back.
    /// </summary>
    public virtual void UpdateInventory( Action<List<T>, eResponseType> OnComplete, Action<LANRIVEX.Api.ApiBase, LANRIVEX.Tables.ApiErrorConfig.eACTION> onError )
    {
        if ( OnComplete != null )
        {
            OnComplete( Inventory, eResponseType.UseChached );
        }
    }

    /// <summary>
    /// 同じもの(Equals)を差し替える。無ければ加える。
    /// </summary>
    public virtual void Replace( T item )
    {
        // IndexOf uses Equals, so T's equality decides whether an item replaces an existing one or
        // is appended. Only the first match is replaced.
        int index = Inventory.IndexOf( item );
        if ( index < 0 )
        {
            Inventory.Add( item );
        }
        else
        {
            Inventory[ index ] = item;
        }
        if ( OnReplace != null )
        {
            OnReplace( item );
        }
    }

    public virtual void Remove( T item )
    {
        // OnRemove is raised even when the item was not in the list.
        Inventory.Remove( item );
        if ( OnRemove != null )
        {
            OnRemove( item );
        }
    }

    public virtual bool IsItemFull()
    {
        // The base has no capacity: it is never full and never overflows, whatever the count.
        return false;
    }

    public virtual bool IsItemOverflow( int addCount )
    {
        return false;
    }

    public List<T> GetItems()
    {
        return Inventory;
    }
}
