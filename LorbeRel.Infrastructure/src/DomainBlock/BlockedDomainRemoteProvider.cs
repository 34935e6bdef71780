using BrareVan.LorbeRel.Http.Resiliency.Url;
using LorbeRel.Core.Interfaces.Settings;

namespace LorbeRel.Infrastructure.DomainBlock;

/// <summary> The API domains that the remote config marks as blocked, which domain rotation skips. </summary>
public class BlockedDomainRemoteProvider(IBlockedDomainSettings blockedDomainSettings) : IBlockedDomainProvider
{
    public IEnumerable<string> GetDomains() => blockedDomainSettings.GetBlockedDomains().GetAwaiter().GetResult();
}
