/*
 * Plays the Privavan combo direction of a turn when G.g_stageTask.IsInvokedPrivaVan is set, and
 * otherwise passes straight through. Awake hides the own characters' HP buff gauges and rewinds a
 * step list built once in the constructor. LateUpdate plays those steps one per frame, then waits
 * out the direction timer and any stage action, plays region-break directions with a wait after
 * each, and finally sets m_end. IsFinished returns true once m_end is set and the timer is over,
 * and shows the gauges again.
 */
using System;
using System.Collections.Generic;
using UniLinq;
using LANRIVEX.Managers;
using LANRIVEX.Task;
using LANRIVEX.Tables;
using LANRIVEX.Units;
using LANRIVEX.Api;
using LANRIVEX.Controller;

using UnityEngine;


namespace LANRIVEX.Phase
{
	public class RaidPrivavanCombo : PhaseBase
	{
		/// <summary>
		/// One step of a ProgressController sequence: OnInitialize runs when the step becomes
		/// active, and OnUpdate runs on later Update calls, returning true to stay active or false
		/// to let the next step start.
		/// </summary>
		private abstract class ProgressBase
		{
			public abstract bool OnUpdate();

			public virtual void OnInitialize() {}
		}

		/// <summary>
		/// Runs its action once, on its first OnUpdate, and then ends, because OnUpdate always
		/// returns false.
		/// </summary>
		private class CallAction : ProgressBase
		{
			private Action onUpdate;

			public CallAction(Action onUpdate)
			{
				this.onUpdate = onUpdate;
			}

			public override bool OnUpdate()
			{
				onUpdate();
				return false;
			}
		}

		/// <summary>
		/// A timed step: OnInitialize reloads limit from waitTime so a restarted sequence waits the
		/// full time again, and OnUpdate keeps the step active while time remains.
		/// </summary>
		private class Wait : ProgressBase
		{
			private float waitTime;
			private float limit;
			
			public Wait(float time)
			{
				waitTime = time;
			}

			public override void OnInitialize()
			{
				limit = waitTime;
			}

			public override bool OnUpdate()
			{
				limit -= Time.deltaTime;

				return 0 < limit;
			}
		}

		private class ProgressController
		{
			private int activeIndex;
			private ProgressBase activeTask;
			private List<ProgressBase> tasks = new List<ProgressBase>();

			public void Add(ProgressBase task)
			{
				tasks.Add(task);
			}

			public void Restart()
			{
				activeIndex = 0;
			}

			/// <summary>
			/// A step fetched here gets its first OnUpdate only on the next call. With the seven
			/// CallAction steps below, call 1 fetches step 0, and calls 2 to 7 each run one step
			/// and fetch the next. Call 8 runs step 6 and leaves activeIndex at 7 with no active
			/// task, so IsDone turns true.
			/// </summary>
			public void Update()
			{
				if (activeTask != null && !activeTask.OnUpdate()) {
					activeTask = null;
				}

				if (!IsDone && activeTask == null) {
					activeTask = tasks[activeIndex++];
					activeTask.OnInitialize();
				}
			}

			public bool IsDone
			{
				get { return tasks.Count <= activeIndex && activeTask == null; }
			}
		}

		private float m_directionWaitTime;
	    private bool m_end;
	    private ProgressController privaVanComboDirection;

		public RaidPrivavanCombo()
		{
			InitializePrivaVanComboDirectionProgress();
		}

	    static readonly ushort hasira = NyIDParser.EffectIDFromString("01_091_0_2");
	    static readonly ushort whiteout = NyIDParser.EffectIDFromString("01_089_0_0");

		private void InitializePrivaVanComboDirectionProgress()
		{
			privaVanComboDirection = new ProgressController();

			privaVanComboDirection.Add(new CallAction(() => {
				PlayPrivavanInvokeAction(true);
			}));

			// 演出とは別に、ズームの為移動.
			privaVanComboDirection.Add(new CallAction(() => {
				G.g_stageTask.CameraChange(eCAMERAINDEX.COMBO);
			}));

			// ガイドライン演出.
			// 光の柱.
			privaVanComboDirection.Add(new CallAction(() => {
				G.audioManager.PlaySE(2056, eSOUNDPRIORITY.BATTLE_SE);
				G.g_stageTask.PlayPrivavanComboEffectForCenter(hasira);
			}));

			// フェードアウトドーン.
			privaVanComboDirection.Add(new CallAction(() => {
				G.g_stageTask.PlayPrivavanComboEffectForCamera(whiteout);
			}));

			// カメラシェイクを始める.
			privaVanComboDirection.Add(new CallAction(() => {
				G.g_stageTask.CameraShake(eCAMERASHAKE.MOTION_MEDIUM_LONG);
			}));

			// 拡大爆発 白ではないエフェクトに差し替え.
			privaVanComboDirection.Add(new CallAction(() => {
				G.g_stageTask.PlayPrivavanComboEffectForCenter(0);
			}));

			// 実行.
			privaVanComboDirection.Add(new CallAction(() => {
				G.g_stageTask.PrivavanComboExec();
			}));
		}

		/// <summary>
		/// True when the Privavan combo was not invoked; each phase method then returns at once,
		/// and IsFinished reports done.
		/// </summary>
		private bool IsPass
		{
			get { return !G.g_stageTask.IsInvokedPrivaVan; }
		}

