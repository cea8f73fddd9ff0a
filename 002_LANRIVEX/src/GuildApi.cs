/*
 * Wraps each guild server call in the same pattern: a request object is filled from the arguments,
 * handed to a typed Api object through Initialize along with a screen id, a completion callback
 * and an error callback, and then passed to WebRequestManager.WebRequest. Each completion callback
 * casts the ApiBase back to its concrete type and hands the response payload to the caller's
 * delegate, skipping the call when that delegate is null. Most error callbacks go through
 * CommonErrorProc, which hides the guild loading indicator and may mark the player as out of a
 * guild. Guild creation and invitation then also pass the server error code to the caller.
 */
using LANRIVEX;
using System;
using System.Collections.Generic;
using LANRIVEX.Api;
using LANRIVEX.Tables;

public class GuildApi
{
	public GuildApi()
	{
	}

	/// <summary>
	/// Shared error step for most requests here. HideLoading runs on every error.
	/// G.GuildModel.NotGuildMember is called only when the response carries
	/// ERROR_CODE_NOT_GUILD_MEMBER and the screen id matches one of the two branch conditions. The
	/// reaction argument is accepted but not read.
	/// </summary>
	void CommonErrorProc(ApiBase apibase, LANRIVEX.Tables.ApiErrorConfig.eACTION reaction)
	{
		GuildUIController.HideLoading();

		// The first branch covers every screen except LOBBY. With the not-member error on any
		// other screen, the guild model is told the player has left.
		if ( apibase.m_screenId != ApiErrorConfig.eSCREENID.LOBBY &&
			apibase.Response.ErrorCode == Constants.ERROR_CODE_NOT_GUILD_MEMBER )
		{
			G.GuildModel.NotGuildMember();
		}
		else if ( apibase.m_screenId == ApiErrorConfig.eSCREENID.LOBBY_PLAYERDETAIL &&
			apibase.Response.ErrorCode == Constants.ERROR_CODE_NOT_GUILD_MEMBER )
		{
			G.GuildModel.NotGuildMember();
		}
	}

	/// <summary>
	/// Fetches one guild by id. OnComplete receives the Guild object from the response.
	/// </summary>
	public void RequestGuildShow(int guildID, Action<Guild> OnComplete, ApiErrorConfig.eSCREENID screenid)
	{
		GuildShowRequest req = new GuildShowRequest();
		req.GuildId = guildID;

		ApiGuildShow api = new ApiGuildShow(req);
		api.Initialize(screenid,
			new ApiCompleteCallback((ApiBase apibase) =>
				{
					// The callback is typed on ApiBase, so the cast is needed to reach this API's
					// typed ApiResponse.
					ApiGuildShow myApi = (ApiGuildShow)apibase;
					if (OnComplete!=null)
					{
						OnComplete( myApi.ApiResponse.Value.Guild );
					}
				}),
			new ApiErrorCallback(OnErrorGuildShow)
		);

		// Initialize must come before this call so the callbacks are attached when the request is
		// sent.
		WebRequestManager.WebRequest(api);
	}

	void OnErrorGuildShow(ApiBase apibase, LANRIVEX.Tables.ApiErrorConfig.eACTION reaction)
	{
		CommonErrorProc(apibase, reaction);
	}

	/// <summary>
	/// Lists the users this guild has invited. The list comes straight from the response's Users
	/// field.
	/// </summary>
	public void RequestGuildInvitedUsers(Action<List<Friend>> OnComplete, ApiErrorConfig.eSCREENID screenid)
	{
		ApiGuildInvitedUsers api = new ApiGuildInvitedUsers();
		api.Initialize(screenid,
			new ApiCompleteCallback((ApiBase apibase) =>
				{
					ApiGuildInvitedUsers myApi = (ApiGuildInvitedUsers)apibase;
					if ( OnComplete!=null )
					{
						OnComplete( myApi.ApiResponse.Value.Users );
					}
				}),
			new ApiErrorCallback(OnErrorGuildInvitedUsers)
		);

		WebRequestManager.WebRequest(api);
	}

	void OnErrorGuildInvitedUsers(ApiBase apibase, LANRIVEX.Tables.ApiErrorConfig.eACTION reaction)
	{
		CommonErrorProc(apibase, reaction);
	}

