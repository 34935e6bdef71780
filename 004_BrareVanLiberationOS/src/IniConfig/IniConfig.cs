/*
 * Holds parsed INI data as a map from section name to key/value maps, filled by IniConfigParser
 * through the internal Sections property. Lookups are case-sensitive and return an empty string
 * when either the section or the key is missing.
 */
namespace BrareVan.Liberation.OS.IniConfig;

using System.Text;
using System.Collections.Generic;

public class IniConfig
{
    internal Dictionary<string, Dictionary<string, string>> Sections { get; } = new Dictionary<string, Dictionary<string, string>>();

    public string this[string section, string key]
    {
        get => Sections.TryGetValue(section, out var keyValues) && keyValues.TryGetValue(key, out var value) ? value : "";
    }

    public override string ToString()
    {
        var iniStringBuilder = new StringBuilder(1024);

        foreach (var pair in Sections)
        {
            iniStringBuilder.AppendLine($"[{pair.Key}]");

            foreach (var p in pair.Value)
            {
                // Parse trims both sides of '=', so these spaced rows read back to the same keys
                // and values.
                iniStringBuilder.AppendLine($"{p.Key} = {p.Value}");
            }
        }

        return iniStringBuilder.ToString();
    }
}
