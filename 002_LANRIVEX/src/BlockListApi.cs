/*
 * Wraps the three block-list web calls: fetch the blocked users, block a friend code and unblock
 * one. Each method builds its API object, initializes it with screen S0806 and a pair of
 * callbacks, and hands it to WebRequestManager. Results arrive later through the caller's
 * callback, so no method returns anything directly.
 */
using LANRIVEX.Api;
using System.Collections.Generic;
using LANRIVEX.Tables;

public class BlockListApi
{
    /// <summary>
    /// 社内：ブロックユーザー取得API
    /// </summary>
    /// <param name="onComplete"></param>
    public virtual void ApiBlockedUserList(System.Action<List<Friend>> onComplete)
    {
        ApiBlockingList _api = new ApiBlockingList();

        // Initialize attaches the callbacks before the request is sent. The error callback does
        // nothing, so onComplete runs only after a successful response.
        _api.Initialize(
            (ApiErrorConfig.eSCREENID)ScreenID.S0806,
            /* OnCompleteCallback */(data) => { OnCompleteApiBlockedUserList((ApiBlockingList)data, onComplete); },
            /* OnErrorCallback */(errorapi, reaction) => { });

        WebRequestManager.WebRequest(_api);
    }

    private void OnCompleteApiBlockedUserList(ApiBlockingList api, System.Action<List<Friend>> onComplete)
    {
        // The BlockingUsers list from the response is passed on as the same reference, with no
        // filtering.
        List<Friend> users = api.ApiResponse.Value.BlockingUsers;

        if (onComplete != null)
        {
            onComplete(users);
        }
    }

    /// <summary>
    /// // 社内：ブロックユーザー追加API
    /// </summary>
    /// <param name="friendcode"></param>
    /// <param name="onComplete"></param>
    public void ApiBlockBlocking(string friendcode, System.Action onComplete)
    {
        BlockBlockingRequest request = new BlockBlockingRequest();
        // The friend code is the only field set on the request.
        request.FriendCode = friendcode;

        ApiBlockBlocking _api = new ApiBlockBlocking(request);


        _api.Initialize(
            (ApiErrorConfig.eSCREENID)ScreenID.S0806,
            /* OnCompleteCallback */(data) => {if (onComplete != null) onComplete();},
            /* OnErrorCallback */(errorapi, reaction) => { });

        WebRequestManager.WebRequest(_api);
    }

    /// <summary>
    /// 社内：ブロックユーザー削除API
    /// </summary>
    /// <param name="friendcode"></param>
    /// <param name="onComplete"></param>
    public void ApiRemoveBlocking (string friendcode, System.Action onComplete)
    {
        RemoveBlockingRequest request = new RemoveBlockingRequest();
        request.FriendCode = friendcode;

        ApiRemoveBlocking _api = new ApiRemoveBlocking(request);

        _api.Initialize(
            (ApiErrorConfig.eSCREENID)ScreenID.S0806,
            /* OnCompleteCallback */(data) => {if (onComplete != null) onComplete();},
            /* OnErrorCallback */(errorapi, reaction) => { });

        WebRequestManager.WebRequest(_api);
    }
}
