/// <summary>
/// 敵の攻撃の場面 (DamageInfo.PushCondition の第1引数)。値は中央レーンの攻撃の場面
/// (StageTaskBase.ACTION_BOSS_CENTER_ATTACK, ACTION_ATTACK_ZAKO_CENTER) と同じ
/// </summary>
public enum eSceneGroup : byte
{
    ENEMY_ATTACK = 0xA7,
    ZAKO_ATTACK = 0xAE,
}
