// Stand-in for HKEY_LOCAL_MACHINE (the registry exists only on Windows), picked off Windows: keys and
// values kept in a JSON file, {"SOFTWARE\\DraviRel\\InstalledProducts\\<name>": {"Name": "...", ...}, ...},
// at $MELRANEX_UPDATER_REGISTRY, by default <temp>/melranex-updater/registry.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UpdaterWindowsService.Interfaces.Registry;

namespace UpdaterWindowsService.Internals.Registry;

public class FileRegistryManager : IRegistryManager
{
    public static string FilePath => Environment.GetEnvironmentVariable("MELRANEX_UPDATER_REGISTRY")
        ?? Path.Combine(Path.GetTempPath(), "melranex-updater", "registry.json");

    private static readonly object FileLock = new();

    private static Dictionary<string, Dictionary<string, JsonElement>> Read() =>
        File.Exists(FilePath)
            ? JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, JsonElement>>>(File.ReadAllText(FilePath))!
                .ToDictionary(k => k.Key.Trim('\\'), k => k.Value, StringComparer.OrdinalIgnoreCase)
            : new(StringComparer.OrdinalIgnoreCase);

    private static void Write(Dictionary<string, Dictionary<string, JsonElement>> keys)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(FilePath)!);
        File.WriteAllText(FilePath, JsonSerializer.Serialize(keys, new JsonSerializerOptions { WriteIndented = true }));
    }

    public string[] GetSubKeys(string key)
    {
        var prefix = key.Trim('\\') + "\\";
        lock (FileLock)
        {
            return Read().Keys.Where(k => k.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                .Select(k => k[prefix.Length..].Split('\\')[0]).Distinct().ToArray();
        }
    }

    public void DeleteSubKey(string keyName, string subKeyName) => DeleteSubKey($"{keyName}\\{subKeyName}");

    public void DeleteSubKey(string keyName)
    {
        var key = keyName.Trim('\\');
        lock (FileLock)
        {
            var keys = Read();
            foreach (var path in keys.Keys.Where(k => k.Equals(key, StringComparison.OrdinalIgnoreCase)
                         || k.StartsWith(key + "\\", StringComparison.OrdinalIgnoreCase)).ToList())
            {
                keys.Remove(path);
            }

            Write(keys);
        }
    }

    public void SetLocalMachineRegistryValue(string registryPath, string registryKey, object registryValue)
    {
        lock (FileLock)
        {
            var keys = Read();
            var path = registryPath.Trim('\\');
            if (!keys.TryGetValue(path, out var values))
            {
                keys[path] = values = new Dictionary<string, JsonElement>();
            }

            values[registryKey] = JsonSerializer.SerializeToElement(registryValue);
            Write(keys);
        }
    }

    public IDictionary<string, object> GetValues(string keyName, string subKeyName)
    {
        lock (FileLock)
        {
            return Read().TryGetValue($"{keyName.Trim('\\')}\\{subKeyName}", out var values)
                ? values.ToDictionary(v => v.Key, v => (object)(v.Value.ValueKind == JsonValueKind.String ? v.Value.GetString()! : v.Value.ToString()))
                : new Dictionary<string, object>();
        }
    }
}
