/*
 * Fills the enemy target-select buttons and drives the boss gauge and gaze marker for a stage.
 * Button slots come from a UITargetPattern chosen by tier and by where the main target's lane sits
 * relative to the player's lane. Each slot holds a unit id and is shown only while
 * IsTargetPosition allows it. On boss stages, AddSummonZako and RemoveSummonZako keep summoned
 * units per lane in m_zakos, and GetZakoTargePosition maps them onto slots. GetSelectPartsNum and
 * UpdatePartsButton apply the same rules, so the count matches the buttons shown. Gauge updates
 * act only for unit id 100 and expect AddBossGauge to have created the gauge.
 */
using System.Collections.Generic;

using UnityEngine;
using LANRIVEX;
using LANRIVEX.Task;
using LANRIVEX.Units;
using LANRIVEX.Tables;

namespace LANRIVEX.Controller
{

	public class EnemyUIController : EnemyUIControllerBase {

		/// <summary>
		/// UI group id of the gaze marker, which stays 0 until CreateGazeMarker runs.
		/// </summary>
		private ushort m_gazeMarker;
		/// <summary>
		/// Stays null until CreateGazeMarker runs, and until then SetGazeMarkerTarget does nothing.
		/// </summary>
		private Art_FieldToScreen m_fts;
		/// <summary>
		/// Created by AddBossGauge for unit id 100 only. SetActiveHp checks it for null, but the
		/// other gauge calls need it to exist.
		/// </summary>
		private BossGauge m_bossgauge;
		/// <summary>
		/// Summoned units grouped by lane; only the list for the player's own lane is read when
		/// counting or showing buttons.
		/// </summary>
		private Dictionary<eLANETYPE, List<UnitModel>> m_zakos = new Dictionary<eLANETYPE, List<UnitModel>>();

		public EnemyUIController () {}


		public override void AddBossGauge (UnitModel model) {
			// Other units get no gauge, and m_bossgauge keeps its current value.
			if (model.LocalNpcID != 100) {
				return;
			}

			m_bossgauge = new BossGauge ();
			m_bossgauge.SetNode (model);
		}

		public override void CreateGazeMarker () {

			// The marker group is parented under the battle UI root.
			m_gazeMarker = G.g_stageTask.m_uiManager.addGroup ("UI/Battle/Component/Grp_GazeMarker", 
				G.g_stageTask.m_uiManager.getTransform (G.g_stageTask.m_uiids[eUIID.BATTLE]), string.Empty);

			m_fts = G.g_stageTask.m_uiManager.getTransform (m_gazeMarker, "Spr_circle").gameObject.GetComponent<Art_FieldToScreen> ();
			// Both cameras are looked up by path and by name, so the main camera group and an
			// object called UICamera must already exist. The marker then starts hidden.
			m_fts.gameCamera = G.g_stageTask.m_objs [eGOBJID.MAIN_CAMERA].transform.Find (
				C.CAMERAGROUP_MAINCAMERA_PATH).gameObject.GetComponent<Camera> ();
			m_fts.uiCamera = GameObject.Find ("UICamera").GetComponent<Camera> ();
			G.g_stageTask.m_uiManager.setActive (m_gazeMarker, false);
		}

		public override void SetGazeMarkerTarget (UnitModel model) {
			if (m_fts == null) {
				return;
			}
			// Makes the marker follow the unit's BODY node.
			m_fts.targetNode = model.GetNodeTransform (eMODELNODES.BODY).gameObject;
		}

		public override void SetActiveGazeMarker (bool flag) {
			G.g_stageTask.m_uiManager.setActive (m_gazeMarker, flag);
		}


