/*
 * Registers settings storage for one builder key: UseStorage pairs IpcSettingsStorage with a
 * SqliteSettingsStorageConfiguration whose Path is set, a default repository factory is added, and
 * the keyed ISettingsRepository is replaced by a ResilientSettingsRepository built from
 * ReadonlyConnectionFactory connections.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Options;
using BrareVan.Infrastructure.Settings.Configuration;
using BrareVan.Infrastructure.Settings.Sqlite.Database;
using BrareVan.Infrastructure.Settings.Sqlite.Database.Connection;
using BrareVan.Infrastructure.Settings.Sqlite.Extensions.Configuration;

namespace BrareVan.Infrastructure.Settings.Sqlite.Ipc.Extensions;

public static class UserSettingsConfigurationBuilderExtensions
{
    public static UserSettingsConfigurationBuilder UseSqliteWithIpc(this UserSettingsConfigurationBuilder builder,
        string path)
    {
        builder.UseStorage<IpcSettingsStorage, SqliteSettingsStorageConfiguration>(configuration =>
        {
            configuration.Path = path;
        });

        // TryAdd leaves any IRepositoryFactory that is already registered in place.
        builder.Services.TryAddSingleton<IRepositoryFactory, SqliteRepositoryFactory>();

        // Replace swaps out an existing ISettingsRepository registration rather than adding a
        // second one.
        builder.Services.Replace(ServiceDescriptor.KeyedSingleton<ISettingsRepository>(builder.Key.Value, (provider, key) =>
        {
            // Reads the named options whose name is the service key as a string.
            var storeConfig = provider.GetRequiredService<IOptionsMonitor<SqliteSettingsStorageConfiguration>>().Get(key.ToString());
            // Resolution fails here if the path is null, empty or whitespace.
            ArgumentException.ThrowIfNullOrWhiteSpace(storeConfig.Path, "Database path cannot be null");
            IConnectionFactory connectionFactory = new ReadonlyConnectionFactory();
            var databaseConfig = new DatabaseConfig
            {
                Path = storeConfig.Path
            };
            var reader = new SqliteSettingsRepository(databaseConfig, connectionFactory);
            // The reader and its resilient wrapper share one config and connection factory.
            return new ResilientSettingsRepository(databaseConfig, connectionFactory, reader);
        }));

        // Returns the same builder so calls can be chained.
        return builder;
    }
}
