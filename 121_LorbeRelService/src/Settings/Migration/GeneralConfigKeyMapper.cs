/*
 * Passes through only five known general keys, each renamed by upper-casing its first letter.
 * Every other legacy entry is dropped, and values are copied unchanged.
 */
using System.Collections.Generic;
using BrareVan.Infrastructure.Settings.Sqlite.Migrations;

namespace LorbeRel.Service.Settings.Migration;

// Renames the legacy lowercase general settings to their schema block keys (General:IsLocalNetworkBlockEnabled, ...).
internal class GeneralConfigKeyMapper : IMigrationKeyMapper
{
    public IEnumerable<KeyValuePair<string, string>> Map(IDictionary<string, string> all)
    {
        foreach (var setting in all)
        {
            // Matching is exact and case-sensitive, so a key that already starts with a capital
            // letter falls through and is dropped.
            switch (setting.Key)
            {
                case "isLocalNetworkBlockEnabled":
                case "updateChannel":
                case "allowIncomingConnections":
                case "isMeshnetWindowsMultiUserTurnOffEnabled":
                case "isPostQuantumCryptographyEnabled":
                    yield return Capitalize(setting);
                    break;
            }
        }
    }

    /// <summary>
    /// Only the first character changes, so updateChannel becomes UpdateChannel; no block prefix is
    /// added.
    /// </summary>
    private static KeyValuePair<string, string> Capitalize(KeyValuePair<string, string> setting)
    {
        var key = setting.Key.ToCharArray();
        key[0] = char.ToUpperInvariant(key[0]);
        return new KeyValuePair<string, string>(new string(key), setting.Value);
    }
}
