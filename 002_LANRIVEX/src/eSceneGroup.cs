/// <summary>
/// 演出グループ (DamageInfo.PushCondition の第1引数)。1 はプレイヤーの攻撃
/// </summary>
public enum eSceneGroup : byte
{
    ENEMY_ATTACK = 2,
    ZAKO_ATTACK = 3,
}
