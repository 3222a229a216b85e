/*
 * Finds a local IPv4 address as a string by scanning the network interfaces that are up.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace ralnovik
{
    public class IPUtil
    {
        public static String GetLocalIPAddress()
        {
            // Takes the first non-loopback IPv4 unicast address in enumeration order; IPv6
            // addresses are skipped.
            IPAddress address = NetworkInterface.GetAllNetworkInterfaces()
                .Where(i => i.OperationalStatus == OperationalStatus.Up)
                .SelectMany(i => i.GetIPProperties().UnicastAddresses)
                .Select(u => u.Address)
                .FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(a));
            // With no match, e.g. only a loopback interface up, this returns 127.0.0.1.
            return (address ?? IPAddress.Loopback).ToString();
        }
    }
}
