using System;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    /// <summary>
    /// The result of a revival that the battle server passes on: the stones left after paying for it.
    /// </summary>
    [Serializable]
    public class RevivalResponseData
    {
        [SerializeInfo("stones", false)]
        public Stones Stones { get; set; }
    }

    [Serializable]
    public class RevivalResponse : ApiResponseBase
    {
        [SerializeInfo("response", true)]
        public RevivalResponseData Value { get; set; }
    }
}
