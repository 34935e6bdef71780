/*
 * Declares a contract that gives a first domain bucket for a request and then further buckets from
 * an existing one; the request is passed by read-only reference.
 */
using BrareVan.LorbeRel.Infrastructure.Http.Resiliency.DomainRotation.Models;

namespace BrareVan.LorbeRel.Infrastructure.Http.Resiliency.DomainRotation;

internal interface IDomainProvider
{
    DomainBucket GetInitial(in DomainRequest request);
    DomainBucket GetMore(DomainBucket bucket);
}
