/*
 * Connects SQLite storage to the user-settings builder. UseSqlite registers SqliteSettingsStorage
 * with the path, a shared SqliteRepositoryFactory, and a keyed settings repository. That
 * repository's factory reads the path from options at resolve time and layers
 * ResilientSettingsRepository over SqliteSettingsRepository, both using one connection factory.
 * AddMigration starts a migration builder for the same key.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Options;
using BrareVan.Infrastructure.Settings.Configuration;
using BrareVan.Infrastructure.Settings.Sqlite.Database;
using BrareVan.Infrastructure.Settings.Sqlite.Extensions.Configuration;
using BrareVan.Infrastructure.Settings.Sqlite.Migrations;
using Connection = BrareVan.Infrastructure.Settings.Sqlite.Database.Connection;

namespace BrareVan.Infrastructure.Settings.Sqlite.Extensions;

public static class UserSettingsConfigurationBuilderExtensions
{
    public static UserSettingsConfigurationBuilder UseSqlite(this UserSettingsConfigurationBuilder builder, string path)
    {
        builder.UseStorage<SqliteSettingsStorage, SqliteSettingsStorageConfiguration>(configuration =>
        {
            configuration.Path = path;
        });
        // TryAdd keeps the first registration, so calling UseSqlite again does not replace the
        // factory or an existing repository for this key.
        builder.Services.TryAddSingleton<IRepositoryFactory, SqliteRepositoryFactory>();

        builder.Services.TryAddKeyedSingleton<ISettingsRepository>(builder.Key.Value, (provider, key) =>
        {
            var snapshot = provider.GetRequiredService<IOptionsMonitor<SqliteSettingsStorageConfiguration>>();
            var path = snapshot.Get(key?.ToString()).Path;
            // Resolving the repository fails here when no path was configured under this key's
            // options name.
            if (path is null)
            {
                throw new ArgumentException("Database path cannot be null");
            }

            var connectionFactory = new Connection.ConnectionFactory();
            var databaseConfig = new DatabaseConfig { Path = path };
            return new ResilientSettingsRepository(databaseConfig, connectionFactory, new SqliteSettingsRepository(databaseConfig, connectionFactory));
        });
        return builder;
    }

    public static MigrationConfigurationBuilder AddMigration(this UserSettingsConfigurationBuilder builder, Guid migrationId) =>
        new(builder.Services, builder.Key, migrationId);
}
