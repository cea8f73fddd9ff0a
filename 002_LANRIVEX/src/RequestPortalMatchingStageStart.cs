/*
 * Used for boss-only stages after a battle has started. It first sends a lesser-fight finish
 * request, then builds a boss task from the earlier battle start info and loads it after
 * beforeTask.
 */
using LANRIVEX;
using LANRIVEX.Api;
using LANRIVEX.Tables;
using LANRIVEX.Task;

public class RequestPortalMatchingStageStart
{
    TaskBase beforeTask = null;
    System.Action<ApiBase> OnError = null;
    LANRIVEX.Api.BattleStartInfo battleStartInfo;

    /// <summary>
    /// The battle start info is kept so the completion handler can build the boss arguments from
    /// it.
    /// </summary>
    public RequestPortalMatchingStageStart(ApiErrorConfig.eSCREENID screenId ,TaskBase beforeTask , System.Action<ApiBase> onError, LANRIVEX.Api.BattleStartInfo battleStartInfo)
    {
        this.beforeTask = beforeTask;
        this.battleStartInfo = battleStartInfo;
        OnError = onError;
        {
            var api = new ApiBattleFinishZako();
            api.Initialize(screenId
                         , ApiBattleFinishZakoComplete
                         , ApiBattleFinishZakoError
                         );
            WebRequestManager.WebRequest(api);
        }
    }

    void ApiBattleFinishZakoComplete(ApiBase data)
    {
        var api = (ApiBattleFinishZako)data;

        // The stage row comes from the stored start info, while the boss task below takes its
        // stage id from this response.
        var stageData = StageData.Get((ushort)battleStartInfo.MasterStageId);

        G.g_stageTask = new LANRIVEX.Task.BossTask((ushort)api.ApiResponse.Value.MasterStageId, true ,new PortalMatchingArgs(stageData.boss_stage_id, battleStartInfo));
        // The fourth load setting is always false on this path.
        LoadTaskManager.Load(new LoadTask.LoadSetting(beforeTask, G.g_stageTask, stageData.boss_stage_id, false, Tips.eSTAGESTATE.BATTLE));
    }

    void ApiBattleFinishZakoError(ApiBase api, ApiErrorConfig.eACTION reaction)
    {
        // The error is forwarded without the reaction, and the handler is not null-checked.
        OnError(api);
    }
}
