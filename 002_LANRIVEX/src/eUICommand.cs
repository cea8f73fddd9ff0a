/// <summary>
/// コマンドアイコンの種類 (UICorrespondTable.CommandIcon のキー)
/// </summary>
public enum eUICommand : byte
{
    ELEMENT0 = 0,
}
