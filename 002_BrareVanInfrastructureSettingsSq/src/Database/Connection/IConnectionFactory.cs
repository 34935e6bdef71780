/*
 * Contract for handing out SQLite connections per database config; the factory itself is
 * disposable.
 */
using System;
using SQLite;

namespace BrareVan.Infrastructure.Settings.Sqlite.Database.Connection
{
    internal interface IConnectionFactory : IDisposable
    {
        SQLiteConnection Create(DatabaseConfig configuration);
    }
}
