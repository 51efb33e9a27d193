using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.InteropServices;

namespace NetPackage
{
    /// <summary>
    /// 本机IP与远端MAC: the PG scan asks which local address reaches a PG and what MAC answers
    /// at the PG's address ("00-00-00-00-00-00" = offline).
    /// </summary>
    public static class GetIPMAC
    {
        private const string NoMac = "00-00-00-00-00-00";

        /// <summary>
        /// The local address the system routes to remoteIp through; "0.0.0.0" when there is no route.
        /// </summary>
        public static string getLocalIP(string remoteIp)
        {
            try
            {
                using (Socket s = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
                {
                    // connecting a UDP socket sends nothing, it only picks the route
                    s.Connect(IPAddress.Parse(remoteIp), 9);
                    return ((IPEndPoint)s.LocalEndPoint).Address.ToString();
                }
            }
            catch (Exception)
            {
                return "0.0.0.0";
            }
        }

        /// <summary>
        /// The MAC ("AA-BB-CC-DD-EE-FF") at remoteIp. An address of this machine (127.x included)
        /// gives the MAC of its first interface that has one; another address is pinged once and
        /// looked up in the ARP table. "00-00-00-00-00-00" when not found.
        /// </summary>
        public static string getRemoteMac(string localIp, string remoteIp)
        {
            IPAddress remote;
            if (!IPAddress.TryParse(remoteIp, out remote)) return NoMac;

            if (IsLocalAddress(remote)) return FirstLocalMac();

            try
            {
                using (Ping ping = new Ping())
                {
                    ping.Send(remote, 1000);
                }
            }
            catch (Exception)
            {
            }

            if (File.Exists("/proc/net/arp")) return ArpTableMac(remoteIp);
            return SendArpMac(localIp, remote);
        }

        private static bool IsLocalAddress(IPAddress ip)
        {
            if (IPAddress.IsLoopback(ip)) return true;
            return NetworkInterface.GetAllNetworkInterfaces()
                .SelectMany(n => n.GetIPProperties().UnicastAddresses)
                .Any(a => a.Address.Equals(ip));
        }

        private static string FirstLocalMac()
        {
            foreach (NetworkInterface n in NetworkInterface.GetAllNetworkInterfaces())
            {
                byte[] mac = n.GetPhysicalAddress().GetAddressBytes();
                if (mac.Length > 0 && mac.Any(b => b != 0)) return FormatMac(mac);
            }
            return NoMac;
        }

        /// <summary>
        /// Linux: /proc/net/arp, columns "IP address, HW type, Flags, HW address, Mask, Device";
        /// flag 0x2 marks a complete entry.
        /// </summary>
        private static string ArpTableMac(string remoteIp)
        {
            foreach (string line in File.ReadAllLines("/proc/net/arp").Skip(1))
            {
                string[] f = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (f.Length < 4 || f[0] != remoteIp) continue;
                int flags = Convert.ToInt32(f[2], 16);
                if ((flags & 0x2) == 0) continue;
                string mac = f[3].Replace(':', '-').ToUpperInvariant();
                if (mac != NoMac) return mac;
            }
            return NoMac;
        }

        [DllImport("iphlpapi.dll", ExactSpelling = true)]
        private static extern int SendARP(uint destIp, uint srcIp, byte[] macAddr, ref uint macLen);

        /// <summary>
        /// Windows: asks the address with an ARP request (SendARP).
        /// </summary>
        private static string SendArpMac(string localIp, IPAddress remote)
        {
            IPAddress local;
            uint src = IPAddress.TryParse(localIp, out local) ? BitConverter.ToUInt32(local.GetAddressBytes(), 0) : 0;
            byte[] mac = new byte[6];
            uint len = (uint)mac.Length;
            if (SendARP(BitConverter.ToUInt32(remote.GetAddressBytes(), 0), src, mac, ref len) != 0) return NoMac;
            return FormatMac(mac.Take((int)len).ToArray());
        }

        private static string FormatMac(byte[] mac)
        {
            return string.Join("-", mac.Select(b => b.ToString("X2")));
        }
    }
}
