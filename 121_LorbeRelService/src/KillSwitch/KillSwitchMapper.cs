/*
 * Translates the settings-layer app type enum into the OS process layer's enum with the same
 * members, one case per value.
 */
using BrareVan.Liberation.OS.Processing;

namespace LorbeRel.Service.KillSwitch;

using System;
using LorbeRel.Core.Models.Settings;
using Riok.Mapperly.Abstractions;

[Mapper]
internal static partial class KillSwitchMapper
{
    public static BrareVan.Liberation.OS.Processing.AppType Map(LorbeRel.Core.Models.Settings.AppType settingsAppType)
    {
        // Any value outside the four listed members, such as an integer cast to the enum, throws
        // ArgumentOutOfRangeException instead of being passed through.
        return settingsAppType switch
        {
            LorbeRel.Core.Models.Settings.AppType.Unset => BrareVan.Liberation.OS.Processing.AppType.Unset,
            LorbeRel.Core.Models.Settings.AppType.MeshnetQuickLauncher => BrareVan.Liberation.OS.Processing.AppType.MeshnetQuickLauncher,
            LorbeRel.Core.Models.Settings.AppType.WindowsApp => BrareVan.Liberation.OS.Processing.AppType.WindowsApp,
            LorbeRel.Core.Models.Settings.AppType.WindowsAppx => BrareVan.Liberation.OS.Processing.AppType.WindowsAppx,
            _ => throw new ArgumentOutOfRangeException(nameof(settingsAppType), settingsAppType, "The value of enum AppType is not supported")
        };
    }
}
