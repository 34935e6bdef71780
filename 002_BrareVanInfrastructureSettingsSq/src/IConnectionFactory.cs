/*
 * Abstracts how repositories obtain a SQLite connection for a database configuration.
 */
using SQLite;

namespace BrareVan.Infrastructure.Settings.Sqlite;

internal interface IConnectionFactory
{
    public SQLiteConnection Create(DatabaseConfig configuration);
}
