/*
 * Builds the turn for the ZAKO phase type as an ordered list of phase objects added to the
 * inherited m_phase. The turn steps follow one fixed order. Setup and command input come first,
 * then pre-battle effects, the attacks, ongoing damage or healing, barriers, and finally turn
 * finish and next-turn info.
 */
using UnityEngine;

namespace LANRIVEX.Task
{
    public class ZakoBattle : Phase
    {
		public ZakoBattle() : base(ePHASETYPE.ZAKO) { }

        public override void Initialize()
		{
			m_phase.Add(new LANRIVEX.Phase.Initialize());
			m_phase.Add(new LANRIVEX.Phase.TurnStart());
			m_phase.Add(new LANRIVEX.Phase.TargetSelect());
			m_phase.Add(new LANRIVEX.Phase.PlayerCommandInput());
			m_phase.Add(new LANRIVEX.Phase.EnemyCommandInput());
			m_phase.Add(new LANRIVEX.Phase.TurnEnd());
			//ターンバトル前の付与
			m_phase.Add(new LANRIVEX.Phase.Rebirth());
			m_phase.Add(new LANRIVEX.Phase.BuffHeal());
			m_phase.Add(new LANRIVEX.Phase.Taunt());
			m_phase.Add(new LANRIVEX.Phase.Guard());
			m_phase.Add(new LANRIVEX.Phase.Shield());	//盾付与
			m_phase.Add(new LANRIVEX.Phase.Debuff());
			//ターンバトル
			m_phase.Add(new LANRIVEX.Phase.PlayerAttack());
			// Apraxia sits between the player and enemy attacks, so it comes after the player acts
			// and before the enemy does.
			m_phase.Add(new LANRIVEX.Phase.Apraxia());
			m_phase.Add(new LANRIVEX.Phase.EnemyAttack());
			//ターンバトル後の効果処理
			m_phase.Add(new LANRIVEX.Phase.DotHot(2));//持続ダメージ回復(ターン終了時消滅用)2
			m_phase.Add(new LANRIVEX.Phase.DotHot(1));//持続ダメージ回復(ターン経過で減算する用)1
			//ターンバトル後の付与
			m_phase.Add(new LANRIVEX.Phase.Barrier());
			//終了
			m_phase.Add(new LANRIVEX.Phase.FinishTurn());
			m_phase.Add(new LANRIVEX.Phase.UpdateNextTurnInfo());
		}
    }

}
