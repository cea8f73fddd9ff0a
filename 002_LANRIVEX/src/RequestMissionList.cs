/*
 * Base for requests that fetch active missions of chosen types. The constructor makes sure the
 * area table is loaded, asks the subclass for the mission types, sends the request, and on success
 * hands the missions to the subclass before calling the caller's callback.
 */
using LANRIVEX;
using System.Collections.Generic;

public abstract class RequestMissionList
{
    System.Action _OnComplete = null;
    System.Action<LANRIVEX.Api.ApiBase, LANRIVEX.Tables.ApiErrorConfig.eACTION> _OnError = null;

    /// <summary>
    /// Both members are used from the base class. MissionTypes is read inside this constructor,
    /// before any derived constructor body runs, so an override must not depend on state set there.
    /// </summary>
    abstract protected List<int> MissionTypes { get; }
    abstract protected void UpdateMissions(List<LANRIVEX.Api.ActiveMasterMission> missions);

    public RequestMissionList(LANRIVEX.Tables.ApiErrorConfig.eSCREENID screenId
                            , System.Action OnCompleteCallback
                            , System.Action<LANRIVEX.Api.ApiBase, LANRIVEX.Tables.ApiErrorConfig.eACTION> onError)
    {
        // The area table is loaded from CSV only the first time; later requests reuse it.
        if (G.areaParamHolder == null)
        {
            G.areaParamHolder = LANRIVEX.Tables.AreaData.LoadFromCsv();
        }
        var api = new LANRIVEX.Api.MissionListRequest();
        api.MissionTypes = MissionTypes;
        var req = new LANRIVEX.Api.ApiMissionList(api);
        req.Initialize(screenId
                     , new LANRIVEX.Api.ApiCompleteCallback(ApiMissionListComplete)
                     , new LANRIVEX.Api.ApiErrorCallback(ApiMissionListError)
                     );
        // The callbacks are stored before dispatch so they are in place when the request returns.
        _OnComplete = OnCompleteCallback;
        _OnError = onError;
        WebRequestManager.WebRequest(req);
    }

    private void ApiMissionListComplete(LANRIVEX.Api.ApiBase data)
    {
        var api = (LANRIVEX.Api.ApiMissionList)data;

        // The subclass decides where the missions are stored; the caller is notified only after
        // that.
        UpdateMissions(api.ApiResponse.Value.ActiveMasterMissions);

        if (_OnComplete != null)
        {
            _OnComplete.Invoke();
        }
    }

    private void ApiMissionListError(LANRIVEX.Api.ApiBase api, LANRIVEX.Tables.ApiErrorConfig.eACTION reaction)
    {
        if (_OnError != null)
        {
            // Unlike some other requests, the reaction is passed on along with the API object.
            _OnError.Invoke(api, reaction);
        }
    }
}
