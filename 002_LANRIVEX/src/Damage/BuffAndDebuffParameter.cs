/*
 * Holds one buff or debuff as five public fields. The copy constructor copies all five, so a copy
 * can be changed without touching its source.
 */
namespace Damage
{
    /// <summary>
    /// バフ・デバフ1件分のパラメータ
    /// </summary>
    public class BuffAndDebuffParameter
    {
        /// <summary>
        /// エフェクトタイプ
        /// </summary>
        public byte EffectType;

        /// <summary>
        /// 残りターン数
        /// </summary>
        public byte ActionCount;

        /// <summary>
        /// 引数1 (効果量・発動者など効果によって異なる)
        /// </summary>
        public uint Arg1;

        /// <summary>
        /// 引数2 (効果量・ボス本体へのダメージなど効果によって異なる)
        /// </summary>
        public uint Arg2;

        /// <summary>
        /// 解除できるならtrue
        /// </summary>
        public bool Cancelable = true;

        public BuffAndDebuffParameter()
        {
        }

        /// <summary>
        /// コピーを作る (nullなら空)
        /// </summary>
        public BuffAndDebuffParameter(BuffAndDebuffParameter source)
        {
            // A null source returns before any copy, leaving the defaults: EffectType,
            // ActionCount, Arg1 and Arg2 at zero and Cancelable true.
            if (source == null)
            {
                return;
            }
            EffectType = source.EffectType;
            ActionCount = source.ActionCount;
            Arg1 = source.Arg1;
            Arg2 = source.Arg2;
            Cancelable = source.Cancelable;
        }

        public override string ToString()
        {
            // Example: EffectType 3, ActionCount 2, Arg1 100, Arg2 0 and Cancelable true give
            // "[3,2,100,0,True]".
            return "[" + EffectType + "," + ActionCount + "," + Arg1 + "," + Arg2 + "," + Cancelable + "]";
        }
    }
}
