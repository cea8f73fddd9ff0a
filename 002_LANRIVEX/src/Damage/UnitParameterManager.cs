/*
 * Holds a battle's players and enemies in separate lists, finds units by localNpcId and runs the
 * turn-end buff and debuff update for each side.
 */
using System.Collections.Generic;

namespace Damage
{
    /// <summary>
    /// ユニットパラメータ管理クラス
    /// </summary>
    public class UnitParameterManager
    {
        private List<PlayerUnitParameter> players = new List<PlayerUnitParameter>();
        private List<EnemyUnitParameter> enemies = new List<EnemyUnitParameter>();

        public List<PlayerUnitParameter> Players { get { return players; } }
        public List<EnemyUnitParameter> Enemies { get { return enemies; } }

        /// <summary>
        /// ボス本体 (いなければnull)
        /// </summary>
        public EnemyUnitParameter BossBody
        {
            // Searches the enemy list on each access and returns the first boss body found.
            get { return enemies.Find(e => e.IsBossBody()); }
        }

        public UnitParameter Get(byte localNpcId)
        {
            // Players are searched first, so an id present on both sides returns the player; null
            // when neither side has it.
            UnitParameter unit = Player(localNpcId);
            if (unit != null)
            {
                return unit;
            }
            return Enemy(localNpcId);
        }

        public PlayerUnitParameter Player(byte localNpcId)
        {
            return players.Find(p => p.LocalNpcId == localNpcId);
        }

        public EnemyUnitParameter Enemy(byte localNpcId)
        {
            return enemies.Find(e => e.LocalNpcId == localNpcId);
        }

        /// <summary>
        /// ターン終了時の敵のバフ・デバフ更新
        /// </summary>
        public void UpdateEnemiesBuffsAndDebuffs(DamageInfo damageInfo)
        {
            // The body is found once before the loop, so every enemy passes part of its bleed or
            // poison to the same body; the body passes itself, which UpdateBuffsAndDebuffs
            // ignores.
            EnemyUnitParameter boss = BossBody;
            foreach (EnemyUnitParameter enemy in enemies)
            {
                enemy.UpdateBuffsAndDebuffs(damageInfo, boss);
            }
        }

        /// <summary>
        /// ターン終了時のプレイヤーのバフ・デバフ更新
        /// </summary>
        public void UpdatePlayersBuffsAndDebuffs(DamageInfo damageInfo)
        {
            foreach (PlayerUnitParameter player in players)
            {
                // Players pass null, so their bleed and poison never pass damage on to anyone.
                player.UpdateBuffsAndDebuffs(damageInfo, null);
            }
        }
    }
}
