/*
 * Saves and loads the configuration dictionary as JSON in remote.json, under a LorbeRel folder in
 * the common application data directory. Write replaces the whole file, and GetLocalConfig reports
 * every failure as an IOException.
 */
using System;
using System.IO;
using Newtonsoft.Json;

namespace LorbeRel.Service.RemoteConfig;

public sealed class LocalConfigManager : ILocalConfigManager
{
    private readonly string _file;
    private readonly JsonSerializer _serializer;

    public LocalConfigManager()
    {
        _file = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
            "LorbeRel",
            "remote.json");
        _serializer = new JsonSerializer();
    }

    public void Write(ConfigResponse entity)
    {
        EnsureDirectoryExists(Path.GetDirectoryName(_file));
        // File.CreateText truncates any existing file, so each write fully replaces the previous
        // contents.
        using var streamWriter = File.CreateText(_file);
        // Only the dictionary is serialised, not the ConfigResponse wrapper, which matches what
        // GetLocalConfig reads back.
        _serializer.Serialize(streamWriter, entity.Configuration);
    }

    public ConfigResponse GetLocalConfig()
    {
        if (!File.Exists(_file))
        {
            throw new IOException("Cache file is not found");
        }

        using StreamReader streamReader = File.OpenText(_file);
        using var reader = new JsonTextReader(streamReader);
        try
        {
            var serviceSettings = _serializer.Deserialize<System.Collections.Generic.Dictionary<string, string>>(reader);

            // A file that holds JSON null deserialises to null and is reported as an empty cache.
            return serviceSettings != null
                ? new ConfigResponse { Configuration = serviceSettings }
                : throw new IOException("Cache file is empty");
        }
        catch (JsonException e)
        {
            // Malformed JSON is rewrapped, so a missing, null or malformed file all surface as
            // IOException.
            throw new IOException("Failed to load entities from cache", e);
        }
    }

    private static void EnsureDirectoryExists(string directory)
    {
        if (!Directory.Exists(directory))
        {
            Directory.CreateDirectory(directory);
        }
    }
}
