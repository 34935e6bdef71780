/*
 * Declares an asynchronous source of whitelisted DNS host addresses, returned as strings.
 */
namespace BrareVan.LorbeRel.Vpn.DnsWhitelisting;

using System.Collections.Generic;
using System.Threading.Tasks;

public interface IWhitelistedDnsHosts
{
    Task<IReadOnlyList<string>> Addresses();
}
