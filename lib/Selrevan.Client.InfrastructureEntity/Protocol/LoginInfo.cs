/*
 * Defines the login exchange. The request's constructor sets the function code, the direction and
 * an empty body, which the caller fills with user code, password, business version and auth code.
 * The reply carries the operator's identity, station, extrainfo and licence details. Its body is
 * created up front, so a new reply never has a null body.
 */
namespace Selrevan.Client.InfrastructureEntity.Protocol
{
    /// <summary>
    /// Login request (login_req).
    /// </summary>
    public class LoginReqInfo : ProtocolBase
    {
        public LoginReqInfo()
        {
            head.fc = "login_req";
            head.type = Protocol_Type.plat2svr;
            body = new LoginReqBody();
        }

        public LoginReqBody body { get; set; }

        public class LoginReqBody
        {
            public string ucode { get; set; }

            public string pwd { get; set; }

            public int systembizversion { get; set; }

            public string authcode { get; set; }
        }
    }

    /// <summary>
    /// Login reply (login_resp). body.Licinfo is left null until the reply fills it.
    /// </summary>
    public class LoginRespInfo : ProtocolBase
    {
        public LoginRespInfo()
        {
            body = new LoginRespBody();
        }

        public LoginRespBody body { get; set; }

        public class LoginRespBody
        {
            public string id { get; set; }

            public string ucode { get; set; }

            public string name { get; set; }

            public int type { get; set; }

            public int status { get; set; }

            public string staid { get; set; }

            public string staname { get; set; }

            public string extrainfo { get; set; }

            /// <summary>
            /// Null-check this before reading mode. Once filled, LicenseInfo's constructor ensures
            /// modules is an empty list rather than null.
            /// </summary>
            public LicenseInfo Licinfo { get; set; }
        }
    }
}
