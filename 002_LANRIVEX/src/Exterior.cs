/*
 * Holds another player's visible look as plain fields. They are filled either empty or from a
 * server Avatar, and ToString joins them into one comma-separated line.
 */
using LANRIVEX.Tables;

/// <summary>
/// ロビーやチャットで見える他のユーザーの外見: クラス・髪・顔・名前と、見えている装備のマスターID。
/// </summary>
public struct Exterior
{
    /// <summary>
    /// Only userName is set here, so classCode, the codes and the ids all keep their default
    /// values.
    /// </summary>
    public Exterior()
    {
        userName = string.Empty;
    }

    public Exterior( LANRIVEX.Api.Avatar avatar )
    {
        classCode = (eCLASS)avatar.ClassCode;
        hairCode = (uint)avatar.HairCode;
        faceCode = (uint)avatar.FaceCode;
        weapon1MasterItemId = (uint)avatar.WeaponMasterItemId;
        bodyMasterItemId = (uint)avatar.BodyMasterItemId;
        headMasterItemId = (uint)avatar.HeadMasterItemId;
        // A missing name becomes empty, so ToString never prints a null name.
        userName = avatar.Name ?? string.Empty;
    }

    /// <summary>
    /// 未取得の間は NONE
    /// </summary>
    public eCLASS classCode;
    public uint hairCode;
    public uint faceCode;
    public uint weapon1MasterItemId;
    public uint bodyMasterItemId;
    public uint headMasterItemId;
    public string userName;

    public override string ToString()
    {
        // The name comes first, unescaped, so a comma inside a name adds an extra column.
        return string.Format( "{0},{1},{2},{3},{4},{5},{6}", userName, classCode, hairCode, faceCode, weapon1MasterItemId, bodyMasterItemId, headMasterItemId );
    }
}
