/*
 * Fetches the player's jewel inventory from the server and hands it to a caller as a list of
 * JewelInfo. Request stores the callbacks in fields and then starts the web request. The
 * completion handler casts the finished call and wraps each returned jewel. The error handler only
 * runs the optional error callback.
 */
using LANRIVEX.Api;
using LANRIVEX.Tables;
using UnityEngine;
using System;
using System.Collections.Generic;
using UniLinq;

public class ApiGetInventoryJewels
{
	private Action<List<JewelInfo>> OnComplete;
	private Action OnError;

	public void Request(Action<List<JewelInfo>> onComplete)
	{
		Request(onComplete, null);
	}

	public void Request(Action<List<JewelInfo>> onComplete, Action onError)
	{
		OnComplete = onComplete;
		OnError = onError;

		var api = new LANRIVEX.Api.ApiInventoryJewels();
		api.Initialize(LANRIVEX.Tables.ApiErrorConfig.eSCREENID.UNSUPPORTED, ApiInventoryJewelsComplete, ApiInventoryItemsError);
		WebRequestManager.WebRequest(api);
	}

	private void ApiInventoryJewelsComplete(LANRIVEX.Api.ApiBase data)
	{
        var act = (LANRIVEX.Api.ApiInventoryJewels)data;
        if (OnComplete != null)
        {
            OnComplete(act.ApiResponse.Value.Jewels.Select(jewel => new JewelInfo(jewel)).ToList());
        }
	}

	private void ApiInventoryItemsError(LANRIVEX.Api.ApiBase data, LANRIVEX.Tables.ApiErrorConfig.eACTION reaction)
	{
		if(OnError != null)
		{
			OnError();
		}
	}
}
