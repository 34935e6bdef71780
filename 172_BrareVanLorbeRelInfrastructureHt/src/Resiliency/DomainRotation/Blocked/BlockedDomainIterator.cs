/*
 * Decorates another domain iterator and drops every domain whose Value appears in the blocked
 * provider's list. The remaining domains are yielded lazily, in the decorated iterator's order.
 */
using BrareVan.LorbeRel.Infrastructure.Http.Resiliency.DomainRotation.Models;
using BrareVan.LorbeRel.Http.Resiliency.Url;

namespace BrareVan.LorbeRel.Infrastructure.Http.Resiliency.DomainRotation.Blocked;

internal class BlockedDomainIterator : IDomainIterator
{
    private readonly IDomainIterator _decorated;
    private readonly IBlockedDomainProvider _blockedDomainProvider;
    private readonly ILogger<BlockedDomainIterator> _logger;

    public BlockedDomainIterator(IDomainIterator decorated, IBlockedDomainProvider blockedDomainProvider, ILogger<BlockedDomainIterator> logger)
    {
        _decorated = decorated;
        _blockedDomainProvider = blockedDomainProvider;
        _logger = logger;
    }

    public IEnumerable<Domain> GetDomains(DomainRequest domainRequest)
    {
        // This is an iterator method, so the provider is queried only when enumeration starts, not
        // when GetDomains is called. The list is materialized once per enumeration instead of once
        // per domain.
        var blocked = _blockedDomainProvider.GetDomains().ToArray();

        foreach (var domain in _decorated.GetDomains(domainRequest))
        {
            // Matching uses only domain.Value. A domain with a blocked Value is skipped whatever
            // its Rank, and only a debug log records the skip.
            if (!blocked.Contains(domain.Value))
            {
                yield return domain;
            }
            else
            {
                _logger.LogDebug("Domain {Domain} will not be used as it is blocked", domain.Value);
            }
        }
    }
}
