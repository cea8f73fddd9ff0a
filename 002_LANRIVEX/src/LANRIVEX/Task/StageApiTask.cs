/*
 * Turns three battle messages into server API calls and forwards each result to OperationTask. The
 * reply ID is the request ID plus 100 on success, carrying the API object, or plus 200 on error,
 * carrying null. For example, MessageID_CallApiBattleMatch 10000 is answered with 10100 or 10200.
 * The task does no per-frame work, and HandleMessage returns null for every message, so results
 * arrive only through those later messages.
 */
using LANRIVEX.Api;
using LANRIVEX.Tables;
using LANRIVEX;
using UnityEngine;

namespace LANRIVEX.Task
{
    public class StageApiTask : TaskBase
    {
        /// <summary>
        /// With these values, success replies are 10100 to 10102 and error replies are 10200 to
        /// 10202, so no request ID equals any reply ID.
        /// </summary>
        public const ushort MessageID_CallApiBattleMatch = 10000;
        public const ushort MessageID_CallApiBattleMatchingState = 10001;
        public const ushort MessageID_CallApiBattleFinishZako = 10002;

        public StageApiTask() : base(TaskType.StageApiTask)
        {
        }
        public override void OnAddTask( ) {}
        public override void OnInitialize() {}
        public override void OnRelease()
        {
            base.OnRelease();
        }
        public override void OnLateUpdate() {}

        public override System.Object HandleMessage(Message message)
        {
            switch (message.ID)
            {
                // API連携:ゲスト：バトルマッチング
                case MessageID_CallApiBattleMatch:
                    {
                        // API引数検知
                        BattleMatchRequest request = (BattleMatchRequest)message.param;

                        // A null param sends no request, so OperationTask receives neither a +100
                        // nor a +200 message. A non-null param of another type throws at the cast
                        // above.
                        if (request == null)
                        {
                            return null;
                        }

                        // APIバトルマッチングの発行
                        ApiBattleMatch apiBattleMatch = new ApiBattleMatch(request);
                        apiBattleMatch.Initialize(ApiErrorConfig.eSCREENID.MAIN_STAGE_03_02_WAIT, 
                            // 完了時
                            (ApiBase apibase) =>
                            {
                                // The finished ApiBase is cast back to ApiBattleMatch, so the
                                // receiver gets the typed response object.
                                G.taskScheduler.SendMessage(TaskType.OperationTask, StageApiTask.MessageID_CallApiBattleMatch + (ushort)100, (ApiBattleMatch)apibase);
                            },
                            // エラー時
                            (ApiBase apibase, ApiErrorConfig.eACTION reaction) =>
                            {
                                G.taskScheduler.SendMessage(TaskType.OperationTask, StageApiTask.MessageID_CallApiBattleMatch + (ushort)200, null);
                            }
                        );
                        WebRequestManager.WebRequest(apiBattleMatch);
                        break;
                    }
                // API連携:ゲスト：バトルマッチング状態取得
                case MessageID_CallApiBattleMatchingState:
                    {
                        // This case reads no request parameters; message.param is ignored.
                        ApiBattleMatchingState apiBattleMatchingState = new ApiBattleMatchingState();
                        apiBattleMatchingState.Initialize(ApiErrorConfig.eSCREENID.MAIN_STAGE_03_02_WAIT, 
                            // 完了時
                            (ApiBase apibase) =>
                            {
                                G.taskScheduler.SendMessage(TaskType.OperationTask, StageApiTask.MessageID_CallApiBattleMatchingState + (ushort)100, (ApiBattleMatchingState)apibase);
                            },
                            // エラー時
                            (ApiBase apibase, ApiErrorConfig.eACTION reaction) =>
                            {
                                G.taskScheduler.SendMessage(TaskType.OperationTask, StageApiTask.MessageID_CallApiBattleMatchingState + (ushort)200, null);
                            }
                        );
            
                        WebRequestManager.WebRequest(apiBattleMatchingState);
                        break;
                    }
                // API連携:ゲスト：雑魚のフィニッシュ判定
                case MessageID_CallApiBattleFinishZako:
                    {
                        // Here the API object serves as the request. It uses the MAIN_GAME_01
                        // error screen instead of the waiting screen that the two matching calls
                        // use.
                        ApiBattleFinishZako request = new ApiBattleFinishZako();
                        request.Initialize(ApiErrorConfig.eSCREENID.MAIN_GAME_01, 
                            (ApiBase apibase) =>
                            {
                                G.taskScheduler.SendMessage(TaskType.OperationTask, StageApiTask.MessageID_CallApiBattleFinishZako + (ushort)100, (ApiBattleFinishZako)apibase);
                            },
                            (ApiBase apibase, ApiErrorConfig.eACTION reaction) =>
                            {
                                G.taskScheduler.SendMessage(TaskType.OperationTask, StageApiTask.MessageID_CallApiBattleFinishZako + (ushort)200, null);
                            }
                        );
                        WebRequestManager.WebRequest(request);
                        break;
                    }
            }
            return null;
        }
    }

}
