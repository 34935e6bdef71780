/*
 * Fluent registration of a migration for one settings key. Every fluent call adds another
 * Configure action to the MigrationConfiguration options named by Key.Value. The actions run in
 * registration order when that named options instance is resolved. The constructor also registers
 * the migrations runner and a transient MigrationExecutor factory that reads the named options for
 * this key.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Options;
using BrareVan.Infrastructure.Settings.Configuration;
using BrareVan.Infrastructure.Settings.Json;
using BrareVan.Infrastructure.Settings.Sqlite.Extensions.Configuration;

namespace BrareVan.Infrastructure.Settings.Sqlite.Migrations;

public sealed record MigrationConfigurationBuilder
{
    public IServiceCollection Services { get; }
    public SettingsKey Key { get; }

    public MigrationConfigurationBuilder(IServiceCollection services, SettingsKey key, Guid id)
    {
        Services = services;
        Key = key;

        // Provider name and id are registered as the first configure action, ahead of any fluent
        // calls.
        Configure(c =>
        {
            c.ProviderName = key.Value;
            c.Id = id;
        });

        // TryAdd keeps the runner registration single even when several builders are created.
        Services.TryAddTransient<IMigrationsRunner, MigrationsRunner>();
        // Plain AddTransient adds one executor registration per builder, so resolving all
        // MigrationExecutor services yields one executor per key.
        Services.AddTransient(provider =>
            {
                var configuration = provider.GetRequiredService<IConfiguration>();
                var options = provider.GetRequiredService<IOptionsMonitor<MigrationConfiguration>>();
                var config = provider.GetRequiredService<IOptionsMonitor<SqliteSettingsStorageConfiguration>>();
                // The logger is optional and falls back to a no-op logger.
                var logger = provider.GetService<ILogger<MigrationExecutor>>() ?? NullLogger<MigrationExecutor>.Instance;

                return new MigrationExecutor(
                    configuration,
                    provider,
                    options.Get(key.Value),
                    config.Get(key.Value),
                    logger);
            });
    }

    public MigrationConfigurationBuilder FromJson(string path)
    {
        return AddConfigurationSourceMigration(new SafeJsonConfigurationSource(path, optional: false));
    }

    public MigrationConfigurationBuilder FromSection(string section)
    {
        return Configure(c => c.Section = section);
    }

    public MigrationConfigurationBuilder AddConfigurationSourceMigration(IConfigurationSource source)
    {
        // Each call overwrites Source, so only the last FromJson or
        // AddConfigurationSourceMigration call takes effect.
        return Configure(c => c.Source = source);
    }

    public MigrationConfigurationBuilder AddKeyMapper<TMigrationKeyMapper>()
        where TMigrationKeyMapper : IMigrationKeyMapper
    {
        // Mappers are appended, so they run in the order AddKeyMapper was called.
        Configure(c => c.ConfigureKeyMapper<TMigrationKeyMapper>());
        return this;
    }

    public MigrationConfigurationBuilder MapAllKeys()
    {
        return AddKeyMapper<AllKeyMapper>();
    }

    private MigrationConfigurationBuilder Configure(Action<MigrationConfiguration> configure)
    {
        Services.AddOptions<MigrationConfiguration>(Key.Value)
            .Configure(configure);
        return this;
    }
}
