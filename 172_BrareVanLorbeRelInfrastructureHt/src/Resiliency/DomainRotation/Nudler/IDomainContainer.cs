/*
 * Declares a contract that exposes the current domain list and produces the next list from a
 * bucket of used domains.
 */
using BrareVan.LorbeRel.Infrastructure.Http.Resiliency.DomainRotation.Models;

namespace BrareVan.LorbeRel.Infrastructure.Http.Resiliency.DomainRotation.Nudler;

internal interface IDomainContainer
{
    Domains GetCurrentList();

    Domains GetNext(UsedDomainBucket used);
}
