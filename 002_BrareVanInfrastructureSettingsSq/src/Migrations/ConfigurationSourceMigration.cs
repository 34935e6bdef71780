/*
 * Copies settings from a configuration source into the settings repository. Apply loads the source
 * into a temporary ConfigurationManager and flattens the configured section into a
 * case-insensitive map of combined keys to leaf values. It then runs each registered mapper type
 * over that map and merges the results. Finally it serializes the merged dictionary under an empty
 * root key and writes all rows with one Set call.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Configuration.Memory;
using BrareVan.Infrastructure.Settings.Sqlite.Database;
using BrareVan.Infrastructure.Settings.Sqlite.Models;
using BrareVan.Infrastructure.Settings.Sqlite.Serialization;
using BrareVan.Infrastructure.Settings.Utils;
using System.Collections.Generic;

namespace BrareVan.Infrastructure.Settings.Sqlite.Migrations;

public class ConfigurationSourceMigration : IMigration
{
    private readonly MigrationConfiguration _configuration;
    private readonly IConfigurationSource _source;

    public ConfigurationSourceMigration(MigrationConfiguration configuration, IConfigurationSource source)
    {
        _configuration = configuration;
        _source = source;
    }

    public void Apply(IConfiguration configuration, ISettingsRepository repository)
    {
        // With no mappers nothing could be kept, so the source is not even loaded.
        if (_configuration.Mappers.Count == 0)
        {
            return;
        }

        var keys = GetKeys();

        Dictionary<string, string> data = new Dictionary<string, string>();

        foreach (var type in _configuration.Mappers)
        {
            // Mappers are created fresh on every Apply through Activator.CreateInstance, so each
            // needs a parameterless constructor; registered types that are not mappers are
            // skipped.
            if (Activator.CreateInstance(type) is not IMigrationKeyMapper mapper)
            {
                continue;
            }

            foreach (var kvp in mapper.Map(keys))
            {
                // Indexer assignment lets a later mapper overwrite an earlier mapper's value for
                // the same key.
                data[kvp.Key] = kvp.Value;
            }
        }

        // A dictionary serializes as a Clear row for the root key followed by one row per entry;
        // for example {"A:B"="1"} gives Clear("") then a row holding "1" under CombineKeys("",
        // "A:B").
        var settings = KeyValueSerializer.GetPairs(string.Empty, data);
        repository.Set(settings);
    }

    private Dictionary<string, string> GetKeys()
    {
        var dict = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        // Any failure while loading or reading the source is swallowed, so the mappers then see an
        // empty map.
        try
        {
            using var builder = new ConfigurationManager();
            builder.Sources.Add(_source);

            var children = builder.GetSection(_configuration.Section).GetChildren();
            FillChildSections(string.Empty, dict, children);
        }
        catch
        {
        }
        return dict;
    }

    /// <summary>
    /// Keys are built relative to the requested section because recursion starts from an empty
    /// prefix.
    /// </summary>
    private static void FillChildSections(string currentSection, Dictionary<string, string> dict, IEnumerable<IConfigurationSection> children)
    {
        foreach (var section in children)
        {
            var key = SettingsKeyBuilder.CombineKeys(currentSection, section.Key);
            // A section with a value is treated as a leaf and its children are not visited; a null
            // value means recursing into the children.
            if (section.Value is not null)
            {
                dict[key] = section.Value;
            }
            else
            {
                FillChildSections(key, dict, section.GetChildren());
            }
        }
    }
}
