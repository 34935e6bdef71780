/*
 * Exposes a sequence of domain name strings for callers to consult.
 */
using System.Collections.Generic;

namespace BrareVan.LorbeRel.Http.Resiliency.Url;

public interface IBlockedDomainProvider
{
    IEnumerable<string> GetDomains();
}
