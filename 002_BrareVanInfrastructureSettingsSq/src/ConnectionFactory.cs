/*
 * Opens read-write SQLite connections that create the database file if it is missing. The first
 * call on a factory instance also switches the database to write-ahead logging and creates the
 * Migrations and Settings tables. That setup uses double-checked locking: the flag is read once
 * without the lock and again inside it, so concurrent first callers run setup once. Later calls
 * only open a connection.
 */
using BrareVan.Infrastructure.Settings.Sqlite.Models.Database;
using SQLite;

namespace BrareVan.Infrastructure.Settings.Sqlite;

internal sealed class ConnectionFactory : IConnectionFactory
{
    private const SQLiteOpenFlags DatabaseOpenFlags = SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create |
                                                      SQLiteOpenFlags.FullMutex;

    private readonly object _initializationLock = new();

    private bool _databaseInitialized = false;

    public SQLiteConnection Create(DatabaseConfig configuration)
    {
        var connection = new SQLiteConnection(configuration.Path, DatabaseOpenFlags, storeDateTimeAsTicks: true);

        if (_databaseInitialized)
        {
            return connection;
        }

        lock (_initializationLock)
        {
            if (_databaseInitialized)
            {
                return connection;
            }

            InitializeWal(connection);
            InitializeTables(connection);

            _databaseInitialized = true;
        }

        return connection;
    }

    private static void InitializeWal(SQLiteConnection sqLiteConnection)
    {
        sqLiteConnection.CreateCommand("PRAGMA journal_mode=WAL;")
            .ExecuteScalar<string>();
    }

    private static void InitializeTables(SQLiteConnection sqLiteConnection)
    {
        sqLiteConnection.CreateTable<Migration>();
        sqLiteConnection.CreateTable<Setting>();
    }
}
