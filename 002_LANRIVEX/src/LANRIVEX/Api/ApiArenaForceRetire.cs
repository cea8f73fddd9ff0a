using Belterio.Serialization;

namespace LANRIVEX.Api
{
    /// <summary>
    /// Gives up the arena battle in progress, at "arena/force_retire"; it sends no body and the
    /// reply is that of battle/force_retire.
    /// </summary>
    public class ApiArenaForceRetire : ApiBase
    {
        public ApiArenaForceRetire()
        {
            Url = "arena/force_retire";
        }

        public override byte[] Serialize()
        {
            return null;
        }

        public override void Deserialize(byte[] bytes)
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            Response = serializer.Deserialize<ForceRetireResponse>(bytes);
        }

        public ForceRetireResponse ApiResponse
        {
            get
            {
                return (ForceRetireResponse)Response;
            }
        }

        protected override void onSetParameter(System.Collections.IDictionary response)
        {
        }
    }
}
