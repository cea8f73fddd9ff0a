/*
 * Runs roulette matchmaking and then moves the player into a boss battle. Open asks the server to
 * start a roulette battle. If the reply already says Boss, it skips the waiting panel and calls
 * GotoDirectBattle. Otherwise OpenRouletteMatching shows the waiting panel, and after its open
 * animation a coroutine polls the match and matching-state APIs until the state reports Boss.
 * BattleStartInfo, MasterStageID and RoomID are shared between these steps. OnRelease stops the
 * polling coroutine and removes the panel.
 */
using UnityEngine;
using System.Collections;

/// <summary>ルーレットマッチングコントローラ</summary>
public class QuestRouletteMatchingController : QuestListController.IStageSelectController
{
	/// <summary>
	/// Owns the waiting panel added in OpenRouletteMatching; OnRelease calls cleanUp on it.
	/// </summary>
	private UIManager UIManager = new UIManager();

	/// <summary>
	/// The delegate value is copied into component.PushBack when the panel is built, so assigning
	/// this field after that point does not reach the panel.
	/// </summary>
	public System.Action OnCancelButton;

	/// <summary>
	/// Filled from the start response and passed to the panel's Setup; CallMatch overwrites its
	/// RoomId whenever the server reports a room change.
	/// </summary>
	private LANRIVEX.Api.BattleStartInfo BattleStartInfo;

	/// <summary>
	/// Target stage for GotoDirectBattle, taken from the start response on the boss path or from
	/// the matching state in CallMatch.
	/// </summary>
	private ushort MasterStageID;

	/// <summary>
	/// Target room for GotoDirectBattle, set alongside MasterStageID.
	/// </summary>
	private uint RoomID;

	/// <summary>ルーレットマッチング</summary>
	private QuestRouletteMatchingComponent component;

	/// <summary>
	/// Handle returned by LoadingUITask.Show, later passed to Hide either on the boss path or after
	/// the open animation ends.
	/// </summary>
	private byte loading;

	/// <summary>ルーレットマッチング画面を開く</summary>
	public void Open()
	{
		this.loading = LANRIVEX.Task.LoadingUITask.Show();

		LANRIVEX.Api.ApiBattleStartRoulette api = new LANRIVEX.Api.ApiBattleStartRoulette();
		api.Initialize(LANRIVEX.Tables.ApiErrorConfig.eSCREENID.ROULETTEMATCHING_SELECT,
		               data =>
		{
			var req = data as LANRIVEX.Api.ApiBattleStartRoulette;

			// Kept before branching because both the boss path and the matching panel read it.
			this.BattleStartInfo = req.ApiResponse.Value.BattleStartInfo;

			// BOSS
			if(this.BattleStartInfo.Boss)
			{
				// No panel will be opened on this path, so the loading indicator is hidden here
				// instead of after an animation.
				LANRIVEX.Task.LoadingUITask.Hide(this.loading);

				// おかえり
				this.MasterStageID = (ushort)this.BattleStartInfo.MasterStageId;
				this.RoomID = (uint)this.BattleStartInfo.RoomId;
				// The early return skips OpenRouletteMatching, so component is never set on this
				// path.
				this.GotoDirectBattle();
				return;
			}

			// マッチング
			this.OpenRouletteMatching();
		}
		,
		(response, reaction) =>
		{
		});

		WebRequestManager.WebRequest(api);
	}

	/// <summary>ルーレットマッチング画面を開く</summary>
	private void OpenRouletteMatching()
	{
		// ルーレットマッチング
		ushort panelno = this.UIManager.addPanel("UI/Common/Component/pre_Pnl_RouletteMatchingWait");
		// The component is attached to the panel's GameObject, so it lives as long as that panel
		// does.
		this.component = this.UIManager.getGameObject(panelno).AddComponent<QuestRouletteMatchingComponent>();
		this.component.Setup(this.BattleStartInfo);
		// Back presses on the panel go straight to the owner's cancel handler.
		this.component.PushBack = this.OnCancelButton;
		// オープンアニメーションの開始
		this.component.Play(
			QuestRouletteMatchingComponent.eAnimation.OPEN,
			() =>
			{
				// The loading indicator stays up until the open animation finishes, and only then
				// does polling start.
				LANRIVEX.Task.LoadingUITask.Hide(this.loading);

				// マッチング
				this.StartMatch();
			});

		// ゲームBGM停止戦闘Exitへ？
		G.taskScheduler.SendMessage(LANRIVEX.Task.TaskType.QuestTask, LANRIVEX.Task.QuestTask.MessageId.ROULETTE_MATCH_START);
	}

