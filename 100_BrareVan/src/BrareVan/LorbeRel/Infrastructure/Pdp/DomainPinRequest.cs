using System;

namespace BrareVan.LorbeRel.Infrastructure.Pdp;

/// <summary>
/// Represents a public key pin request.
/// </summary>
public record struct DomainPinRequest : IEquatable<DomainPinRequest>
{
    /// <summary>
    /// Gets the correct domain to use when retrieving the pins.
    /// </summary>
    public required string DomainToUse { get; init; }
    /// <summary>
    /// Gets the domains and their subdomains. If a domain is requested, pins for its related CNAME entries should be included as well.
    /// </summary>
    public required string[] DomainsToCheck { get; init; }

    /// <summary>
    /// Initializes a new instance of <see cref="DomainPinRequest"/> for a single domain.
    /// </summary>
    /// <param name="domain">The domain to use and check at the same time.</param>
    /// <returns>An instance of <see cref="DomainPinRequest"/> with the specified domain.</returns>
    public static DomainPinRequest ForOne(string domain)
    {
        // The same domain is used both to reach the server and as the only domain checked.
        return ForOne(domainToUse: domain, domainToCheck: domain);
    }

    /// <summary>
    /// Initializes a new instance of <see cref="DomainPinRequest"/> for a single domain with a different domain to check.
    /// </summary>
    /// <param name="domainToUse">The domain to use for pinning.</param>
    /// <param name="domainToCheck">The domain to check for pins.</param>
    /// <returns>An instance of <see cref="DomainPinRequest"/> with the specified domains.</returns>
    public static DomainPinRequest ForOne(string domainToUse, string domainToCheck)
    {
        // Always produces a one-element DomainsToCheck array.
        return new DomainPinRequest { DomainToUse = domainToUse, DomainsToCheck = [domainToCheck] };
    }

    /// <summary>
    /// Initializes a new instance of <see cref="DomainPinRequest"/> for multiple domains.
    /// </summary>
    /// <param name="domainToUse">The domain to use for pinning.</param>
    /// <param name="domainsToCheck">The domains to check for pins.</param>
    /// <returns>An instance of <see cref="DomainPinRequest"/> with the specified domains.</returns>
    public static DomainPinRequest ForMultiple(string domainToUse, string[] domainsToCheck)
    {
        // The array is stored as given, not copied, so later changes by the caller show through,
        // and null or empty arrays are not rejected here.
        return new DomainPinRequest { DomainToUse = domainToUse, DomainsToCheck = domainsToCheck };
    }
}