	/// <summary>
	/// Lists the users who have asked to join. Apart from the Api type, it has the same shape as
	/// RequestGuildInvitedUsers.
	/// </summary>
	public void RequestGuildRequestedUsers(Action<List<Friend>> OnComplete, ApiErrorConfig.eSCREENID screenid)
	{
		ApiGuildRequestedUsers api = new ApiGuildRequestedUsers();
		api.Initialize(screenid,
			new ApiCompleteCallback((ApiBase apibase) =>
				{
					ApiGuildRequestedUsers myApi = (ApiGuildRequestedUsers)apibase;
					if ( OnComplete!=null )
					{
						OnComplete( myApi.ApiResponse.Value.Users );
					}
				}),
			new ApiErrorCallback(OnErrorGuildRequestedUsers)
		);

		WebRequestManager.WebRequest(api);
	}

	void OnErrorGuildRequestedUsers(ApiBase apibase, LANRIVEX.Tables.ApiErrorConfig.eACTION reaction)
	{
		CommonErrorProc(apibase, reaction);
	}

	/// <summary>
	/// Creates a guild with the given name. On success OnComplete gets the new Guild. On failure
	/// OnError gets the numeric server error code.
	/// </summary>
	public void RequestCreateGuild(string guildName, Action<Guild> OnComplete, Action<int> OnError, ApiErrorConfig.eSCREENID screenid)
	{
		CreateGuildRequest req = new CreateGuildRequest();
		req.Name = guildName;

		ApiCreateGuild api = new ApiCreateGuild(req);
		// The error callback is a lambda so that it can capture the caller's OnError, which the
		// fixed ApiErrorCallback signature cannot carry.
		api.Initialize(screenid,
					   new ApiCompleteCallback((ApiBase apibase) =>
					{
						ApiCreateGuild myApi = (ApiCreateGuild)apibase;
						if ( OnComplete!=null )
						{
							OnComplete( myApi.ApiResponse.Value.Guild );
						}
					}),
			new ApiErrorCallback((ApiBase apibase, LANRIVEX.Tables.ApiErrorConfig.eACTION reaction) => { OnErrorCreateGuild(apibase, reaction, OnError); })
			);

		WebRequestManager.WebRequest(api);
	}

	/// <summary>
	/// CommonErrorProc runs first, so the loading indicator is already hidden and guild membership
	/// is already updated when OnError sees the code.
	/// </summary>
	void OnErrorCreateGuild(ApiBase apibase, LANRIVEX.Tables.ApiErrorConfig.eACTION reaction, Action<int> OnError)
	{
		CommonErrorProc(apibase, reaction);

		if ( OnError!=null )
		{
			OnError( apibase.Response.ErrorCode );
		}
	}

	/// <summary>
	/// Builds a guild search. The name is always sent. The recruitment and initiation filters are
	/// sent only for a pure filter search.
	/// </summary>
	public void RequestSearchGuild(string guildName, int recruitment, int initiation, Action<List<GuildSummary>> OnComplete, ApiErrorConfig.eSCREENID screenid)
	{
		SearchGuildRequest req = new SearchGuildRequest();
		req.NameNullable = guildName;
		// The filter is dropped when it is -1 or when any name other than string.Empty is given,
		// including null. Example: name "" with recruitment 2 sends 2, while name "abc" with
		// recruitment 2 sends null.
		if ( recruitment == -1 || guildName!=string.Empty )
		{
			req.RecruitmentNullable = null;
		}
		else
		{
			req.RecruitmentNullable = recruitment;
		}
		// Same rule as recruitment. Example: name "" with initiation -1 sends null, and name ""
		// with initiation 1 sends 1.
		if ( initiation == -1 || guildName!=string.Empty )
		{
			req.InitiationNullable = null;
		}
		else
		{
			req.InitiationNullable = initiation;
		}

		ApiSearchGuild api = new ApiSearchGuild(req);
		api.Initialize(screenid,
					   new ApiCompleteCallback((ApiBase apibase) =>
					{
						ApiSearchGuild myApi = (ApiSearchGuild)apibase;
						if ( OnComplete!=null )
						{
							OnComplete( myApi.ApiResponse.Value.GuildSummaries );
						}
					}),
			new ApiErrorCallback(OnErrorSearchGuild)
			);

		WebRequestManager.WebRequest(api);

	}

	void OnErrorSearchGuild(ApiBase apibase, LANRIVEX.Tables.ApiErrorConfig.eACTION reaction)
	{
		CommonErrorProc(apibase, reaction);
	}

