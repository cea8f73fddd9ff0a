/*
 * Sends the guild requests that a user without a guild can make and turns each response into a
 * plain callback. Every public method builds the matching API object, with a request body carrying
 * the guild ID where one is needed. It then registers a success handler and an error handler
 * together with the screen ID, and hands the object to WebRequestManager.WebRequest. Success
 * handlers read the payload from ApiResponse.Value and pass it on. Every error handler hides the
 * guild loading display through CommonErrorProc, and the join and invitation-accept paths also
 * pass the server error code to the caller.
 */
using UnityEngine;
using System.Collections.Generic;

//----------------------------------------
// 未加入時のギルドAPIクラス
//----------------------------------------
public class NotBelongGuildApi
{
	/// <summary>
	/// Shared first step of every error handler, so a failed request hides the loading display.
	/// </summary>
	void CommonErrorProc()
	{
		GuildUIController.HideLoading ();
	}
	
	//----------------------------------------
	// 未加入時、おすすめギルド一覧取得タスク開始
	//----------------------------------------
	public void RequestRecommendGuild(System.Action<List<LANRIVEX.Api.GuildSummary>> OnComplete, LANRIVEX.Tables.ApiErrorConfig.eSCREENID screenid)
	{
		var api = new LANRIVEX.Api.ApiRecommendGuild();
		
		api.Initialize(screenid, (apibase) =>
		               {
			// The base object given to the success handler is cast back to the concrete type to
			// reach its typed ApiResponse.
			var theApi = (LANRIVEX.Api.ApiRecommendGuild)apibase;
			
			if(OnComplete != null)
			{
				OnComplete(theApi.ApiResponse.Value.GuildSummaries);
			}
		},
		               OnErrorRecommendGuild);
		
		WebRequestManager.WebRequest(api);
	}

	/// <summary>
	/// On failure only the loading display is hidden; OnComplete is not called, so the caller gets
	/// no callback at all.
	/// </summary>
	void OnErrorRecommendGuild(LANRIVEX.Api.ApiBase apibase, LANRIVEX.Tables.ApiErrorConfig.eACTION reaction)
	{
		CommonErrorProc ();
	}

	//----------------------------------------
	// 未加入時、招待されているギルド一覧取得タスク開始
	//----------------------------------------
	public void RequestGuildMembershipInvitationList(System.Action<List<LANRIVEX.Api.GuildSummary>> OnComplete, LANRIVEX.Tables.ApiErrorConfig.eSCREENID screenid)
	{
		var api = new LANRIVEX.Api.ApiGuildMembershipInvitationList();
		
		api.Initialize(screenid, (apibase) =>
		               {
			var theApi = (LANRIVEX.Api.ApiGuildMembershipInvitationList)apibase;
			
			if(OnComplete != null)
			{
				OnComplete(theApi.ApiResponse.Value.GuildSummaries);
			}
		},
		               OnErrorGuildMembershipInvitationList);
		
		WebRequestManager.WebRequest(api);
	}

	/// <summary>
	/// Same handling as OnErrorRecommendGuild: the loading display is hidden and no callback is
	/// made.
	/// </summary>
	void OnErrorGuildMembershipInvitationList(LANRIVEX.Api.ApiBase apibase, LANRIVEX.Tables.ApiErrorConfig.eACTION reaction)
	{
		CommonErrorProc ();
	}

	//----------------------------------------
	// 未加入時、申請中のギルド一覧取得タスク開始
	//----------------------------------------
	public void RequestGuildMembershipRequestList(System.Action<List<LANRIVEX.Api.GuildSummary>> OnComplete, LANRIVEX.Tables.ApiErrorConfig.eSCREENID screenid)
	{
		var api = new LANRIVEX.Api.ApiGuildMembershipRequestList();
		
		api.Initialize(screenid, (apibase) =>
		               {
			var theApi = (LANRIVEX.Api.ApiGuildMembershipRequestList)apibase;
			
			if(OnComplete != null)
			{
				OnComplete(theApi.ApiResponse.Value.GuildSummaries);
			}
		},
		               OnErrorGuildMembershipRequestList);
		
		WebRequestManager.WebRequest(api);
	}

	/// <summary>
	/// Same handling as OnErrorRecommendGuild: the loading display is hidden and no callback is
	/// made.
	/// </summary>
	void OnErrorGuildMembershipRequestList(LANRIVEX.Api.ApiBase apibase, LANRIVEX.Tables.ApiErrorConfig.eACTION reaction)
	{
		CommonErrorProc ();
	}

