/*
 * Settings storage backed by a repository created for this service's key. Write flattens values
 * into rows like the writer does, but without a lock. Get reads every row for a key. No rows give
 * default, and a single row is first tried as a simple value. Otherwise the rows are rebuilt into
 * an in-memory configuration and bound to T.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Configuration.Memory;
using Microsoft.Extensions.DependencyInjection;
using BrareVan.Infrastructure.Settings.Sqlite.Database;
using BrareVan.Infrastructure.Settings.Sqlite.Models;
using BrareVan.Infrastructure.Settings.Sqlite.Serialization;
using System.Threading.Tasks;

namespace BrareVan.Infrastructure.Settings.Sqlite;

internal class SqliteSettingsStorage : ISettingsStorage
{
    private readonly ISettingsRepository _repository;

    public SqliteSettingsStorage(IRepositoryFactory repositoryFactory, [ServiceKey] string key)
    {
        // The injected key is the one this keyed service was registered under.
        _repository = repositoryFactory.Create(key);
    }

    public virtual Task Write<T>(string key, T value)
    {
        var rows = KeyValueSerializer.GetPairs(key, value);
        _repository.Set(rows);
        return Task.CompletedTask;
    }

    public Task<T?> Get<T>(string key)
    {
        var values = _repository.Get(key);

        switch (values.Length)
        {
            case 0:
                return Task.FromResult<T>(default);

            // For example Get<int>("Port") with one row "8080" returns 8080; if parsing fails, the
            // single row goes on to binding.
            case 1:
                var parsed = Deserializer.TryParseSimpleType<T>(values[0].Value, out var value);
                if (parsed)
                {
                    return Task.FromResult(value);
                }

                break;
        }

        return Task.FromResult(ParseObject<T>(key, values));
    }

    private static T? ParseObject<T>(string key, SettingsRow[] keys)
    {
        var memorySource = new MemoryConfigurationSource()
        {
            InitialData = keys.Select(k => new KeyValuePair<string, string>(k.Key, k.Value))
        };

        using var builder = new ConfigurationManager();
        builder.Sources.Add(memorySource);

        IConfiguration section = builder;
        // Rows carry full keys, so binding descends into the requested key's section; a blank key
        // binds from the root.
        if (!string.IsNullOrWhiteSpace(key))
        {
            section = section.GetSection(key);
        }

        return section.Get<T>();
    }
}
