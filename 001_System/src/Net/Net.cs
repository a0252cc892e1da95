/*
 * Resolves a host name through DNS and returns its first IPv4 address, throwing when there is
 * none.
 */
using System.Linq;

namespace System.Net
{
    public class Net
    {
        public static IPAddress GetIPv4(string hostname)
        {
            return Dns.GetHostEntry(hostname).AddressList.Where(addr => addr.AddressFamily == Sockets.AddressFamily.InterNetwork).First();
        }
    }

}
