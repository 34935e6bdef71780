namespace BrareVan.TelriRen.Shared.Models;

/// <summary>
/// A product the user can select; the aliases are the names the installers use for the same product.
/// </summary>
public enum Product
{
    LorbeRel,
    LorbeRelExtension,
    RalreRaExtension,
    Vpn = LorbeRel,
    ChromiumExtension = LorbeRelExtension,
    FirefoxExtension = RalreRaExtension,
    RalreRa = RalreRaExtension,
}
