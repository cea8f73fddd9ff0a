/*
 * Plays the privavan combo presentation as a queue of steps that advance one per frame or hold on
 * a timer. Awake picks the success or miss script once, from whether the privavan for the enemy
 * team ID was invoked, and then builds the queue. LateUpdate steps the queue, waits for it to
 * drain and for stage actions to stop, and then sets m_end. IsFinished reads m_end and shows the
 * HP buff gauges again. When IsPass is false, all three methods return at once and the phase
 * counts as finished.
 */
using LANRIVEX.Task;
using System;
using System.Collections.Generic;
using UniLinq;
using UnityEngine;

namespace LANRIVEX.Phase
{
    public class ArenaPrivavanComboAlly : PhaseBase
	{
		bool m_end;

		/// <summary>
		/// One queued step. OnInitialize runs when the step becomes current, and OnUpdate returns
		/// true while the step wants to keep running.
		/// </summary>
		abstract class ProgressBase
		{
			public virtual void OnInitialize() { }
			public abstract bool OnUpdate();
		}

		class CallAction : ProgressBase
		{
			Action onUpdate;
			public CallAction(Action onUpdate) { this.onUpdate = onUpdate; }
			/// <summary>
			/// Runs the action once and returns false, so the controller drops this step in the
			/// same Update and starts the next one.
			/// </summary>
			public override bool OnUpdate()
			{
				onUpdate();
				return false;
			}
		}

		class Wait : ProgressBase
		{
			float waitTime;
			float limit;

			public Wait(float time)
			{
				waitTime = time;
			}

			/// <summary>
			/// The countdown is reloaded here, not in the constructor, so the step starts from the
			/// full time whenever it becomes current.
			/// </summary>
			public override void OnInitialize()
			{
				limit = waitTime;
			}

			public override bool OnUpdate()
			{
				// For example, Wait(2f) at a steady 0.5 s per frame returns true, true, true, and
				// then false on the fourth call, when limit reaches 0.
				limit -= Time.deltaTime;
				return 0 < limit;
			}
		}

		class ProgressController
		{
			List<ProgressBase> tasks = new List<ProgressBase>();
			int activeIndex;
			ProgressBase activeTask;

			public ProgressController()
			{
			}

			public void Add(ProgressBase task)
			{
				tasks.Add(task);
			}

			public void Restart()
			{
				activeIndex = 0;
			}

			/// <summary>
			/// A step picked here gets its first OnUpdate on the next call, not this one. So a run
			/// of CallAction steps fires one per frame: call 1 starts step 0, call 2 runs it and
			/// starts step 1, and so on.
			/// </summary>
			public void Update()
			{
				if (activeTask != null && activeTask.OnUpdate() == false)
				{
					activeTask = null;
				}

				// When IsDone is false and there is no current step, activeIndex is below
				// tasks.Count, so the index below is in range.
				if (IsDone == false)
				{
					if (activeTask == null)
					{
						activeTask = tasks[activeIndex++];
						activeTask.OnInitialize();
					}
				}
			}

			public bool IsDone
			{
				get
				{
					// Done only after every step has been started and the last one has ended. An
					// empty list counts as done at once.
					return tasks.Count <= activeIndex && activeTask == null;
				}
			}
		}

		/// <summary>
		/// Rebuilt on each Awake that passes IsPass, so its steps match the branch chosen at that
		/// time.
		/// </summary>
		ProgressController privaVanComboDirection;


        /// <summary>
        /// Parsed once, when the class is first used, and shared by all instances.
        /// </summary>
        static readonly ushort hasira = NyIDParser.EffectIDFromString("01_091_0_2");
        static readonly ushort whiteout = NyIDParser.EffectIDFromString("01_089_0_0");
        static readonly ushort miss = NyIDParser.EffectIDFromString("01_105_2_2");

