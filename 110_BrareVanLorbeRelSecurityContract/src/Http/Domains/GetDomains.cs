namespace BrareVan.LorbeRel.Security.Contracts.Http.Domains;

/// <summary>
/// Download all domains from specfic group (where <paramref name="Subdomain"/> is not specific).
/// </summary>
public readonly record struct GetDomains(string Subdomain);
