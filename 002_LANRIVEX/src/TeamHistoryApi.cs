/*
 * Requests the team history list from the server and hands the returned users, as a list of
 * Friend, to the caller's callback.
 */
using System;
using System.Collections.Generic;
using LANRIVEX.Api;
using LANRIVEX.Tables;
using UnityEngine;

public class TeamHistoryApi
{
	public void ApiTeamHistoryList(Action<List<Friend>> onComplete)
	{
		var api = new ApiTeamHistoryList();
		api.Initialize((ApiErrorConfig.eSCREENID)800,
			new ApiCompleteCallback(
				(ApiBase data) =>
		        { 
					OnCompleteApiUserProfile((ApiTeamHistoryList)data, onComplete); 
		        }
        	), 
        	new ApiErrorCallback(
				(ApiBase errorapi, ApiErrorConfig.eACTION reaction) =>
        		{ }));

		WebRequestManager.WebRequest(api);
	}
	
	
	public void OnCompleteApiUserProfile(ApiTeamHistoryList api, Action<List<Friend>> onComplete){
		if(onComplete != null)
		{
			// onComplete is called only from the completion callback, with the Users list from the
			// parsed response.
			onComplete(api.ApiResponse.Value.Users);
		}
	}
}
