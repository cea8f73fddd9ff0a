/*
 * Holds one user's profile for the profile screen; every property is set only by a constructor.
 * The name-only constructor leaves FriendCode and Comment empty, the numbers zero, LastStage null
 * and the attribute list empty. The API constructor copies the response value, casting Level to
 * ushort and TotalPower to uint. It looks up LastStage only when the response carries a stage ID.
 */
using System.Collections.Generic;
using LANRIVEX.Api;
using LANRIVEX.Tables;

/// <summary>
/// プロフィール画面に出す他のユーザー(または自分)の情報。user/profile の結果から作る。
/// 名前しか分からないとき(ロビーのNPCなど)は名前だけで作る。
/// </summary>
public class UserProfile
{
    public UserProfile( string name )
    {
        Name = name;
        FriendCode = string.Empty;
        Comment = string.Empty;
        CharacterAttributeInfos = new List<CharacterAttributeInfo>();
    }

    public UserProfile( ApiUserProfile api )
    {
        var value = api.ApiResponse.Value;
        FriendCode = value.FriendCode;
        Name = value.Name;
        Comment = value.Comment;
        Level = (ushort)value.Level;
        TotalPower = (uint)value.TotalPower;
        LeaderClassCode = (eCLASS)value.LeaderClassCode;
        // A missing list becomes an empty one, so callers can iterate it without a null check.
        CharacterAttributeInfos = value.CharacterAttributeInfos ?? new List<CharacterAttributeInfo>();
        if ( value.LastMasterStageIdNullable.HasValue )
        {
            LastStage = StageData.Get( (ushort)value.LastMasterStageIdNullable.Value );
        }
    }

    public string FriendCode { get; private set; }
    public string Name { get; private set; }
    public string Comment { get; private set; }
    public ushort Level { get; private set; }
    public uint TotalPower { get; private set; }
    public eCLASS LeaderClassCode { get; private set; }

    /// <summary>
    /// 最後に挑んだステージ。無ければnull。
    /// </summary>
    public StageData LastStage { get; private set; }

    public List<CharacterAttributeInfo> CharacterAttributeInfos { get; private set; }
}
