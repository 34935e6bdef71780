/*
 * Registers a singleton settings-file writer and the listener that feeds it commands, after
 * running the caller's configure callback once on a fresh SqliteWriteConfiguration that the writer
 * then keeps.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Settings.Sqlite.Database.Connection;
using BrareVan.Infrastructure.Settings.Sqlite.Ipc.Write;

namespace BrareVan.Infrastructure.Settings.Sqlite.Ipc.Extensions;

public static class ServiceCollectionExtensions
{
    public static IServiceCollection AddSqliteFileWriter(
        this IServiceCollection services,
        Action<SqliteWriteConfiguration> configure)
    {
        var configuration = new SqliteWriteConfiguration();
        configure(configuration);

        // TryAdd keeps an earlier registration, so on a second call the new configuration is built
        // but the writer does not use it.
        services.TryAddSingleton<ISettingsFileWriter>(provider =>
        {
            var logger = provider.GetRequiredService<ILogger<Write.SqliteFileWriter>>();
            return new SqliteFileWriter(new ConnectionFactory(), configuration, logger);
        });

        services.TryAddSingleton<SettingsFileWriterListener>();

        return services;
    }
}
