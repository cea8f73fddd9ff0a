/*
 * Starts a battle for a selected stage. Training stages go through a training start request; all
 * others go through a normal battle start. The reply decides which stage task is built: a tutorial
 * boss task, a lesser-fight task, a boss task for training, or, for boss-only stages, a handoff to
 * RequestPortalMatchingStageStart. The chosen task is then loaded after beforeTask. A loading
 * overlay is shown unless a scenario is playing, and it is hidden on success and on error.
 */
using LANRIVEX;
using LANRIVEX.Api;
using LANRIVEX.Tables;
using LANRIVEX.Task;

public class RequestFreeMatchingStageStart
{
    TaskBase beforeTask = null;
    System.Action<ApiBase> OnError = null;
    /// <summary>
    /// Holds the handle returned by LoadingUITask.Show. It stays 0 when no overlay was shown, and
    /// it is passed back to Hide.
    /// </summary>
    byte loadingFlag = 0;
    ApiErrorConfig.eSCREENID screenId;

    /// <summary>
    /// This overload is the common case and always shows the loading overlay.
    /// </summary>
    public RequestFreeMatchingStageStart(ApiErrorConfig.eSCREENID screenId
                                       , TaskBase beforeTask
                                       , System.Action<ApiBase> onError
                                       , StageData gotoStage
                                       )
    : this(screenId, beforeTask, onError, gotoStage, false)
    {
    }

    public RequestFreeMatchingStageStart(ApiErrorConfig.eSCREENID screenId
                                       , TaskBase beforeTask
                                       , System.Action<ApiBase> onError
                                       , StageData gotoStage
                                       , bool isScenarioPlaying
                                       )
    {
        if (!isScenarioPlaying)
        {
            loadingFlag = LoadingUITask.Show();
        }

        this.beforeTask = beforeTask;
        this.screenId = screenId;
        OnError = onError;
        // The stage type picks both the request type and which completion handler will run.
        if (gotoStage.stage_type == eSTAGETYPE.TRAINING)
        {
            var api = new BattleStartTrainingRequest();
            api.MasterStageId = gotoStage.boss_stage_id;
            var req = new ApiBattleStartTraining(api);
            req.Initialize(screenId
                         , ApiBattleStartTrainingComplete
                         , ApiBattleStartTrainingError
                         );
            WebRequestManager.WebRequest(req);
        }
        else
        {
            ApiBase req = null;
            // Both requests send the stage's boss_stage_id as the master stage id.
            BattleStartRequest param = new BattleStartRequest() { MasterStageId = gotoStage.boss_stage_id };
            req = new ApiBattleStart(param);
            req.Initialize(screenId
                         , ApiBattleStartComplete
                         , ApiBattleStartError
                         );
            WebRequestManager.WebRequest(req);
        }
    }

    void ApiBattleStartComplete(ApiBase data)
    {
        var api = (ApiBattleStart)data;
        OnComplete(api.ApiResponse.Value.BattleStartInfo);
    }

    void OnComplete(BattleStartInfo battleStartInfo)
    {
        // The transition task is told to clear its sound-cancel flag before the overlay is hidden.
        G.taskScheduler.PostMessage(TaskType.TRANSITION, MessageType.TRANSITION.SE_CANCEL_FLAG_OFF, null);
        LoadingUITask.Hide(loadingFlag);
        // Stamina is taken from the server's battle info so the spent cost shows at once.
        G.UserInfo.stamina = (ushort)battleStartInfo.UserBattleInfo.Stamina;
        // The stage row comes from the id the server echoed back, not from the stage the caller
        // passed in.
        var stageData = StageData.Get((ushort)battleStartInfo.MasterStageId);
        // A boss-only stage has no lesser fights: its boss fight starts as a room's does.
        if (stageData.stage_type == eSTAGETYPE.RAID_ONLY)
        {
            // The overlay is already hidden here. The new object sends its own request and loads
            // the boss stage, so this method returns without loading anything.
            new RequestPortalMatchingStageStart(screenId, beforeTask, OnError, battleStartInfo);
            return;
        }
        // チュートリアルステージだったら専用タスクで
        if (stageData.stage_type == eSTAGETYPE.TUTORIAL)
        {
            G.g_stageTask = new LANRIVEX.Task.TutorialBossTask
            (
                gotoStage: (ushort)battleStartInfo.MasterStageId,
                isCraeteSubTask: false,
                args: new StageChangeArgs
                    (
                      gotoStage: (ushort)battleStartInfo.MasterStageId,
                      room_id: (uint)battleStartInfo.RoomId
                    )
            );
        }
        else
        {
            // Non-tutorial stages start with the lesser-fight task, keyed by the table's
            // boss_stage_id.
            G.g_stageTask = new LANRIVEX.Task.ZakoTask(stageData.boss_stage_id, false, new StageChangeArgs(stageData.boss_stage_id, battleStartInfo));
        }
        // The fourth setting is true for every stage type except ZAKO_RAID.
        LoadTaskManager.Load( new LoadTask.LoadSetting(beforeTask, G.g_stageTask, stageData.boss_stage_id, stageData.stage_type != eSTAGETYPE.ZAKO_RAID, Tips.eSTAGESTATE.BATTLE) );
    }

    /// <summary>
    /// If the returned stage is not a training stage, the overlay is hidden but no task is created
    /// or loaded.
    /// </summary>
    void ApiBattleStartTrainingComplete(ApiBase data)
    {
        G.taskScheduler.PostMessage(TaskType.TRANSITION, MessageType.TRANSITION.SE_CANCEL_FLAG_OFF, null);
        LoadingUITask.Hide(loadingFlag);
        var api = (ApiBattleStartTraining)data;
        var stageData = StageData.Get((ushort)api.ApiResponse.Value.BattleStartBoss.MasterStageId);
        if (stageData.stage_type == eSTAGETYPE.TRAINING)
        {
            G.g_stageTask = new BossTask(stageData.boss_stage_id, false, new StageChangeArgs(api));
            LoadTaskManager.Load(new LoadTask.LoadSetting(beforeTask, G.g_stageTask, stageData.boss_stage_id, Tips.eSTAGESTATE.BATTLE));
        }
    }

    void ApiBattleStartError(ApiBase api, ApiErrorConfig.eACTION reaction)
    {
        _ApiBattleStartError(api);
    }

    void ApiBattleStartTrainingError(ApiBase api, ApiErrorConfig.eACTION reaction)
    {
        _ApiBattleStartError(api);
    }

    /// <summary>
    /// Both error paths end here. The overlay is hidden, then the handler passed to the constructor
    /// is invoked, so a handler must have been given.
    /// </summary>
    void _ApiBattleStartError(ApiBase api)
    {
        LoadingUITask.Hide(loadingFlag);
        OnError(api);
    }
}