		public void Awake()
		{
			if (IsPass) {
				return;
			} 

			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.PRIVAVANCOMBO;
			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Awake");

			G.g_stageTask.PlayerHpBuffGauge.SetActive(G.g_stageTask.GetMyPlayerController().characters.Keys.ToList(), false);

			m_directionWaitTime = 0f;
			m_end = false;
			privaVanComboDirection.Restart();
		}

		//=========================================================================================
		private bool IsRegionBreak()
		{
			// Decides on the first dead region unit without a break effect only. If the main
			// target is dead and that unit has no drops left, no break direction is played;
			// otherwise one is. For example, a dead main target with DropNum 0 gives false, and
			// with DropNum 2 gives true.
			foreach (UnitModel unit in G.g_stageTask.m_enemyGroupList) {
				if (unit.Param.IsRegion() && unit.IsDead() && !unit.isBreakEffect) {
					if (G.g_stageTask.m_units[G.g_stageTask.m_mainTarget].IsDead() && unit.Param.DropNum <= 0) {
						return false;
					}

					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Plays the break for every dead region unit without a break effect and holds the phase
		/// for 4 seconds. Drops move into the drop controller and the stage total, then DropNum is
		/// zeroed so they are not counted twice: DropNum 3 adds 3 to m_dropNum and leaves 0.
		/// </summary>
		private void RegionBreakDirection()
		{
			m_directionWaitTime = 4f;
			
			foreach (UnitModel unit in G.g_stageTask.m_enemyGroupList) {
				if (unit.Param.IsRegion() && unit.IsDead() && !unit.isBreakEffect) {
					unit.RegionBreak(true);

					if (unit.Param.DropNum > 0) {
						G.g_stageTask.m_regionBreakDropController.AddDropItem(unit.LocalNpcID, unit.Param.DropNum);
						G.g_stageTask.m_dropNum += unit.Param.DropNum;
						unit.Param.DropNum = 0;
					}
				}
			}
			
			G.g_stageTask.m_spriteEffectManager.AddEffect(new SpriteEffectArgs(string.Format("UI/Battle/Component/{0}", "pre_Pnl_partsBreak"), G.g_uiCamera.transform));
		}
	    
		public void LateUpdate()
		{
			if (IsPass) {
				return;
			}

			// The checks below run on the same frame the last step finishes.
			if (!privaVanComboDirection.IsDone) {
				privaVanComboDirection.Update();
			}

			if (!privaVanComboDirection.IsDone) {
				return;
			}
			
			if (m_directionWaitTime > 0f) {
				m_directionWaitTime -= Time.deltaTime;
				return;
			}
			
			if (G.g_stageTask.IsAction()) {
				return;
			}
			
			// After a break direction, this check runs again once its 4-second wait and any
			// actions are over.
			if (IsRegionBreak()) {
				RegionBreakDirection();
				return;
			}

			if (G.g_stageTask.m_IsPushGameEndReceive && G.g_stageTask.m_stageResult == eSTAGERESULT.WIN && G.g_stageTask.m_units[G.g_stageTask.m_mainTarget].IsDead()) {
				m_end = true;
			} else {
				m_end = true;
			}
		}

		public bool IsFinished()
		{
			if (IsPass) {
				return true;
			}

			if (!m_end) return false;
			
			if (m_directionWaitTime > 0f) return false;

			// Tritag:一部ユーザー応援ガイドハーフフレーム落ち.
			G.g_stageTask.PlayerHpBuffGauge.SetActive(G.g_stageTask.GetMyPlayerController().characters.Keys.ToList(), true);

			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished");

			return true;
		}

		/// <summary>
		/// Builds a temporary UI group at the character object's screen position. For each
		/// character whose Privavan motion is active, it plays the action and shows the command in
		/// the list for its player's lane (CENTER list0, LEFT list1, RIGHT list2); any other lane
		/// skips that character. The group is removed when tween0 completes.
		/// </summary>
		private void PlayPrivavanInvokeAction(bool IsPrivavan)
		{
			ushort bodyID = G.g_stageTask.m_uiManager.addGroup("UI/Battle/Component/pre_Grp_PrivavanSkill3D",
		                                                       G.g_stageTask.m_uiids[eUIID.SKILL],
		                                                       string.Empty);
			G.g_stageTask.m_uiManager.setWorldPosition(bodyID, G.g_stageTask.GetGUIPos(G.g_stageTask.m_objs[eGOBJID.CHARACTER]));
			
			var bodyList = G.g_stageTask.m_uiManager.getTransform(bodyID).GetComponent<Art_GameObjectList>();
			foreach (PlayerController player in G.g_stageTask.m_players.Values) {
				foreach (PlayerModel character in player.characters.Values) {
					if (character.IsPrivavanMotionActive) {
						Art_GameObjectList lane;
						switch (player.userinfo.uilane) {
						case eUILANE.CENTER:
							lane = bodyList.FindByName("list0").GetComponent<Art_GameObjectList>();
							break;
						case eUILANE.LEFT:
							lane = bodyList.FindByName("list1").GetComponent<Art_GameObjectList>();
							break;
						case eUILANE.RIGHT:
							lane = bodyList.FindByName("list2").GetComponent<Art_GameObjectList>();
							break;
						default:
							continue;
						}
						
						character.PlayPrivavanAction(IsPrivavan);
						character.ShowPrivavanCommand(lane);
					}
				}
			}
			
			bodyList.FindByName("tween0").GetComponent<Art_UIPlayTweens>().Play(() => {
				G.g_stageTask.m_uiManager.remove(bodyID);
			});
		}
	}
}
