/*
 * An obelisk unit built on MonsterModel. Damaged, Dot and Healed each change HP through Param,
 * then push the new HP ratio to the enemy list, the arena obelisk HP buff, the battle status and
 * the PvP gauge. The gauge is red for the enemy obelisk and blue otherwise. BreakStat holds the
 * current break level; Faint, CheckBreakStat and SetLayerForArena set it. Each of them then calls
 * ChangeBreakStat to show the matching Breaks object and idle motion.
 */
using UnityEngine;

using LANRIVEX;

namespace LANRIVEX.Units
{
	public class ObeliskModel : MonsterModel {
		/// <summary>
		/// Starts at BREAK0 and is read only by ChangeBreakStat, so a new value shows only after
		/// that call.
		/// </summary>
		private eBreakType BreakStat = eBreakType.BREAK0;

		public ObeliskModel(eLANETYPE lane, byte localNpcId, LANRIVEX.Tables.Npc record) :
			base(lane, localNpcId, record) {
		}

		//弱体状態移行する度数OPを決める
		private eBreakType GetNowBreakStat() {
			// Faint plus NORMAL or VITAL gives BREAK1, and so does WEAK without faint. Faint plus
			// WEAK or FATAL gives BREAK2, and so does VITAL without faint. Any other pair, such as
			// NORMAL or FATAL without faint, gives BREAK0.
			if ((IsFaint() && Param.NowWeakStat == eWEAKNESSSTAT.NORMAL) ||
				(IsFaint() && Param.NowWeakStat == eWEAKNESSSTAT.VITAL) ||
				(!IsFaint() && Param.NowWeakStat == eWEAKNESSSTAT.WEAK)) {
				return eBreakType.BREAK1;
			} else if ((IsFaint() && Param.NowWeakStat == eWEAKNESSSTAT.WEAK) ||
				(IsFaint() && Param.NowWeakStat == eWEAKNESSSTAT.FATAL) ||
				(!IsFaint() && Param.NowWeakStat == eWEAKNESSSTAT.VITAL)) {
				return eBreakType.BREAK2;
			} else {
				return eBreakType.BREAK0;
			}
		}

		private void ChangeBreakStat() {
			// Exactly one of the three break objects stays active. The idle motion is replaced
			// only when it is not FAINT, so a fainting pose is never overridden here.
			switch (BreakStat) {
			case eBreakType.BREAK0:
				Breaks[eBreakType.BREAK0].SetActive(true);
				Breaks[eBreakType.BREAK1].SetActive(false);
				Breaks[eBreakType.BREAK2].SetActive(false);

				if (GetIdleMotion() != eUNITMOTION.FAINT) {
					SetIdleMotion(eUNITMOTION.IDLE);
				}
				break;

			case eBreakType.BREAK1:
				Breaks[eBreakType.BREAK0].SetActive(false);
				Breaks[eBreakType.BREAK1].SetActive(true);
				Breaks[eBreakType.BREAK2].SetActive(false);
				
				if (GetIdleMotion() != eUNITMOTION.FAINT) {
					SetIdleMotion(eUNITMOTION.BREAK_IDLE0);
				}
				break;

			case eBreakType.BREAK2:
				Breaks[eBreakType.BREAK0].SetActive(false);
				Breaks[eBreakType.BREAK1].SetActive(false);
				Breaks[eBreakType.BREAK2].SetActive(true);

				if (GetIdleMotion() != eUNITMOTION.FAINT) {
					SetIdleMotion(eUNITMOTION.BREAK_IDLE1);
				}
				break;
			}
		}
		
		public override uint Damaged(uint damage) {
			// A zero hit returns at once, with no display or motion update.
			if (0 == damage)
				return 0;

			uint shotdamage = base.BarrierDamaged(damage);
			if (shotdamage <= 0)
				return 0;

			// The ratio is captured before Param.Damaged so the HP buff component receives both
			// the old and the new ratio.
			float old = Param.LeftHpRatio();

			uint result = Param.Damaged(shotdamage);

			//表示更新
			G.g_stageTask.m_enemies.UpdateHp(this.LocalNpcID, Param.LeftHpRatio(), false, true, Param.IsHeavyBlow(shotdamage));
			G.g_stageTask.ArenaObeliskHpBuff.arenaObeliskComponent.hpBuffComponent.UpdateHp(old, Param.LeftHpRatio(), false);

			if (IsNormalMotion())
			{
				// A hit whose DamageRatio is 0.05 or more plays KNOCKOUT; for example, 0.04 plays
				// DAMAGE. Either motion plays only while the unit is in a normal motion.
				if(Param.DamageRatio(shotdamage) >= 0.05f) {
					m_motion.Play(eUNITMOTION.KNOCKOUT, 0.25f);
				} else {
					m_motion.Play(eUNITMOTION.DAMAGE, 0.25f);
				}
			}

			//BattleStatusのゲージ表示
			BattleHeaderPvPComponent.eTeamColor color = BattleHeaderPvPComponent.eTeamColor.BLUE;
			if(LocalNpcID == G.g_stageTask.GetEnemyObelisk()) {
				color = BattleHeaderPvPComponent.eTeamColor.RED;
				G.g_stageTask.BattleHeader.BattleStatus.UpdateEnemyObeliskHp(Param.LeftHpRatio());
			} else {
				G.g_stageTask.BattleHeader.BattleStatus.UpdateObeliskHp(Param.LeftHpRatio());
			}
			G.g_stageTask.BattleHeader.UpdatePvPGauge(color, Param.LeftHpRatio());

			// Only direct damage moves the unit to DYING; Dot has no such step.
			if (Param.Hp <= 0) 
			{
				State = eUNITSTATE.DYING;			
			}

			return result;
		}