	//----------------------------------------
	// 未加入時、申請開始
	//----------------------------------------
	public void RequestJoin(int guildID, System.Action<LANRIVEX.Api.Guild> OnComplete, System.Action<int> OnError, LANRIVEX.Tables.ApiErrorConfig.eSCREENID screenid)
	{
		// The request body holds only the target guild ID.
		var request = new LANRIVEX.Api.GuildMembershipRequestApplyRequest();
		
		request.GuildId = guildID;
		
		var api = new LANRIVEX.Api.ApiGuildMembershipRequestApply(request);
		
		api.Initialize(screenid, (apibase) =>
		               {
			if(OnComplete != null)
			{
				// The cast happens inside the null check, so when there is no callback the
				// response is not read at all.
				var theApi = (LANRIVEX.Api.ApiGuildMembershipRequestApply)apibase;

				// GuildNullable may be null; NotBelongGuild.RequestJoin treats a non-null guild as
				// an immediate join.
				OnComplete(theApi.ApiResponse.Value.GuildNullable);
			}
		},
		               (apibase, reaction) =>
		               {
			// Wrapped in a lambda so the caller's OnError reaches the shared handler, which takes
			// one more parameter than the error delegate.
			OnErrorGuildMembershipRequestApplyRequest(apibase, reaction, OnError);
		}
		               );

		WebRequestManager.WebRequest(api);
	}
	
	void OnErrorGuildMembershipRequestApplyRequest(LANRIVEX.Api.ApiBase apibase, LANRIVEX.Tables.ApiErrorConfig.eACTION reaction, System.Action<int> OnError)
	{
		CommonErrorProc ();

		if (OnError != null) 
		{
			// The code comes from the failed call's own Response and is read after the loading
			// display is hidden.
			OnError(apibase.Response.ErrorCode);
		}
	}

	//----------------------------------------
	// 未加入時、申請キャンセル
	//----------------------------------------
	public void RequestCancel(int guildID, System.Action OnComplete, LANRIVEX.Tables.ApiErrorConfig.eSCREENID screenid)
	{
		var request = new LANRIVEX.Api.GuildMembershipRequestCancelRequest();
		
		request.GuildId = guildID;
		
		var api = new LANRIVEX.Api.ApiGuildMembershipRequestCancel(request);
		
		api.Initialize(screenid, (apibase) =>
		               {
			if(OnComplete != null)
			{
				OnComplete();
			}
		},
		               OnErrorGuildMembershipRequestCancel
		               );
		
		WebRequestManager.WebRequest(api);
	}
	
	/// <summary>
	/// Only the loading display is hidden, and OnComplete is not called on failure.
	/// </summary>
	void OnErrorGuildMembershipRequestCancel(LANRIVEX.Api.ApiBase apibase, LANRIVEX.Tables.ApiErrorConfig.eACTION reaction)
	{
		CommonErrorProc ();
	}

	//----------------------------------------
	// 未加入時、招待拒否
	//----------------------------------------
	public void RequestInvitedReject(int guildID, System.Action OnComplete, LANRIVEX.Tables.ApiErrorConfig.eSCREENID screenid)
	{
		var request = new LANRIVEX.Api.GuildMembershipInvitationRejectRequest();
		
		request.GuildId = guildID;
		
		var api = new LANRIVEX.Api.ApiGuildMembershipInvitationReject(request);
		
		api.Initialize(screenid, (apibase) =>
		               {
			if(OnComplete != null)
			{
				OnComplete();
			}
		},
		               OnErrorGuildMembershipInvitationReject
		               );
		
		WebRequestManager.WebRequest(api);
	}
	
	/// <summary>
	/// Only the loading display is hidden; the invitation stays in the caller's list, since no
	/// callback runs.
	/// </summary>
	void OnErrorGuildMembershipInvitationReject(LANRIVEX.Api.ApiBase apibase, LANRIVEX.Tables.ApiErrorConfig.eACTION reaction)
	{
		CommonErrorProc ();
	}

	//----------------------------------------
	// 未加入時、招待許可
	//----------------------------------------
	public void RequestInvitedAccept(int guildID, System.Action<LANRIVEX.Api.Guild> OnComplete, System.Action<int> OnError, LANRIVEX.Tables.ApiErrorConfig.eSCREENID screenid)
	{
		var request = new LANRIVEX.Api.GuildMembershipInvitationAcceptRequest();
		
		request.GuildId = guildID;
		
		var api = new LANRIVEX.Api.ApiGuildMembershipInvitationAccept(request);
		
		api.Initialize(screenid, (apibase) =>
		               {
			if(OnComplete != null)
			{
				var theApi = (LANRIVEX.Api.ApiGuildMembershipInvitationAccept)apibase;
				
				// Unlike RequestJoin, this reads the Guild field rather than GuildNullable, and
				// NotBelongGuild.InvitedAccept uses its Id directly.
				OnComplete(theApi.ApiResponse.Value.Guild);
			}
		},
		               (apibase, reaction) =>
		               {
			OnErrorGuildMembershipInvitationAccept(apibase, reaction, OnError);
		}
		               );
		
		WebRequestManager.WebRequest(api);
	}
	
	void OnErrorGuildMembershipInvitationAccept(LANRIVEX.Api.ApiBase apibase, LANRIVEX.Tables.ApiErrorConfig.eACTION reaction, System.Action<int> OnError)
	{
		CommonErrorProc ();
		
		if (OnError != null) 
		{
			// As in the join path, the server error code is forwarded after the loading display is
			// hidden.
			OnError(apibase.Response.ErrorCode);
		}
	}

}
