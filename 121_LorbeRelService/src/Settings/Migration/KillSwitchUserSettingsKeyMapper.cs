/*
 * Maps one user's legacy kill switch settings into the KillSwitch block. It first yields
 * IsEnabled, using the legacy value or "False". Next comes a null-valued KillSwitch:Apps row, then
 * one row per legacy app entry with its sub-key copied unchanged. All other keys are dropped.
 */
using System;
using System.Collections.Generic;
using BrareVan.Infrastructure.Settings.Sqlite.Migrations;

namespace LorbeRel.Service.Settings.Migration;

// Maps the per-user legacy kill switch keys (KillSwitch, KillSwitchApps:*) onto the new
// KillSwitch:IsEnabled / KillSwitch:Apps:* schema. KillSwitch:IsEnabled is always emitted.
internal sealed class KillSwitchUserSettingsKeyMapper : IMigrationKeyMapper
{
    private const string LegacyKillSwitchPropertyName = "KillSwitch";
    private const string LegacyKillSwitchAppsPrefix = "KillSwitchApps:";
    private static readonly string _isEnabledTargetKey = "KillSwitch:IsEnabled";
    private static readonly string _appsTargetKey = "KillSwitch:Apps";

    public IEnumerable<KeyValuePair<string, string>> Map(IDictionary<string, string> all)
    {
        var isEnabled = all.TryGetValue(LegacyKillSwitchPropertyName, out var value) ? value : "False";
        yield return new KeyValuePair<string, string>(_isEnabledTargetKey, isEnabled);

        // This null row is yielded even when no legacy apps exist, and it always comes ahead of
        // the app rows.
        yield return new KeyValuePair<string, string>(_appsTargetKey, null);
        foreach (var setting in all)
        {
            if (!setting.Key.StartsWith(LegacyKillSwitchAppsPrefix, StringComparison.OrdinalIgnoreCase))
            {
                continue;
            }

            // The prefix length is cut off whatever casing matched, so killSwitchapps:0:Path gives
            // KillSwitch:Apps:0:Path.
            var subKey = setting.Key.Substring(LegacyKillSwitchAppsPrefix.Length);
            yield return new KeyValuePair<string, string>($"{_appsTargetKey}:{subKey}", setting.Value);
        }
    }
}
