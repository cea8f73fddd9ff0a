/*
 * Holds one stage's result for the result screen. The constructor stores its inputs and derives
 * the next stage and the transition type from them. All properties are read-only from outside
 * afterward.
 */
using LANRIVEX.Tables;
using LANRIVEX.Task;
using LANRIVEX.Units;
using System.Collections.Generic;

namespace LANRIVEX.Controller
{
    public class UIBattleResultData
    {
        public UIBattleResultData(ResultData result, StageData playStage, List<PlayerModel> nonLeaderModels, eSTAGERESULT stageResult, bool isPortalMatching, bool isTransitionSkipBattle)
        {
            Result = result;
            PlayStage = playStage;
            this.nonLeaderModels = nonLeaderModels;
            NextStage = StageData.GetNextStage(PlayStage);
            StageResult = stageResult;
            IsPortalMatching = isPortalMatching;
            IsTransitionSkipBattle = isTransitionSkipBattle;
            // Must come after the assignments above, because GetTransitionType reads PlayStage,
            // Result, StageResult and IsPortalMatching.
            TransitionType = GetTransitionType();
        }

        public StageData PlayStage { get; private set; }
        public ResultData Result { get; private set; }
        public List<PlayerModel> nonLeaderModels { get; private set; }
        public StageData NextStage { get; private set; }
        public eSTAGERESULT StageResult { get; private set; }
        public eSTAGE_RESULT_TRANSITION TransitionType { get; private set; }
        public bool IsPortalMatching { get; private set; }
        public bool IsTransitionSkipBattle { get; private set; }

        /// <summary>
        /// 新しく解放されたステージがあるかを返す。
        /// </summary>
        /// <returns>true = 新しいステージが解放されている。</returns>
        public bool IsValidNextStage()
        {
            // Counts as true only when the result lists at least one newly opened stage.
            return PlayStage != null && Result.m_newOpenData.m_newOpenStages.Count != 0;
        }

        /// <summary>
        /// Checked in order: training or tutorial gives NONE; a first clear gives lobby side
        /// whatever the result; a win with portal matching gives lobby side; any other win gives
        /// battle side; everything else gives LOSE_BY_BATTLESIDE.
        /// </summary>
        eSTAGE_RESULT_TRANSITION GetTransitionType()
        {
            if (PlayStage.stage_type == eSTAGETYPE.TRAINING || PlayStage.stage_type == eSTAGETYPE.TUTORIAL)
            {
                return eSTAGE_RESULT_TRANSITION.NONE;
            }

            if (Result.m_firstClear)
            {
                return eSTAGE_RESULT_TRANSITION.WIN_BY_LOBBYSIDE;
            }

            if (StageResult == eSTAGERESULT.WIN)
            {
                if (IsPortalMatching)
                {
                    return eSTAGE_RESULT_TRANSITION.WIN_BY_LOBBYSIDE;
                }

                return eSTAGE_RESULT_TRANSITION.WIN_BY_BATTLESIDE;
            }

            return eSTAGE_RESULT_TRANSITION.LOSE_BY_BATTLESIDE;
        }
    }
}
