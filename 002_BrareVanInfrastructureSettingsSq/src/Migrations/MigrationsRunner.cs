/*
 * Runs each registered migration executor in the order the enumerable yields them; each executor
 * decides for itself whether its migration has already been applied.
 */
using System.Collections.Generic;

namespace BrareVan.Infrastructure.Settings.Sqlite.Migrations;
internal class MigrationsRunner : IMigrationsRunner
{
    private readonly IEnumerable<MigrationExecutor> _migrationExecutors;

    public MigrationsRunner(IEnumerable<MigrationExecutor> migrationExecutors) => _migrationExecutors = migrationExecutors;

    public void RunMigrations()
    {
        foreach (var executor in _migrationExecutors)
        {
            executor.Execute();
        }
    }
}
