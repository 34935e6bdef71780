/*
 * Contract for reading blocked domain names from a channel and processing them with a DNS lookup
 * client until cancelled.
 */
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using DnsClient;

namespace LorbeRel.Service.TPLiteDnsRequestTracer
{
    public interface IBlockedDomainProcessor
    {
        Task Process(ILookupClient lookupClient, Channel<DomainName> blockedDomains, CancellationToken token);
    }
}
