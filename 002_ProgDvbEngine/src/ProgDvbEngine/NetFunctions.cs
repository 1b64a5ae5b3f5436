/*
 * Network helpers: an interface list, a packing of an IPv4 address into one integer, and the
 * engine's proxy settings copied into a managed ProxyParams.
 */
using System;
using System.Collections.Generic;
using System.Net;
using BaseEngine;
using System.Net.Sockets;


namespace ProgDvbEngine
{
    public class NetFunctions
    {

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

        /// <summary>
        /// The engine's proxy for internet sources, or for the others; disabled when the engine
        /// gives no options.
        /// </summary>
        public static ProxyParams Proxy_FromEngine(bool forInternet)
        {
            ProxyParams r = new ProxyParams();
            unsafe
            {
                TOptions2 o = new TOptions2();
                if (NativeMethods.Engine_GetOptions(&o))
                {
                    // Native flags are nonzero integers turned into bools; the three strings are
                    // read up to their first null character.
                    SProxyParams* p = forInternet ? &o.m_InternetProxy : &o.m_OtherProxy;
                    r.m_bEnabled = p->m_bEnabled != 0;
                    r.m_Host = new string(p->m_Host);
                    r.m_Port = p->m_Port;
                    r.m_bAuthenticationEnabled = p->m_bAuthenticationEnabled != 0;
                    r.m_Login = new string(p->m_Login);
                    r.m_Password = new string(p->m_Password);
                }
            }
            return r;
        }

    }
}
