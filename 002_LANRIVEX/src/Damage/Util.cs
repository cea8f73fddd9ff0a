/*
 * Decides whether a player in a given lane can target an enemy, using the enemy's reach lane or,
 * when that is LANE_NONE, the enemy's own lane.
 */
namespace Damage
{
    /// <summary>
    /// 戦闘の判定
    /// </summary>
    public static class Util
    {
        /// <summary>
        /// プレイヤーのレーンから敵を狙えるか。reachLane (Consts.LANE_*) は敵を狙えるレーンで、
        /// LANE_NONE なら敵のいるレーン。全体 (LANE_WHOLE) はどのレーンからも狙える
        /// </summary>
        public static bool Targetable(byte playerLane, byte reachLane, byte enemyLane)
        {
            byte lane = reachLane == Consts.LANE_NONE ? enemyLane : reachLane;
            switch (lane)
            {
                case Consts.LANE_WHOLE:
                    return true;
                case Consts.LANE_CENTER_LEFT:
                    return playerLane == Consts.LANE_CENTER || playerLane == Consts.LANE_LEFT;
                case Consts.LANE_CENTER_RIGHT:
                    return playerLane == Consts.LANE_CENTER || playerLane == Consts.LANE_RIGHT;
                case Consts.LANE_LEFT_RIGHT:
                    return playerLane == Consts.LANE_LEFT || playerLane == Consts.LANE_RIGHT;
            }
            // Any single lane needs an exact match: with reach LANE_NONE and the enemy in
            // LANE_LEFT, only a player in LANE_LEFT can target it.
            return playerLane == lane;
        }
    }
}
