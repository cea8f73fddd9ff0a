/*
 * Request body for battle/match: one MatchStage tagged 'match_stage', the same as in arena/match.
 */
using System;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    [Serializable]
    public class BattleMatchRequest
    {
        public BattleMatchRequest()
        {
        }

        [SerializeInfo("match_stage", false)]
        public MatchStage MatchStage { get; set; }
    }
}
