/*
 * Splits an "ip:port" string into a new CenterServerNetwokConfigEntity, which the constructor
 * creates even for null or empty input.
 */
using Selrevan.Client.Common;

namespace Selrevan.Client.Framework
{
    /// <summary>
    /// Reads the center server's IP and port from INetworkService.ConnectionString ("ip:port").
    /// </summary>
    public class SelrevanCenterSrvConnectionStringBuilder
    {
        public SelrevanCenterSrvConnectionStringBuilder(string connectionString)
        {
            CenterServerNetwokConfigEntity = new CenterServerNetwokConfigEntity();
            if (string.IsNullOrEmpty(connectionString))
            {
                return;
            }
            int colon = connectionString.LastIndexOf(':');
            if (colon < 0)
            {
                CenterServerNetwokConfigEntity.IP = connectionString;
                return;
            }
            CenterServerNetwokConfigEntity.IP = connectionString.Substring(0, colon);
            int port;
            // If the part after the colon is not an integer, for example "host:abc", only IP is
            // set and Port keeps whatever the entity gives it.
            if (int.TryParse(connectionString.Substring(colon + 1), out port))
            {
                CenterServerNetwokConfigEntity.Port = port;
            }
        }

        public CenterServerNetwokConfigEntity CenterServerNetwokConfigEntity { get; private set; }
    }
}
