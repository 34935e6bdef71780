using Microsoft.Extensions.DependencyInjection;
using BrareVan.Infrastructure.Settings.Configuration;
using BrareVan.Infrastructure.Settings.Utils;

namespace BrareVan.Infrastructure.Settings;

/// <summary>
/// Resolves the storage registered under the settings key and puts the prefix before each key.
/// Unscoped (made by the container), it uses the default key and no prefix.
/// </summary>
internal sealed class Settings : ISettings
{
    private readonly IServiceProvider _provider;
    private readonly SettingsKey _key;
    private readonly SettingsPrefix _prefix;

    public Settings(IServiceProvider provider)
        : this(provider, SettingsKey.Default, default)
    {
    }

    private Settings(IServiceProvider provider, SettingsKey key, SettingsPrefix prefix)
    {
        _provider = provider;
        _key = key;
        _prefix = prefix;
    }

    public ISettings Create(SettingsKey key, SettingsPrefix prefix) => new Settings(_provider, key, prefix);

    public Task<T?> Get<T>(string key) => Storage.Get<T>(FullKey(key));

    public Task Write<T>(string key, T value) => Storage.Write(FullKey(key), value);

    private ISettingsStorage Storage => _provider.GetRequiredKeyedService<ISettingsStorage>(_key.Value);

    private string FullKey(string key) => SettingsKeyBuilder.CombineKeys(_prefix.Value, key);
}
