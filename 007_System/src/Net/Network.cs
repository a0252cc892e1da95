/*
 * Returns, as text, the first IPv4 address DNS gives for the local host name, and throws when that
 * list holds none.
 */
using System.Net.Sockets;

namespace System.Net
{
    public class Network
    {
        public static string GetLocalIPAddress()
        {
            IPHostEntry host = Dns.GetHostEntry(Dns.GetHostName());
            foreach (IPAddress ip in host.AddressList)
            {
                if (ip.AddressFamily == AddressFamily.InterNetwork)
                {
                    return ip.ToString();
                }
            }
            throw new Exception("No network adapters with an IPv4 address in the system!");
        }
    }
}
