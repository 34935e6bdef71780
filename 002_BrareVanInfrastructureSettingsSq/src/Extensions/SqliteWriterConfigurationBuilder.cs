/*
 * Registers a keyed, writeable SQLite configuration provider and lets callers chain writeable
 * options and migrations for the same key. Configure stores the path in options named by the key.
 * It then adds a keyed singleton that reads the path back at resolve time and builds a
 * SqliteConfigurationWriter over a new repository. If a provider is already registered for the
 * key, no further provider is added.
 */
using System;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using BrareVan.Infrastructure.Settings.Configuration;
using BrareVan.Infrastructure.Settings.Extensions;
using BrareVan.Infrastructure.Settings.Options;
using BrareVan.Infrastructure.Settings.Sqlite.Database;
using BrareVan.Infrastructure.Settings.Sqlite.Database.Connection;
using BrareVan.Infrastructure.Settings.Sqlite.Database.Extensions;
using BrareVan.Infrastructure.Settings.Sqlite.Migrations;

namespace BrareVan.Infrastructure.Settings.Sqlite.Extensions;

public class SqliteWriterConfiguration
{
    internal string? Path { get; set; }
}

public sealed record SqliteWriterConfigurationBuilder(IServiceCollection Services, SettingsKey Key)
{
    public SqliteWriterConfigurationBuilder ConfigureWriteable<TOptions>(string section, Action<TOptions>?
        postConfigure = null) where TOptions : class
    {
        Services.ConfigureWriteable(section, Key.Value, postConfigure);
        return this;
    }

    public MigrationConfigurationBuilder ConfigureMigration(Guid id) =>
        new(Services, Key, id);

    internal SqliteWriterConfigurationBuilder Configure(string path)
    {
        Services.AddOptions<SqliteWriterConfiguration>(Key.Value)
            .Configure(c => c.Path = path);

        // Keys are compared ignoring case, so "User" and "user" count as the same provider; the
        // path options above are set before this check either way.
        var preRegisteredServices = Services.Where(descriptor =>
                descriptor.IsKeyedService &&
                string.Equals(descriptor.ServiceKey as string, Key.Value, StringComparison.OrdinalIgnoreCase) &&
                descriptor.ServiceType == typeof(IWriteableConfigurationProvider))
            .ToArray();

        if (preRegisteredServices.Length > 0)
        {
            return this;
        }

        // The path is checked only when a new provider is about to be registered, so a blank path
        // passes when one already exists.
        ArgumentException.ThrowIfNullOrWhiteSpace(path);

        Services.AddKeyedSingleton<IWriteableConfigurationProvider>(Key.Value, (provider, key) =>
        {
            // The factory receives Key.Value as its key, so this reads the options configured
            // under that name.
            var config = provider.GetRequiredService<IOptionsMonitor<SqliteWriterConfiguration>>().Get(key as string);
            ArgumentNullException.ThrowIfNull(config);
            ArgumentException.ThrowIfNullOrWhiteSpace(config.Path);
            return new SqliteConfigurationWriter(new DatabaseConfig { Path = config.Path }.CreateRepository(new ConnectionFactory()));
        });
        return this;
    }
}
