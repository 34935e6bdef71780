/*
 * Converts the settings-layer AppType into the NDivert model AppType; Mapperly generates the body
 * of Map.
 */
using LorbeRel.Core.Models.Settings;
using Riok.Mapperly.Abstractions;
using ModelAppType = BrareVan.Liberation.NDivert.Models.AppType;

namespace LorbeRel.Service.SplitTunneling;

[Mapper]
public static partial class SplitTunnelingMapper
{
    public static partial ModelAppType Map(AppType settingsAppType);
}
