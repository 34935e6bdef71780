/*
 * Holds an IPv4 address and an optional IPv6 address; the IPv6 constructor argument defaults to
 * null.
 */
using System.Net;

namespace BrareVan.Liberation.PacketDivert.Models
{
    public class IpAddressConfiguration
    {
        public IpAddressConfiguration(IPAddress ipv4, IPAddress ipv6 = null)
        {
            this.Ipv4 = ipv4;
            this.Ipv6 = ipv6;
        }

        public IPAddress Ipv4 { get; set; }

        public IPAddress Ipv6 { get; set; }

        public override string ToString()
        {
            return string.Format("Ipv4: {0}, Ipv6:{1}", Ipv4, Ipv6);
        }
    }
}
