/*
 * Fetches the active areas and stages from the server. It indexes them by id, together with each
 * stage's user status, and passes the three maps to the user info. The area table is loaded first
 * if needed, and the optional callbacks are stored before dispatch.
 */
using LANRIVEX;
using LANRIVEX.Api;
using System.Collections.Generic;

public class RequestStageList
{
  System.Action _OnComplete = null;
  System.Action<LANRIVEX.Api.ApiBase> _OnError = null;
    
  public RequestStageList(LANRIVEX.Tables.ApiErrorConfig.eSCREENID screenId, System.Action OnCompleteCallback, System.Action<LANRIVEX.Api.ApiBase> onError = null)
  {
    // The area table is loaded from CSV only when none is held yet.
    if (G.areaParamHolder == null)
    {
        G.areaParamHolder = LANRIVEX.Tables.AreaData.LoadFromCsv();
    }
    var api = new ApiStageList();
    api.Initialize( screenId
                  , new ApiCompleteCallback(ApiStageListComplete)
                  , new ApiErrorCallback(ApiStageListError)
                  );
    _OnComplete = OnCompleteCallback;
    _OnError = onError;
    WebRequestManager.WebRequest(api);
  }

  private void ApiStageListComplete(ApiBase data)
  {
    var api = (ApiStageList)data;

    // The three maps share the stage id as key; the area map uses the area id cast to byte.
    var actives = new Dictionary<ushort, ActiveMasterStage>();
    var activeMasterAreas = new Dictionary<byte, ActiveMasterArea>();
    var statuses = new Dictionary<ushort, eSTAGE_USERSTATUS>();
    foreach (var activeMasterArea in api.ApiResponse.Value.ActiveMasterAreas)
    {
      // For a repeated area id, the first area is kept and later ones are ignored, though their
      // stages are still read.
      if (!activeMasterAreas.ContainsKey((byte)activeMasterArea.Id))
      {
        activeMasterAreas.Add((byte)activeMasterArea.Id, activeMasterArea);
      }
      foreach (var activeMasterStage in activeMasterArea.ActiveMasterStages)
      {
            // Stages missing from the local stage table are logged and left out of both stage
            // maps.
            var stageData = LANRIVEX.Tables.StageData.Get((ushort)activeMasterStage.Id);
            if (stageData == null)
            {
                TriLogger.LogE("no stage:" + activeMasterStage.Id);
                continue;
            }

        // Dictionary.Add throws on a key already present, so the same stage id appearing twice in
        // the response raises an exception here.
        statuses.Add((ushort)activeMasterStage.Id, (eSTAGE_USERSTATUS)activeMasterStage.UserStatus);
        actives.Add((ushort)activeMasterStage.Id, activeMasterStage);
      }
    }
    // All three maps are handed over together, after every area has been read.
    G.UserInfo.UpdateActiveStages(statuses, actives, activeMasterAreas);

    if (_OnComplete != null)
    {
      _OnComplete.Invoke();
    }
  }

  private void ApiStageListError(ApiBase api, LANRIVEX.Tables.ApiErrorConfig.eACTION reaction)
  {
    if (_OnError != null)
    {
      // The reaction is dropped; only the API object reaches the caller.
      _OnError.Invoke(api);
    }
  }
}
