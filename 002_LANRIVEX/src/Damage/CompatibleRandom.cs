/*
 * Hands out damage-calculation random numbers from a MersenneTwister chosen on each call. It uses
 * the current turn's source when the stage task has one, and a static fallback seeded from the
 * tick count otherwise.
 */
namespace Damage
{
    /// <summary>
    /// ダメージ計算用の乱数。バトル中はターン毎の乱数(CurrentTurnInfo.m_Random)を使う
    /// </summary>
    public static class CompatibleRandom
    {
        private static MersenneTwister defaultRandom = new MersenneTwister(System.Environment.TickCount);

        private static MersenneTwister Source
        {
            get
            {
                // This is checked on every call, so numbers drawn outside a turn do not advance
                // the turn's source. The fallback's results differ from run to run.
                if (G.g_stageTask != null && G.g_stageTask.m_CurrentTurnInfo != null && G.g_stageTask.m_CurrentTurnInfo.m_Random != null)
                {
                    return G.g_stageTask.m_CurrentTurnInfo.m_Random;
                }
                return defaultRandom;
            }
        }

        /// <summary>
        /// 0以上1未満
        /// </summary>
        public static double rand()
        {
            return Source.NextDouble();
        }

        /// <summary>
        /// min以上max未満
        /// </summary>
        public static double rand(double min, double max)
        {
            // A [0,1) draw is scaled onto the range: rand(2, 5) with a draw of 0.5 gives 2 + 3 ×
            // 0.5 = 3.5.
            return min + (max - min) * Source.NextDouble();
        }
    }
}
