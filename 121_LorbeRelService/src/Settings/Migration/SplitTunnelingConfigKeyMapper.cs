/*
 * Renames the legacy split tunneling flag, mode and app entries into the SplitTunneling block.
 * Other keys are dropped, and values, the mode included, are copied as they are. App entries are
 * numbered per distinct app name by one NameToIndexReplacer per call.
 */
using System.Collections.Generic;
using BrareVan.Infrastructure.Settings.Sqlite.Migrations;
using LorbeRel.Shared;

namespace LorbeRel.Service.Settings.Migration;

internal class SplitTunnelingConfigKeyMapper : IMigrationKeyMapper
{
    private const string Section = "SplitTunneling";
    private const char Separator = ':';

    public IEnumerable<KeyValuePair<string, string>> Map(IDictionary<string, string> all)
    {
        var replacer = new NameToIndexReplacer($"splitTunnelingApps:splittunnelingApp", $"{Section}:Apps");
        foreach (var setting in all)
        {
            // Flags match exactly. A key cannot match both a case and the app prefix below, so
            // each entry gives at most one row.
            switch (setting.Key)
            {
                case "splitTunnelingEnabled":
                    yield return new KeyValuePair<string, string>($"{Section}{Separator}IsEnabled", setting.Value);
                    break;

                case "serviceSplitTunnelingMode":
                    yield return new KeyValuePair<string, string>($"{Section}{Separator}Mode", setting.Value);
                    break;
            }

            if (setting.Key.StartsWithIgnoringCase("splitTunnelingApps:splittunnelingApp"))
            {
                yield return new KeyValuePair<string, string>(replacer.GetNextFor(setting.Key), setting.Value);
            }
        }
    }
}
