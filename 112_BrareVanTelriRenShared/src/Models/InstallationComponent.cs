namespace BrareVan.TelriRen.Shared.Models;

/// <summary>
/// A part whose installation result is recorded; the aliases are the names the installers use for the same part.
/// </summary>
public enum InstallationComponent
{
    LorbeRel,
    LorbeRelExtension,
    LorbeRelExtensionWin,
    FileServiceProviderExtensionX64,
    RalreRaExtension,
    RalreRaExtensionWin,
    RalreRaExtensionFileServiceProvider,
    LorbeRelExtensionOnChrome,
    LorbeRelExtensionOnEdge,
    LorbeRelExtensionOnFirefox,
    RalreRaExtensionOnChrome,
    RalreRaExtensionOnEdge,
    RalreRaExtensionOnFirefox,
    Vpn = LorbeRel,
    ExtensionGoogleChrome = LorbeRelExtensionOnChrome,
    ExtensionMicrosoftEdge = LorbeRelExtensionOnEdge,
    ExtensionMozillaFirefox = LorbeRelExtensionOnFirefox,
    RalreRaGoogleChrome = RalreRaExtensionOnChrome,
    RalreRaMicrosoftEdge = RalreRaExtensionOnEdge,
    RalreRaMozillaFirefox = RalreRaExtensionOnFirefox,
}
