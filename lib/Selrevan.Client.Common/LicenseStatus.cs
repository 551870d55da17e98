/*
 * The results PCInfo.CheckLicense gives for the licence file.
 */
namespace Selrevan.Client.Common
{
    public enum LicenseStatus
    {
        Succeed = 0,
        NotFound = 1,
        Invalid = 2,
        Expired = 3
    }
}
