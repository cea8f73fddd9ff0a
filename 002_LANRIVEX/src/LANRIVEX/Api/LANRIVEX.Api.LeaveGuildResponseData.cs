/*
 * Payload for the guild-leave reply; it declares no fields.
 */
namespace LANRIVEX.Api
{
    using System;
    using System.Security;

    [Serializable]
    public class LeaveGuildResponseData
    {
    }
}
