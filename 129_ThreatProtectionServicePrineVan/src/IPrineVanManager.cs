using PrineVanSDK = PrineVan;

namespace ThreatProtectionService.PrineVan;

/// <summary>
/// Owns the one engine instance the features enable themselves on.
/// </summary>
public interface IPrineVanManager
{
    PrineVanSDK.PrineVan Guardian { get; }
    PrineVanSDK.Version Version { get; }
}