	/// <summary>ボス戦へ行く</summary>
	private void GotoDirectBattle()
	{
		// Sent before the boss battle loads; the stage and room come from fields set earlier, not
		// from this response.
		LANRIVEX.Api.ApiBattleFinishZako api = new LANRIVEX.Api.ApiBattleFinishZako();
		api.Initialize(LANRIVEX.Tables.ApiErrorConfig.eSCREENID.ROULETTEMATCHING_SELECT,
		               response =>
		{
			var stagedata2 = LANRIVEX.Tables.StageData.Get(this.MasterStageID);
			TriLogger.Log("next:" + this.MasterStageID + "," + this.RoomID);

			// 部屋作成から進める場合はＢｏｓｓのみ遷移します
			LANRIVEX.Task.TaskBase nextTask = null;

			ushort tipsId = 0;
			LANRIVEX.Task.LoadTask.LoadSetting setting = null;

			// イベントクエストのジャンプはBOSS戦から始めます
			var args = new LANRIVEX.Task.StageChangeArgs(this.MasterStageID, this.RoomID);
			// The flow always goes into a BossTask for the saved stage and room, built with false
			// as its second argument.
			nextTask = new LANRIVEX.Task.BossTask(this.MasterStageID, false, args);

			// Tipsを表示して戦闘開始
			var task = G.taskScheduler.GetTask(LANRIVEX.Task.TaskType.QuestTask);
			// Builds the load setting from the current QuestTask, the boss task and tips id 0 in
			// the AREA state, then hands it to LoadTaskManager.
			setting = new LANRIVEX.Task.LoadTask.LoadSetting(task, nextTask, tipsId, LANRIVEX.Tables.Tips.eSTAGESTATE.AREA);
			LoadTaskManager.Load(setting);
		}
		,
		(response, reaction) =>
		{
		});

		WebRequestManager.WebRequest(api);
	}

	/// <summary>マッチング開始</summary>
	private void StartMatch()
	{
		// The handle is stored so OnRelease can stop the polling.
		this.coroutine = G.dataloadManager.StartCoroutine(this.CallMatch());
	}

	/// <summary>マッチング中</summary>
	private void RequestMatch(float time, System.Action<LANRIVEX.Api.ApiBattleMatch> onComplete)
	{
		LANRIVEX.Api.BattleMatchRequest matchRequest = new LANRIVEX.Api.BattleMatchRequest();
		matchRequest.MatchStage = new LANRIVEX.Api.MatchStage();
		// Picks the match tier from elapsed waiting seconds, which CallMatch raises in steps of 3:
		// 0–12 gives Stage1, 15–42 gives Stage2, and 45 or more gives Stage3. For example, after
		// five waits time is 15, which gives Stage2.
		if(time >= 15*3)
		{
			matchRequest.MatchStage.Type = LANRIVEX.Api.MatchStage.MatchStageType.Stage3;
		}
		else if(time >= 15*1)
		{
			matchRequest.MatchStage.Type = LANRIVEX.Api.MatchStage.MatchStageType.Stage2;
		}
		else
		{
			matchRequest.MatchStage.Type = LANRIVEX.Api.MatchStage.MatchStageType.Stage1;
		}
		LANRIVEX.Api.ApiBattleMatch api = new LANRIVEX.Api.ApiBattleMatch(matchRequest);
		// The success and error callbacks both hand the request object to onComplete; CallMatch
		// tells them apart only by whether ApiResponse is null.
		api.Initialize(LANRIVEX.Tables.ApiErrorConfig.eSCREENID.ROULETTEMATCHING_SELECT,
		               data =>
		{
			var req = data as LANRIVEX.Api.ApiBattleMatch;
			onComplete(req);
		}
		,
		(data, reaction) =>
		{
			var req = data as LANRIVEX.Api.ApiBattleMatch;
			onComplete(req);
		});

		WebRequestManager.WebRequest(api);
	}
	/// <summary>
	/// Same pattern as RequestMatch: both outcomes reach onComplete, and the caller checks
	/// ApiResponse for null.
	/// </summary>
	private void RequestMatchingState(System.Action<LANRIVEX.Api.ApiBattleMatchingState> onComplete)
	{
		LANRIVEX.Api.ApiBattleMatchingState api = new LANRIVEX.Api.ApiBattleMatchingState();
		api.Initialize(LANRIVEX.Tables.ApiErrorConfig.eSCREENID.ROULETTEMATCHING_SELECT,
		               data =>
		{
			var req = data as LANRIVEX.Api.ApiBattleMatchingState;
			onComplete(req);
		}
		,
		(data, reaction) =>
		{
			var req = data as LANRIVEX.Api.ApiBattleMatchingState;
			onComplete(req);
		});

		WebRequestManager.WebRequest(api);
	}

