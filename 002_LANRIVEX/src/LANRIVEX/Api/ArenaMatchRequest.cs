/*
 * Request body for arena/match, carrying one MatchStage under the 'match_stage' tag.
 */
using System;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    [Serializable]
    public class ArenaMatchRequest
    {

        public ArenaMatchRequest()
        {
        }

        [SerializeInfo("match_stage", false)]
        public MatchStage MatchStage { get; set; }
    }
}
