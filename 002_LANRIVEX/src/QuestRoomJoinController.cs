/*
 * Joins a room with two chained server calls: a join request with the room id and code, then a
 * matching-state query. If that state reports Boss, OnJustBattleStarted runs; otherwise
 * OnJoinSuccessful receives the room. An error in either call runs OnError. There is no UI, so
 * Close runs its callback at once.
 */
using LANRIVEX;
using Api = LANRIVEX.Api;
using Tables = LANRIVEX.Tables;

public class QuestRoomJoinController : QuestListController.IStageSelectController
{
    public System.Action<Api.Room> OnJoinSuccessful = null;

    public System.Action OnError = null;

    public System.Action OnJustBattleStarted = null;

    public void Start(Tables.ApiErrorConfig.eSCREENID screenId, Api.Room room)
    {
        RequestApiBattleJoinRoom(screenId, room);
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

    private void RequestApiBattleJoinRoom(Tables.ApiErrorConfig.eSCREENID screenId, Api.Room selectedRoom)
    {
        Api.BattleJoinRoomRequest request = new Api.BattleJoinRoomRequest();
        request.RoomId = selectedRoom.Id;
        // A null or empty room code is sent as null rather than as an empty string.
        request.RoomCodeNullable = !string.IsNullOrEmpty(selectedRoom.Code) ? selectedRoom.Code : null;
        Api.ApiBattleJoinRoom api = new Api.ApiBattleJoinRoom(request);
        // The lambda captures selectedRoom so the room reaches the matching-state step and, from
        // there, OnJoinSuccessful.
        api.Initialize(screenId, (data) => { ApiBattleJoinRoomComplete(data, selectedRoom); }, ApiError);
        WebRequestManager.WebRequest(api);
    }

    private void ApiBattleJoinRoomComplete(Api.ApiBase data, Api.Room selectedRoom)
    {
        RequestBattleMatchingState(selectedRoom);
    }

    private void RequestBattleMatchingState(Api.Room selectedRoom)
    {
        Api.ApiBattleMatchingState api = new Api.ApiBattleMatchingState();
        // The second call reports errors under its own screen id, not the one passed to Start, and
        // shares the error handler.
        api.Initialize(Tables.ApiErrorConfig.eSCREENID.PORTALMATCHING_MATCHINGWAIT, (data) => { ApiBattleMatchingStateComplete(data, selectedRoom); }, ApiError);
        WebRequestManager.WebRequest(api);
    }

    private void ApiBattleMatchingStateComplete(Api.ApiBase data, Api.Room selectedRoom)
    {
        Api.ApiBattleMatchingState apiData = data as Api.ApiBattleMatchingState;

        if (apiData.ApiResponse.Value.Boss)
        {
            // This is invoked without a null check, so it must be assigned before Start whenever
            // Boss can be reported.
            OnJustBattleStarted();
            return;
        }

        if (OnJoinSuccessful != null)
        {
            OnJoinSuccessful(selectedRoom);
        }
    }

    private void ApiError(Api.ApiBase data, Tables.ApiErrorConfig.eACTION selecedAction)
    {
        // OnError has no null check either, so it must be assigned before Start.
        OnError();
    }
}
