/*
 * Request body for "mission/list", sending a list of integer mission types under "mission_types".
 */
namespace LANRIVEX.Api
{
    using Belterio.Serialization;
    using System;
    using System.Collections.Generic;
    using System.Security;

    [Serializable]
    public class MissionListRequest
    {
        [SerializeInfo("mission_types", false)]
        public List<int> MissionTypes { get; set; }
    }
}