	/// <summary>
	/// Rejects one player's join request, identified by friend code. OnComplete takes no arguments
	/// because no response payload is read.
	/// </summary>
	public void RequestReject(string friendCode, Action OnComplete, ApiErrorConfig.eSCREENID screenid)
	{
		GuildMembershipRequestRejectRequest req = new GuildMembershipRequestRejectRequest() ;
		req.FriendCode = friendCode;

		ApiGuildMembershipRequestReject api = new ApiGuildMembershipRequestReject(req);
		api.Initialize(screenid,
			new ApiCompleteCallback((ApiBase apibase) =>
				{
					if ( OnComplete!=null )
					{
						OnComplete();
					}
				}),
			new ApiErrorCallback(OnErrorRequestGuildMembershipRequestReject)
		);

		WebRequestManager.WebRequest(api);
	}

	void OnErrorRequestGuildMembershipRequestReject(ApiBase apibase, LANRIVEX.Tables.ApiErrorConfig.eACTION reaction)
	{
		CommonErrorProc(apibase, reaction);
	}

	/// <summary>
	/// Accepts one player's join request by friend code. It has the same shape as RequestReject.
	/// </summary>
	public void RequestAccept(string friendCode, Action OnComplete, ApiErrorConfig.eSCREENID screenid)
	{
		GuildMembershipRequestAcceptRequest req = new GuildMembershipRequestAcceptRequest() ;
		req.FriendCode = friendCode;

		ApiGuildMembershipRequestAccept api = new ApiGuildMembershipRequestAccept(req);
		api.Initialize(screenid,
			new ApiCompleteCallback((ApiBase apibase) =>
				{
					if ( OnComplete!=null )
					{
						OnComplete();
					}
				}),
			new ApiErrorCallback(OnErrorRequestGuildMembershipRequestAccept)
		);

		WebRequestManager.WebRequest(api);		
	}

	void OnErrorRequestGuildMembershipRequestAccept(ApiBase apibase, LANRIVEX.Tables.ApiErrorConfig.eACTION reaction)
	{
		CommonErrorProc(apibase, reaction);
	}

	/// <summary>
	/// Leaves the current guild. No request object is built, because the call takes no parameters.
	/// </summary>
	public void RequestLeaveGuild(Action OnComplete, ApiErrorConfig.eSCREENID screenid)
	{
		ApiLeaveGuild api = new ApiLeaveGuild();
		api.Initialize(screenid,
			new ApiCompleteCallback((ApiBase apibase) =>
				{
					if ( OnComplete!=null )
					{
						OnComplete();
					}
				}),
			new ApiErrorCallback(OnErrorLeaveGuild)
		);

		WebRequestManager.WebRequest(api);
	}

	void OnErrorLeaveGuild(ApiBase apibase, LANRIVEX.Tables.ApiErrorConfig.eACTION reaction)
	{
		CommonErrorProc(apibase, reaction);
	}

	/// <summary>
	/// Removes a member by friend code. Its error callback does not call CommonErrorProc, so
	/// neither HideLoading nor NotGuildMember runs on failure here. Only OnError is called, and it
	/// gets no error code.
	/// </summary>
	public void RequestPurgeGuildMembership(string friendCode, Action OnComplete, Action OnError, ApiErrorConfig.eSCREENID screenid)
	{
		PurgeGuildMembershipRequest req = new PurgeGuildMembershipRequest();
		req.FriendCode = friendCode;

		ApiPurgeGuildMembership api = new ApiPurgeGuildMembership(req);
		api.Initialize(screenid,
			new ApiCompleteCallback((ApiBase apibase) =>
				{
					if ( OnComplete!=null )
					{
						OnComplete();
					}
				}),
			new ApiErrorCallback((ApiBase apibase, LANRIVEX.Tables.ApiErrorConfig.eACTION reaction) =>
				{
					if ( OnError!=null )
					{
					OnError();
					}
				})
		);

		WebRequestManager.WebRequest(api);
	}

	/// <summary>
	/// Transfers guild ownership to the member with this friend code. Like the purge call, its
	/// error path only calls OnError and leaves the loading indicator and membership state to the
	/// caller.
	/// </summary>
	public void RequestChangeGuildOwner(string friendCode, Action OnComplete, Action OnError, ApiErrorConfig.eSCREENID screenid)
	{
		ChangeGuildOwnerRequest req = new ChangeGuildOwnerRequest();
		req.FriendCode = friendCode;

		ApiChangeGuildOwner api = new ApiChangeGuildOwner(req);
		api.Initialize(screenid,
			new ApiCompleteCallback((ApiBase apibase) =>
				{
					if ( OnComplete!=null )
					{
						OnComplete();
					}
				}),
			new ApiErrorCallback((ApiBase apibase, LANRIVEX.Tables.ApiErrorConfig.eACTION reaction) =>
				{
					if ( OnError!=null )
					{
						OnError();
					}
				})
		);

		WebRequestManager.WebRequest(api);
	}

