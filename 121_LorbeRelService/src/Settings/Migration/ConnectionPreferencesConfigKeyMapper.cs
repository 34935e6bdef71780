using System;
using System.Collections.Generic;
using System.Linq;
using BrareVan.Infrastructure.Settings.Sqlite.Migrations;

namespace LorbeRel.Service.Settings.Migration;

// Copies the legacy preferred-location query and auto-connect keys into the ConnectionPreferences
// schema block. The query moved from "AutoConnect" to "PreferredLocation" but new PreferredLocation
// values win; the type/network entries are copied as they are.
internal sealed class ConnectionPreferencesConfigKeyMapper : IMigrationKeyMapper
{
    private const string QueryPrefix = "PreferredLocationQuery:";
    private const string LegacyQueryPrefix = "AutoConnectQuery:";
    private const string LegacyFastestKey = "AutoConnectFastest";
    private const string TypesPrefix = "SelectedAutoConnectTypes:";
    private const string NetworksPrefix = "TrustedWifiNetworks:";

    public IEnumerable<KeyValuePair<string, string>> Map(IDictionary<string, string> legacySettings)
    {
        // The fastest flag: prefer the new key, fall back to the legacy auto-connect fastest flag.
        yield return Pair("IsFastestChosenForPreferredLocation",
            FirstPresentOrDefault(legacySettings, bool.TrueString,
                "IsFastestChosenForPreferredLocation", LegacyFastestKey));

        // Carried over from the legacy auto-connect query when no new preferred-locations query exists.
        var sourceQueryPrefix = legacySettings.Keys.Any(key =>
                key.StartsWith(QueryPrefix, StringComparison.OrdinalIgnoreCase))
            ? QueryPrefix
            : LegacyQueryPrefix;

        foreach (var entry in legacySettings)
        {
            // Empty values are skipped for every prefix, including the type and network entries.
            if (string.IsNullOrEmpty(entry.Value))
            {
                continue;
            }

            if (entry.Key.StartsWith(sourceQueryPrefix, StringComparison.OrdinalIgnoreCase))
            {
                // Re-prefixes the suffix, e.g. "AutoConnectQuery:Country" ->
                // "ConnectionPreferences:PreferredLocationQuery:Country".
                yield return Pair(QueryPrefix + entry.Key[sourceQueryPrefix.Length..], entry.Value);
            }
            else if (entry.Key.StartsWith(TypesPrefix, StringComparison.OrdinalIgnoreCase)
                     || entry.Key.StartsWith(NetworksPrefix, StringComparison.OrdinalIgnoreCase))
            {
                yield return Pair(entry.Key, entry.Value);
            }
        }
    }

    /// <summary>
    /// Returns the first non-empty value in the order the keys are given, so earlier keys take
    /// priority.
    /// </summary>
    private static string FirstPresentOrDefault(
        IDictionary<string, string> legacySettings,
        string defaultValue,
        params string[] keys)
    {
        foreach (var key in keys)
        {
            if (legacySettings.TryGetValue(key, out var value) && !string.IsNullOrEmpty(value))
            {
                return value;
            }
        }

        return defaultValue;
    }

    private static KeyValuePair<string, string> Pair(string key, string value) =>
        new($"ConnectionPreferences:{key}", value);
}
