using LANRIVEX.Api;
using LANRIVEX.Tables;
using System;

/// <summary>
/// Fetches another player's profile for the social screen, reported under screen S0807.
/// </summary>
public class CompanyApi
{
    /// <summary>
    /// Userプロフィール情報取得
    /// </summary>
    /// <param name="friend"></param>
    /// <param name="onComplete"></param>
    /// <param name="onError">リクエストが失敗したとき</param>
    public void GetUserProfile(Friend friend, System.Action<UserProfile> onComplete, System.Action onError)
    {
        UserProfileRequest request = new UserProfileRequest();
        request.FriendCode = friend.FriendCode;

        ApiUserProfile _api = new ApiUserProfile (request);

        _api.Initialize(
            (ApiErrorConfig.eSCREENID)ScreenID.S0807,
            /* OnCompleteCallback */(data) => { OnCompleteApiUserProfile((ApiUserProfile)data, friend, onComplete); },
            /* OnErrorCallback */(errorapi, reaction) => { if (onError != null) onError(); });

        WebRequestManager.WebRequest(_api);
    }

    /// <summary>
    /// Errors never reach here: a failed request calls onError instead of onComplete.
    /// </summary>
    private void OnCompleteApiUserProfile(ApiUserProfile api,Friend friend, System.Action<UserProfile> onComplete)
    {
        if (onComplete != null)
        {
            onComplete(new UserProfile(api));
        }

    }
}
