/*
 * Numbers the business results carried in head.retcode. 0 means success, and 1 to 12 name failures
 * and states, most of them about users, verification and login. head.stat is separate and uses
 * StatEnum.
 */
namespace Selrevan.Client.InfrastructureEntity.Protocol
{
    /// <summary>
    /// Business result codes of head.retcode.
    /// </summary>
    public enum ResponseCode
    {
        Success = 0,
        ExistException = 1,
        UserNameIsNull = 2,
        UserPwdError = 3,
        UserInvalidStatus = 4,
        VerificationisSend = 5,
        VerificationError = 6,
        VerificationCanotSend = 7,
        UserLoginOtherDest = 8,
        UserLoginOnceTime = 9,
        UserForbidLogin = 10,
        NeedCardVerify = 11,
        AuthenticationInvalid = 12
    }
}
