/*
 * Wraps another settings repository and retries its calls when SQLite throws. Set retries
 * "database is locked" failures recursively. For any other SQLite error, Set reinitializes the
 * database and tries once more. Get retries any SQLite error and falls back to an empty array.
 * GetAll and Dispose pass straight through.
 */
using System;
using BrareVan.Infrastructure.Settings.Sqlite.Database.Connection;
using BrareVan.Infrastructure.Settings.Sqlite.Extensions;
using BrareVan.Infrastructure.Settings.Sqlite.Models;
using SQLite;

namespace BrareVan.Infrastructure.Settings.Sqlite.Database;

internal class ResilientSettingsRepository : ISettingsRepository
{
    private const int MaxRetryCount = 10;

    private readonly DatabaseConfig _databaseConfig;
    private readonly ISettingsRepository _repository;
    private readonly IConnectionFactory _connectionFactory;

    public ResilientSettingsRepository(DatabaseConfig databaseConfig, IConnectionFactory connectionFactory, ISettingsRepository repository)
    {
        _databaseConfig = databaseConfig;
        _repository = repository;
        _connectionFactory = connectionFactory;
    }

    public int Set(SettingsRow[] settings) => SetInternal(settings);

    private int SetInternal(SettingsRow[] settings, int count = 0)
    {
        try
        {
            return _repository.Set(settings);
        }
        catch (SQLiteException e) when (e.Message.Contains("database is locked"))
        {
            // The first call passes count 0, and the throw happens only once count reaches 11. So
            // the wrapped Set runs up to 12 times, with no delay between tries.
            if (count > MaxRetryCount)
            {
                throw;
            }

            return SetInternal(settings, count + 1);
        }
        catch (SQLiteException)
        {
            // For any other SQLite error, Initialize reruns WAL setup and table creation, then Set
            // runs once more outside any catch, so a second failure propagates.
            RecreateTables();
            return _repository.Set(settings);
        }
    }

    private void RecreateTables()
    {
        using var connection = _connectionFactory.Create(_databaseConfig);
        connection.Initialize();
    }

    public SettingsRow[] GetAll()
    {
        return _repository.GetAll();
    }

    public SettingsRow[] Get(string key) => GetInternal(key, 0);

    private SettingsRow[] GetInternal(string key, int count)
    {
        try
        {
            return _repository.Get(key);
        }
        catch (SQLiteException)
        {
            // As with Set, this allows 12 attempts in total; after the last one the error is
            // swallowed and an empty result is returned.
            return count > MaxRetryCount
                ? []
                : GetInternal(key, count + 1);
        }
    }

    public void Dispose() => _repository.Dispose();
}
