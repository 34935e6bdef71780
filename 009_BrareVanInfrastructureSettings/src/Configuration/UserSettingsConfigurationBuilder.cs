using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace BrareVan.Infrastructure.Settings.Configuration;

/// <summary>
/// Fluent builder for one settings store, registered under <see cref="Key"/>.
/// </summary>
public sealed class UserSettingsConfigurationBuilder
{
    public UserSettingsConfigurationBuilder(IServiceCollection services, SettingsKey key)
    {
        Services = services;
        Key = key;
        Services.TryAddSingleton<ISettings, Settings>();
    }

    public IServiceCollection Services { get; }

    public SettingsKey Key { get; }

    /// <summary>
    /// Registers the storage under the key; its options are named after the key.
    /// </summary>
    public UserSettingsConfigurationBuilder UseStorage<TStorage, TConfiguration>(Action<TConfiguration> configure)
        where TStorage : class, ISettingsStorage
        where TConfiguration : class
    {
        Services.AddOptions<TConfiguration>(Key.Value).Configure(configure);
        Services.TryAddKeyedSingleton<ISettingsStorage, TStorage>(Key.Value);
        return this;
    }
}
