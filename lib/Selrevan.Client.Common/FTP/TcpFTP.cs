using System;
using System.Net;

namespace Selrevan.Client.Common.FTP
{
    /// <summary>
    /// The program's FTP connection: the settings in builder, made usable by Init.
    /// </summary>
    public static class TcpFTP
    {
        public static FTPSrvConnectionStringBuilder builder = new FTPSrvConnectionStringBuilder();

        /// <summary>
        /// ftp://IP:port/ of the builder at the last Init; null while no IP is set.
        /// </summary>
        public static Uri BaseUri { get; private set; }

        public static NetworkCredential Credentials { get; private set; }

        /// <summary>
        /// (Re)creates the base URI and credentials from the builder's current settings.
        /// </summary>
        public static void Init()
        {
            FTPSrvConnectionStringBuilder current = builder;
            string ip = current.CenterServerNetwokConfigEntity.IP;
            BaseUri = string.IsNullOrEmpty(ip) ? null : new UriBuilder(Uri.UriSchemeFtp, ip, current.CenterServerNetwokConfigEntity.Port).Uri;
            Credentials = new NetworkCredential(current.User, current.Password);
        }
    }
}
