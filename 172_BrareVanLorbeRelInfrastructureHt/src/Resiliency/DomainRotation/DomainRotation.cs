using BrareVan.LorbeRel.Infrastructure.Http.Resiliency.DomainRotation.Models;
using BrareVan.LorbeRel.Infrastructure.Http.Resiliency.DomainRotation.Nudler;

namespace BrareVan.LorbeRel.Infrastructure.Http.Resiliency.DomainRotation;

internal class DomainProvider(IDomainContainer container) : IDomainProvider
{
    public DomainBucket GetInitial(in DomainRequest request) => new(request, container.GetCurrentList().ToArray());

    public DomainBucket GetMore(DomainBucket bucket) =>
        new(bucket.Request, container.GetNext(new UsedDomainBucket(bucket.Domains)).ToArray());
}

/// <summary>
/// Yields the known domains, best ranked first, then newly generated ones until none are left.
/// </summary>
internal class DomainIterator(IDomainProvider provider) : IDomainIterator
{
    public IEnumerable<Domain> GetDomains(DomainRequest domainRequest)
    {
        var used = new List<Domain>();
        var bucket = provider.GetInitial(domainRequest);
        while (bucket.Domains.Length > 0)
        {
            foreach (var domain in bucket.Domains)
            {
                used.Add(domain);
                yield return domain;
            }

            bucket = provider.GetMore(bucket with { Domains = [.. used] });
        }
    }
}

internal class DomainRotationFacade(IDomainContainer container) : IDomainRotationFacade
{
    public string GetCurrentDomain(string subdomain) => Host(container.GetCurrentList().First().Value, subdomain);

    public string[] GetAllDomains(string subdomain) => container.GetCurrentList().Select(d => Host(d.Value, subdomain)).ToArray();

    public bool ContainsDomain(string host, string subdomain) =>
        GetAllDomains(subdomain).Contains(host, StringComparer.OrdinalIgnoreCase);

    private static string Host(string domain, string subdomain) =>
        string.IsNullOrWhiteSpace(subdomain) ? domain : $"{subdomain}.{domain}";
}
