/*
 * Request body for "mission/view", listing integer mission ids under "mission_ids".
 */
namespace LANRIVEX.Api
{
    using Belterio.Serialization;
    using System;
    using System.Collections.Generic;
    using System.Security;

    [Serializable]
    public class MissionViewRequest
    {
        [SerializeInfo("mission_ids", false)]
        public List<int> MissionIds { get; set; }
    }
}
