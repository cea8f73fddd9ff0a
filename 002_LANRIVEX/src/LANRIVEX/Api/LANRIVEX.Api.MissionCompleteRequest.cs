/*
 * Request body for "mission/complete", sending one integer condition type.
 */
namespace LANRIVEX.Api
{
    using Belterio.Serialization;
    using System;
    using System.Security;

    [Serializable]
    public class MissionCompleteRequest
    {
        [SerializeInfo("condition_type", false)]
        public int ConditionType { get; set; }
    }
}
