using System;
using System.Net;
using System.Net.Sockets;
using System.Net.NetworkInformation;

namespace NetUtil
{
    public class UdpUtil
    {
        public static void SendUdpBroadcastMessageAllNetworkInterfaces(byte[] message, int remotePort, int localPort)
        {

            foreach (NetworkInterface networkInterface in NetworkInterface.GetAllNetworkInterfaces())
            {
                // Only Ethernet adapters pass, so wireless, loopback and other adapter types are
                // skipped even when they hold IPv4 addresses.
                if (networkInterface.NetworkInterfaceType != NetworkInterfaceType.Ethernet)
                    continue;
                if (!networkInterface.Supports(NetworkInterfaceComponent.IPv4))
                    continue;

                // An exception on any address stops the remaining addresses of this interface
                // only, and the loop moves on to the next adapter.
                try
                {
                    foreach (UnicastIPAddressInformation ipInfo in networkInterface.GetIPProperties().UnicastAddresses)
                    {
                        if (ipInfo.Address.AddressFamily == AddressFamily.InterNetwork)
                        {
                            SendUdpBroadcastMessage(message, remotePort, ipInfo.Address, localPort);
                        }
                    }
                }
                catch (System.Exception)
                {
                    //ignore
                }
            }
        }

        public static void SendUdpBroadcastMessage(byte[] message, int remotePort, IPAddress localIPAddress, int localPort)
        {
            using Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            
            // Without the Broadcast option the socket refuses to send to the broadcast address.
            socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, 1);
            IPEndPoint remoteEP = new IPEndPoint(IPAddress.Broadcast, remotePort);
            // A localPort of 0 lets the system pick a free port when binding.
            IPEndPoint localEP = new IPEndPoint(localIPAddress, localPort);

            // The socket is disposed even if Bind or SendTo throws.
            socket.Bind(localEP);
            socket.SendTo(message, remoteEP);
            socket.Close();
        }

        private static void SendUdpBroadcastMessage(byte[] message)
        {
            using Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);

            socket.EnableBroadcast = true;
            IPEndPoint remoteEP = new IPEndPoint(IPAddress.Parse("10.0.0.255"), 16180);
            socket.SendTo(message, remoteEP);

            socket.Close();
        }
    }
}
