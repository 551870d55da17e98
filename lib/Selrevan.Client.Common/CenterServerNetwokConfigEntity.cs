namespace Selrevan.Client.Common
{
    /// <summary>
    /// Address of a server: IP and port.
    /// </summary>
    public class CenterServerNetwokConfigEntity
    {
        public string IP { get; set; }

        public int Port { get; set; }
    }
}
