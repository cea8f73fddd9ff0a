/// <summary>
/// 共通の定数
/// </summary>
public static class GlobalDefine
{
    public const uint ZERO = 0;
}
