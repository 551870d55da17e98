/*
 * Reads the FTP server address and login from appSettings once, at construction, and can write the
 * address back. TcpFTP copies these values into its URI and credentials only when its Init runs,
 * so later edits here take effect after the next Init.
 */
using System.Configuration;
using System.Globalization;

namespace Selrevan.Client.Common.FTP
{
    /// <summary>
    /// FTP server settings from App.config appSettings FtpIP, FtpPort (default 21), FtpUser, FtpPassword.
    /// </summary>
    public class FTPSrvConnectionStringBuilder
    {
        public FTPSrvConnectionStringBuilder()
        {
            int port;
            CenterServerNetwokConfigEntity = new CenterServerNetwokConfigEntity();
            CenterServerNetwokConfigEntity.IP = ConfigurationManager.AppSettings["FtpIP"];
            // A missing or non-numeric FtpPort falls back to 21, the standard FTP control port.
            CenterServerNetwokConfigEntity.Port = int.TryParse(ConfigurationManager.AppSettings["FtpPort"], out port) ? port : 21;
            User = ConfigurationManager.AppSettings["FtpUser"];
            Password = ConfigurationManager.AppSettings["FtpPassword"];
        }

        /// <summary>
        /// The setter is private, so callers edit IP and Port on this object rather than replace
        /// it.
        /// </summary>
        public CenterServerNetwokConfigEntity CenterServerNetwokConfigEntity { get; private set; }

        public string User { get; set; }

        public string Password { get; set; }

        /// <summary>
        /// Writes FtpIP and FtpPort back to the program's config file.
        /// </summary>
        public void SaveCurrentConnection()
        {
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            // Only the address is written; User and Password are never saved.
            SetAppSetting(config, "FtpIP", CenterServerNetwokConfigEntity.IP);
            SetAppSetting(config, "FtpPort", CenterServerNetwokConfigEntity.Port.ToString(CultureInfo.InvariantCulture));
            // Modified mode writes only the changed settings. Refreshing appSettings makes the
            // next AppSettings read see the new values instead of the ones cached at startup.
            config.Save(ConfigurationSaveMode.Modified);
            ConfigurationManager.RefreshSection("appSettings");
        }

        private static void SetAppSetting(Configuration config, string key, string value)
        {
            // Adds the key when the file lacks it; otherwise the existing element is updated in
            // place.
            if (config.AppSettings.Settings[key] == null)
            {
                config.AppSettings.Settings.Add(key, value);
            }
            else
            {
                config.AppSettings.Settings[key].Value = value;
            }
        }
    }
}
