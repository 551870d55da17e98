using System.Globalization;
using System.Net.Sockets;
using System.Text;

namespace Selrevan.Client.Common
{
    /// <summary>
    /// A TCP client link to a local helper program (name is the caller's label for it).
    /// </summary>
    public class TCPLINK
    {
        private readonly TcpClient client;

        public TCPLINK(string name, string ip, string port)
        {
            client = new TcpClient();
            client.Connect(ip, int.Parse(port, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Writes the text as UTF-8.
        /// </summary>
        public void SendMsg(string msg)
        {
            byte[] data = Encoding.UTF8.GetBytes(msg);
            NetworkStream stream = client.GetStream();
            stream.Write(data, 0, data.Length);
            stream.Flush();
        }

        public void DisConnect()
        {
            client.Close();
        }
    }
}
