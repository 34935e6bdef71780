/*
 * Builds a name-to-IP map for meshnet DNS by copying the map's host entries, then adding each peer
 * nickname and the local nickname, each pointing at the IP of its matching hostname; the result is
 * ordered by IP text.
 */
using MeshnetMap = BrareVan.LorbeRel.Meshnet.Contracts.Models.MeshnetMap;

namespace LorbeRel.Service.Meshnet.Extensions;

internal static class MeshnetMapExtensions
{
    public static Dictionary<string, string> GetAllDnsHosts(this MeshnetMap meshnetMap)
    {
        var peers = meshnetMap.Peers
            .Where(x => !string.IsNullOrWhiteSpace(x.Nickname))
            .ToArray();
        var hostsMap = meshnetMap.Dns.Hosts;
        var resultMap = new Dictionary<string, string>(hostsMap);

        foreach (var peer in peers)
        {
            // A peer whose hostname is missing from the hosts table gets no nickname entry; a
            // repeated nickname keeps the last peer's IP.
            if (hostsMap.TryGetValue(peer.Hostname, out string? hostsIpString))
            {
                resultMap[peer.Nickname] = hostsIpString;
            }
        }

        if (!string.IsNullOrEmpty(meshnetMap.Nickname) && hostsMap.TryGetValue(meshnetMap.Hostname, out string? localHostIpString))
        {
            resultMap[meshnetMap.Nickname] = localHostIpString;
        }

        // Sorting compares the IP as a string, not by number.
        return resultMap
            .OrderBy(x => x.Value)
            .ToDictionary(x => x.Key, x => x.Value);
    }
}
