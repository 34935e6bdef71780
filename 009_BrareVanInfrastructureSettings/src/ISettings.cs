using BrareVan.Infrastructure.Settings.Configuration;

namespace BrareVan.Infrastructure.Settings;

/// <summary>
/// Reads and writes user settings of one store; <see cref="Create"/> scopes them to a store and prefix.
/// </summary>
public interface ISettings
{
    ISettings Create(SettingsKey key, SettingsPrefix prefix);

    Task<T?> Get<T>(string key);

    Task Write<T>(string key, T value);
}

/// <summary>
/// The backing store of one settings key.
/// </summary>
public interface ISettingsStorage
{
    Task Write<T>(string key, T value);

    Task<T?> Get<T>(string key);
}
