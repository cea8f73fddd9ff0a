/// <summary>
/// エフェクトの大きさ
/// </summary>
public enum EffectScale : byte
{
	BATTLE = 0,
	Middle,
	Third,
	LARGE,
	quad_4x,
}
