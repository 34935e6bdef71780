/*
 * Resolves a URI's host to an IPv4 address string through the name servers set up by DnsAddresses,
 * with its logging discarded.
 */
using System;
using System.Linq;
using DnsClient;
using Microsoft.Extensions.Logging.Abstractions;

namespace BrareVan.LorbeRel.Infrastructure.Dns
{
    public class DnsClientResolver
    {
        private readonly ILookupClient _dnsAddresses;

        public string Resolve(Uri uri)
        {
            var result = _dnsAddresses.Query(uri.Host, QueryType.A);
            var aRecord = result.Answers.ARecords().FirstOrDefault();

            return aRecord?.Address.ToString() ?? uri.ToString();
        }

        public DnsClientResolver()
        {
            _dnsAddresses = new DnsAddresses(NullLogger<DnsAddresses>.Instance).List;
        }
    }
}
