/*
 * Renames the whole-internet kill switch entries into the InternetKillSwitch block and drops all
 * other legacy keys. The two flags are matched exactly. Whitelisted-app rows are matched by prefix
 * and renamed by string replacement. After that, the first letter following each colon is
 * upper-cased.
 */
using System.Collections.Generic;
using BrareVan.Infrastructure.Settings.Sqlite.Migrations;

namespace LorbeRel.Service.Settings.Migration;

// Remaps the legacy whole-internet kill switch keys (isInternetKillSwitchEnabled,
// internetKillSwitchInFullMode, internetKillSwitchWhitelistApps:whitelistAppN) into the
// InternetKillSwitch:IsEnabled/FullMode/WhitelistedApps schema shape.
internal class InternetKillSwitchConfigKeyMapper : IMigrationKeyMapper
{
    private const string Section = "InternetKillSwitch";
    private const char Separator = ':';

    public IEnumerable<KeyValuePair<string, string>> Map(IDictionary<string, string> all)
    {
        foreach (var setting in all)
        {
            // A key cannot hit both a case here and the prefix test below, so each entry yields at
            // most one row.
            switch (setting.Key)
            {
                case "isInternetKillSwitchEnabled":
                    yield return new KeyValuePair<string, string>($"{Section}{Separator}IsEnabled", setting.Value);
                    break;

                case "internetKillSwitchInFullMode":
                    yield return new KeyValuePair<string, string>($"{Section}{Separator}FullMode", setting.Value);
                    break;
            }

            if (setting.Key.StartsWith("internetKillSwitchWhitelistApps:whitelistApp"))
            {
                yield return Format(setting, "internetKillSwitchWhitelistApps:whitelistApp", $"{Section}:WhitelistedApps");
            }
        }
    }

    /// <summary>
    /// Example: Replace turns internetKillSwitchWhitelistApps:whitelistApp1:path into
    /// InternetKillSwitch:WhitelistedApps1:path, and CamelCase then gives
    /// InternetKillSwitch:WhitelistedApps1:Path.
    /// </summary>
    private static KeyValuePair<string, string> Format(
        in KeyValuePair<string, string> setting,
        string valueToReplace,
        string replacement) =>
        new(
            CamelCase(setting.Key.Replace(valueToReplace, replacement)),
            setting.Value);

    private static string CamelCase(string settingKey)
    {
        var chars = settingKey.ToCharArray();
        // Stopping one short of the end keeps chars[i + 1] in range when a key ends with a colon.
        for (var i = 0; i < chars.Length - 1; i++)
        {
            if (chars[i] == Separator)
            {
                chars[i + 1] = char.ToUpperInvariant(chars[i + 1]);
            }
        }

        return new string(chars);
    }
}
