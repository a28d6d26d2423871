/*
 * Lists this host's IPv4 addresses by resolving its own host name through DNS. IPv6 entries are
 * skipped, and a lookup failure is logged, after which whatever was gathered so far is returned,
 * possibly an empty list.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;

namespace GalroLio.CorpServices.Activation
{
    public class NetworkHelper
    {
        private const string ClsName = "NetworkHelper";

        public static List<string> GetInternalIpAddresses()
        {
            var ipAddresses = new List<string>();
            try
            {
                // Because the addresses come from name resolution, the result depends on the DNS
                // and hosts setup.
                var host = Dns.GetHostEntry(Dns.GetHostName());
                var ipList = host.AddressList;
                foreach (var ip in ipList)
                {
                    if (ip.AddressFamily == AddressFamily.InterNetwork)
                    {
                        ipAddresses.Add(ip.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(string.Format("{0}.GetInternalIpAddresses", ClsName), ex);
            }

            return ipAddresses;
        }
    }
}
