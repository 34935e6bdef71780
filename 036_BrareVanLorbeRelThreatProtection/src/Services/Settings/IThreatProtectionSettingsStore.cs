using System.Threading.Tasks;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Settings;

public interface IThreatProtectionSettingsStore
{
    ThreatProtectionSettings Cached { get; }

    Task SetThreatProtectionFeatureEnabled(bool value);

    Task SetLastRunThreatProtectionVersion(string value);
}
