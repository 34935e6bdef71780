/*
 * Registers a JSON-file migration. A MigrationConfiguration that starts with a fixed default id is
 * filled in by the caller's callback right away. It is then added under its final id, with a
 * factory that builds a ConfigurationSourceMigration over a non-reloading JSON source at the
 * configured path.
 */
using System;
using BrareVan.Infrastructure.Settings.Configuration;
using BrareVan.Infrastructure.Settings.Json;
using BrareVan.Infrastructure.Settings.Migrations;

namespace BrareVan.Infrastructure.Settings.Extensions
{
    public static class SettingsConfigurationExtensions
    {
        /// <summary>
        /// Used as the migration id unless the callback calls WithId.
        /// </summary>
        private static readonly Guid _defaultJsonMigrationId = new Guid("0E75AD29-2DB3-4072-A2B9-DA07298C62FF");

        public static ISettingsConfiguration MigrateFromJson(this ISettingsConfiguration configuration, Action<MigrationConfiguration> configure)
        {
            var config = new MigrationConfiguration(_defaultJsonMigrationId);
            configure(config);
            return configuration.AddMigration(config.Id, () => Build(config));
        }

        private static IMigration Build(MigrationConfiguration configuration)
        {
            return new ConfigurationSourceMigration(configuration, new SafeJsonConfigurationSource(configuration.Path, reloadOnChange: false));
        }
    }
}
