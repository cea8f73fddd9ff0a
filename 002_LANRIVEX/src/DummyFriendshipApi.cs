/*
 * Answers every FriendshipApi call at once, on the caller's own stack, without sending anything.
 * List and search calls hand back a new empty list, and each operation simply reports completion.
 */
using System;
using System.Collections.Generic;
using LANRIVEX.Api;

/// <summary>
/// サーバー無しで FriendshipModel を動かす FriendshipApi：一覧と検索は空、操作はすぐ成功する。
/// </summary>
public class DummyFriendshipApi : FriendshipApi
{
	/// <summary>
	/// The callback is called without a null check, unlike in the base class, so callers must pass
	/// one.
	/// </summary>
	public override void ApiFriendshipList(Action<List<Friend>> onComplete)
	{
		onComplete(new List<Friend>());
	}

	public override void ApiFriendshipApprovalList(Action<List<Friend>> onComplete)
	{
		onComplete(new List<Friend>());
	}

	public override void ApiFriendshipApplyingList(Action<List<Friend>> onComplete)
	{
		onComplete(new List<Friend>());
	}

	public override void ApiCancelFriendshipRequest(List<string> friendCodes, Action onComplete)
	{
		onComplete();
	}

	public override void ApiRejectFriendshipRequest(List<string> friendCodes, Action onComplete)
	{
		onComplete();
	}

	public override void ApiRequestFriendship(string friendCode, Action onComplete)
	{
		onComplete();
	}

	/// <summary>
	/// Completes once even for an empty code list, while the base class never calls back for an
	/// empty list.
	/// </summary>
	public override void ApiAcceptFriendship(List<string> friendCodes, Action onComplete)
	{
		onComplete();
	}

	public override void ApiFriendshipSearch(string name, string friendCode, Action<List<Friend>> onComplete)
	{
		onComplete(new List<Friend>());
	}

	public override void ApiPurgeFriendship(string friendCode, Action onComplete)
	{
		onComplete();
	}
}