		public override uint Dot(uint damage)
		{
			// Unlike Damaged, this also returns 0 when HP is already at or below zero, so a dead
			// obelisk takes no further ticks or display updates.
			if (0 == damage
			 || Param.Hp <= 0)
				return 0;

			uint shotdamage = base.BarrierDamaged(damage);
			if (shotdamage <= 0)
				return 0;

			float old = Param.LeftHpRatio();
			uint result = Param.Dot(shotdamage);

			//敵の表示更新
			G.g_stageTask.m_enemies.UpdateHp(this.LocalNpcID, Param.LeftHpRatio(), false, true, Param.IsHeavyBlow(shotdamage));
			G.g_stageTask.ArenaObeliskHpBuff.arenaObeliskComponent.hpBuffComponent.UpdateHp(old, Param.LeftHpRatio(), false);
			if (IsNormalMotion())
			{
				if(Param.DamageRatio(shotdamage) >= 0.05f) {
					m_motion.Play(eUNITMOTION.KNOCKOUT, 0.25f);
				} else {
					m_motion.Play(eUNITMOTION.DAMAGE, 0.25f);
				}
			}

			//BattleStatusのゲージ表示
			BattleHeaderPvPComponent.eTeamColor color = BattleHeaderPvPComponent.eTeamColor.BLUE;
			if(LocalNpcID == G.g_stageTask.GetEnemyObelisk()) {
				color = BattleHeaderPvPComponent.eTeamColor.RED;
				G.g_stageTask.BattleHeader.BattleStatus.UpdateEnemyObeliskHp(Param.LeftHpRatio());
			} else {
				G.g_stageTask.BattleHeader.BattleStatus.UpdateObeliskHp(Param.LeftHpRatio());
			}
			G.g_stageTask.BattleHeader.UpdatePvPGauge(color, Param.LeftHpRatio());

			return result;
		}
		
		public override void Healed(uint healpoint)
		{
			if (0 == healpoint)
				return;

			// Captured before base.Healed so the buff component sees the ratio before and after
			// healing.
			float old = Param.LeftHpRatio();
			base.Healed(healpoint);

			//敵の表示更新
			G.g_stageTask.m_enemies.UpdateHp(this.LocalNpcID, Param.LeftHpRatio(), true, true, false);
			G.g_stageTask.ArenaObeliskHpBuff.arenaObeliskComponent.hpBuffComponent.UpdateHp(old, Param.LeftHpRatio(), true);

			//BattleStatusのゲージ表示
			BattleHeaderPvPComponent.eTeamColor color = BattleHeaderPvPComponent.eTeamColor.BLUE;
			if(LocalNpcID == G.g_stageTask.GetEnemyObelisk()) {
				color = BattleHeaderPvPComponent.eTeamColor.RED;
				G.g_stageTask.BattleHeader.BattleStatus.UpdateEnemyObeliskHp(Param.LeftHpRatio());
			} else {
				G.g_stageTask.BattleHeader.BattleStatus.UpdateObeliskHp(Param.LeftHpRatio());
			}
			G.g_stageTask.BattleHeader.UpdatePvPGauge(color, Param.LeftHpRatio());
		}
		
		protected override LANRIVEX.Tables.Tier GetTierTable() {
			// Returns null when no stage task exists; otherwise the tier comes from the stage's
			// obelisk entry for this local ID.
			if(G.g_stageTask == null) {
				return null;
			}
			return G.g_stageTask.GetObelisk(LocalNpcID).Tier;
		}

		public override void Faint() {
			//ひるみ設定フラグを立てる
			SetFaint();
			// Only the enemy obelisk changes the field's target colour to FAINT.
			if(LocalNpcID == G.g_stageTask.GetEnemyObelisk()) {
				G.g_stageTask.m_fieldModel.SetTargetColor(LANRIVEX.Fields.eBGCOLOR.FAINT);
			}

			//弱体状態の確認
			switch (Param.NowWeakStat) {
			case eWEAKNESSSTAT.NORMAL:
				G.g_stageTask.m_LeadLog.Add(new LANRIVEX.Controller.LeadLogArgs(LANRIVEX.Tables.String.ConvertString(75778u), null));
				BreakStat = eBreakType.BREAK1;
				break;

			case eWEAKNESSSTAT.WEAK:
				G.g_stageTask.m_LeadLog.Add(new LANRIVEX.Controller.LeadLogArgs(LANRIVEX.Tables.String.ConvertString(75779u), null));
				BreakStat = eBreakType.BREAK2;
				break;
			}

			ChangeBreakStat();
		}

		public override void SetLayerForArena(ChangeLayer.eLAYER model, ChangeLayer.eLAYER shadow) {
			ChangeLayer.Change(UnitObject, model, true);

			ShadowComponent s = UnitObject.GetComponent<ShadowComponent>();
			// Without a ShadowComponent the method returns here, so the break display is not reset
			// to BREAK0.
			if(s == null) {
				return;
			}
			ChangeLayer.Change(s.m_shadow, shadow, true);

			//移行前は休の表示だけ
			BreakStat = eBreakType.BREAK0;
			ChangeBreakStat();
		}

		public override void CheckBreakStat() {
			// Recomputes the break level from the current faint flag and weak state, then shows
			// it.
			BreakStat = GetNowBreakStat();
			ChangeBreakStat();
		}
	}
}
