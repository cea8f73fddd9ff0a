using System;
using LANRIVEX.Tables;

/// <summary>
/// Sign-in to the Link platform at the title: asks the Link SDK for this device's Link auth token.
/// DUPLICATE and OLDTIME are the answers of a server-side check of that token, which no API of the
/// client makes; a failed token request is ERROR.
/// </summary>
public static class LinkLogin
{
    public enum eLoginResult
    {
        SUCCESS,
        OLDTIME,
        DUPLICATE,
        ERROR,
    }

    public static void Login(ApiErrorConfig.eSCREENID screenId, Action<eLoginResult> onResult)
    {
        LinkAuth.RequestLinkAuthToken((LinkErrorHandle.ResultCode resultCode, string linkAuthTokenOrErrorDetails) =>
        {
            if (resultCode == LinkErrorHandle.ResultCode.SUCCESS)
            {
                onResult(eLoginResult.SUCCESS);
            }
            else
            {
                TriLogger.LogW("Link login failed: " + linkAuthTokenOrErrorDetails);
                onResult(eLoginResult.ERROR);
            }
        });
    }
}
