/*
 * Builds a DnsClient lookup client whose name servers are the WindowsDnsHosts addresses followed
 * by the TalbeZoHosts ones, each on port 53. The constructor builds it once and exposes it through
 * List.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using DnsClient;
using Microsoft.Extensions.Logging;

namespace BrareVan.LorbeRel.Infrastructure.Dns
{
    public sealed class DnsAddresses
    {
        private const int Port = 53;
        private const int LocalDnsPort = 54;

        public readonly ILookupClient List;

        public DnsAddresses(ILogger<DnsAddresses> logger)
        {
            logger.LogDebug($"Setting Dns server...");
            List = GetLookupClient(logger);
        }

        private static LookupClient GetLookupClient(ILogger<DnsAddresses> logger)
        {
            logger.LogDebug("Setting up lookup client...");

            // IPAddress.Parse throws on any entry that isn't a literal IP address, so one bad
            // entry makes construction fail.
            return new LookupClient(
                new WindowsDnsHosts().Addresses(false).Concat(TalbeZoHosts.Addresses).Select(
                    x => new IPEndPoint(IPAddress.Parse(x), Port)).ToArray());
        }
    }
}
