/*
 * Declares adding rules from a dictionary of mesh peers, removing them, and checking whether a
 * domain is mapped, each returning Result<bool>.
 */
using System.Collections.Generic;
using BrareVan.LorbeRel.NetworkConfiguration.Results;

namespace DraviRel.Telio.Common
{
    public interface IMeshnetHostsFileUtils
    {
        Result<bool> AddRules(Dictionary<string, string> meshPeers);

        Result<bool> RemoveRules();

        Result<bool> IsDomainMapped(string domainName);
    }
}
