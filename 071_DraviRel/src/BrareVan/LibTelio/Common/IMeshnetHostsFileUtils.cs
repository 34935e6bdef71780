/*
 * Contract that writes name-mapping rules from a string-to-string map of mesh peers, removes those
 * rules, and checks whether a domain is mapped; each call reports through Result<bool>.
 */
using System.Collections.Generic;
using BrareVan.LorbeRel.NetworkConfiguration.Results;

namespace BrareVan.LibTelio.Common;

public interface IMeshnetHostsFileUtils
{
    Result<bool> AddRules(Dictionary<string, string> meshPeers);
    Result<bool> RemoveRules();
    Result<bool> IsDomainMapped(string domainName);
}
