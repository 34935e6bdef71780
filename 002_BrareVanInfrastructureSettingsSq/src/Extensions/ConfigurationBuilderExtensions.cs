/*
 * Adds a SQLite settings database as a configuration source. AddSqlite builds a repository from
 * the path and a ReadonlyConnectionFactory, and puts it in a SqliteConfigurationProvider together
 * with a throttled file watcher on the same path. It then adds that provider to the builder,
 * wrapped in a SqliteConfigurationSource.
 */
using Microsoft.Extensions.Configuration;
using BrareVan.Infrastructure.Settings.IO;
using BrareVan.Infrastructure.Settings.Sqlite.Database;
using BrareVan.Infrastructure.Settings.Sqlite.Database.Connection;
using BrareVan.Infrastructure.Settings.Sqlite.Database.Extensions;

namespace BrareVan.Infrastructure.Settings.Sqlite.Extensions;

public static class ConfigurationBuilderExtensions
{
    public static IConfigurationBuilder AddSqlite(this IConfigurationBuilder configurationBuilder, string path)
    {
        var databaseConfig = new DatabaseConfig { Path = path };
        var connectionFactory = new ReadonlyConnectionFactory();
        var configurationProvider = new SqliteConfigurationProvider(new SafeThrottledFileWatcher(databaseConfig.Path, "-*"), databaseConfig.CreateRepository(connectionFactory));
        return configurationBuilder.Add(new SqliteConfigurationSource(configurationProvider));
    }
}
