namespace BrareVan.LorbeRel.Security.Contracts.Http.Domains;

/// <summary>
/// Provides domain management and tracking for account management operations.
/// </summary>
public interface IDomainService
{
    /// <summary>
    /// Gets the list of all available domains from config.
    /// </summary>
    /// <returns>List of domains</returns>
    string[] GetDomains();

    /// <summary>
    /// Gets the currently tracked domain.
    /// </summary>
    /// <returns>Currently tracked domain or null if no domain has been assigned</returns>
    string GetCurrentDomain();
}
