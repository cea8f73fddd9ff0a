/*
 * Defines the arena/dismiss call. It sends no body and its reply body has no fields, so the result
 * shows only in the ErrorCode and Notifications inherited from ApiResponseBase.
 */
using System;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    /// <summary>
    /// The owner breaks up the arena party room, at "arena/dismiss"; it sends no body.
    /// </summary>
    public class ApiArenaDismiss : ApiBase
    {
        public ApiArenaDismiss()
        {
            Url = "arena/dismiss";
        }

        public override byte[] Serialize()
        {
            return null;
        }

        public override void Deserialize(byte[] bytes)
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            Response = serializer.Deserialize<ArenaDismissResponse>(bytes);
        }

        /// <summary>
        /// Null until Deserialize has run.
        /// </summary>
        public ArenaDismissResponse ApiResponse
        {
            get
            {
                return (ArenaDismissResponse)Response;
            }
        }

        /// <summary>
        /// There is nothing to read back, so this stays empty.
        /// </summary>
        protected override void onSetParameter(System.Collections.IDictionary response)
        {
        }
    }

    /// <summary>
    /// Has no members, but the response key still maps to an object of this type.
    /// </summary>
    [Serializable]
    public class ArenaDismissResponseData
    {
    }

    [Serializable]
    public class ArenaDismissResponse : ApiResponseBase
    {
        [SerializeInfo("response", true)]
        public ArenaDismissResponseData Value { get; set; }
    }
}
