using System.Collections.Generic;
using UniLinq;

namespace LANRIVEX.Phase
{
	/// <summary>
	/// トリリンクコンボ演出.
	/// 演出をうつかどうか判定してうつ判定ならうつ(うつ判定は演出の中で行う)
	/// </summary>
	public class ArenaPrivavanComboEnemy : PhaseBase
	{
		#region Fields
		//演出が終わったかのフラグ
		bool m_end = false;
		//トリリンク演出を制御するオブジェクト
		ProgressController privaVanComboDirection;

		/// <summary>
		/// Effect IDs are resolved once per type load; all instances of this phase share them.
		/// </summary>
		private static readonly ushort hasira = NyIDParser.EffectIDFromString("01_091_0_2");
		private static readonly ushort whiteout = NyIDParser.EffectIDFromString("01_089_0_0");
		private static readonly ushort miss = NyIDParser.EffectIDFromString("01_105_2_2");
		#endregion

		#region Methods
		/// <summary>
		/// タスクのキャッシュ機能.
		/// 基本Actionをつかってるけど他クラスにActionが出てしまいアーケードのワークフローを崩したくないのでキャッシュして使う.
		/// </summary>
		private void InitializePrivaVanComboDirectionProgress()
		{
			// A fresh controller is built on every Awake, so the step list reflects the privavan
			// result at the time this phase starts and steps never pile up across phases.
			privaVanComboDirection = new ProgressController();
			// The blink step runs in both branches; only what follows depends on whether the
			// privavan was invoked.
			privaVanComboDirection.Add(new CallAction(() => {
				//召還点滅
				G.g_stageTask.PlayPrivavanInvokeAction
					(
						G.g_stageTask.GetEnemyObelisk(),
						G.g_stageTask.IsInvokedPrivaVanForTeam(G.g_stageTask.GetMyTeamID())
					);
			}));
			//特殊攻撃チェック(召喚処理で先に攻撃計算しているので、計算が正しかったかチェック.)
			if (G.g_stageTask.IsInvokedPrivaVanForTeam(G.g_stageTask.GetMyTeamID()))
			{
				//トリリンクコンボ成功.
				privaVanComboDirection.Add(new CallAction(()=> {
					// Each CallAction runs for exactly one Update and finishes, so these success
					// steps advance one per frame with no waits between them.
					G.g_stageTask.ArenaCameraChange(LANRIVEX.Task.eARENACAMERAINDEX.PRIVAVANKCOMBO_SUCCESS);
				}));
				privaVanComboDirection.Add(new CallAction(()=> {
					//SE再生(トリリンク一本のほうが早く出る)
					G.audioManager.PlaySE(2056, eSOUNDPRIORITY.BATTLE_SE);
					//特殊攻撃演出再生
					G.g_stageTask.PlayPrivavanComboEffectCenterForArena(G.g_stageTask.GetEnemyObelisk(), hasira);
				}));
				// Removes the previous effect for the enemy obelisk before the whiteout; this
				// indexer has no ContainsKey guard, so the key must already be present here.
				privaVanComboDirection.Add(new CallAction(() => {
					//トリリンク一本ののち演出を終らせるため(もう一本指してる状態のため消す)
					G.g_stageTask.m_effectManager.RemoveEffect(G.g_stageTask.privavanComboEffectID[G.g_stageTask.GetEnemyObelisk()]);
				}));

				privaVanComboDirection.Add(new CallAction(() => {
					//ホワイトアウト演出再生
					G.g_stageTask.PlayPrivavanComboEffectCenterForArena(G.g_stageTask.GetEnemyObelisk(), whiteout);
				}));
				privaVanComboDirection.Add(new CallAction(() => {
					//攻撃
					G.g_stageTask.CameraShake(LANRIVEX.Task.eCAMERASHAKE.MOTION_MEDIUM_LONG);
				}));
				//消す
				privaVanComboDirection.Add(new CallAction(() => {
					// Passing 0 as the effect ID is the step meant to clear the centre effect.
					G.g_stageTask.PlayPrivavanComboEffectCenterForArena(G.g_stageTask.GetEnemyObelisk(), 0);
				}));
				// The team's privavan execution is applied only after the visual steps have run.
				privaVanComboDirection.Add(new CallAction(() => {
					//演出終了
					G.g_stageTask.PrivavanComboExecForTeam(G.g_stageTask.GetMyTeamID());
				}));
			}
			else
			{
				//トリリンクコンボ外し
				privaVanComboDirection.Add(new CallAction(() => {
					G.g_stageTask.ArenaCameraChange(LANRIVEX.Task.eARENACAMERAINDEX.PRIVAVANKCOMBO_MISS);
				}));
				// The miss branch waits between steps, so it lasts about 5 seconds plus a few
				// frames.
				privaVanComboDirection.Add(new Wait(2.0f));
				privaVanComboDirection.Add(new CallAction(()=> {
					//SE再生(トリリンク外し音)
					G.audioManager.PlaySE(2060, eSOUNDPRIORITY.BATTLE_SE);
					//特殊攻撃演出再生
					G.g_stageTask.PlayPrivavanComboEffectCenterForArena(G.g_stageTask.GetEnemyObelisk(), miss);
				}));
				privaVanComboDirection.Add(new Wait(1.0f));
				//リンク演出削除
				privaVanComboDirection.Add(new CallAction(()=> {
					//演出が入ることもありうる
					if (G.g_stageTask.privavanComboEffectID.ContainsKey(G.g_stageTask.GetEnemyObelisk()))
					{
						// Guarded because on a miss the enemy obelisk may have no effect entry.
						G.g_stageTask.m_effectManager.RemoveEffect(G.g_stageTask.privavanComboEffectID[G.g_stageTask.GetEnemyObelisk()]);
					}
				}));
				privaVanComboDirection.Add(new Wait(2.0f));
			}
		}
		#endregion

