/*
 * Gives names to effect-type codes: each enum member is stored as the byte of its effect-type
 * constant, so a raw effect type can be cast to these enums and compared directly. LogIndex holds
 * the effect-type codes that go into the damage log for outcomes such as a resist, a critical hit,
 * a dead target or an invalid target.
 */
namespace Damage
{
    /// <summary>
    /// バフ・デバフの種類 (エフェクトタイプの値)
    /// </summary>
    public enum EBuffType : byte
    {
        /// <summary>
        /// Compare these members by value rather than by name: TotalDamage carries the bleed code
        /// and DamageBonus carries the poison code.
        /// </summary>
        TotalDamage = Consts.EFFECT_TYPE_BLEED,                     // 出血
        DamageBonus = Consts.EFFECT_TYPE_POISON,                    // 毒
        Stun = Consts.EFFECT_TYPE_STUN_ON,                          // スタン
        ShieldProtect = Consts.EFFECT_TYPE_SHIELD_PROTECT,          // 防御シールド
        ShieldRebirth = Consts.EFFECT_TYPE_SHIELD_REBIRTH,          // 蘇生シールド
        ShieldCounter = Consts.EFFECT_TYPE_SHIELD_COUNTER,          // 反撃シールド
        ShieldHeal = Consts.EFFECT_TYPE_SHIELD_HEAL,                // 回復シールド
        ShieldPoison = Consts.EFFECT_TYPE_SHIELD_DOT,               // ダメージ持続シールド
        ShieldStatusDebuff = Consts.EFFECT_TYPE_SHIELD_ABNORMAL,    // 異常状態シールド
        ShieldStun = Consts.EFFECT_TYPE_SHIELD_STUN,                // スタンシールド
    }

    /// <summary>
    /// スキル種別 (エフェクトタイプの値)
    /// </summary>
    public enum ESkillType : byte
    {
        NegativeGuard = Consts.EFFECT_TYPE_SLEEP_ON,                // 被ダメージで解除される睡眠
        HpBarrierPlus = Consts.EFFECT_TYPE_HP_BARRIER,              // HPバリア加算
    }

    /// <summary>
    /// ダメージログのエフェクトタイプ
    /// </summary>
    public static class LogIndex
    {
        /// <summary>
        /// noEffect and shieldStackOverflow share one code, so a log entry cannot tell them apart.
        /// </summary>
        public const byte noEffect = Consts.EFFECT_TYPE_DUPLICATE;
        public const byte shieldStackOverflow = Consts.EFFECT_TYPE_DUPLICATE;
        public const byte regist = Consts.EFFECT_TYPE_RESISTANT;
        public const byte criticalHit = Consts.EFFECT_TYPE_CRITICAL;
        public const byte deadTarget = Consts.EFFECT_TYPE_MISS;
        public const byte invalidTarget = Consts.EFFECT_TYPE_INVALID;
    }
}
