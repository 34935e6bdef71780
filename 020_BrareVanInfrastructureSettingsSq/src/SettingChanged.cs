/*
 * Event payload carrying a file path and its settings as a key-to-value map; building it from rows
 * that repeat a key throws from ToDictionary.
 */
using BrareVan.Infrastructure.Settings.Sqlite.Models;
using System.Collections.Generic;
using System.Linq;

namespace BrareVan.Infrastructure.Settings.Sqlite.Ipc
{
    public readonly record struct SettingChanged
    {
        public string Path { get; init; }
        public Dictionary<string, string> Keys { get; init; }

        public SettingChanged(string path, SettingsRow[] keys)
        {
            Path = path;
            Keys = keys.ToDictionary(row => row.Key, row => row.Value);
        }
    }
}
