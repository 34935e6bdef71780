/*
 * Turns INI text into an IniConfig line by line. A row starting with '[' opens a new section map,
 * and later key=value rows go into the current one. Rows before the first header are written to a
 * map that is never added to Sections.
 */
namespace BrareVan.Liberation.OS.IniConfig;

using System;
using System.Collections.Generic;
using BrareVan.Liberation.Shared;

public static class IniConfigParser
{
    private static (string key, string value) SplitEquals(string iniRow)
    {
        // Splits at the first '=' only, so "a = b=c" gives key "a" and value "b=c".
        int equalSignIndex = iniRow.IndexOf('=');
        string key = iniRow.Substring(0, equalSignIndex);
        string value = iniRow.Substring(equalSignIndex + 1);

        string finalKey = key.Trim();
        string finalValue = value.Trim();

        return (finalKey, finalValue);
    }

    public static IniConfig Parse(string configText)
    {
        var iniConfig = new IniConfig();
        var sections = iniConfig.Sections;
        // Blank lines are dropped. Comment lines are not recognised; rows without '=' are skipped.
        var rows = configText.Split(new[] { "\n", "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
        var keyValueMap = new Dictionary<string, string>();
        foreach (var row in rows)
        {
            if (row.IsNullOrWhiteSpace())
            {
                continue;
            }

            var rowTrimmed = row.Trim();
            var firstSymbol = rowTrimmed[0];

            if (firstSymbol == '[')
            {
                // Drops the first and last characters, so "[Peer]" (length 6) gives Substring(1,
                // 4) = "Peer".
                var lastSymbolIndex = rowTrimmed.Length - 2;
                var sectionName = rowTrimmed.Substring(1, lastSymbolIndex);

                keyValueMap = new Dictionary<string, string>();
                // A repeated section name replaces the earlier map, and a repeated key within a
                // section keeps its last value.
                sections[sectionName] = keyValueMap;
            }
            else if (rowTrimmed.Contains('='))
            {
                var (key, value) = SplitEquals(rowTrimmed);
                keyValueMap[key] = value;
            }
        }

        return iniConfig;
    }
}
