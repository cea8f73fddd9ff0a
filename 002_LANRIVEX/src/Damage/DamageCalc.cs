/*
 * Runs one skill's damage calculation in two phases that share a single GuardManager and the args'
 * DamageInfo. The main effect, from Skill1Parameter, runs first. Both DamageInfo and GuardManager
 * then switch to sub mode. The sub effect, from Skill2Parameter, runs only if the sub-effect
 * condition holds, and it is applied to the targets the main phase chose.
 */
namespace Damage
{
    /// <summary>
    /// ダメージ計算を提供するクラス
    /// </summary>
    /// <remarks>
    /// <include file='include_doc/Damage_00_DamageCalc.xml' path='doc/members[@name="DamageCalc"]/remarks/*'/>
    /// </remarks>
    class DamageCalc
    {
        /// <summary>
        /// 計算用データ
        /// </summary>
        private DamageCalcArgs args;

        /// <summary>
        /// スキル計算
        /// </summary>
        private DamageCalcPerEffect skill1CalcUnit;
        /// <summary>
        /// ガード管理クラス
        /// </summary>
        private GuardManager guardManager;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="args">計算用データ</param>
        public DamageCalc(DamageCalcArgs args)
        {
            this.args = args;
            guardManager = new GuardManager();

            // Built with null as its last argument, unlike the sub-effect unit, which receives
            // this unit's Targets.
            skill1CalcUnit = new DamageCalcPerEffect(args, args.skill.Skill1Parameter, guardManager, null);
        }

        /// <summary>
        /// ダメージ計算を実行する
        /// </summary>
        public void Execute()
        {
            // Guard state is set up from the current units before either phase runs.
            guardManager.Initialize(args.unitManager);
            ExecuteMain();
            // Switching both objects here keeps main-phase and sub-phase records apart; swapping
            // this with ExecuteMain would file main results as sub.
            args.damageInfo.ChangeToSub();
            guardManager.ChangeToSub();
            ExecuteSub();
            UpdateTiredness();
        }

        /// <summary>
        /// スキルメインの計算を実行する
        /// </summary>
        private void ExecuteMain()
        {
            skill1CalcUnit.Execute();
        }

        /// <summary>
        /// スキルサブの計算を実行する
        /// </summary>
        private void ExecuteSub()
        {
            // The condition is given skill1CalcUnit, so it can judge the main phase's results;
            // this is why ExecuteMain must already have run.
            SubEffectCondition subEffectCondition = new SubEffectCondition(args.skill.MasterSkill.SubEffectCondition, skill1CalcUnit, args.targetLocalNpcId, args.unitManager, args.skill.Skill1Parameter.Element, args.skill.MasterSkill.MarkCategory, args.caster);

            // サブ効果が発動しない場合は、処理を終了する
            if (!subEffectCondition.IsSatisfy())
                return;

            // Reuses the main phase's Targets so the sub effect lands on the same units.
            DamageCalcPerEffect subDameCalcPerEffect = new DamageCalcPerEffect(args, args.skill.Skill2Parameter, guardManager, skill1CalcUnit.Targets);
            subDameCalcPerEffect.Execute();
        }

        /// <summary>
        /// 疲労状態を更新する
        /// </summary>
        private void UpdateTiredness()
        {
        }


    }
}
