using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization.Formatters.Binary;

namespace NetworkDiscovery
{
    /// <summary>
    /// Announces a server: sends its beacon message as a UDP datagram to a port of this machine.
    /// </summary>
    public class BeaconSender
    {
        private readonly UdpClient m_client;
        private readonly IPEndPoint m_target;
        private readonly byte[] m_datagram;

        public BeaconSender(int port, BeaconMessage message)
        {
            var stream = new MemoryStream();
            new BinaryFormatter().Serialize(stream, message);
            m_datagram = stream.ToArray();
            m_target = new IPEndPoint(IPAddress.Loopback, port);
            m_client = new UdpClient();
        }

        /// <summary>
        /// Sends the beacon once.
        /// </summary>
        public void SendBeacon()
        {
            m_client.Send(m_datagram, m_datagram.Length, m_target);
        }
    }
}