		#region Properties
		/// <summary>
		/// When the team's privavan formation is not complete, Awake, LateUpdate and IsFinished all
		/// do nothing and the phase ends at once.
		/// </summary>
		private bool IsPass
		{
			get
			{
				// Read again on every call, so if the value changes mid-phase the phase skips
				// straight to finished without restoring the buff gauge.
				return G.g_stageTask.IsFormationPrivaVanForTeam(G.g_stageTask.GetMyTeamID());
			}
		}
		#endregion
		#region MonoBehaviour
		/// <summary>
		/// 初期化.
		/// </summary>
		public void Awake()
		{
			if (!IsPass)
			{
				return;
			}
			//フェイズ情報を格納
			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.PRIVAVANCOMBO;
			//フェーズの開始を表示
			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Awake");

			//バフゲージをきりかえ
			G.g_stageTask.PlayerHpBuffGauge.SetActive(G.g_stageTask.GetMyPlayerController().characters.Keys.ToList<byte>(), false);
			//演出が終わっていないフラグ
			m_end = false;
			//通常演出のコード初期化
			InitializePrivaVanComboDirectionProgress();
			//演出開始
			privaVanComboDirection.Restart();
		}
		/// <summary>
		/// 毎フレーム判定処理.
		/// </summary>
		public void LateUpdate()
		{
			if (!IsPass)
			{
				return;
			}
			//演出処理が終わってないなら更新
			if (!privaVanComboDirection.IsDone)
			{
				// Updating and then checking IsDone again lets the phase end in the same frame as
				// the last step.
				privaVanComboDirection.Update();
			}
			//演出が終わったかチェック
			if (!privaVanComboDirection.IsDone)
			{
				return;
			}
			// Even after all steps are done, the end flag is held back while any unit action is
			// still playing.
			if (G.g_stageTask.IsAction())
			{
				return;
			}
			//演出終了
			m_end = true;
		}
		/// <summary>
		/// 終了チェック.
		/// </summary>
		/// <returns>終了フラグ</returns>
		public bool IsFinished()
		{
			if (!IsPass)
			{
				return true;
			}
			//終わってないならweitしない
			if (!m_end)
			{
				return false;
			}
			//バフゲージを戻す
			G.g_stageTask.PlayerHpBuffGauge.SetActive(G.g_stageTask.GetMyPlayerController().characters.Keys.ToList<byte>(), true);
			//フェーズの終了を表示
			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished");
			return true;
		}
		#endregion
		#region Progress
		/// <summary>
		/// 演出を実践する為のコード(アクションが使われているため使いまわす)
		/// Actionが使われていると他のクラスにActionが出てくる可能性がある
		/// 基本的にActionを使うといったが、直接つかうのではなく元になるクラスを作り、
		/// それを継承することで実装すればいい.
		/// </summary>
		abstract class ProgressBase
		{
			/// <summary>
			/// Return true to stay on this step for another frame, false to move to the next step.
			/// </summary>
			public abstract bool OnUpdate();
			public virtual void OnInitialize() { }
		}
		/// <summary>
		/// 関数を呼ぶ実行クラス.
		/// </summary>
		class CallAction : ProgressBase
		{
			System.Action onUpdate;
			public CallAction(System.Action onUpdate)
			{
				this.onUpdate = onUpdate;
			}
			public override bool OnUpdate()
			{
				onUpdate();
				// Always false, so every CallAction takes a single frame.
				return false;
			}
		}
		/// <summary>
		/// 指定時間wait出来る.
		/// </summary>
		class Wait : ProgressBase
		{
			float waitTime;
			float limit;

			public Wait(float time)
			{
				waitTime = time;
			}
			public override void OnInitialize()
			{
				// The countdown is reset in OnInitialize rather than in the constructor, so a Wait
				// step that is run again starts from its full time.
				limit = waitTime;
			}
			public override bool OnUpdate()
			{
				limit -= UnityEngine.Time.deltaTime;
				// Finishes on the first frame that brings the time to zero or below; for example,
				// a 2.0 s wait at 60 fps lasts about 120 frames.
				return 0.0f < limit;
			}
		}
		/// <summary>
		/// キャッシュをコントロールするコード
		/// </summary>
		class ProgressController
		{
			List<ProgressBase> tasks = new List<ProgressBase>();
			int activeIndex = 0;
			ProgressBase activeTask;
			//キャッシュする関数の追加
			public void Add(ProgressBase task)
			{
				tasks.Add(task);
			}

			//演出開始
			public void Restart()
			{
				// Only resets the index; the current step is not cleared, so a Restart while a
				// step is running leaves that step running.
				activeIndex = 0;
			}

			//アップデート
			public void Update()
			{
				//演出処理
				if (activeTask != null && !activeTask.OnUpdate())
				{
					activeTask = null;
				}
				//終わってないかつ非アクティブ
				if (!IsDone && activeTask == null)
				{
					// A new step is picked up in the same frame the previous one ends, so no empty
					// frame sits between steps.
					activeTask = tasks[activeIndex++];
					activeTask.OnInitialize();
				}
			}
			//演出終了か取得
			public bool IsDone
			{
				get
				{
					// Done only when every step has been picked up and the last one has also
					// finished.
					return tasks.Count <= activeIndex && activeTask == null;
				}
			}
		}
		#endregion
	}
}
