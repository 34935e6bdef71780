namespace BrareVan.LorbeRel.Security.Contracts.DataConsent;

/// <summary>
/// Intent for getting user location.
/// </summary>
public sealed record class GetUserLocation;
