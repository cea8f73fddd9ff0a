/*
 * Keeps the current user's blocked-user list in a reactive property and syncs it with the server
 * through BlockListApi. A fetch replaces the whole list. Blocking and unblocking edit the existing
 * list in place, once the server call succeeds.
 */
using UniRx;
using LANRIVEX.Api;
using System.Collections.Generic;
using UniLinq;

public class BlockListModel
{

    /// <summary>
    /// ブロック中のユーザー一覧
    /// </summary>
    public ReactiveProperty<List<Friend>> BlockingUsers { get; private set; }

    private BlockListApi blocklistApi;


    public BlockListModel(bool isDummy = false)
    {
        BlockingUsers = new ReactiveProperty<List<Friend>>();
        BlockingUsers.Value = new List<Friend>();
        blocklistApi = new BlockListApi();
    }

    public bool IsBlockUser(string friend_code)
    {
        // Matches by exact, case-sensitive string equality on FriendCode; for example "abc" does
        // not match "ABC".
        var result = (BlockingUsers.HasValue && BlockingUsers.Value.Any(friend => friend_code == friend.FriendCode));

        return result;
    }


    public void UpdateBlockingUsers(System.Action<List<Friend>> onComplete = null)
    {
        blocklistApi.ApiBlockedUserList(
            /* onComplete */(users)=>
            {
                BlockingUsers.Value = users;
                // ReactiveProperty skips notifying when the assigned value equals the current one,
                // so this makes subscribers run even when the same list reference is set again.
                BlockingUsers.SetValueAndForceNotify(BlockingUsers.Value);
                if (onComplete != null) onComplete(BlockingUsers.Value);
            });
    }

    public void UserBlockUser (string friendcode, System.Action onComplete)
    {
        blocklistApi.ApiBlockBlocking(friendcode,
            () =>
            {
                Friend friend = new Friend();
                friend.FriendCode = friendcode;
                // Only the friend code is known here, so the added entry has no other fields
                // filled.
                BlockingUsers.Value.Add(friend);
                if(onComplete != null) onComplete();
            }
            );
    }

    public void UserUnBlockUser(string friendcode, System.Action onComplete)
    {
        blocklistApi.ApiRemoveBlocking(friendcode,
            () =>
            {
                BlockingUsers.Value.RemoveAll(user => user.FriendCode == friendcode);
                BlockingUsers.SetValueAndForceNotify(BlockingUsers.Value);
                 if (onComplete != null) onComplete();
            }
            );
    }
}
