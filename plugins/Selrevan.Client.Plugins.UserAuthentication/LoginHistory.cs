using System;
using System.Collections.Generic;
using Selrevan.Client.Common.Log;
using Selrevan.Client.IFramework;

namespace Selrevan.Client.Plugins.UserAuthentication
{
    /// <summary>
    /// The login history MainWindow keeps in Login.cache (touches no WPF type).
    /// </summary>
    public static class LoginHistory
    {
        /// <summary>
        /// The cache file, exactly as MainWindow writes it.
        /// </summary>
        public static string CacheFile
        {
            get { return Environment.CurrentDirectory + "\\Login.cache"; }
        }

        /// <summary>
        /// The server IPs to offer: lastIp first, then the keys of loginList (the JSON object {ip: [users]} of
        /// `[login] LoginList`), with no blanks or repeats. Unreadable JSON is logged and skipped.
        /// </summary>
        public static List<string> GetIPs(string lastIp, string loginList, IJsonSerializerService jsonSerializer)
        {
            List<string> ips = new List<string>();
            AddIP(ips, lastIp);
            if (string.IsNullOrEmpty(loginList) || jsonSerializer == null)
            {
                return ips;
            }
            try
            {
                Dictionary<string, List<string>> loginedList = jsonSerializer.Deserializ<Dictionary<string, List<string>>>(loginList);
                if (loginedList != null)
                {
                    foreach (string ip in loginedList.Keys)
                    {
                        AddIP(ips, ip);
                    }
                }
            }
            catch (Exception ex)
            {
                WinLog.WriteError("Login.cache LoginList unreadable: " + ex.Message);
            }
            return ips;
        }

        private static void AddIP(List<string> ips, string ip)
        {
            if (!string.IsNullOrWhiteSpace(ip) && !ips.Contains(ip.Trim()))
            {
                ips.Add(ip.Trim());
            }
        }
    }
}
