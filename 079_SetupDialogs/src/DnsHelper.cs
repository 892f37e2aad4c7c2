using System.Net;
using System.Net.NetworkInformation;

namespace SetupDialogs
{
    public static class DnsHelper
    {
        /// <summary>
        /// Uses the DNS host entry name when the lookup succeeds. Otherwise it joins the host name
        /// with the domain name, for example host "pc1" and domain "corp.local" give
        /// "pc1.corp.local".
        /// </summary>
        public static string GetFqdn()
        {
            string fqdn=string.Empty;
            try
            {
                IPHostEntry hop = Dns.GetHostEntry(System.Environment.MachineName);
                if (hop != null)
                {
                    fqdn = hop.HostName;
                }
            }
            catch
            {
                //GetHostEntry can fail on some machines; fall back to composing the fqdn below
            }

            if (string.IsNullOrEmpty(fqdn))
            {
                //based on dns resolution, fqdn may not be found, so try to compose fqdn
                string fqdncurr = IPGlobalProperties.GetIPGlobalProperties().DomainName;
                string hostname = Dns.GetHostName();
                // The leading dot makes EndsWith match a whole domain suffix, so a host name that
                // already carries the domain is not extended twice.
                fqdncurr = "." + fqdncurr;
                if (!hostname.EndsWith(fqdncurr))
                {
                    hostname += fqdncurr;
                }

                fqdn = hostname;

            }

            return fqdn;
        }

    }
   
}
