/*
 * Stage-detail screen for a player who joined someone else's room. Open records the owner and the
 * room, starts the base open and the room-expiry watcher, and tells QuestTask that roulette
 * matching has started. Once the UI opens, member polling starts. The standby button toggles ready
 * through the ready API. Leaving by the exit button, by room timeout or by room destruction ends
 * in InternalOnGotoLobby, which sends ROULETTE_MATCH_END and raises OnGotoLobby. A Boss flag from
 * polling pauses polling and raises OnBatterStart.
 */
using UnityEngine;

using LANRIVEX;
using LANRIVEX.Api;
using LANRIVEX.Tables;

public class QuestStageDetailForMultiMemberController : QuestStageDetailForMultiPlayControllerBase
{
	/// <summary>
	/// Raised whenever the member leaves the room, whatever the cause.
	/// </summary>
	public System.Action OnGotoLobby;
	/// <summary>
	/// Raised when polling reports that the battle has begun.
	/// </summary>
	public System.Action OnBatterStart;

	/// <summary>
	/// Kept so OnOpenUI can show this room's code after the asset bundle loads.
	/// </summary>
	private LANRIVEX.Api.Room joinedRoom;

	protected override void AddCallback (QuestStageDetailComponent component)
	{
		component.OnSwitchStandby = SwitchStandby;
		component.OnRoomExit = ClickRoomExit;
	}

	public void Open(LANRIVEX.Api.Room room, QuestListController.StageInfo info, System.Action onTweenEnd)
	{
		// Used by the polling results to mark which member is the owner.
		OwnerFriendCode = room.OwnerFriendCode;
		joinedRoom = room;
		InternalOpen (info, onTweenEnd);
		// The timeout watcher runs on stageDetailComponent, which OnInitialize has already
		// created, so it starts before the UI is shown.
		StartTimeoutObservation (room.ExpiresAt);

		// ゲームBGM停止戦闘Exitへ？
		G.taskScheduler.SendMessage(LANRIVEX.Task.TaskType.QuestTask, LANRIVEX.Task.QuestTask.MessageId.ROULETTE_MATCH_START);
	}

	private void InternalOnGotoLobby()
	{
		// ゲームBGM開始戦闘Endへ？
		G.taskScheduler.SendMessage(LANRIVEX.Task.TaskType.QuestTask, LANRIVEX.Task.QuestTask.MessageId.ROULETTE_MATCH_END);

		if (OnGotoLobby != null) {
			OnGotoLobby ();
		}
	}

	protected override void OnOpenUI (QuestListController.StageInfo info, System.Action onTweenEnd)
	{
		// Polling starts only after the bundle has loaded and the UI is about to open.
		StartMemberPolling ();
		stageDetailComponent.SetupForMulti (info, false, joinedRoom.Code,null);
		stageDetailComponent.Open (onTweenEnd);
	}

	private void ClickRoomExit()
	{
		PlaySE(1001);

		AskExit (InternalOnGotoLobby);
	}

	private void AskExit(System.Action OnDecide)
	{
		// Pauses polling while the dialog is up; cancel resumes it, while OK leaves it paused,
		// sends give-up and runs OnDecide without waiting for the reply.
		IsPausePolling = true;
		LANRIVEX.Task.CommonUITask.ShowBackOkDialog (
			G.stringsParamHolder.Param<string>(86551),
			()=>{
				IsPausePolling = false;
			},
			()=>{
				RequestApiBattleGiveUpZako ();
				if (OnDecide != null) {
					OnDecide ();
				}
			}
		);
	}

	protected override void OnRoomTimeOut ()
	{
		// Polling is paused for good and give-up is sent before the timeout message appears.
		IsPausePolling = true;
		RequestApiBattleGiveUpZako ();
		G.ShowCommonDialogMessage(G.stringsParamHolder.Param<string>(1403), InternalOnGotoLobby);
	}

	protected override void OnRoomDestory ()
	{
		InternalOnGotoLobby();
	}

	public void ExitMultiRoom(System.Action onExitEnd)
	{
		// The callback sends ROULETTE_MATCH_END itself instead of raising OnGotoLobby.
		AskExit (() => {
			// ゲームBGM開始戦闘Endへ？
			G.taskScheduler.SendMessage(LANRIVEX.Task.TaskType.QuestTask, LANRIVEX.Task.QuestTask.MessageId.ROULETTE_MATCH_END);
			if (onExitEnd != null) {
				onExitEnd();
			}
		});
	}

	private void SwitchStandby(UIButton button)
	{
		PlaySE(1002);

		// Sends the current Ready value, and the request asks for its opposite; on success the
		// local entry is flipped to match. For example, Ready false sends Ready true, and the
		// panel then shows ready.
		RequestApiBattleReady (GetSelf ().Ready, () => {
			var index = Members.FindIndex (member => member.FriendCode == G.UserInfo.FriendCode);
			Members [index].Ready = !Members [index].Ready;
			stageDetailComponent.SwitchReady (index, Members [index].Ready);
			button.isEnabled = true;
		}, () => {
			button.isEnabled = true;
			// A failed ready request sends the member back to the lobby.
			InternalOnGotoLobby();
		});

		// Disabled after the request is sent; both callbacks enable it again.
		button.isEnabled = false;
	}

	private LANRIVEX.Api.RoomMember GetSelf ()
	{
		// Finds this player's entry by friend code among the latest polled members.
		return Members.Find (member => member.FriendCode == G.UserInfo.FriendCode);
	}

	protected override void OnBattleStartForMember ()
	{
		IsPausePolling = true;
		if (OnBatterStart != null) {
			OnBatterStart ();
		}
	}

	/*----------------------------------------------------------------------
	 * Web API
	 * ----------------------------------------------------------------------*/
	private void RequestApiBattleGiveUpZako()
	{
		LANRIVEX.Api.ApiBattleGiveUpZako api = new LANRIVEX.Api.ApiBattleGiveUpZako ();
		api.Initialize (ApiErrorConfig.eSCREENID.PARTYMATCHING_PLAYERRANGE,
			ApiBattleGiveUpZakoComplete, ApiBattleGiveUpZakoError);
		WebRequestManager.WebRequest (api);
	}
	/// <summary>
	/// The give-up result is not used; the screen leaves whatever the outcome.
	/// </summary>
	private void ApiBattleGiveUpZakoComplete(LANRIVEX.Api.ApiBase data)
	{

	}
	private void ApiBattleGiveUpZakoError(LANRIVEX.Api.ApiBase data, LANRIVEX.Tables.ApiErrorConfig.eACTION selecedAction)
	{

	}

	private void RequestApiBattleReady(bool isStandbyNow,System.Action onComplete,System.Action onError)
	{
		var req = new LANRIVEX.Api.BattleReadyRequest ();
		// The request always asks for the opposite of the state passed in.
		req.Ready = !isStandbyNow;
		LANRIVEX.Api.ApiBattleReady api = new LANRIVEX.Api.ApiBattleReady (req);
		api.Initialize (ScreenId,
			(ApiBase data) => {
				ApiBattleReadyComplete (data, onComplete);
			},
			(data, selectionAction) => {
				ApiBattleReadyError (data, selectionAction, onError);
			});
		WebRequestManager.WebRequest (api);
	}
	private void ApiBattleReadyComplete(LANRIVEX.Api.ApiBase data, System.Action onReceived)
	{
		onReceived ();
	}
	private void ApiBattleReadyError(LANRIVEX.Api.ApiBase data, LANRIVEX.Tables.ApiErrorConfig.eACTION selecedAction, System.Action onError)
	{
		if (onError != null) {
			onError ();
		}
	}

}
