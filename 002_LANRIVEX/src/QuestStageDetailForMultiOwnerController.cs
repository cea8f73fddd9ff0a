/*
 * Stage-detail screen for the owner of a multiplayer room. Open keeps the battle start info,
 * starts the base open and the expiry watcher using RoomExpiresAt. OnOpenUI marks the player as
 * owner, starts member polling, sets up the owner layout with the room code, and sends
 * ROULETTE_MATCH_START. The start button checks member readiness and count before raising
 * OnStageStart. Dissolving, timing out and losing the room all send ROULETTE_MATCH_END and raise
 * OnGotoLobby, and the first two also ask the server to dismiss the room.
 */
using UnityEngine;
using LANRIVEX;

using LANRIVEX.Api;
using LANRIVEX.Tables;
using LANRIVEX.Task;

public class QuestStageDetailForMultiOwnerController : QuestStageDetailForMultiPlayControllerBase
{
	public System.Action OnStageStart;
	public System.Action OnGotoLobby;
	/// <summary>
	/// Provides the room code and expiry time, and is passed whole to SetupForMulti.
	/// </summary>
	private LANRIVEX.Api.BattleStartInfo multiRoomInfo;

	protected override void AddCallback (QuestStageDetailComponent component)
	{
		component.OnStageStart = stageStart;
		component.OnRoomDissolution = ClickRoomDissolution;
	}

	public void Open(LANRIVEX.Api.BattleStartInfo multiRoomInfo, QuestListController.StageInfo info, System.Action onTweenEnd)
	{
		this.multiRoomInfo = multiRoomInfo;
		InternalOpen (info, onTweenEnd);
		StartTimeoutObservation (multiRoomInfo.RoomExpiresAt);
	}

	protected override void OnOpenUI (QuestListController.StageInfo info, System.Action onTweenEnd)
	{
		// Owner Friendcode
		OwnerFriendCode = G.UserInfo.FriendCode;

		StartMemberPolling ();
		stageDetailComponent.SetupForMulti (info, true, multiRoomInfo.RoomCode,multiRoomInfo);
		stageDetailComponent.Open (onTweenEnd);

		// ゲームBGM停止戦闘Exitへ？
		G.taskScheduler.SendMessage(LANRIVEX.Task.TaskType.QuestTask, QuestTask.MessageId.ROULETTE_MATCH_START);
	}

	private void	stageStart ()
	{
		PlaySE(1000);

		// Every member other than the owner must be ready before the stage can start.
		if (this.ExistsNotReadyMomber ()) {
			G.ShowCommonDialogMessage (G.stringsParamHolder.Param<string> (86539), null);
			return;
		}

		// With fewer than 3 members a confirmation comes first; for example, the owner and one
		// member make 2, so the dialog shows, while 3 or more start at once.
		if (Members.Count < 3) {
			LANRIVEX.Task.CommonUITask.ShowBackOkDialog (
			G.stringsParamHolder.Param<string>(86540), 
			null,
			()=>{
				if (OnStageStart != null) {
					OnStageStart ();
				}
			});
		} else {
			if (OnStageStart != null) {
				OnStageStart ();
			}
		}
	}

	/*----------------------------------------------------------------------
	 * private function
	 * ----------------------------------------------------------------------*/
	private bool ExistsNotReadyMomber ()
	{
		// The owner's own entry is skipped, so only other members count; an empty list or a room
		// with only the owner returns false.
		foreach (var member in Members) {
			if (member.FriendCode == G.UserInfo.FriendCode) {
				continue;
			}
			if (!member.Ready) {
				return true;
			}
		}
		return false;
	}

	private void ClickRoomDissolution()
	{
		PlaySE (1001);

		AskExit(OnGotoLobby);
	}

	private void AskExit(System.Action onDecide)
	{
		// Polling is paused during the dialog; cancel resumes it, while OK leaves it paused.
		IsPausePolling = true;
		LANRIVEX.Task.CommonUITask.ShowBackOkDialog (
			G.stringsParamHolder.Param<string>(86542),
			()=>{
				IsPausePolling = false;
			},
			()=>{
				// ゲームBGM開始戦闘Endへ？
				G.taskScheduler.SendMessage(LANRIVEX.Task.TaskType.QuestTask, QuestTask.MessageId.ROULETTE_MATCH_END);

				// Dismiss is sent and onDecide runs at once, without waiting for the reply.
				RequestApiBattleDismiss ();
				if (onDecide != null) {
					onDecide ();
				}
			}
		);
	}

	protected override void OnRoomTimeOut ()
	{
		IsPausePolling = true;
		// The room is dismissed before the message shows, and the lobby is reached only after the
		// player closes it.
		RequestApiBattleDismiss ();
		G.ShowCommonDialogMessage(G.stringsParamHolder.Param<string>(1403), ()=>{
			// ゲームBGM開始戦闘Endへ？
			G.taskScheduler.SendMessage(LANRIVEX.Task.TaskType.QuestTask, QuestTask.MessageId.ROULETTE_MATCH_END);

			if (OnGotoLobby != null) {
				OnGotoLobby ();
			}
		});
	}

	protected override void OnRoomDestory ()
	{
		// ゲームBGM開始戦闘Endへ？
		G.taskScheduler.SendMessage(LANRIVEX.Task.TaskType.QuestTask, QuestTask.MessageId.ROULETTE_MATCH_END);

		if (OnGotoLobby != null) {
			OnGotoLobby ();
		}
	}

	public void ExitMultiRoom(System.Action onExitEnd)
	{
		// AskExit's OK branch sends ROULETTE_MATCH_END before this callback runs, and the callback
		// sends it again.
		AskExit (() => {
			// ゲームBGM開始戦闘Endへ？
			G.taskScheduler.SendMessage(LANRIVEX.Task.TaskType.QuestTask, QuestTask.MessageId.ROULETTE_MATCH_END);
			onExitEnd();
		});
	}

	/*----------------------------------------------------------------------
	 * Web API
	 * ----------------------------------------------------------------------*/
	private void RequestApiBattleDismiss()
	{
		LANRIVEX.Api.ApiBattleDismiss api = new LANRIVEX.Api.ApiBattleDismiss ();
		api.Initialize (ApiErrorConfig.eSCREENID.PARTYMATCHING_PLAYERRANGE,
			ApiBattleDismissComplete, ApiBattleDismissError);
		WebRequestManager.WebRequest (api);
	}
	/// <summary>
	/// The dismiss result is not used.
	/// </summary>
	private void ApiBattleDismissComplete(LANRIVEX.Api.ApiBase data)
	{

	}
	private void ApiBattleDismissError(LANRIVEX.Api.ApiBase data, LANRIVEX.Tables.ApiErrorConfig.eACTION selecedAction)
	{

	}



}
