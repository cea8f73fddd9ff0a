/*
 * Battle state that CommandSelector.Select reads to pick an auto skill; it holds data only, and
 * the HP map starts empty.
 */
using System.Collections.Generic;
using LANRIVEX.Tables;

namespace LANRIVEX.Controller
{
    /// <summary>
    /// オートでスキルを選ぶ時の戦況
    /// </summary>
    public class CommandSelectorArgs
    {
        /// <summary>
        /// Key into CommandSelector's per-enemy mark priorities. An ID with no registered list
        /// makes damage skills rank by power only.
        /// </summary>
        public byte TargetLocalNpcId;
        public eMARKCATEGORY BeforeNpcSkillMarkCategory;
        public eEFFECTTYPE BeforeNpcSkillEffectType;

        /// <summary>
        /// 狙っている部位が反撃してくる
        /// </summary>
        public bool IsTargetCounterRegion;

        /// <summary>
        /// 仲間と違う部位を狙っている
        /// </summary>
        public bool IsTargetDifferentOtherUser;

        /// <summary>
        /// キャラクタ毎の残りHPの割合
        /// </summary>
        public Dictionary<byte, double> HpRatios = new Dictionary<byte, double>();

        public byte TierId;
        public byte RemainTurn;
        public int Tiredness;
        public float BossHpRatio;

        /// <summary>
        /// ボスが溜め技を撃つターン
        /// </summary>
        public bool IsChargeAttackTurn;

        /// <summary>
        /// ボスが気絶している
        /// </summary>
        public bool IsFaint;
    }
}
