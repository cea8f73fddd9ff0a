/*
 * Runs a battle as a looping sequence of PhaseBase steps. A subclass fills m_phase in Initialize,
 * and m_currentPhaseIndex selects the current step. Start and Next call Awake on the step they
 * move to, LateUpdate forwards each frame to the current step, and IsFinished reports whether it
 * is done. Next wraps from the last step back to index 0. Initialize must run before any other
 * call, or the index reads from an empty list and throws.
 */
using UnityEngine;
using System.Collections.Generic;

namespace LANRIVEX.Task
{
    public abstract class Phase
    {
        /// <summary>
        /// Always 0 after construction; only Next and the Skip overloads change it.
        /// </summary>
        protected int		m_currentPhaseIndex;
        protected List<LANRIVEX.Phase.PhaseBase> m_phase;

        /// <summary>
        /// The phase type argument is not stored here.
        /// </summary>
        public Phase(ePHASETYPE phaseType)
        {
            //フェーズ初期化
            m_currentPhaseIndex = 0;
            
            //フェーズリストを作る
            m_phase = new List<LANRIVEX.Phase.PhaseBase>();
        }

        public abstract void Initialize();

        public void Start()
        {
            GetCurrentPhase().Awake();	//最初のフェーズを実行
        }

        /// <summary>
        /// 現在のフェーズを取得
        /// </summary>
        /// <returns></returns>
        protected LANRIVEX.Phase.PhaseBase GetCurrentPhase()
        {
            // Indexes the list directly, so an out-of-range index throws.
            return m_phase[m_currentPhaseIndex];
        }

        /// <summary>
        /// 現在のフェーズの更新関数
        /// </summary>
        public void LateUpdate()
        {
            LANRIVEX.Phase.PhaseBase phase = GetCurrentPhase();
            phase.LateUpdate();
        }

        /// <summary>
        /// 現在実行中のフェーズが引数の型名と一致するかどうかを返す
        /// </summary>
        /// <param name="type">型名</param>
        /// <returns>一致したらtrue、しなかったらfalse</returns>
        public bool IsNowPhase(System.Type type)
        {
            // Compares exact runtime types, so a step of a derived class does not match its base
            // type.
            if (GetCurrentPhase().GetType() == type) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 現在のフェーズが終了していいるか
        /// </summary>
        /// <returns><c>true</c>, if finished was ised, <c>false</c> otherwise.</returns>
        public bool IsFinished()
        {
            LANRIVEX.Phase.PhaseBase phase = GetCurrentPhase();
            return phase.IsFinished();
        }

        /// <summary>
        /// 現在のフェーズが終了しているか
        /// </summary>
        /// <returns><c>IsFinished</c>, 終了状態なら<c>true</c> それ以外なら<c>false</c>.</returns>
        public bool IsFinished(System.Type type)
        {
            // Returns false when a different step is current, even if that step has finished.
            if (GetCurrentPhase().GetType() != type)
            {
                return false;
            }

            LANRIVEX.Phase.PhaseBase phase = GetCurrentPhase();
            return phase.IsFinished();
        }

        /// <summary>
        /// 次のフェーズを実行する
        /// </summary>
        public void Next()
        {
            // With 3 steps at index 2, the index becomes 3, which is not below the count, so it
            // wraps to 0 and the first step is awakened again.
            ++m_currentPhaseIndex;
            if( m_currentPhaseIndex >= m_phase.Count )
            {
                m_currentPhaseIndex = 0;		//ターン終了フェーズに戻す
            }

            GetCurrentPhase().Awake();
        }

        /// <summary>
        /// フェーズをスキップして初期フェーズを実行する
        /// </summary>
        public void Skip()
        {
            // Only moves the index; Awake is not called, so the step at index 0 starts only on a
            // later Start or Next.
            m_currentPhaseIndex = 0;	//フェーズをスキップ
            return;
        }

        /// <summary>
        /// フェーズをスキップして指定フェーズを実行する
        /// </summary>
        public void Skip(System.Type type)
        {
            m_currentPhaseIndex = 0;	//フェーズをスキップ

            // Counts up to the first step whose exact type matches. For example, in [A, B, C],
            // Skip(typeof(C)) leaves index 2. As with Skip(), the step is not awakened.
            foreach (var phase in m_phase) {
                if (phase.GetType () == type) {
                    break;
                }
                ++m_currentPhaseIndex;
            }
        }
    }
}
