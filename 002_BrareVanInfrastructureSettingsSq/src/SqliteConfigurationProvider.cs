using Microsoft.Extensions.Configuration;
using BrareVan.Infrastructure.Settings.IO;
using BrareVan.Infrastructure.Settings.Sqlite.Database;
using SQLite;

namespace BrareVan.Infrastructure.Settings.Sqlite;

/// <summary>
/// Serves every stored row as configuration and reloads when the database files change.
/// A database that can't be read yet (not created) gives no values.
/// </summary>
internal sealed class SqliteConfigurationProvider : ConfigurationProvider, IDisposable
{
    private readonly SafeThrottledFileWatcher _watcher;
    private readonly ISettingsRepository _repository;

    public SqliteConfigurationProvider(SafeThrottledFileWatcher watcher, ISettingsRepository repository)
    {
        _watcher = watcher;
        _repository = repository;
        _watcher.Changed += Reload;
    }

    public override void Load()
    {
        var data = new Dictionary<string, string?>(StringComparer.OrdinalIgnoreCase);
        try
        {
            foreach (var row in _repository.GetAll() ?? [])
            {
                data[row.Key] = row.Value;
            }
        }
        catch (SQLiteException)
        {
            // not created yet: no values
        }

        Data = data;
    }

    private void Reload()
    {
        Load();
        OnReload();
    }

    public void Dispose()
    {
        _watcher.Changed -= Reload;
        _watcher.Dispose();
        _repository.Dispose();
    }
}
