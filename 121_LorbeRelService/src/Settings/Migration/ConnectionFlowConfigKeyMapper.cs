/*
 * Builds the ConnectionFlow block from a flat legacy key/value dictionary. The rows are produced
 * lazily, as the caller enumerates them. Four keys are always yielded, either copied or defaulted.
 * The startup flag is yielded only when it parses as true, and then every non-empty
 * ConnectionQuery entry follows. Each output key passes through Pair, which adds the
 * ConnectionFlow: prefix.
 */
using System;
using System.Collections.Generic;
using BrareVan.Infrastructure.Settings.Sqlite.Migrations;

namespace LorbeRel.Service.Settings.Migration;

// Copies the legacy connection-flow keys into the ConnectionFlow schema block.
internal sealed class ConnectionFlowConfigKeyMapper : IMigrationKeyMapper
{
    private const string ConnectionQueryPrefix = "ConnectionQuery:";

    public IEnumerable<KeyValuePair<string, string>> Map(IDictionary<string, string> legacySettings)
    {
        // A present key is copied even when its value is empty; only a missing key takes the
        // default. For example, with no VpnProtocol entry the row is ConnectionFlow:VpnProtocol =
        // ValsaLiaUdp.
        yield return CopyOrDefault(legacySettings, "VpnProtocol", "ValsaLiaUdp");
        yield return CopyOrDefault(legacySettings, "ConnectionProtocol", "Auto");
        yield return CopyOrDefault(legacySettings, "ConnectionType", "QuickConnect");
        yield return CopyOrDefault(legacySettings, "PostQuantumCryptographyEnabled", bool.FalseString);

        // bool.TryParse ignores case, so both "true" and "True" yield the row; "false", unparsable
        // text or a missing key yield nothing.
        if (IsTrue(legacySettings, "ShouldConnectAfterStartup"))
        {
            yield return Pair("ShouldConnectAfterStartup", bool.TrueString);
        }

        foreach (var entry in legacySettings)
        {
            if (entry.Key.StartsWith(ConnectionQueryPrefix, StringComparison.OrdinalIgnoreCase)
                && !string.IsNullOrEmpty(entry.Value))
            {
                // The prefix is matched ignoring case and then rewritten in its canonical casing,
                // so connectionquery:Home becomes ConnectionFlow:ConnectionQuery:Home.
                var queryName = entry.Key[ConnectionQueryPrefix.Length..];
                yield return Pair(ConnectionQueryPrefix + queryName, entry.Value);
            }
        }
    }

    private static KeyValuePair<string, string> CopyOrDefault(
        IDictionary<string, string> legacySettings,
        string key,
        string defaultValue) =>
        Pair(key, legacySettings.TryGetValue(key, out var value) ? value : defaultValue);

    private static bool IsTrue(IDictionary<string, string> legacySettings, string key) =>
        legacySettings.TryGetValue(key, out var value) && bool.TryParse(value, out var result) && result;

    private static KeyValuePair<string, string> Pair(string key, string value) =>
        new($"ConnectionFlow:{key}", value);
}
