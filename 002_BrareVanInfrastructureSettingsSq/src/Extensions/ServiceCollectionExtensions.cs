/*
 * AddSqliteWriter is marked obsolete; it creates a writer builder for the key, configures it with
 * the database path, and returns it for chained setup.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using BrareVan.Infrastructure.Settings.Configuration;

namespace BrareVan.Infrastructure.Settings.Sqlite.Extensions;

public static class ServiceCollectionExtensions
{
    [Obsolete("Use AddUserSettingsSource instead")]
    public static SqliteWriterConfigurationBuilder AddSqliteWriter(this IServiceCollection services, string path, SettingsKey key)
    {
        var builder = new SqliteWriterConfigurationBuilder(services, key);
        return builder.Configure(path);
    }
}
