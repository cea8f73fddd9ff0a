namespace Damage
{
    /// <summary>
    /// ダメージ計算に渡す技 (マスターデータ・スキルレベル・武器種)
    /// </summary>
    public class Skill
    {
        /// <summary>
        /// 技のマスターデータ
        /// </summary>
        public MasterSkill MasterSkill;

        /// <summary>
        /// スキルレベル
        /// </summary>
        public byte skillLevel;

        /// <summary>
        /// 発動した武器の種類
        /// </summary>
        public LANRIVEX.Tables.Item.eSubCategory itemType;

        /// <summary>
        /// メイン効果
        /// </summary>
        public SkillParameter Skill1Parameter
        {
            get { return new SkillParameter(this, 0); }
        }

        /// <summary>
        /// サブ効果
        /// </summary>
        public SkillParameter Skill2Parameter
        {
            get { return new SkillParameter(this, 1); }
        }
    }
}