		private byte[] GetTargetPattern () {

			byte[] param = null;
			UITargetPattern pattern = null;

			// Falls back to tier 0 when the holder has no pattern for the current tier.
			if( !G.g_stageTask.m_uiTargetPatternParamHolder.Exist( G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierID ) ){
				pattern = new UITargetPattern( G.g_stageTask.m_uiTargetPatternParamHolder, 0 );
			}
			else{
				pattern = new UITargetPattern( G.g_stageTask.m_uiTargetPatternParamHolder, G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierID );
			}
			if( pattern == null ){
				return param;
			}
			pattern.ToString();

			// The main target must be in m_units. The button array is picked relative to the
			// player: the same lane gives center_button, and a LEFT target gives right_button from
			// CENTER and left_button from RIGHT.
			eLANETYPE targetlane = G.g_stageTask.m_units[G.g_stageTask.m_mainTarget].Lane;
			switch( targetlane ){
			case eLANETYPE.CENTER:
				switch( G.g_stageTask.m_myLane ){
				case eLANETYPE.CENTER:
					param = pattern.center_button;
					break;
				case eLANETYPE.LEFT:
					param = pattern.left_button;
					break;
				case eLANETYPE.RIGHT:
					param = pattern.right_button;
					break;
				}
				break;
			case eLANETYPE.LEFT:
				switch( G.g_stageTask.m_myLane ){
				case eLANETYPE.CENTER:
					param = pattern.right_button;
					break;
				case eLANETYPE.LEFT:
					param = pattern.center_button;
					break;
				case eLANETYPE.RIGHT:
					param = pattern.left_button;
					break;
				}
				break;
			case eLANETYPE.RIGHT:
				switch( G.g_stageTask.m_myLane ){
				case eLANETYPE.CENTER:
					param = pattern.left_button;
					break;
				case eLANETYPE.LEFT:
					param = pattern.right_button;
					break;
				case eLANETYPE.RIGHT:
					param = pattern.center_button;
					break;
				}
				break;
			}
			// Returns null when either lane is outside CENTER, LEFT and RIGHT, and callers treat
			// that as no pattern.
			return param;
		}


		// 射程圏内にいるか？
		private bool IsTargetPosition (byte LocalNpcID) {
			// An entry counts only if the unit exists and is targetable from the player's lane. A
			// boss or region unit must also have left the NORMAL weakness state.
			if (!G.g_stageTask.m_units.ContainsKey (LocalNpcID)) {
				return false;
			}
			UnitModel UnitModel = G.g_stageTask.m_units[LocalNpcID];
			if (!UnitModel.isTarget (G.g_stageTask.m_myLane)) {
				return false;
			}
			if (UnitModel.Param.NpcType == eNPCTYPE.BOSS || UnitModel.Param.IsRegion()) {
				if (UnitModel.Param.NowWeakStat == eWEAKNESSSTAT.NORMAL) {
					return false;
				}
			}

			return true;
		}

		private byte GetZakoTargePosition (UnitModel target) {
			// Maps a summon's position code to a button slot, where 0 means no slot, so slot 0
			// never holds a summon. Codes 9, 10 and 12 depend on the player's lane: 9 gives 3 from
			// CENTER, 5 from LEFT and 0 from RIGHT.
			byte targetpos = target.TargetPos;
			switch (targetpos) {
			case 17:
			case 33:
			case 65:
				return 7;
			case 18:
			case 34:
			case 66:
				return 8;
			case 20:
			case 36:
			case 68:
				return 6;
			case 9:
				switch (G.g_stageTask.m_myLane) {
				case eLANETYPE.CENTER:
					return 3;
				case eLANETYPE.LEFT:
					return 5;
				}
				break;
			case 10:
				switch (G.g_stageTask.m_myLane) {
				case eLANETYPE.CENTER:
					return 5;
				case eLANETYPE.RIGHT:
					return 3;
				}
				break;
			case 12:
				switch (G.g_stageTask.m_myLane) {
				case eLANETYPE.LEFT:
					return 3;
				case eLANETYPE.RIGHT:
					return 5;
				}
				break;
			case 67:
				break;
			}
			return 0;
		}

		// 操作対象になる敵の数を返却
		public override int GetSelectPartsNum () {

			int num = 0;

			byte[] patternparam = this.GetTargetPattern ();
			// Without a pattern it returns 0 and does not count summons either.
			if (patternparam == null) {
				return num;
			}

			// Counts the pattern slots that pass IsTargetPosition, then own-lane summons with a
			// nonzero slot, which mirrors what UpdatePartsButton turns on.
			for (byte i = 0; i < patternparam.Length; i++) {
				if (!this.IsTargetPosition (patternparam[i])) {
					continue;
				}
				num++;
			}

			if (m_zakos.Count > 0) {
				if (m_zakos.ContainsKey (G.g_stageTask.m_myLane)) {
					foreach (var item in m_zakos[G.g_stageTask.m_myLane]) {
						byte targetpos = GetZakoTargePosition (item);
						if (targetpos == 0) {
							continue;
						}
						num++;
					}
				}
			}
			return num;
		}

		public override int GetSelectPartsNum (List<UnitModel> enemies) {
			// Every listed unit counts, with no targetability check.
			return enemies.Count;
		}

