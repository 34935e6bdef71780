/*
 * Declares a contract that turns one domain request into a sequence of domains.
 */
using BrareVan.LorbeRel.Infrastructure.Http.Resiliency.DomainRotation.Models;

namespace BrareVan.LorbeRel.Infrastructure.Http.Resiliency.DomainRotation;

internal interface IDomainIterator
{
    IEnumerable<Domain> GetDomains(DomainRequest domainRequest);
}
