/*
 * Asks the server to open a battle portal for a stage, with a visibility set by the matching type,
 * and hands the returned battle start info to OnNext. For public portals it then sends invite
 * feeds through the chat task to a friend list and, when the user is in a guild, to a guild member
 * list. A failed request calls OnCancel instead. There is no panel, so Close runs its callback at
 * once and OnRelease does nothing.
 */
using System.Collections.Generic;
using LANRIVEX;
using Api = LANRIVEX.Api;
using Tables = LANRIVEX.Tables;
using Task = LANRIVEX.Task;

public class QuestOpenPortalController : QuestListController.IStageSelectController
{
    public System.Action<Api.BattleStartInfo> OnNext = null;

    public System.Action OnCancel = null;

    public void Open(ushort stageId, QuestListController.eMATCHINGTYPE matchingType)
    {
        RequestApiBattleOpenPortal(stageId, matchingType);
    }

    public void Close(System.Action onTweenEnd)
    {
        if (onTweenEnd != null)
        {
            onTweenEnd();
        }
    }

    public void OnRelease()
    {
    }

    private void RequestApiBattleOpenPortal(ushort stageId, QuestListController.eMATCHINGTYPE type)
    {
        Api.BattleOpenPortalRequest request = new Api.BattleOpenPortalRequest();
        // Both cases set Friend and Guild to false and differ only in Published; any other
        // matching type leaves all three at their default values.
        switch (type)
        {
            case QuestListController.eMATCHINGTYPE.PUBLIC:
                request.Published = true;
                request.Friend = false;
                request.Guild = false;
                break;
            case QuestListController.eMATCHINGTYPE.INVITE_ONLY:
                request.Published = false;
                request.Friend = false;
                request.Guild = false;
                break;
        }
        request.MasterStageId = stageId;
        Api.ApiBattleOpenPortal api = new Api.ApiBattleOpenPortal(request);
        // Errors are reported under the PARTYFIND_MODESELECT screen id, and the result goes to one
        // of the two handlers below.
        api.Initialize(Tables.ApiErrorConfig.eSCREENID.PARTYFIND_MODESELECT, ApiBattleOpenPortalComplete, ApiBattleOpenPortalError);
        WebRequestManager.WebRequest(api);
    }

    private void ApiBattleOpenPortalComplete(Api.ApiBase data)
    {
        Api.ApiBattleOpenPortal apiData = data as Api.ApiBattleOpenPortal;

        // An expiry at or before the current game time is only logged; OnNext is still called with
        // the same info.
        if (apiData.ApiResponse.Value.BattleStartInfo.RoomExpiresAt <= (long)DateTimeExtensions.DateTimeToUnixTime(G.gameDateTime.Now))
        {
            TriLogger.LogE("BattleOpenPortalRequest : response RoomExpiresAt to the past. : response " + DateTimeExtensions.UnixTimeToDateTime(apiData.ApiResponse.Value.BattleStartInfo.RoomExpiresAt).ToString("yyyy/MM/dd HH:mm:ss")+ " : now : " + G.gameDateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"));
        }

        if (OnNext != null)
        {
            OnNext(apiData.ApiResponse.Value.BattleStartInfo);
        }

        // This reads Published from the request kept on the api object, so an invite-only portal
        // stops here and sends no feeds.
        if (!apiData.Request.Published)
        {
            return;
        }

        // The same room id, room code and stage id go into both the lobby feed and the guild feed.
        Task.InviteFeedParameters inviteParameters
            = new Task.InviteFeedParameters((uint)apiData.ApiResponse.Value.BattleStartInfo.RoomId,
            apiData.ApiResponse.Value.BattleStartInfo.RoomCode, (ushort)apiData.ApiResponse.Value.BattleStartInfo.MasterStageId);

        // A feed is sent only when the list is non-empty; 10 is passed as the count to the friend
        // lookup.
        List<string> addresseeFriendUuidContHeaderless = G.FriendModel.GetInviteFeedFriends(10);
        if (addresseeFriendUuidContHeaderless.Count > 0)
        {
            Task.FeedArgument feedArg = new
                Task.FeedArgument(G.UserInfo.username, Task.eCONNECTION_TYPE.LOBBY, addresseeFriendUuidContHeaderless, inviteParameters);
            G.taskScheduler.SendMessage(Task.TaskType.ChatTask, Task.ChatTask.MessageID_SendFeed, feedArg);
        }

        // The guild feed differs from the friend feed only in its GUILD connection type and its
        // list of recipients.
        if (G.UserInfo.IsGuild)
        {
            List<string> guildUserUuidHeaderless = G.GuildModel.GetInviteFeedMembers(10);
            if (guildUserUuidHeaderless.Count > 0)
            {
                Task.FeedArgument feedArg = new
                    Task.FeedArgument(G.UserInfo.username, Task.eCONNECTION_TYPE.GUILD, guildUserUuidHeaderless, inviteParameters);
                G.taskScheduler.SendMessage(Task.TaskType.ChatTask, Task.ChatTask.MessageID_SendFeed, feedArg);
            }
        }
    }

    /// <summary>
    /// The chosen error action is ignored, and every error simply calls OnCancel.
    /// </summary>
    private void ApiBattleOpenPortalError(Api.ApiBase data, Tables.ApiErrorConfig.eACTION selecedAction)
    {
        if (OnCancel != null)
        {
            OnCancel();
        }
    }
}
