using Damage;
using LANRIVEX.Tables;

/// <summary>
/// スキルのサブ効果が発動する条件 (eSUBEFFECTCONDITION), judged from the main effect's outcome.
/// </summary>
class SubEffectCondition
{
    byte condition;
    DamageCalcPerEffect mainEffect;

    public SubEffectCondition(byte condition, DamageCalcPerEffect mainEffect, byte targetLocalNpcId, UnitParameterManager unitManager, byte element, byte markCategory, UnitParameter caster)
    {
        this.condition = condition;
        this.mainEffect = mainEffect;
    }

    /// <summary>
    /// No condition always holds; the others need the main effect to have hit, hit critically, or
    /// hit a target into death.
    /// </summary>
    public bool IsSatisfy()
    {
        switch ((eSUBEFFECTCONDITION)condition)
        {
        case eSUBEFFECTCONDITION.NONE:      return true;
        case eSUBEFFECTCONDITION.HIT:       return mainEffect.IsHitOccurred;
        case eSUBEFFECTCONDITION.CRITICAL:  return mainEffect.IsCriticalOccurred;
        case eSUBEFFECTCONDITION.DEAD:      return mainEffect.IsDeadOccurred;
        default:                            return false;
        }
    }
}
