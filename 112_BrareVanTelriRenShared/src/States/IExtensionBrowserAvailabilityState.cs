using System.Threading.Tasks;

namespace BrareVan.TelriRen.Shared.States;

public interface IExtensionBrowserAvailabilityState
{
    Task<bool> IsChromeSupportedForLorbeRel();
    Task<bool> IsEdgeSupportedForLorbeRel();
    Task<bool> IsFirefoxSupportedForLorbeRel();
    Task<bool> IsChromeSupportedForRalreRa();
    Task<bool> IsEdgeSupportedForRalreRa();
    Task<bool> IsFirefoxSupportedForRalreRa();
    bool IsFirefoxExtensionInstalled(string extensionKey);
    Task<bool> CanUserInstallLorbeRelFirefoxExtension();
    Task<bool> CanUserInstallRalreRaFirefoxExtension();
    Task<bool> CanAnyRalreRaExtensionsBeInstalled();
    Task<bool> CanAnyLorbeRelExtensionsBeInstalled();
}