	/// <summary>
	/// Sends every editable guild setting in one request. All five fields are always set, so the
	/// caller must pass the current values for fields it does not mean to change.
	/// </summary>
	public void RequestGuildStatus(string guildName, int recruitment, int initiation, string information, string introduction, Action OnComplete, ApiErrorConfig.eSCREENID screenid)
	{
		GuildStatusRequest req = new GuildStatusRequest();
		req.Name = guildName;
		req.Recruitment = recruitment;
		req.Initiation = initiation;
		req.Information = information;
		req.Introduction = introduction;

		ApiGuildStatus api = new ApiGuildStatus(req);
		api.Initialize(screenid,
			new ApiCompleteCallback((ApiBase apibase) =>
				{
					if ( OnComplete!=null )
					{
						OnComplete();
					}
				}),
			new ApiErrorCallback(OnErrorGuildStatus)
			);

		WebRequestManager.WebRequest(api);
	}

	void OnErrorGuildStatus(ApiBase apibase, LANRIVEX.Tables.ApiErrorConfig.eACTION reaction)
	{
		CommonErrorProc(apibase, reaction);
	}

	/// <summary>
	/// Invites a player by friend code. Errors go through CommonErrorProc and then to OnError with
	/// the server error code, in the same way as guild creation.
	/// </summary>
	public void RequestInviteUser(string friendCode, Action OnComplete, Action<int> OnError, ApiErrorConfig.eSCREENID screenid)
	{
		GuildMembershipInvitationInviteRequest req = new GuildMembershipInvitationInviteRequest();
		req.FriendCode = friendCode;

		ApiGuildMembershipInvitationInvite api = new ApiGuildMembershipInvitationInvite(req);
		api.Initialize(screenid,
					   new ApiCompleteCallback((ApiBase apibase) =>
				{
					if ( OnComplete!=null )
					{
						OnComplete();
					}
				}),
			new ApiErrorCallback((apibase, reaction) =>{ OnErrorGuildMembershipInvitationInvite(apibase, reaction, OnError); } )
			);

		WebRequestManager.WebRequest(api);
	}

	void OnErrorGuildMembershipInvitationInvite(ApiBase apibase, LANRIVEX.Tables.ApiErrorConfig.eACTION reaction, Action<int> OnError)
	{
		CommonErrorProc(apibase, reaction);
		if ( OnError!=null )
		{
			OnError( apibase.Response.ErrorCode );
		}
	}

	/// <summary>
	/// Withdraws a pending invitation for this friend code.
	/// </summary>
	public void RequestInviteCancel(string friendCode, Action OnComplete, ApiErrorConfig.eSCREENID screenid)
	{
		GuildMembershipInvitationDropRequest req = new GuildMembershipInvitationDropRequest();
		req.FriendCode = friendCode;

		ApiGuildMembershipInvitationDrop api = new ApiGuildMembershipInvitationDrop(req);
		api.Initialize(screenid,
					   new ApiCompleteCallback((ApiBase apibase) =>
				{
					if ( OnComplete!=null )
					{
						OnComplete();
					}
				}),
			new ApiErrorCallback(OnErrorGuildMembershipInvitationDrop)
			);

		WebRequestManager.WebRequest(api);
	}

	void OnErrorGuildMembershipInvitationDrop(ApiBase apibase, LANRIVEX.Tables.ApiErrorConfig.eACTION reaction)
	{
		CommonErrorProc(apibase, reaction);
	}

	/// <summary>
	/// Fetches the simple member records, including their friend codes, for the player's guild.
	/// </summary>
	public void RequestGuildMemberFriendCodes(Action<List<MemberSimpleInformation>> OnComplete, ApiErrorConfig.eSCREENID screenid)
	{
		ApiGuildMemberFriendCodes api = new ApiGuildMemberFriendCodes();
		api.Initialize(screenid,
			new ApiCompleteCallback((ApiBase apibase) =>
				{
					ApiGuildMemberFriendCodes myApi = (ApiGuildMemberFriendCodes)apibase;
					if ( OnComplete!=null )
					{
						OnComplete( myApi.ApiResponse.Value.MemberSimpleInformations );
					}
				}),
			new ApiErrorCallback(OnErrorGuildMemberFriendCodes)
		);

		WebRequestManager.WebRequest(api);
	}

	void OnErrorGuildMemberFriendCodes(ApiBase apibase, LANRIVEX.Tables.ApiErrorConfig.eACTION reaction)
	{
		CommonErrorProc(apibase, reaction);
	}
}
