using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace ralnovik
{
    public class IPUtil
    {
        public static String GetLocalIPAddress()
        {
            IPAddress address = Dns.GetHostEntry(Dns.GetHostName()).AddressList
                .FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(a));
            return (address ?? IPAddress.Loopback).ToString();
        }
    }
}