		// 敵の更新
		public override void UpdatePartsButton () {
			TargetSelect.ClearButton ();

			byte[] patternparam = this.GetTargetPattern ();
			// Without a pattern the buttons stay cleared and summons are skipped as well.
			if (patternparam == null) {
				return;
			}

			// Button i is switched on or off by index and shows the unit whose id sits at
			// patternparam[i].
			for (byte i = 0; i < patternparam.Length; i++) {
				if (!this.IsTargetPosition (patternparam[i])) {
					TargetSelect.SetButtonActive (i, false);
					continue;
				}
				TargetSelect.SetButtonActive (i, true);
				TargetSelect.UpdateButton (i, G.g_stageTask.m_units[patternparam[i]]);
			}

			// Summons are applied after the pattern, so their slots (3, 5, 6, 7, 8) override
			// whatever the pattern set there.
			if (m_zakos.Count > 0) {
				if (m_zakos.ContainsKey (G.g_stageTask.m_myLane)) {
					foreach (var item in m_zakos[G.g_stageTask.m_myLane]) {
						byte targetpos = GetZakoTargePosition (item);
						if (targetpos == 0) {
							continue;
						}
						TargetSelect.SetButtonActive (targetpos, true);
						TargetSelect.UpdateButton (targetpos, item);
					}
				}
			}
		}

		public override void UpdatePartsButton (List<UnitModel> enemies) {
			TargetSelect.ClearButton ();

			// ターンチェンジ演出で表示されるentryなどの敵用
			for (byte i = 0; i < 9; i++) {
				TargetSelect.SetButtonActive (i, false);
			}
				
			foreach (var item in enemies) {
				// The slot is 3 + TargetPos, so TargetPos 2 lands on button 5.
				TargetSelect.SetButtonActive ((byte)(3 + item.TargetPos), true);
				TargetSelect.UpdateButton ((byte)(3 + item.TargetPos), item);
			}
				
			// A suggestion is made only when more than one part is shown.
			if (TargetSelect.GetPartsNum() > 1) {
				TargetSelect.UpdateSuggest ();
			}
		}


		public override void CleanupTarget () {
			// Removes the marker group created by CreateGazeMarker.
			G.g_stageTask.m_uiManager.remove (m_gazeMarker);
		}

		public override void SetActiveHp (bool flag) {
			if (m_bossgauge != null) {
				m_bossgauge.SetActive (flag);
			}
		}

		public override void UpdateBarrier (byte NpcID, float before, float after, bool isDamage, bool isAnim) {
			// Only unit 100 has a gauge, so other ids are ignored.
			if (NpcID != 100) {
				return;
			}
			m_bossgauge.UpdateBarrier (before, after, isDamage, isAnim);
		}

		public override void UpdateHp (byte NpcID, float hpratio, bool isheal, bool isanim, bool isHeavyBrow) {

			if (NpcID != 100) {
				return;
			}
			m_bossgauge.UpdateHp (hpratio, isheal, isanim, isHeavyBrow);
		}

		public override void InstantUpdateBossTired (float tiredratio) {
			// The instant variant passes false and false, while UpdateBossTired passes true and
			// forwards isHeavyBrow.
			m_bossgauge.UpdateTired (tiredratio, false, false);
		}

		public override void UpdateBossTired (float tiredratio, bool isHeavyBrow) {
			m_bossgauge.UpdateTired (tiredratio, true, isHeavyBrow);
		}

		public override void PlayFaintDirection () {
			m_bossgauge.PlayFaintDirection ();
		}
		public override void FaintRecover (float tiredratio) {
			m_bossgauge.FaintRecover (tiredratio);
		}

		public override void UpdateBossBuffs (UnitModel model) {

			// Buffs are shown only on boss stages and only for unit 100.
			if (!G.g_stageTask.IsBoss) {
				return;
			}
			if (model.LocalNpcID != 100) {
				return;
			}
			this.m_bossgauge.UpdateBuffs (model);
		}


