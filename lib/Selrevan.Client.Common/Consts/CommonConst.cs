using System.Configuration;

namespace Selrevan.Client.Common.Consts
{
    public static class CommonConst
    {
        /// <summary>
        /// App.config appSettings "SystemBizVersion"; 0 when missing or not a number.
        /// </summary>
        public static readonly int SystemBizVersion = ReadSystemBizVersion();

        private static int ReadSystemBizVersion()
        {
            int version;
            return int.TryParse(ConfigurationManager.AppSettings["SystemBizVersion"], out version) ? version : 0;
        }
    }
}
