/*
 * Applies one configured migration at most once. Execute resolves the keyed settings repository
 * named by the migration's provider and reads the applied ids from the Migrations table at the
 * storage path. It returns early if this id is already recorded. Otherwise it applies a
 * ConfigurationSourceMigration to the repository and then records the id. Errors from applying or
 * recording are logged and swallowed, so the id stays unrecorded and the migration runs again on a
 * later call.
 */
using System;
using System.Linq;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Settings.Sqlite.Database;
using BrareVan.Infrastructure.Settings.Sqlite.Extensions.Configuration;
using SettingsRepository = BrareVan.Infrastructure.Settings.Sqlite.Database.MigrationsRepository;

namespace BrareVan.Infrastructure.Settings.Sqlite.Migrations;

internal class MigrationExecutor
{
    private readonly IConfiguration _configuration;
    private readonly IServiceProvider _serviceProvider;
    private readonly MigrationConfiguration _migrationConfiguration;
    private readonly SqliteSettingsStorageConfiguration _sqliteStorageConfiguration;
    private readonly ILogger<MigrationExecutor> _logger;

    public MigrationExecutor(
        IConfiguration configuration,
        IServiceProvider serviceProvider,
        MigrationConfiguration migrationConfiguration,
        SqliteSettingsStorageConfiguration sqliteStorageConfiguration,
        ILogger<MigrationExecutor> logger)
    {
        _configuration = configuration;
        _serviceProvider = serviceProvider;
        _migrationConfiguration = migrationConfiguration;
        _sqliteStorageConfiguration = sqliteStorageConfiguration;
        _logger = logger;
    }

    public void Execute()
    {
        // A missing ProviderName throws at once, outside the catch below.
        ArgumentNullException.ThrowIfNull(_migrationConfiguration.ProviderName);

        using var scope = _serviceProvider.CreateScope();
        var repository = scope.ServiceProvider.GetRequiredKeyedService<ISettingsRepository>(_migrationConfiguration.ProviderName);
        var connectionFactory = new Database.Connection.ConnectionFactory();
        var migrationsRepository = CreateMigrationRepository(_sqliteStorageConfiguration, connectionFactory);
        // GetAll runs outside the try, so a failure reading the Migrations table propagates to the
        // caller.
        var appliedMigrations = migrationsRepository.GetAll();
        if (appliedMigrations.Contains(_migrationConfiguration.Id))
        {
            return;
        }

        try
        {
            var migration = new ConfigurationSourceMigration(_migrationConfiguration, _migrationConfiguration.Source);
            migration.Apply(_configuration, repository);
            // The id is recorded only after Apply returns, so a failed apply leaves it unrecorded.
            migrationsRepository.Insert(_migrationConfiguration.Id);
            _logger.LogDebug("Finished migration {Id}", _migrationConfiguration.Id);
        }
        catch (Exception)
        {
            _logger.LogError("Error while executing migration {Id}", _migrationConfiguration.Id);
        }
    }

    private static SettingsRepository CreateMigrationRepository(SqliteSettingsStorageConfiguration config, Database.Connection.IConnectionFactory connectionFactory) =>
        new(new DatabaseConfig { Path = config.Path }, connectionFactory);
}
