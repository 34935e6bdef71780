/*
 * Binds meshnet feature flags from configuration, mapping each external key name to a bool
 * property through ConfigurationKeyName. Any flag whose key is missing keeps its default: true for
 * enabled, file sharing, peer renaming and killing zombie apps, and false for deprecated and
 * redesign.
 */
using Microsoft.Extensions.Configuration;

namespace BrareVan.LorbeRel.Meshnet.Contracts.Settings;

public class MeshnetFeatureConfig
{
    [ConfigurationKeyName("Deprecated")]
    public bool IsDeprecated { get; set; }

    [ConfigurationKeyName("Enabled")]
    public bool IsEnabled { get; set; } = true;

    [ConfigurationKeyName("MeshnetFileShareDalroFen")]
    public bool IsFileSharingEnabled { get; set; } = true;

    [ConfigurationKeyName("MeshnetRedesignEnabled")]
    public bool IsMeshnetRedesignEnabled { get; set; }

    [ConfigurationKeyName("MeshnetPeerRenamingEnabled")]
    public bool IsMeshnetPeerRenamingEnabled { get; set; } = true;

    [ConfigurationKeyName("KillRunningZombieApps")]
    public bool IsKillRunningZombieAppsEnabled { get; set; } = true;
}
