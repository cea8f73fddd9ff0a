/*
 * Builds the arena target-selection buttons for the enemy team. Button slots 0 to 8 are first
 * cleared and hidden. Each living front-line enemy in the center, left and right lanes then gets
 * button 1, 0 or 2, and the enemy obelisk gets button 4. Once the player's command is decided, the
 * chosen target is locked.
 */
using LANRIVEX.Task;
using LANRIVEX.Units;

namespace LANRIVEX.Controller
{
    /// <summary>
    /// アリーナの狙う相手の選択: 相手チームの前衛3人 (左・中央・右のボタン) とオベリスク
    /// </summary>
    public class ArenaEnemyUIController : EnemyUIControllerBase
    {
        /// <summary>
        /// オベリスクのボタン
        /// </summary>
        private const byte OBELISK_BUTTON = 4;

        public override void UpdatePartsButton(TeamInfo enemies)
        {
            TargetSelect.ClearButton();
            // All nine slots are hidden first, so only the slots filled below become visible.
            for (byte i = 0; i < 9; i++)
            {
                TargetSelect.SetButtonActive(i, false);
            }
            foreach (eLANETYPE lane in eLANETYPE_Ext.CenterLeftRight())
            {
                byte npcId;
                // A lane with no front unit in the team info leaves its button hidden.
                if (enemies.FrontNpcIDs.TryGetValue(lane, out npcId))
                {
                    SetButton(ButtonOf(lane), npcId);
                }
            }
            SetButton(OBELISK_BUTTON, enemies.Obelisk.NpcID);
        }

        private static byte ButtonOf(eLANETYPE lane)
        {
            switch (lane)
            {
                case eLANETYPE.LEFT: return 0;
                case eLANETYPE.RIGHT: return 2;
                // CENTER, and any lane not listed, maps to the middle button, 1.
                default: return 1;
            }
        }

        private void SetButton(byte button, byte npcId)
        {
            UnitModel unit;
            // Units that are missing from the stage or dead keep their button hidden, so they
            // cannot be picked as targets.
            if (!G.g_stageTask.m_units.TryGetValue(npcId, out unit) || unit.IsDead())
            {
                return;
            }
            TargetSelect.SetButtonActive(button, true);
            // The arena's buttons carry the name alone: the parts' status reads the boss's tier.
            TargetSelect.UpdateButton(button, unit, unit.Param.Name);
        }

        /// <summary>
        /// 自分のコマンドが決まったら狙いは変えられない
        /// </summary>
        public override void CommandDecided()
        {
            TargetSelect.TargetDecided();
        }
    }
}