		public override void AddSummonZako (UnitModel model) {
			// Summons are tracked only on boss stages.
			if (!G.g_stageTask.IsBoss) {
				return;
			}
			byte targetpos = model.TargetPos;
			// Codes 17/18/20 go to CENTER, 33/34/36 to LEFT and 65/66/68 to RIGHT. Codes 9, 10 and
			// 12 go to the player's current lane when it is one of the two listed, and 67 or any
			// other code is not stored. Adding the same unit twice stores it twice.
			switch (targetpos) {
			case 17:
			case 18:
			case 20:
				if (!m_zakos.ContainsKey (eLANETYPE.CENTER)) {
					m_zakos.Add (eLANETYPE.CENTER, new List<UnitModel> ());
				}
				m_zakos[eLANETYPE.CENTER].Add (model);
				break;
			case 33:
			case 34:
			case 36:
				if (!m_zakos.ContainsKey (eLANETYPE.LEFT)) {
					m_zakos.Add (eLANETYPE.LEFT, new List<UnitModel> ());
				}
				m_zakos[eLANETYPE.LEFT].Add (model);
				break;
			case 65:
			case 66:
			case 68:
				if (!m_zakos.ContainsKey (eLANETYPE.RIGHT)) {
					m_zakos.Add (eLANETYPE.RIGHT, new List<UnitModel> ());
				}
				m_zakos[eLANETYPE.RIGHT].Add (model);
				break;
			case 9:
				switch (G.g_stageTask.m_myLane) {
				case eLANETYPE.CENTER:
					if (!m_zakos.ContainsKey (eLANETYPE.CENTER)) {
						m_zakos.Add (eLANETYPE.CENTER, new List<UnitModel> ());
					}
					m_zakos[eLANETYPE.CENTER].Add (model);
					break;
				case eLANETYPE.LEFT:
					if (!m_zakos.ContainsKey (eLANETYPE.LEFT)) {
						m_zakos.Add (eLANETYPE.LEFT, new List<UnitModel> ());
					}
					m_zakos[eLANETYPE.LEFT].Add (model);
					break;
				}
				break;
			case 10:
				switch (G.g_stageTask.m_myLane) {
				case eLANETYPE.CENTER:
					if (!m_zakos.ContainsKey (eLANETYPE.CENTER)) {
						m_zakos.Add (eLANETYPE.CENTER, new List<UnitModel> ());
					}
					m_zakos[eLANETYPE.CENTER].Add (model);
					break;
				case eLANETYPE.RIGHT:
					if (!m_zakos.ContainsKey (eLANETYPE.RIGHT)) {
						m_zakos.Add (eLANETYPE.RIGHT, new List<UnitModel> ());
					}
					m_zakos[eLANETYPE.RIGHT].Add (model);
					break;
				}
				break;
			case 12:
				switch (G.g_stageTask.m_myLane) {
				case eLANETYPE.LEFT:
					if (!m_zakos.ContainsKey (eLANETYPE.LEFT)) {
						m_zakos.Add (eLANETYPE.LEFT, new List<UnitModel> ());
					}
					m_zakos[eLANETYPE.LEFT].Add (model);
					break;
				case eLANETYPE.RIGHT:
					if (!m_zakos.ContainsKey (eLANETYPE.RIGHT)) {
						m_zakos.Add (eLANETYPE.RIGHT, new List<UnitModel> ());
					}
					m_zakos[eLANETYPE.RIGHT].Add (model);
					break;
				}
				break;
			case 67:
				break;

			}
		}

		private void RemoveZakos (eLANETYPE lane, UnitModel model) {
			if (!m_zakos.ContainsKey (lane)) {
				return;
			}
			// Matches by LocalNpcID rather than by reference, and removes only the first match.
			UnitModel findModel = m_zakos[lane].Find (enemy => enemy.LocalNpcID == model.LocalNpcID);
			if (findModel == null) {
				return;
			}
			m_zakos[lane].Remove (findModel);
		}

		public override void RemoveSummonZako (UnitModel model) {
			if (!G.g_stageTask.IsBoss) {
				return;
			}
			byte targetpos = model.TargetPos;
			// Mirrors AddSummonZako. Codes 9, 10 and 12 resolve by the current m_myLane, so an
			// entry is found only if that lane still picks the list it was added to.
			switch (targetpos) {
			case 17:
			case 18:
			case 20:
				RemoveZakos (eLANETYPE.CENTER, model);
				break;
			case 33:
			case 34:
			case 36:
				RemoveZakos (eLANETYPE.LEFT, model);
				break;
			case 65:
			case 66:
			case 68:
				RemoveZakos (eLANETYPE.RIGHT, model);
				break;
			case 9:
				switch (G.g_stageTask.m_myLane) {
				case eLANETYPE.CENTER:
					RemoveZakos (eLANETYPE.CENTER, model);
					break;
				case eLANETYPE.LEFT:
					RemoveZakos (eLANETYPE.LEFT, model);
					break;
				}
				break;
			case 10:
				switch (G.g_stageTask.m_myLane) {
				case eLANETYPE.CENTER:
					RemoveZakos (eLANETYPE.CENTER, model);
					break;
				case eLANETYPE.RIGHT:
					RemoveZakos (eLANETYPE.RIGHT, model);
					break;
				}
				break;
			case 12:
				switch (G.g_stageTask.m_myLane) {
				case eLANETYPE.LEFT:
					RemoveZakos (eLANETYPE.LEFT, model);
					break;
				case eLANETYPE.RIGHT:
					RemoveZakos (eLANETYPE.RIGHT, model);
					break;
				}
				break;
			case 67:
				break;

			}
		}

		public override void SetAngryIcon (bool flag) {

			// Needs the gauge created by AddBossGauge.
			this.m_bossgauge.SetAngryIcon (flag);
		}
	}
}
