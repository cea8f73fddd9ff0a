namespace Damage
{
    /// <summary>
    /// データ構造を定義する
    /// </summary>
    /// <remarks>
    /// <include file='include_doc/Damage_09_DamageCalcArgs.xml' path='doc/members[@name="DamageCalcArgs"]/remarks/*'/>
    /// </remarks>
    class DamageCalcArgs
    {
        /// <summary>
        /// 発動者
        /// </summary>
        public UnitParameter caster;

        /// <summary>
        /// 技
        /// </summary>
        public Skill skill;

        /// <summary>
        /// 対象ローカルNPCID
        /// </summary>
        public byte targetLocalNpcId;

        /// <summary>
        /// ターゲットレーン
        /// </summary>
        public byte lane;

        /// <summary>
        /// 倒れているならtrue
        /// </summary>
        private bool _faint;

        /// <summary>
        /// 敵の撃ち方パターン
        /// </summary>
        public byte turnPattern;

        /// <summary>
        /// 溜め必殺技ターンならtrue
        /// </summary>
        private bool _chargeAttackTurn;

        /// <summary>
        /// Shared recorder for this action; DamageCalc switches it to the sub phase between the
        /// main and sub effects.
        /// </summary>
        public DamageInfo damageInfo;
        /// <summary>
        /// ユニットパラメータ管理クラス
        /// </summary>
        public UnitParameterManager unitManager;
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="caster">施放者</param>
        /// <param name="skill">技</param>
        /// <param name="targetLocalNpcId">対象ローカルNPCID</param>
        /// <param name="lane">対象のレーン</param>
        /// <param name="damageInfo">ダメージ情報蓄積クラス</param>
        /// <param name="unitManager">ユニットパラメータ管理クラス</param>
        /// <param name="faint">死亡情報[倒れていればtrue]</param>
        /// <param name="turnPattern">敵の撃ち方パターン</param>
        /// <param name="chargeAttackTurn">自分の溜め攻撃ターンならtrue</param>
        public DamageCalcArgs(
            UnitParameter caster,
            Skill skill,
            UnitParameterManager unitManager,
            byte targetLocalNpcId,
            byte lane,
            DamageInfo damageInfo,
            bool faint,
            byte turnPattern,
            bool chargeAttackTurn)
        {
            // Fields are stored as given with no null or range checks; faint and charge-turn flags
            // stay private and are read only through the properties.
            this.caster = caster;
            this.skill = skill;
            this.unitManager = unitManager;
            this.targetLocalNpcId = targetLocalNpcId;
            this.lane = lane;
            this.damageInfo = damageInfo;
            this._faint = faint;
            this.turnPattern = turnPattern;
            this._chargeAttackTurn = chargeAttackTurn;
        }

        #region IsProperties

        /// <summary>
        /// 倒れているならtrue
        /// </summary>
        public bool IsFaint
        {
            get { return _faint; }
        }

        /// <summary>
        /// 溜め必殺技ターンならtrue
        /// </summary>
        public bool IsChargeAttackTurn
        {
            get { return _chargeAttackTurn; }
        }
        #endregion IsProperties
    }
}