		void InitializePrivaVanComboDirectionProgress()
		{
			privaVanComboDirection = new ProgressController();

            // The invoked check inside this lambda is evaluated when the step runs, while the
            // branch below is fixed now, at build time.
            privaVanComboDirection.Add(new CallAction(() => G.g_stageTask.PlayPrivavanInvokeAction(G.g_stageTask.GetFriendObelisk(), G.g_stageTask.IsInvokedPrivaVanForTeam(G.g_stageTask.GetEnemyTeamID()))));

			// ビルドアップモーション:ここから
			if (G.g_stageTask.IsInvokedPrivaVanForTeam(G.g_stageTask.GetEnemyTeamID()))
            {
                // Success script: seven call steps and no waits, so after the opening step it
                // plays over about seven frames and ends with PrivavanComboExecForTeam.
                privaVanComboDirection.Add(new CallAction(() => G.g_stageTask.ArenaCameraChange(LANRIVEX.Task.eARENACAMERAINDEX.PRIVAVANKCOMBO_SUCCESS)));
                privaVanComboDirection.Add(new CallAction(() =>
                {
                    G.audioManager.PlaySE(0x808, eSOUNDPRIORITY.BATTLE_SE); // CDバトル用三連コンボ
                    G.g_stageTask.PlayPrivavanComboEffectCenterForArena(G.g_stageTask.GetFriendObelisk(), hasira);
                }));
                // The effect id must already be in privavanComboEffectID; that key is only checked
                // on the miss path.
                privaVanComboDirection.Add(new CallAction(() => G.g_stageTask.m_effectManager.RemoveEffect(G.g_stageTask.privavanComboEffectID[G.g_stageTask.GetFriendObelisk()])));
                privaVanComboDirection.Add(new CallAction(() => G.g_stageTask.PlayPrivavanComboEffectCenterForArena(G.g_stageTask.GetFriendObelisk(), whiteout)));
                privaVanComboDirection.Add(new CallAction(() => G.g_stageTask.CameraShake(LANRIVEX.Task.eCAMERASHAKE.MOTION_MEDIUM_LONG)));

                privaVanComboDirection.Add(new CallAction(() => G.g_stageTask.PlayPrivavanComboEffectCenterForArena(G.g_stageTask.GetFriendObelisk(), 0)));
				privaVanComboDirection.Add(new CallAction(() => G.g_stageTask.PrivavanComboExecForTeam(G.g_stageTask.GetEnemyTeamID())));
				// ビルドアップモーション:ここまで
			}
			// 失敗パターン
			else
			{
                // Miss script: Wait steps hold it for 2 + 1 + 2 = 5 seconds plus a frame per call
                // step, and PrivavanComboExecForTeam is never called.
                privaVanComboDirection.Add(new CallAction(() => G.g_stageTask.ArenaCameraChange(LANRIVEX.Task.eARENACAMERAINDEX.PRIVAVANKCOMBO_MISS)));
                privaVanComboDirection.Add(new Wait(2f));
                privaVanComboDirection.Add(new CallAction(() =>
                {
                    G.audioManager.PlaySE(0x80c, eSOUNDPRIORITY.BATTLE_SE); // CDバトル用三連失敗
                    G.g_stageTask.PlayPrivavanComboEffectCenterForArena(G.g_stageTask.GetFriendObelisk(), miss);
                }));
                privaVanComboDirection.Add(new Wait(1f));
                privaVanComboDirection.Add(new CallAction(() => { if (G.g_stageTask.privavanComboEffectID.ContainsKey(G.g_stageTask.GetFriendObelisk())) { G.g_stageTask.m_effectManager.RemoveEffect(G.g_stageTask.privavanComboEffectID[G.g_stageTask.GetFriendObelisk()]); } }));
                privaVanComboDirection.Add(new Wait(2f));
            }
		}

		/// <summary>
		/// The whole phase is skipped unless the team's formation privavan holds. The check is
		/// re-read every call, so it can change mid-phase.
		/// </summary>
		bool IsPass
		{
			get
			{
				return G.g_stageTask.IsFormationPrivaVanForTeam(G.g_stageTask.GetEnemyTeamID());
			}
		}

		public void Awake()
		{
			if (IsPass == false)
				return;

            G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.PRIVAVANCOMBO;
            G.g_stageTask.SendDebugString((G.g_stageTask.m_CurrentTurnInfo.m_NowPhase.ToString() + ":" + "Awake"));

            // Hides the HP buff gauges of the local player's characters for the whole sequence;
            // IsFinished shows them again.
            G.g_stageTask.PlayerHpBuffGauge.SetActive(G.g_stageTask.GetMyPlayerController().characters.Keys.ToList(), false);

            // Reset before the queue is rebuilt, so a reused instance must play the whole sequence
            // again before IsFinished reports true.
            m_end = false;

			InitializePrivaVanComboDirectionProgress();
			privaVanComboDirection.Restart();
		}

		public void LateUpdate()
		{
			if (IsPass == false)
				return;

			// 動画全体
			{
				// Steps the queue at most once per frame and stops calling it once it has drained.
				if (privaVanComboDirection.IsDone == false)
					privaVanComboDirection.Update();

				// Even after the last step, m_end waits until IsAction is false, so motions and
				// effects started by the steps can end first.
				if (privaVanComboDirection.IsDone == false)
					return;

				// エフェクトも含めアクション終了
				if (G.g_stageTask.IsAction())
					return;
			}

			m_end = true;
		}

		public bool IsFinished()
		{
			// In this case the phase ends without showing the gauges or logging.
			if (IsPass == false)
				return true;

			if (m_end == false)
				return false;

            // Runs on every call after m_end is set, so the gauges are shown again each time the
            // caller polls after the end.
            G.g_stageTask.PlayerHpBuffGauge.SetActive(G.g_stageTask.GetMyPlayerController().characters.Keys.ToList(), true);

            G.g_stageTask.SendDebugString((G.g_stageTask.m_CurrentTurnInfo.m_NowPhase.ToString() + ":" + "Finished"));

            return true;
		}
	}
}
