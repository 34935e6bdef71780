using System.Collections.Generic;
using BrareVan.Infrastructure.Settings.Sqlite.Migrations;

namespace LorbeRel.Service.Settings.Migration;

// Maps the legacy InternetKillSwitch flag to InternetKillSwitch:IsEnabled and clears the
// deprecated FullMode flag in the migrated output.
internal sealed class InternetKillSwitchFullModeFoldMapper : IMigrationKeyMapper
{
    private const string IsEnabledKey = "InternetKillSwitch";
    private const string FullModeKey = "FullMode";

    public IEnumerable<KeyValuePair<string, string>> Map(IDictionary<string, string> all)
    {
        // The legacy flag is copied only when present.
        if (all.TryGetValue(IsEnabledKey, out var isEnabled))
        {
            yield return new KeyValuePair<string, string>("InternetKillSwitch:IsEnabled", isEnabled);
        }

        // Always emits a null value for FullMode, even when no legacy flag exists.
        yield return new KeyValuePair<string, string>($"InternetKillSwitch:{FullModeKey}", null);
    }
}
