/*
 * Opens read-only SQLite connections without the Create flag, WAL setup or table creation. The
 * database file and its tables must already exist, for example from an earlier ConnectionFactory
 * connection.
 */
using BrareVan.Infrastructure.Settings.Sqlite.Models.Database;
using SQLite;

namespace BrareVan.Infrastructure.Settings.Sqlite;

internal class ReadonlyConnectionFactory : IConnectionFactory
{
    private const SQLiteOpenFlags DatabaseOpenFlags = SQLiteOpenFlags.ReadOnly | SQLiteOpenFlags.FullMutex;

    public SQLiteConnection Create(DatabaseConfig configuration)
    {
        return new SQLiteConnection(configuration.Path, DatabaseOpenFlags, storeDateTimeAsTicks: true);
    }
}
