/*
 * Finds a free TCP port by binding a loopback listener to port 0, reading the assigned port, then
 * stopping.
 */
using System.Net;
using System.Net.Sockets;

namespace SolroNor.Tests
{
    static class LoopbackPort
    {
        public static int Free()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
