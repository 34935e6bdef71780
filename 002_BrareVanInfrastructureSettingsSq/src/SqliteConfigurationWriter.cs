/*
 * Writes a value under a key by flattening it to rows and passing them to the repository in one
 * Set call.
 */
using BrareVan.Infrastructure.Settings.Options;
using BrareVan.Infrastructure.Settings.Sqlite.Database;
using BrareVan.Infrastructure.Settings.Sqlite.Serialization;

namespace BrareVan.Infrastructure.Settings.Sqlite;

internal class SqliteConfigurationWriter : IWriteableConfigurationProvider
{
    private readonly object _writeLock;
    private readonly ISettingsRepository _repository;

    public SqliteConfigurationWriter(ISettingsRepository repository)
    {
        _writeLock = new object();
        _repository = repository;
    }

    public void Set<T>(string key, T value)
    {
        var pairs = KeyValueSerializer.GetPairs(key, value);
        // Serialization runs outside the lock; only the repository write is serialized, per writer
        // instance.
        lock (_writeLock)
        {
            _repository.Set(pairs);
        }
    }
}
