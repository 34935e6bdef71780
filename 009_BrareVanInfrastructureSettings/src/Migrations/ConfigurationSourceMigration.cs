/*
 * Copies settings from an older configuration source into a writable provider. GetKeys loads the
 * source into a throwaway ConfigurationManager, reads the configured section and flattens its
 * leaves into case-insensitive combined keys. Each mapper then turns that set into pairs, and the
 * merged result is written in one Set call with an empty key.
 */
using System;
using System.Collections.Generic;
using Microsoft.Extensions.Configuration;
using BrareVan.Infrastructure.Settings.Options;
using BrareVan.Infrastructure.Settings.Utils;

namespace BrareVan.Infrastructure.Settings.Migrations
{
    public class ConfigurationSourceMigration : IMigration
    {
        private readonly MigrationConfiguration _configuration;
        private readonly IConfigurationSource _source;

        public ConfigurationSourceMigration(MigrationConfiguration configuration, IConfigurationSource source)
        {
            _configuration = configuration;
            _source = source;
        }

        public void Apply(IConfiguration configuration, IWriteableConfigurationProvider writeableConfigurationProvider)
        {
            // With no mappers there is nothing to write, so the source isn't even loaded.
            if (_configuration.Mappers.Count == 0)
            {
                return;
            }

            var keysInFile = GetKeys();
            var keys = new Dictionary<string, string>();
            foreach (var mapper in _configuration.Mappers)
            {
                // Mappers run in registration order, and because keys is filled by assignment, a
                // later mapper's pair replaces an earlier one with the same key.
                foreach (var pair in mapper().Map(keysInFile))
                {
                    keys[pair.Key] = pair.Value;
                }
            }

            //add new records
            writeableConfigurationProvider.Set(string.Empty, keys);
        }

        private Dictionary<string, string> GetKeys()
        {
            // Case-insensitive, so keys that differ only in case collapse to one entry.
            var keysInFile = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            // Any failure to load or read the source, such as a missing or malformed file, leaves
            // the dictionary empty, and mappers then see no keys.
            try
            {
                using var configurationManager = new ConfigurationManager();
                configurationManager.Sources.Add(_source);
                var section = configurationManager.GetSection(_configuration.Section);
                FillChildSections(string.Empty, keysInFile, section.GetChildren());
            }
            catch
            {
                // ignore
            }

            return keysInFile;
        }

        private static void FillChildSections(string currentSection, Dictionary<string, string> dict, IEnumerable<IConfigurationSection> children)
        {
            foreach (var section in children)
            {
                var sectionKey = SettingsKeyBuilder.CombineKeys(currentSection, section.Key);
                // A section with a value is a leaf; one without a value is recursed into. So
                // {"A":{"B":"1"}} yields A combined with B mapped to "1", and empty objects add
                // nothing.
                if (section.Value != null)
                {
                    dict[sectionKey] = section.Value;
                }
                else
                {
                    FillChildSections(sectionKey, dict, section.GetChildren());
                }
            }
        }
    }
}
