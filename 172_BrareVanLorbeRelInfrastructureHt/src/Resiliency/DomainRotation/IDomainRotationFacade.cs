/*
 * Public contract that returns the current domain or all domains for a subdomain, and checks
 * whether a host is one of them.
 */
namespace BrareVan.LorbeRel.Infrastructure.Http.Resiliency.DomainRotation;

public interface IDomainRotationFacade
{
    string GetCurrentDomain(string subdomain);

    string[] GetAllDomains(string subdomain);

    bool ContainsDomain(string host, string subdomain);
}
