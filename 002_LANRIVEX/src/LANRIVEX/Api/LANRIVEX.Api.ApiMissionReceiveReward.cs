/*
 * Wraps the "mission/receive_reward" call. Serialize encodes the MissionReceiveRewardRequest given
 * to the constructor as MessagePack, and Deserialize decodes the reply into a
 * MissionReceiveRewardResponse stored on the base Response.
 */
namespace LANRIVEX.Api
{
    using Belterio.Serialization;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using System.Security;

    public class ApiMissionReceiveReward : ApiBase
    {
        public ApiMissionReceiveReward(MissionReceiveRewardRequest request)
        {
            this.Request = request;
            this.Url = "mission/receive_reward";
        }

        public override void Deserialize(byte[] bytes)
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            base.Response = serializer.Deserialize<MissionReceiveRewardResponse>(bytes);
        }

        /// <summary>
        /// This override is empty, so nothing from the dictionary passed in is applied.
        /// </summary>
        protected override void onSetParameter(IDictionary response)
        {
        }

        public override byte[] Serialize()
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            return serializer.Serialize(this.Request);
        }

        public MissionReceiveRewardResponse ApiResponse
        {
            get
            {
                // The cast throws InvalidCastException if Response holds any other type.
                return (MissionReceiveRewardResponse) base.Response;
            }
        }

        public MissionReceiveRewardRequest Request { get; private set; }
    }
}
