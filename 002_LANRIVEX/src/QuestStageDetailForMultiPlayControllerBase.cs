/*
 * Adds what owner and member rooms share: member polling and room expiry. StartMemberPolling sends
 * a matching-state request. Each successful reply stores Members, refreshes the panel and the chat
 * task's member list, and schedules the next request after about 3 seconds. That next request
 * waits while paused and is skipped once the room has timed out. A reply with Boss set calls
 * OnBattleStartForMember, and a failed request calls OnRoomDestory. A second coroutine waits for
 * the room's expiry time and then calls OnRoomTimeOut.
 */
using System.Collections.Generic;
using System.Collections;
using LANRIVEX;
using UnityEngine;

using LANRIVEX.Api;
using LANRIVEX.Tables;
using LANRIVEX.Task;

public abstract class QuestStageDetailForMultiPlayControllerBase : QuestStageDetailControllerBase
{
	/// <summary>
	/// Both owner and member rooms use the matching-wait screen id for API errors.
	/// </summary>
	protected override LANRIVEX.Tables.ApiErrorConfig.eSCREENID ScreenId {
		get {
			return LANRIVEX.Tables.ApiErrorConfig.eSCREENID.PORTALMATCHING_MATCHINGWAIT;
		}
	}

	/// <summary>
	/// Null until the first polling reply, then replaced by each reply.
	/// </summary>
	protected List<LANRIVEX.Api.RoomMember> Members;

	/// <summary>
	/// Holds back the next scheduled request; a request already sent still completes.
	/// </summary>
	protected bool IsPausePolling;

	protected string OwnerFriendCode;

	/// <summary>
	/// Set once by the expiry watcher and never cleared, so polling cannot restart after a timeout.
	/// </summary>
	protected bool IsTimeOut = false;

	/*----------------------------------------------------------------------
	 * public function
	 * ----------------------------------------------------------------------*/


	protected void StartMemberPolling()
	{
		IsPausePolling = false;
		// After a timeout, resuming only clears the pause flag.
		if (!IsTimeOut) {
			RequestApiBattleMatchingState ();
		}
	}


	/// <summary>room member polling</summary>
	private void UpdateRoomMember()
	{
		// Polling room member info
		stageDetailComponent.StartCoroutine (PollingRoomMember ());
	}
	private IEnumerator PollingRoomMember()
	{
		var waitTime = 3.0f;
		// Counts 3 seconds of frame time; at 60 frames per second this is about 180 frames.
		while (0 < waitTime) {
			waitTime -= Time.deltaTime;
			yield return null;
		}
		while (IsPausePolling) {
			yield return null;
		}
		// Checked after the pause, so a room that timed out while paused gets no more requests.
		if (IsTimeOut) {
			yield break;
		}

		RequestApiBattleMatchingState ();
	}

	protected void StartTimeoutObservation(int timeLimit)
	{
		// Runs on the panel component, so Unity stops it if that object is destroyed or
		// deactivated.
		stageDetailComponent.StartCoroutine(ObservationTimeOut(timeLimit));
	}
	private IEnumerator ObservationTimeOut(int timeLimit)
	{
		// The limit is a Unix time from the server, converted to game time before comparing.
		var timeLimitDate = LANRIVEX.Task.TaskScheduler.GameDateTime.FromUnixTime(timeLimit);
		// While the game clock is paused the wait continues even past the limit.
		while (G.gameDateTime.IsPause||G.gameDateTime.Now < timeLimitDate) {
			yield return null;
		}
		IsTimeOut = true;
		OnRoomTimeOut ();
	}

	protected abstract void OnRoomTimeOut();
	protected virtual void OnBattleStartForMember()
	{

	}

	protected virtual void OnRoomDestory()
	{

	}

	protected override void openOtherProfile (int index)
	{
		// Taps on empty slots or on the player's own entry open nothing.
		if (Members.Count <= index) {
			return;
		}
		if (Members [index].FriendCode == G.UserInfo.FriendCode) {
			return;
		}
		PlaySE(1000);
		var questTask = G.taskScheduler.GetTask(LANRIVEX.Task.TaskType.QuestTask) as LANRIVEX.Task.QuestTask;
		if (questTask != null) {
			questTask.RequestAndOpenOtherProfile(Members [index].FriendCode);
		}
	}

	/*----------------------------------------------------------------------
	 * Web API
	 * ----------------------------------------------------------------------*/
	private void RequestApiBattleMatchingState()
	{
		LANRIVEX.Api.ApiBattleMatchingState api = new LANRIVEX.Api.ApiBattleMatchingState ();
		api.Initialize (ApiErrorConfig.eSCREENID.PORTALMATCHING_MATCHINGWAIT,
			ApiBattleMatchingStateComplete, ApiBattleMatchingStateError);
		WebRequestManager.WebRequest (api);
	}
	private void ApiBattleMatchingStateComplete(LANRIVEX.Api.ApiBase data)
	{
		// The screen may have been released while the request was in flight, and OnRelease sets
		// the component to null.
		if (stageDetailComponent == null ||stageDetailComponent.gameObject == null) {
			return;
		}
		var req = (LANRIVEX.Api.ApiBattleMatchingState)data;
		Members = req.ApiResponse.Value.RoomMembers;
		stageDetailComponent.UpdateRoomMember (OwnerFriendCode, Members);
		UpdatePreBattleMembers ();
		// Each successful reply schedules exactly one more request, so polling runs as a single
		// chain.
		UpdateRoomMember ();
		// The next poll is scheduled before this call; the member subclass sets the pause flag in
		// its handler.
		if (req.ApiResponse.Value.Boss) {
			OnBattleStartForMember ();
		}
	}

	private void UpdatePreBattleMembers()
	{
		var membersFriendCode = new List<string> ();
		// Sends only friend codes, in member order, to the chat task.
		Members.ForEach(member => membersFriendCode.Add(member.FriendCode));
		// Push pre-battle members
		G.taskScheduler.SendMessage (LANRIVEX.Task.TaskType.ChatTask, LANRIVEX.Task.ChatTask.MessageID_UpdatePreBattleMembers, membersFriendCode);
	}

	private void ApiBattleMatchingStateError(LANRIVEX.Api.ApiBase data, LANRIVEX.Tables.ApiErrorConfig.eACTION selecedAction)
	{
		// Every polling error is treated as the room being gone.
		OnRoomDestory ();
	}
}
