/*
 * Clears barriers at turn end. Awake calls TurnEndBarrier on every character of each controller
 * from GetPlayersController and on every unit in the enemy group list; nothing is left to wait
 * for, so IsFinished returns true immediately.
 */
namespace LANRIVEX.Phase
{
    /// <summary>
    /// バリアを消す処理
    /// </summary>
    public class Barrier : PhaseBase
    {
        public void Awake()
        {
            foreach (var player in G.g_stageTask.GetPlayersController())
            {
                foreach (var character in player.characters.Values)
                {
                    character.TurnEndBarrier();
                }
            }

            foreach (var enemy in G.g_stageTask.m_enemyGroupList)
            {
                enemy.TurnEndBarrier();
            }
        }

        public void LateUpdate()
        {
        }

        public bool IsFinished()
        {
            return true;
        }
    }
}
