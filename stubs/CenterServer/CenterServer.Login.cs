// Stand-in for the center server, which is not part of this project: login_req, checked against the
// data's users; it also plays the licensing authority, which always refuses.
using System;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;
using Selrevan.Client.InfrastructureEntity;
using Selrevan.Client.InfrastructureEntity.Protocol;

namespace Selrevan.Client.Stubs
{
    public partial class CenterServer
    {
        /// <summary>
        /// The authcode a client sends when the operator typed none.
        /// </summary>
        private const string NoAuthCode = "FFFF";

        private void AddLoginHandlers()
        {
            handlers.Add("login_req", Login);
        }

        private ProtocolBase Login(ClientConnection connection, JObject request)
        {
            LoginReqInfo.LoginReqBody login = request.ToObject<LoginReqInfo>().body;
            LoginRespInfo reply = new LoginRespInfo();
            JObject user = FindRow("users", "ucode", login.ucode);
            bool noAuthCode = string.IsNullOrEmpty(login.authcode) || login.authcode == NoAuthCode;
            ResponseCode code;
            if (user == null)
            {
                code = ResponseCode.UserNameIsNull;
            }
            else if ((string)user["pwd"] != login.pwd)
            {
                code = ResponseCode.UserPwdError;
            }
            else if (((int?)user["status"] ?? 0) != 0)
            {
                code = ResponseCode.UserInvalidStatus;
            }
            else if ((bool?)user["forbidden"] == true)
            {
                code = ResponseCode.UserForbidLogin;
            }
            else if (IsLoggedInElsewhere(connection, (string)user["id"]))
            {
                code = ResponseCode.UserLoginOtherDest;
            }
            else if ((bool?)user["needsms"] == true && noAuthCode)
            {
                if (string.IsNullOrEmpty((string)user["phone"]))
                {
                    code = ResponseCode.VerificationCanotSend;
                }
                else
                {
                    code = ResponseCode.VerificationisSend;
                    reply.body.extrainfo = "code";
                    WriteLog(string.Format("SMS code for {0} ({1}): {2}", login.ucode, user["phone"], user["smscode"]));
                }
            }
            else if ((bool?)user["needsms"] == true && login.authcode != (string)user["smscode"])
            {
                code = ResponseCode.VerificationError;
            }
            else if ((bool?)user["needcard"] == true && noAuthCode)
            {
                code = ResponseCode.NeedCardVerify;
                reply.body.extrainfo = "card";
            }
            else if ((bool?)user["needcard"] == true && login.authcode != (string)user["cardno"])
            {
                code = ResponseCode.AuthenticationInvalid;
            }
            else
            {
                code = ResponseCode.Success;
                reply.body.id = (string)user["id"];
                reply.body.ucode = (string)user["ucode"];
                reply.body.name = (string)user["name"];
                reply.body.type = (int?)user["type"] ?? 0;
                reply.body.status = (int?)user["status"] ?? 0;
                reply.body.staid = (string)user["staid"];
                JObject station = FindRow("stations", "id", reply.body.staid);
                reply.body.staname = station == null ? null : (string)station["name"];
                reply.body.Licinfo = RefusedLicence();
                connection.UserId = reply.body.id;
            }
            reply.head.retcode = (int)code;
            WriteLog(string.Format("login {0}: {1}", login.ucode, code));
            return reply;
        }

        private bool IsLoggedInElsewhere(ClientConnection connection, string userId)
        {
            lock (sync)
            {
                return connections.Any(other => other != connection && other.UserId == userId);
            }
        }

        /// <summary>
        /// The licence answer: never valid (mode 0), whatever the data says. No licence in the data: 1;
        /// a licence whose etime is past: 2; any other: 3.
        /// </summary>
        private LicenseInfo RefusedLicence()
        {
            LicenseInfo licence = new LicenseInfo();
            JObject licenceData = data["licence"] as JObject;
            if (licenceData == null)
            {
                licence.mode = 1;
                return licence;
            }
            licence.name = (string)licenceData["name"];
            licence.etime = (string)licenceData["etime"];
            JArray modules = licenceData["modules"] as JArray;
            if (modules != null)
            {
                licence.modules = modules.Select(module => (string)module).ToList();
            }
            DateTime etime;
            licence.mode = DateTime.TryParse(licence.etime, CultureInfo.InvariantCulture, DateTimeStyles.None, out etime) && etime < DateTime.Now ? 2 : 3;
            return licence;
        }
    }
}
