/*
 * Mission list request for the mission-list screen. It asks for every type in
 * Mission.MissionListShowingTypes and stores the result as the user's active missions.
 */
using LANRIVEX;
using LANRIVEX.Tables;
using LANRIVEX.Task;
using System.Collections.Generic;

public class RequestListupMissionList : RequestMissionList
{
    public RequestListupMissionList(LANRIVEX.Tables.ApiErrorConfig.eSCREENID screenId
                                  , System.Action OnCompleteCallback
                                  , System.Action<LANRIVEX.Api.ApiBase, LANRIVEX.Tables.ApiErrorConfig.eACTION> onError)
    : base(screenId, OnCompleteCallback, onError)
    {
    }

    /// <summary>
    /// A new list is built on each read, casting each showing type to int. The base constructor
    /// reads it before this class's constructor body runs, which works because it uses only static
    /// data.
    /// </summary>
    protected override List<int> MissionTypes
    {
      get 
      {
          List<int> type_list = new List<int>();
          foreach (var type in Mission.MissionListShowingTypes)
          {
              type_list.Add((int)type);
          }

          return type_list;
      }
    }

    /// <summary>
    /// Replaces the user's active mission list with the server's list as a whole.
    /// </summary>
    protected override void UpdateMissions(List<LANRIVEX.Api.ActiveMasterMission> missions)
    {
        G.UserInfo.ActiveMissions = missions;
    }
}
