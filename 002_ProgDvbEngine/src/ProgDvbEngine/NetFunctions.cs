using System;
using System.Collections.Generic;
using System.Net;
using BaseEngine;
using System.Net.Sockets;


namespace ProgDvbEngine
{
    public class NetFunctions
    {

        /// <summary>
        /// Always returns one entry, IPAddress.Any.
        /// </summary>
        public static List<IPAddress> GetIPInterfaces()
        {
            List<IPAddress> addr_list = new List<IPAddress>();
            addr_list.Add(IPAddress.Any);
            return addr_list;
        }

        public static UInt32 GetIDFromNetInterfaceIP(IPAddress ip)
        {
            byte[] bytes = ip.GetAddressBytes();
            if (bytes != null && bytes.Length == 4)
            {
                return (((UInt32)bytes[0] << 8 | bytes[1]) << 8 | bytes[2]) << 8 | bytes[3];
            }
            return 0;
        }

    }
}
