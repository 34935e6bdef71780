/*
 * Builds a name-to-IP map for meshnet DNS. It starts from a copy of the map's DNS host entries,
 * then adds each peer's nickname and the local machine's nickname, each pointing at the IP found
 * for that machine's hostname. The finished map is returned ordered by IP.
 */
using System.Collections.Generic;
using System.Linq;
using BrareVan.LorbeRel.Meshnet.Contracts.Models;

namespace BrareVan.LorbeRel.Meshnet.Service.Extensions;

internal static class MeshnetMapExtensions
{
    public static Dictionary<string, string> GetAllDnsHosts(this MeshnetMap meshnetMap)
    {
        var peersWithNickNames = meshnetMap.Peers.Where(x => !string.IsNullOrWhiteSpace(x.Nickname)).ToArray();

        var dnsHosts = meshnetMap.Dns.Hosts;

        var allDnsHosts = new Dictionary<string, string>(dnsHosts);

        foreach (var peer in peersWithNickNames)
        {
            // Lookups use the original host table, so a peer whose hostname has no entry gets no
            // nickname entry. The indexer overwrites any existing key with the same name.
            if (dnsHosts.TryGetValue(peer.Hostname, out var ip))
            {
                allDnsHosts[peer.Nickname!] = ip;
            }
        }

        if (!string.IsNullOrEmpty(meshnetMap.Nickname) &&
            dnsHosts.TryGetValue(meshnetMap.Hostname, out var selfIp))
        {
            allDnsHosts[meshnetMap.Nickname] = selfIp;
        }

        return allDnsHosts
            .OrderBy(x => x.Value)
            .ToDictionary(
                x => x.Key,
                x => x.Value
            );
    }
}
