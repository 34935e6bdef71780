using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using BrareVan.Infrastructure.Settings;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Settings;

/// <summary>
/// Writes ThreatProtectionSettings values under their property names; reads come from the bound options.
/// </summary>
internal class ThreatProtectionSettingsStore(ISettings settings, IOptionsMonitor<ThreatProtectionSettings> options) : IThreatProtectionSettingsStore
{
    private readonly ISettings _settings = settings;
    private readonly IOptionsMonitor<ThreatProtectionSettings> _cached = options;

    public ThreatProtectionSettings Cached => _cached.CurrentValue;

    public Task SetThreatProtectionFeatureEnabled(bool value) => _settings.Write(nameof(ThreatProtectionSettings.ThreatProtectionFeatureEnabled), value);

    public Task SetLastRunThreatProtectionVersion(string value) => _settings.Write(nameof(ThreatProtectionSettings.LastRunThreatProtectionVersion), value);
}
