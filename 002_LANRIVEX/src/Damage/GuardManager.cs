/*
 * Records which player shields each target, for one effect at a time. DecideGuardian picks the
 * first guarding player from the target's guardian list and notifies the listener; IsGuardOccurred
 * and GetGuardian then answer from that record. Initialize must set the unit manager before any
 * guardian can be found, and ChangeToSub clears the record so the sub effect decides afresh.
 */
using System.Collections.Generic;

namespace Damage
{
    /// <summary>
    /// ガード管理クラス。1アクションの中で、かばわれる者とかばう者の組を決める
    /// </summary>
    class GuardManager
    {
        private UnitParameterManager unitManager;
        private IGuardListener guardListener;

        /// <summary>
        /// かばわれる者(key)とかばう者(value)。メインとサブで別に決める
        /// </summary>
        private Dictionary<UnitParameter, UnitParameter> guardians = new Dictionary<UnitParameter, UnitParameter>();

        public void Initialize(UnitParameterManager unitManager)
        {
            this.unitManager = unitManager;
            guardians.Clear();
        }

        public void SetGuardListener(IGuardListener listener)
        {
            guardListener = listener;
        }

        /// <summary>
        /// サブ効果に切り替える
        /// </summary>
        public void ChangeToSub()
        {
            guardians.Clear();
        }

        /// <summary>
        /// 対象をかばう者を決める。ガード中の生きている者のうち、先に登録された者がかばう
        /// </summary>
        public void DecideGuardian(UnitParameter target)
        {
            // The first decision for a target stands until the record is cleared, so repeat calls
            // neither rescan nor notify again.
            if (guardians.ContainsKey(target))
            {
                return;
            }
            PlayerUnitParameter player = target as PlayerUnitParameter;
            if (player == null || unitManager == null)
            {
                return;
            }
            // Only non-null players with IsGuarding set qualify. If none does, nothing is stored,
            // and a later call scans again.
            foreach (byte id in player.Guardians)
            {
                PlayerUnitParameter guardian = unitManager.Player(id);
                if (guardian == null || !guardian.IsGuarding)
                {
                    continue;
                }
                guardians[target] = guardian;
                if (guardListener != null)
                {
                    guardListener.guardianDecided(guardian.LocalNpcId, target.LocalNpcId);
                }
                return;
            }
        }

        public bool IsGuardOccurred(UnitParameter target)
        {
            return guardians.ContainsKey(target);
        }

        /// <summary>
        /// かばう者。ガードが起きていなければ対象自身
        /// </summary>
        public UnitParameter GetGuardian(UnitParameter target)
        {
            UnitParameter guardian;
            if (guardians.TryGetValue(target, out guardian))
            {
                return guardian;
            }
            return target;
        }
    }
}