	/// <summary>マッチング中</summary>
	private IEnumerator CallMatch()
	{
		// Counts only the 3-second pauses between rounds, not the time spent waiting on requests.
		float time = 0;

		while(true)
		{
			// Set by the request callback; the loop below yields one frame at a time until the
			// reply arrives.
			bool end = false;

			LANRIVEX.Api.ApiBattleMatch match = null;
			this.RequestMatch 
			(
				time,
				data =>
				{
					match = data;
					end = true;
				}
			);
	
			while(!end)
			{
				yield return null;
			}

			// A null response ends the coroutine without going to battle, and the waiting panel
			// stays open.
			if(match.ApiResponse == null)
			{
				// エラー
				yield break;
			}

			// Keeps BattleStartInfo in step when the server moves the player to a different room.
			if(match.ApiResponse.Value.RoomChanged)
			{
				this.BattleStartInfo.RoomId = match.ApiResponse.Value.RoomId;
			}

			// Reused as the completion flag for the second request of the round.
			end = false;

			LANRIVEX.Api.ApiBattleMatchingState matchingState = null;
			this.RequestMatchingState
			(
				data =>
				{
					matchingState = data;
					end = true;
				}
			);
	
			while(!end)
			{
				yield return null;
			}

			if(matchingState.ApiResponse == null)
			{
				// エラー
				yield break;
			}

			// Boss means the room is ready; the stage and room are saved and the loop is left so
			// GotoDirectBattle runs.
			if(matchingState.ApiResponse.Value.Boss)
			{
				this.MasterStageID = (ushort)matchingState.ApiResponse.Value.MasterStageId;
				this.RoomID = (uint)matchingState.ApiResponse.Value.RoomId;
				break;
			}

			// Waits 3 seconds between rounds, and that wait is what moves the tier in
			// RequestMatch.
			yield return new WaitForSeconds(3f);
			time += 3f;
		}

		this.GotoDirectBattle();
	}

	/// <summary>
	/// Stays null unless StartMatch ran, which does not happen on the boss path.
	/// </summary>
	private Coroutine coroutine;

	/// <summary>開放処理</summary>
	public void OnRelease()
	{
		// Guards the boss path, where no coroutine was ever started.
		if(this.coroutine != null)
		{
			G.dataloadManager.StopCoroutine(this.coroutine);
		}
		this.UIManager.cleanUp();
	}

	/// <summary>ルーレットマッチング画面を閉じる</summary>
	public void Close(System.Action onTweenEnd)
	{
		// ゲームBGM開始戦闘Endへ？
		G.taskScheduler.SendMessage(LANRIVEX.Task.TaskType.QuestTask, LANRIVEX.Task.QuestTask.MessageId.ROULETTE_MATCH_END);

		// Uses component, which is assigned only by OpenRouletteMatching.
		this.component.Play(
			QuestRouletteMatchingComponent.eAnimation.CLOSE,
			onTweenEnd);
	}

	/// <summary>SEを鳴らす</summary>
	private void PlaySE(ushort id)
	{
		// Plays the sound at system-SE priority.
		G.audioManager.PlaySE(id, eSOUNDPRIORITY.SYSTEM_SE);
	}
}
