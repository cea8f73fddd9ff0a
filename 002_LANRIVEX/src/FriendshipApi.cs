/*
 * Wraps each friendship server call. Every method builds its request object, initializes the API
 * with screen S0807 and sends it through WebRequestManager. On success, onComplete receives the
 * response's list or no argument, and it may be null. Every error handler is empty, so after a
 * failure onComplete is never called. The methods are virtual so a subclass can answer without a
 * server. The only state is the flag that marks a friend request in flight.
 */
using System;
using System.Collections.Generic;
using LANRIVEX.Api;
using LANRIVEX.Tables;

/// <summary>
/// フレンドの API（一覧、申請、承認、取り消し、拒否、検索、解除）。画面 S0807 で送り、
/// 成功したときだけコールバックを呼ぶ。
/// </summary>
public class FriendshipApi
{
	/// <summary>
	/// フレンド申請の送信中
	/// </summary>
	public bool IsRequestedSendRequestFriendshipApi { get; private set; }

	public virtual void ApiFriendshipList(Action<List<Friend>> onComplete)
	{
		ApiFriendshipList api = new ApiFriendshipList();
		// If the request fails, this callback never runs, so a caller must not wait on it to
		// release anything.
		api.Initialize((ApiErrorConfig.eSCREENID)ScreenID.S0807,
			(data) => { if (onComplete != null) onComplete(((ApiFriendshipList)data).ApiResponse.Value.Friends); },
			(errorapi, reaction) => { });
		WebRequestManager.WebRequest(api);
	}

	/// <summary>
	/// 自分に届いた申請
	/// </summary>
	public virtual void ApiFriendshipApprovalList(Action<List<Friend>> onComplete)
	{
		ApiFriendshipReceivedList api = new ApiFriendshipReceivedList();
		api.Initialize((ApiErrorConfig.eSCREENID)ScreenID.S0807,
			(data) => { if (onComplete != null) onComplete(((ApiFriendshipReceivedList)data).ApiResponse.Value.Users); },
			(errorapi, reaction) => { });
		WebRequestManager.WebRequest(api);
	}

	/// <summary>
	/// 自分が出した申請
	/// </summary>
	public virtual void ApiFriendshipApplyingList(Action<List<Friend>> onComplete)
	{
		ApiFriendshipRequestedList api = new ApiFriendshipRequestedList();
		api.Initialize((ApiErrorConfig.eSCREENID)ScreenID.S0807,
			(data) => { if (onComplete != null) onComplete(((ApiFriendshipRequestedList)data).ApiResponse.Value.Users); },
			(errorapi, reaction) => { });
		WebRequestManager.WebRequest(api);
	}

	public virtual void ApiCancelFriendshipRequest(List<string> friendCodes, Action onComplete)
	{
		CancelFriendshipRequest request = new CancelFriendshipRequest();
		// All codes go in a single request, while ApiAcceptFriendship sends one request per code.
		request.FriendCodes = friendCodes;
		ApiCancelFriendship api = new ApiCancelFriendship(request);
		api.Initialize((ApiErrorConfig.eSCREENID)ScreenID.S0807,
			(data) => { if (onComplete != null) onComplete(); },
			(errorapi, reaction) => { });
		WebRequestManager.WebRequest(api);
	}

	public virtual void ApiRejectFriendshipRequest(List<string> friendCodes, Action onComplete)
	{
		RejectFriendshipRequest request = new RejectFriendshipRequest();
		request.FriendCodes = friendCodes;
		ApiRejectFriendship api = new ApiRejectFriendship(request);
		api.Initialize((ApiErrorConfig.eSCREENID)ScreenID.S0807,
			(data) => { if (onComplete != null) onComplete(); },
			(errorapi, reaction) => { });
		WebRequestManager.WebRequest(api);
	}

	/// <summary>
	/// 申請する。送信中は IsRequestedSendRequestFriendshipApi が true。
	/// </summary>
	public virtual void ApiRequestFriendship(string friendCode, Action onComplete)
	{
		RequestFriendshipRequest request = new RequestFriendshipRequest();
		request.FriendCode = friendCode;
		ApiRequestFriendship api = new ApiRequestFriendship(request);
		// Set before the send so it is already true while the request is in flight. Both the
		// success and the error handler clear it.
		IsRequestedSendRequestFriendshipApi = true;
		api.Initialize((ApiErrorConfig.eSCREENID)ScreenID.S0807,
			(data) =>
			{
				IsRequestedSendRequestFriendshipApi = false;
				if (onComplete != null) onComplete();
			},
			(errorapi, reaction) => { IsRequestedSendRequestFriendshipApi = false; });
		WebRequestManager.WebRequest(api);
	}

	/// <summary>
	/// 届いた申請を承認する：相手へ申請し返すとフレンドになる。すべて送れたら onComplete。
	/// </summary>
	public virtual void ApiAcceptFriendship(List<string> friendCodes, Action onComplete)
	{
		// Counts the requests still outstanding. Each success subtracts one, and the last success
		// calls onComplete. With three codes, onComplete runs after the third success. If any
		// request fails, rest never reaches 0, and an empty list sends nothing; in both cases
		// onComplete never runs.
		int rest = friendCodes.Count;
		foreach (string friendCode in friendCodes)
		{
			// Accepting reuses the send-request call, one per code. All the requests are sent at
			// once, none waiting for another.
			RequestFriendshipRequest request = new RequestFriendshipRequest();
			request.FriendCode = friendCode;
			ApiRequestFriendship api = new ApiRequestFriendship(request);
			api.Initialize((ApiErrorConfig.eSCREENID)ScreenID.S0807,
				(data) =>
				{
					rest--;
					if (rest == 0 && onComplete != null) onComplete();
				},
				(errorapi, reaction) => { });
			WebRequestManager.WebRequest(api);
		}
	}

	/// <summary>
	/// 名前かフレンドコード（使わない方は null）で探す
	/// </summary>
	public virtual void ApiFriendshipSearch(string name, string friendCode, Action<List<Friend>> onComplete)
	{
		SearchRequest request = new SearchRequest();
		// Either field may be null so the search uses only the other one.
		request.NameNullable = name;
		request.FriendCodeNullable = friendCode;
		ApiSearch api = new ApiSearch(request);
		api.Initialize((ApiErrorConfig.eSCREENID)ScreenID.S0807,
			(data) => { if (onComplete != null) onComplete(((ApiSearch)data).ApiResponse.Value.Friends); },
			(errorapi, reaction) => { });
		WebRequestManager.WebRequest(api);
	}

	/// <summary>
	/// フレンドを解除する
	/// </summary>
	public virtual void ApiPurgeFriendship(string friendCode, Action onComplete)
	{
		PurgeFriendshipRequest request = new PurgeFriendshipRequest();
		request.FriendCode = friendCode;
		ApiPurgeFriendship api = new ApiPurgeFriendship(request);
		api.Initialize((ApiErrorConfig.eSCREENID)ScreenID.S0807,
			(data) => { if (onComplete != null) onComplete(); },
			(errorapi, reaction) => { });
		WebRequestManager.WebRequest(api);
	}
}
