/*
 * Base for the enemy UI controllers: holds the TargetSelectController with its nine buttons. It
 * turns target decisions and changes into button colours, tweens, sounds and the target marker.
 * CreateTargetSelect must run before any method that uses TargetSelect. The gauge, gaze marker,
 * summon and button-filling hooks are virtual and do nothing here, and GetSelectPartsNum returns
 * 0, so each subclass supplies only what its stage needs.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using LANRIVEX.Units;
using LANRIVEX.Task;

namespace LANRIVEX.Controller{


	public abstract class EnemyUIControllerBase {
	

		protected TargetSelectController TargetSelect;

		public EnemyUIControllerBase () {}

		public void CreateTargetSelect (
			OnChangeTarget Delegate) {
		
			this.TargetSelect = new TargetSelectController ();
			// The controller reports decisions to G.g_stageTask.OnDecidedTarget, while each button
			// gets the Delegate passed in. If Initialize fails, no buttons are added.
			if (!this.TargetSelect.Initialize (G.g_stageTask.OnDecidedTarget)) {
				return;
			}
			
			// Creates buttons 0 to 8; one that fails to initialize is skipped and its slot stays
			// empty.
			for(byte i=0; i<9; i++){

				TargetButton button = new TargetButton ();
				if (!button.Initialize (i, Delegate)) {
					continue;
				}
				this.TargetSelect.AddPartsButton (i, button);
			}
		}

		// 敵 //

		// 時間の移行
		public void SetCommandInputTime (float inputtime) {

			this.TargetSelect.SetCommandInputTime (inputtime);

			// Arena stages and selections with at most one part get no suggestion.
			if (G.g_stageTask.IsArena) {
				return;
			}
			if (this.TargetSelect.GetPartsNum() <= 1) {
				return;
			}
			this.TargetSelect.UpdateSuggest ();
		}


		public void UpdateGauge (float time) {

			this.TargetSelect.UpdateGauge (time);

		}

		// 入力フェーズを終了
		public void EndCommandInput () {
			this.TargetSelect.EndCommandInput ();
		}


		public void SetActivePartsSelect (bool flag) {
			this.TargetSelect.SetShowPanel (flag);
		}


		// 敵を決定したとき
		public void TargetDecided (byte LocalNpcID) {

			TargetButton targetbutton = this.TargetSelect.GetPartsButtonFromNpcid (LocalNpcID);
			// An unknown unit id gets no sound and no highlight.
			if (targetbutton == null) {
				return;
			}

			G.audioManager.PlaySE (1000, eSOUNDPRIORITY.SYSTEM_SE);
			// A decision is shown in the CENTER lane colour with the fixed tween before the
			// controller is told.
			targetbutton.SetActiveLaneColor (eUILANE.CENTER, true);
			targetbutton.PlayTweenFixed (eUILANE.CENTER, true);
            TargetSelect.TargetDecided();
		}


		// 敵を変更
		public virtual void ChangeTarget (eUILANE uilane, byte oldtarget, byte newtarget) {

			// Either button may be missing, and each is updated only if found.
			TargetButton oldTargetButton = this.TargetSelect.GetPartsButtonFromNpcid (oldtarget);
			TargetButton newTargetButton = this.TargetSelect.GetPartsButtonFromNpcid (newtarget);

			if (oldTargetButton != null) {
				oldTargetButton.SetActiveLaneColor (uilane, false);
			}
			if (newTargetButton != null) {
				newTargetButton.SetActiveLaneColor (uilane, true);
			}

			// The CENTER lane also moves the target marker to the new unit and logs a warning when
			// that unit is not in m_units. Other lanes only play the selected tween.
			if (uilane == eUILANE.CENTER) {
				G.audioManager.PlaySE (1002, eSOUNDPRIORITY.SYSTEM_SE);

				if (G.g_stageTask.m_units.ContainsKey (newtarget)) {
					this.TargetSelect.SetTargetMarker (G.g_stageTask.m_units[newtarget]);
				} else {
					TriLogger.LogW ("---- no target:" + newtarget);
				}
			} else {

				if (newTargetButton != null) {
					newTargetButton.PlayTweenSelected (uilane);
				}
			}
		}

		// プレイヤーで対象選択したときに発動
		public void FixedTarget (
			eUILANE uilane,
			byte target) {

			// Like TargetDecided but for any lane, without the sound and without notifying the
			// controller.
			TargetButton targetbutton = this.TargetSelect.GetPartsButtonFromNpcid (target);
			if (targetbutton == null) {
				return;
			}

			targetbutton.SetActiveLaneColor (uilane, true);
			targetbutton.PlayTweenFixed (uilane, true);

		}

		public List<byte> GetBossNpcidList () {
			return this.TargetSelect.GetBossNpcidList ();
		}

		public List<byte> GetZakoNpcidList () {
			return this.TargetSelect.GetZakoNpcidList ();
		}


		// ---------------------------------------------------- //
		// 汎用処理 //

		public virtual void CreateGazeMarker () {}
		public virtual void SetGazeMarkerTarget (UnitModel model) {}
		public virtual void SetActiveGazeMarker (bool flag) {}

		// 操作対象になる敵の数を返却
		public virtual int GetSelectPartsNum () {
			return 0;
		}
		public virtual int GetSelectPartsNum (List<UnitModel> enemies) {
			return 0;
		}

		public virtual void UpdatePartsButton () {}
		public virtual void UpdatePartsButton (List<UnitModel> enemies) {}
		public virtual void UpdatePartsButton (TeamInfo enemies) {}
		public virtual void CommandDecided () {}



		// ボス関係 //

		public virtual void AddBossGauge (UnitModel model) {}
		public virtual void SetActiveHp (bool flag) {}
		public virtual void UpdateHp (byte NpcID,float hpratio, bool isheal, bool isanim, bool isHeavyBrow) {}
		public virtual void UpdateBarrier (byte NpcID,float before, float after, bool isDamage, bool isAnim){}
		public virtual void PlayFaintDirection () {}
		public virtual void InstantUpdateBossTired (float tiredratio) {}
		public virtual void UpdateBossTired (float tiredratio,bool isHeavyBrow) {}

		public virtual void SetAngryIcon (bool flag) {}
		public virtual void FaintRecover (float tiredratio){}


		public virtual void UpdateBossBuffs (UnitModel model) {}





		// 召喚ザコ処理 //
		public virtual void AddSummonZako (UnitModel model) {}
		public virtual void RemoveSummonZako (UnitModel model) {}

		public virtual void CleanupTarget () {}
	}


}
