/*
 * Byte enum of NPC AI condition kinds; the obsolete Base still holds value 1.
 */
namespace LANRIVEX.Controller
{
	public enum eNpcAiPattern : byte
	{
		None = 0,

		[System.Obsolete]
		Base,

		TargetCounterRegion,
		TargetDifferentUser,
		LimitTurn,
		CharacterHpRatio,
		Tiredness,
		BossHpRatio,
		ChargeAttackTurn,
		Tier,
		Faint,
		EffectType,
	}
}
