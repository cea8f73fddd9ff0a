/*
 * Keeps the client-side list of stacked items, one count per master stacked item id, and mirrors
 * gold and free stone counts into G.UserInfo when they change. Counts arrive through a full
 * refresh via ApiGetStackedInventoryAllItems or a partial refresh via
 * ApiGetStackedInventoryChoiceItems, or locally through adds, uses and absolute sets. The IsUpdate
 * flag decides whether UpdateInventory contacts the server or returns the cached list, and only a
 * successful full fetch clears it.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

public class StackedItemInventory : InventoryBase<StackedItemInfo>
{
	public StackedItemInventory()
		: base()
	{
		// Inventory starts empty; a full fetch replaces it whole, and every other path edits it in
		// place.
		Inventory = new List<StackedItemInfo>();
	}

	public override void AddInventory( List<StackedItemInfo> items )
	{
		base.AddInventory( items );

		// Counts merge per id: with 100 gold held, adding 50 makes 150 and sets UserInfo gold to
		// 150; a new id is stored as a fresh StackedItemInfo rather than the caller's object.
		foreach (StackedItemInfo item in items)
		{
			StackedItemInfo original = Inventory.Find( tmp => tmp.MasterStackedItemId == item.MasterStackedItemId );
			
			if ( original == null )
			{
				Inventory.Add( new StackedItemInfo( item.MasterStackedItemId, item.Count ) );
				// Pointing original at the incoming item lets the reflect call below use its
				// count, which equals the newly stored count.
				original = item;
			}
			else
			{			
				original.Count += item.Count;
			}
			
			ReflectUserInfoItems( original.MasterStackedItemId , original.Count );
        }
    }

    public void AddInventory( LANRIVEX.Api.StackedItem item )
    {
        List<StackedItemInfo> items = new List<StackedItemInfo>();
        items.Add( new StackedItemInfo( item ) );
        AddInventory( items );
    }

	public override void UpdateInventory( Action<List<StackedItemInfo>, eResponseType> OnComplete ) 
	{
		// With no pending update, the cached list is returned at once with UseChached and no
		// request is made.
		if ( !IsUpdate )
		{
			if ( OnComplete != null )
				OnComplete( Inventory, eResponseType.UseChached );
			return;
		}
		ApiGetStackedInventoryAllItems api = new ApiGetStackedInventoryAllItems();
		api.Request( 	
			(items)=>{
				// The server list replaces the local one, then gold and stone are pushed to
				// UserInfo again.
				Inventory = items;
				RefreshUserInfoItems();
				IsUpdate = false;
				if ( OnComplete != null )
					OnComplete( Inventory, eResponseType.Complete );
				return;
			},
			()=>{
				if ( OnComplete != null )
					OnComplete( Inventory, eResponseType.Error );
				// On error the old list is kept and IsUpdate stays true, so the next call fetches
				// again.
				IsUpdate = true;
				return;
			}
		);
	}

	public void UpdateItems( List<int> ids )
	{
		ApiGetStackedInventoryChoiceItems api = new ApiGetStackedInventoryChoiceItems();
		api.Request( 
			ids,
			(items)=>{
				// A partial refresh sets absolute counts per id through the private upsert and
				// does not update UserInfo gold or stone.
				foreach ( var item in items )
					UpdateInventory( (uint)item.MasterStackedItemId, item.Count );
				return;
			}
		);
	}
	
	public StackedItemInfo UseStackedItem( uint id, uint count )
	{
		TriLogger.Log( "---UseStackedItem: " + id + ", " + count );
		StackedItemInfo item = Inventory.FirstOrDefault( tmp => tmp.MasterStackedItemId == id );
		if ( item == null )
		{
			TriLogger.LogError( "Missing this id UseStackedItem id: " + id + ", count: " + count );
		}
		else
		{
			// Count is unsigned, so callers must not pass more than the held amount; a missing id
			// is logged and null returned.
			item.Count -= count;
			ReflectUserInfoItems( item.MasterStackedItemId, item.Count );
		}

		return item;
	}

	public bool HaveNotEnoghMaterial( ItemInfo info )
	{
		var requireds = info.GetRequiredEvolveItem();

		if ( requireds == null )
			return false;
		
		// Reads the global G.StackedItemInventory list rather than this instance's.
		List<StackedItemInfo> inventory = G.StackedItemInventory.Inventory;
		// True when any required entry with a nonzero Count has no held row of that id with at
		// least that count; needing 3 while holding 2 gives true, and a null requirement list
		// gives false.
		return !requireds.TrueForAll( required => 
		                             required.Count == 0 || 
		                             inventory.Any( item => 
		              item.MasterStackedItemId == required.ItemId &&
		              item.Count >= required.Count ) );
	}

	///<summary>
	/// 個数上限チェック
	/// この関数はインベントリ上に存在する場合のチェック
	///</summary>
	public bool IsItemOverflow( uint itemId , uint addCount )
	{
		foreach ( var item in Inventory )
		{
			if ( item.MasterStackedItemId == itemId )
			{
				// Only ids already held are checked, and an absent id returns false; holding 95
				// and adding 10 against a limit of 99 gives true.
				return ( ( item.Count + addCount ) > G.UserInfo.ItemLimits.Stack( item.MasterStackedItemId ) );
			}
		}

		return false;
	}

	void RefreshUserInfoItems()
    {
	    foreach ( var item in Inventory )
        {
		    if ( item.MasterStackedItemId == EtcItemData.Gold.ItemId )
            {
                G.UserInfo.UpdateGoldForStackedItemInventory( item.Count );
	        }
            else if ( item.MasterStackedItemId == EtcItemData.Stone.IdForFree )
            {
		        // Paid store stone counts carry over from the current UserInfo, or are set to 0 if
		        // none exist yet.
		        UserInfo.StoneInfo stone = G.UserInfo.stone;
                UserInfo.StoneInfo info = null;

                if ( stone != null )
                    info = new UserInfo.StoneInfo( (int)item.Count, stone.app_store_stone, stone.google_play_stone);
                else
                    info = new UserInfo.StoneInfo( (int)item.Count, 0, 0 );
                
                G.UserInfo.UpdateStoneInfoForStackedItemInventory( info );
	        }
	    }
    }

	void ReflectUserInfoItems( uint id , uint count )
	{
		if ( id == EtcItemData.Gold.ItemId )
		{
			G.UserInfo.UpdateGoldForStackedItemInventory( count );
		}
		else if ( id == EtcItemData.Stone.IdForFree )
		{
			// G.UserInfo.stone must already be set here; its paid counts carry over and only the
			// free count is replaced.
			var stone = G.UserInfo.stone;
			G.UserInfo.UpdateStoneInfoForStackedItemInventory( new UserInfo.StoneInfo( (int)count , stone.app_store_stone , stone.google_play_stone ) );
		}
	}

	public void UpdateGoldCount( uint count )
	{
		// Sets an absolute count rather than adding, then pushes the same value to UserInfo.
		UpdateInventory( EtcItemData.Gold.ItemId, count );
		G.UserInfo.UpdateGoldForStackedItemInventory( count );
	}

	public void UpdateStoneCount( UserInfo.StoneInfo info )
	{
		UpdateInventory( EtcItemData.Stone.IdForFree, (uint)info.free_stone );
		G.UserInfo.UpdateStoneInfoForStackedItemInventory( info );
	}

	public void UpdateInventory(LANRIVEX.Api.StackedItem item)
	{
        UpdateInventory( (uint)item.MasterStackedItemId , (uint)item.Count );
    }

	private void UpdateInventory( uint id , uint count )
	{
		// Upsert with an absolute count: a new id is appended, and an existing one is overwritten.
		StackedItemInfo item = Inventory.FirstOrDefault( tmp => tmp.MasterStackedItemId == id );
		if ( item == null )
		{
			item = new StackedItemInfo( id , count );
			Inventory.Add( item );
		}
		else
		{
			item.Count = count;
		}
	}

	public uint GetCount( uint id )
	{
		// An id not held counts as 0.
		StackedItemInfo item = Inventory.FirstOrDefault( tmp => tmp.MasterStackedItemId == id );
		if ( item == null )
			return 0;
		return item.Count;
	}
}

/// <summary>
/// Wraps one full stacked-inventory request; callbacks are kept in fields, so UpdateInventory
/// creates a new instance per request.
/// </summary>
public class ApiGetStackedInventoryAllItems
{
	Action<List<StackedItemInfo>> OnComplete;
	Action OnError;
	
	public void Request( Action<List<StackedItemInfo>> onComplete )
	{
		Request( onComplete , null );
	}
	
	public void Request( Action<List<StackedItemInfo>> onComplete , Action onError )
	{
		OnComplete = onComplete;
		OnError = onError;
		LANRIVEX.Api.InventoryStackedItemsRequest request = new LANRIVEX.Api.InventoryStackedItemsRequest();
		request.MasterStackedItemIdsNullable = null;	//全データ取得
		LANRIVEX.Api.ApiInventoryStackedItems api = new LANRIVEX.Api.ApiInventoryStackedItems( request );
		api.Initialize( LANRIVEX.Tables.ApiErrorConfig.eSCREENID.UNSUPPORTED,
		               ApiComplete, 
		               ApiError );
		WebRequestManager.WebRequest( api );
	}
	
	void ApiComplete( LANRIVEX.Api.ApiBase data )
	{						
		LANRIVEX.Api.ApiInventoryStackedItems result = (LANRIVEX.Api.ApiInventoryStackedItems)data;

		if ( OnComplete != null )
			OnComplete( result.ApiResponse.Value.StackedItems.Select( stackedItem => new StackedItemInfo( stackedItem ) ).ToList() );
	}
	
	void ApiError( LANRIVEX.Api.ApiBase data , LANRIVEX.Tables.ApiErrorConfig.eACTION reaction )
	{
		// The error reaction is ignored; the caller learns only that the request failed.
		if ( OnError != null )
			OnError();
	}
}

public class ApiGetStackedInventoryChoiceItems
{
	Action<List<StackedItemInfo>> OnComplete;
	
	public void Request( List<int> ids , Action<List<StackedItemInfo>> onComplete )
	{
		OnComplete = onComplete;
	
		LANRIVEX.Api.InventoryStackedItemsRequest request = new LANRIVEX.Api.InventoryStackedItemsRequest();
		// Only the listed ids are requested.
		request.MasterStackedItemIdsNullable = ids;	
		LANRIVEX.Api.ApiInventoryStackedItems api = new LANRIVEX.Api.ApiInventoryStackedItems( request );
		api.Initialize( LANRIVEX.Tables.ApiErrorConfig.eSCREENID.UNSUPPORTED,
		               ApiComplete, 
		               ApiError );
		WebRequestManager.WebRequest( api );
	}
	
	void ApiComplete( LANRIVEX.Api.ApiBase data )
	{						
		LANRIVEX.Api.ApiInventoryStackedItems result = (LANRIVEX.Api.ApiInventoryStackedItems)data;

		if ( OnComplete != null )
			OnComplete( result.ApiResponse.Value.StackedItems.Select( stackedItem => new StackedItemInfo( stackedItem ) ).ToList() );
	}
	
	/// <summary>
	/// No callback runs on error, so UpdateItems leaves the inventory unchanged.
	/// </summary>
	void ApiError( LANRIVEX.Api.ApiBase data , LANRIVEX.Tables.ApiErrorConfig.eACTION reaction )
	{
	}
}
