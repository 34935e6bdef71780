/*
 * Renames the legacy kill switch flag and app entries into the KillSwitch block. App rows go
 * through a single NameToIndexReplacer created for each Map call. Distinct app names get indices
 * 0, 1, 2 and so on, in the input's enumeration order, and entries that share a name share an
 * index.
 */
using System.Collections.Generic;
using BrareVan.Infrastructure.Settings.Sqlite.Migrations;
using LorbeRel.Shared;

namespace LorbeRel.Service.Settings.Migration;

// Remaps the legacy kill switch keys (isKillSwitchEnabled, killSwitchApps:appN) into the
// KillSwitch:IsEnabled/Apps schema shape, numbering apps in encounter order.
internal class KillSwitchConfigKeyMapper : IMigrationKeyMapper
{
    private const string Section = "KillSwitch";
    private const char Separator = ':';

    public IEnumerable<KeyValuePair<string, string>> Map(IDictionary<string, string> all)
    {
        var replacer = new NameToIndexReplacer("killSwitchApps:app", $"{Section}:Apps");
        foreach (var setting in all)
        {
            if (setting.Key == "isKillSwitchEnabled")
            {
                yield return new KeyValuePair<string, string>($"{Section}{Separator}IsEnabled", setting.Value);
            }

            // This prefix test ignores case, unlike the exact flag match above.
            if (setting.Key.StartsWithIgnoringCase("killSwitchApps:app"))
            {
                yield return new KeyValuePair<string, string>(replacer.GetNextFor(setting.Key), setting.Value);
            }
        }
    }
}
