/*
 * Gathers units for a continuing-effect check, either as plain targets or as guardian→guarded
 * pairs, and merges them into one list for shield processing. The two add methods can be called in
 * any order and any number of times before ShieldUnitParameters. The result depends only on what
 * has been added so far.
 */
using System.Collections.Generic;
using System.Linq;

namespace Damage
{
    public class ContinuanceDecisionUnitParameterManager
    {
        /// <summary>
        /// ターゲット
        /// </summary>
        private List<UnitParameter> targets;

        /// <summary>
        /// 見捨てる者（key）と見捨てられた者（value）
        /// </summary>
        public Dictionary<UnitParameter, UnitParameter> guardianAndGuardeds;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ContinuanceDecisionUnitParameterManager()
        {
            targets = new List<UnitParameter>();
            guardianAndGuardeds = new Dictionary<UnitParameter, UnitParameter>();
        }

        /// <summary>
        /// 持続中判定対象用のユニットを追加
        /// </summary>
        /// <param name="target"></param>
        public void AddTarget(UnitParameter target)
        {
            // Duplicates are accepted here; they are removed only when the merged list is built.
            targets.Add(target);
        }

        /// <summary>
        /// 見捨てる者・見捨てられた者を登録する
        /// </summary>
        /// <param name="guardian">見捨てる者</param>
        /// <param name="guarded">見捨てられる者</param>
        public void AddGuardianAndGuarded(UnitParameter guardian, UnitParameter guarded)
        {
            // Indexer assignment, so registering the same guardian again replaces its earlier
            // guarded unit instead of throwing; each guardian maps to at most one guarded unit.
            guardianAndGuardeds[guardian] = guarded;
        }

        /// <summary>
        /// シールドを実行するユニットのリストを返す
        /// </summary>
        /// <returns></returns>
        public List<UnitParameter> ShieldUnitParameters()
        {
            List<UnitParameter> result = new List<UnitParameter>();
            result.AddRange(targets);
            result.AddRange(guardianAndGuardeds.Keys);
            result.AddRange(guardianAndGuardeds.Values);
            // Order is targets, then guardians, then guarded units; Distinct keeps the first
            // occurrence, so a unit that is both a target and a guardian appears once, in its
            // target position.
            return result.Distinct().ToList();
        }
    }
}
