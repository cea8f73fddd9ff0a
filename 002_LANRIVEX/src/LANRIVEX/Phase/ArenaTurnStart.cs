/*
 * Plays the turn-start sequence: Awake records the phase, plays the start sound and computes how
 * many turns are left, then takes one of two paths. On later turns a coroutine resets the command
 * buttons, waits for the skill rendition, clears every player's commands and updates the header
 * and footer. On the first turn the header and footer are updated at once. IsFinished needs both
 * the countdown to run out and EndDirection to be set, then closes the limit-turn display when
 * three or fewer turns remain.
 */
using LANRIVEX.Task;
using LANRIVEX.Tables;
using System.Collections;
using System;

namespace LANRIVEX.Phase
{
	/// <summary>
	/// ターン開始演出フェーズ.
	/// </summary>
	public class ArenaTurnStart : PhaseBase
	{
		#region Fields
		//待機時間
		float waitTime = 0.0f;
		//残りのターン数
		byte leftturn = 0;
		//演出中
		bool EndDirection = false;
		#endregion

		#region Methods
		/// <summary>
		/// 初期化.
		/// </summary>
		public void Awake()
		{
			//フェイズ情報を格納
			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.TURNSTART_TURN;
			//フェーズの開始を表示
			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Awake");


			//ターン開始時SE
			G.audioManager.PlaySE(2000, eSOUNDPRIORITY.BATTLE_SE);

			//あと何ターン
			leftturn = (byte)Math.Max(0, G.g_stageTask.LimitTurn - (G.g_stageTask.m_CurrentTurnInfo.m_CurrentTurn - 1));

			if (!G.g_stageTask.m_CurrentTurnInfo.m_IsFirstTurn)
			{
				//2ターン目以降
				G.dataloadManager.StartCoroutine(AfterSecondTurnDirection());
				// The two-second timer runs alongside the coroutine, so the phase lasts at least
				// two seconds, and longer if the rendition is slower.
				waitTime = 2.0f;
				EndDirection = false;
			}
			else
			{
				//コマンドの状態を更新
				G.g_stageTask.CommandInput.UpdateButtonState(G.g_stageTask.GetMyPlayerController());
				//ボタンの状態をリセット
				G.g_stageTask.CommandInput.SetCommandButtonAllEnable(false);
				//スキルコマンドのボタンをリセットする
				G.g_stageTask.CommandInput.PlaySkillCommandsTween(Controller.CommandInputController.eSKILLCOMMAND_TWEEN.DOWN);
				//経過ターンの更新
				G.g_stageTask.BattleHeader.UpdateNowTurn(G.g_stageTask.m_CurrentTurnInfo.m_CurrentTurn);
				//シャッフル、リロードentyを更新
				G.g_stageTask.BattleFooter.SetShuffleReloadTurn(G.g_stageTask.m_CurrentTurnInfo.ShuffleReloadTurn);
				// The first turn has no coroutine, so nothing is left to wait for and the first
				// IsFinished call ends the phase.
				waitTime = 0.0f;
				EndDirection = true;
			}
		}
		/// <summary>
		/// 毎フレーム判定処理.
		/// </summary>
		public void LateUpdate()
		{
			// Only counts down; the value may go below zero, which IsFinished treats the same as
			// zero.
			waitTime -= UnityEngine.Time.deltaTime;
		}
		/// <summary>
		/// 終了チェック.
		/// </summary>
		/// <returns>終了フラグ</returns>
		public bool IsFinished()
		{
			//コルーチンの終了も待つ
			if (waitTime <= 0.0f && EndDirection)
			{
				// leftturn is LimitTurn minus the turns already passed, floored at 0: with a limit
				// of 10, turn 8 gives 10 - 7 = 3, so the tween plays; turn 7 gives 4, so it does
				// not.
				if (leftturn <= 3)
				{
					G.g_stageTask.BattleHeader.PlayTween(BattleHeaderComponent.eAnimationType.LIMITTURN_CLOSE);
				}
				//フェーズの終了を表示
				G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished");
				return true;
			}
			return false;
		}
		/// <summary>
		/// Button state is refreshed before and after the yield, because the rendition coroutine
		/// runs in between. Skill details are enabled only once the rendition has finished.
		/// </summary>
		private IEnumerator AfterSecondTurnDirection()
		{
			//ボタンを下に
			G.g_stageTask.CommandInput.PlaySkillCommandsTween(Controller.CommandInputController.eSKILLCOMMAND_TWEEN.DOWN);
			//あと残りターンの表示
			G.g_stageTask.PlayLimitTurnEffect(leftturn);
			//コマンドボタンの状態をリセット
			G.g_stageTask.CommandInput.SetCommandButtonAllEnable(false);
			//コマンドの状態を更新
			G.g_stageTask.CommandInput.UpdateButtonState(G.g_stageTask.GetMyPlayerController());
			//スキル演出おき変え
			yield return G.dataloadManager.StartCoroutine(G.g_stageTask.CommandInput.AfterSecondTurnDealRendition());
			//コマンドの状態を更新
			G.g_stageTask.CommandInput.UpdateButtonState(G.g_stageTask.GetMyPlayerController());
			//詳細ボタンを有効に
			G.g_stageTask.CommandInput.SetSkillDetailAllEnable(true);

			//前ターンにつかったcommandをクリア
			foreach (var player in G.g_stageTask.GetPlayersController())
			{
				// Last turn's commands are cleared only after the rendition, so that step still
				// sees them.
				player.clearCommands();
			}
			//経過ターンの更新
			G.g_stageTask.BattleHeader.UpdateNowTurn(G.g_stageTask.m_CurrentTurnInfo.m_CurrentTurn);
			//シャッフル、リロードentyを更新
			G.g_stageTask.BattleFooter.SetShuffleReloadTurn(G.g_stageTask.m_CurrentTurnInfo.ShuffleReloadTurn);

			//演出終り
			EndDirection = true;
			yield break;
		}
		#endregion
	}
}
