/*
 * Mission list request limited to the norm visit and norm clear mission types. It stores the
 * result in the user's active norm missions.
 */
using LANRIVEX;
using LANRIVEX.Tables;
using LANRIVEX.Task;
using System.Collections.Generic;

public class RequestNormMissionList : RequestMissionList
{
    public RequestNormMissionList(LANRIVEX.Tables.ApiErrorConfig.eSCREENID screenId
                                , System.Action OnCompleteCallback
                                , System.Action<LANRIVEX.Api.ApiBase, LANRIVEX.Tables.ApiErrorConfig.eACTION> onError = null)
    : base(screenId, OnCompleteCallback, onError)
    {
    }

    /// <summary>
    /// Exactly two types are requested: VISITNORMAL, then CLEARNORMAL, as ints.
    /// </summary>
    protected override List<int> MissionTypes { get { return new List<int>() { (int)LANRIVEX.Tables.Mission.eTYPE.VISITNORMAL, (int)LANRIVEX.Tables.Mission.eTYPE.CLEARNORMAL }; } }

    protected override void UpdateMissions(List<LANRIVEX.Api.ActiveMasterMission> missions)
    {
        G.UserInfo.ActiveNormMissions = missions;
    }
}
