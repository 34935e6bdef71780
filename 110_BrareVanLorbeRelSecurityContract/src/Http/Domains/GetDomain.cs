namespace BrareVan.LorbeRel.Security.Contracts.Http.Domains;

/// <summary>
/// Download single domain (where <paramref name="Subdomain"/> is specific).
/// </summary>
public readonly record struct GetDomain(string Subdomain);
