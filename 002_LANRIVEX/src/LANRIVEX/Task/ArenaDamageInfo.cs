/*
 * Holds one arena turn's results for both teams, grouped by scene, attacker and target. The
 * protocol constructor fills it, and the empty constructor leaves every collection empty.
 */
using System.Collections.Generic;
using LANRIVEX.Tables;

namespace LANRIVEX.Task
{
    /// <summary>
    /// アリーナの1ターン分の行動結果 (両チームのコマンド・ガード・シールド・コンボ)
    /// </summary>
    public partial class ArenaDamageInfo
    {
        /// <summary>
        /// コンボ(プリヴァヴァン)で受けたダメージ
        /// </summary>
        public class PrivavanDamage
        {
            public byte npcid;
            public CommandSkillDamageInfo damage = new CommandSkillDamageInfo();
        }

        /// <summary>
        /// 場面毎のコマンド
        /// </summary>
        public Dictionary<byte, List<Command>> arenaCommands = new Dictionary<byte, List<Command>>();

        /// <summary>
        /// 攻撃した者毎のガードの結果
        /// </summary>
        public Dictionary<byte, GuardSkillInfo> guardDamages = new Dictionary<byte, GuardSkillInfo>();

        /// <summary>
        /// After the protocol constructor runs, shields and shieldEnds refer to the same objects as
        /// the decoded DamageInfo.
        /// </summary>
        public List<ShieldBase> shields = new List<ShieldBase>();
        public DamageInfo.ShieldEndInfo shieldEnds = new DamageInfo.ShieldEndInfo();
        public Dictionary<eTEAM, PrivavanDamage> privavanDamages = new Dictionary<eTEAM, PrivavanDamage>();

        /// <summary>
        /// ターン終了時の持続ダメージ・持続回復 (対象毎)
        /// </summary>
        public Dictionary<byte, List<DotDamageInfo>> dotAndHots = new Dictionary<byte, List<DotDamageInfo>>();

        /// <summary>
        /// ガードしたキャラクタの数
        /// </summary>
        public byte MyTeamGuardNum;
        /// <summary>
        /// Both counters are bytes, so past 255 guards they wrap to 0 in C#'s default unchecked
        /// context.
        /// </summary>
        public byte EnemyTeamGuardNum;

        public ArenaDamageInfo()
        {
        }
    }
}
