/*
 * Wraps the "login" call, which has no request object. Deserialize decodes the reply bytes into a
 * LoginResponse stored on the base Response, and ApiResponse casts it back.
 */
namespace LANRIVEX.Api
{
    using Belterio.Serialization;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using System.Security;

    public class ApiLogin : ApiBase
    {
        public ApiLogin()
        {
            this.Url = "login";
        }

        public override void Deserialize(byte[] bytes)
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            base.Response = serializer.Deserialize<LoginResponse>(bytes);
        }

        protected override void onSetParameter(IDictionary response)
        {
        }

        public override byte[] Serialize()
        {
            // Returns null because there is no request to encode; callers get null, not an empty
            // array.
            return null;
        }

        public LoginResponse ApiResponse
        {
            get
            {
                return (LoginResponse) base.Response;
            }
        }
    }
}
