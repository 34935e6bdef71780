using System.Diagnostics.CodeAnalysis;

using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Options;

using BrareVan.Infrastructure.Settings.Configuration;
using BrareVan.Infrastructure.Settings.Options;
using BrareVan.Infrastructure.Settings.Remote;

namespace BrareVan.Infrastructure.Settings.Extensions;

/// <summary>
/// Helper methods for configuring settings and options.
/// </summary>
public static class ServiceCollectionExtensions
{
    /// <summary>
    /// ConfigureWritable is used to create an instance of <seealso cref="IWriteableOptions{TOptions}">IWritableOptions</seealso>
    /// and configure it as singleton dependency.
    ///
    /// Multiple calls to the <see cref="ConfigureWriteable{TOptions}">ConfigureWriteable</see> extension method
    /// share one IOptionsWriter since:
    /// 1) The filename holding options is the same for all options in the bundle
    ///
    /// IWritableOptions of TOptions needs to be singleton because:
    /// 1) It is notified when something in the appsettings.json file changes
    /// 
    /// IOptionsWriter needs to be singleton because:
    /// 1) It holds the loaded settings file which needs to be kept "in memory"
    /// 
    /// IWritableOptions of TOptions depends on IOptionsMonitor of TOptions which is a singleton.
    ///
    /// Only one writeable options registration per TOptions is allowed.
    ///
    /// Having multiple instances of IOptionsWriter means multiple IO writes happen (not performant)
    /// </summary>
    [Obsolete("Use .AddUserSettingsSource(...)")]
    public static IServiceCollection ConfigureWriteable<TOptions>(
                this IServiceCollection services,
                string section,
                string name,
                Action<TOptions>? postConfigure = null)
            where TOptions : class
    {
        // The factory runs on first resolution, so a missing keyed provider for name is reported
        // then, not at registration time.
        var descriptor = ServiceDescriptor.Singleton<IWriteableOptions<TOptions>>(provider =>
            {
                // The writeable provider is looked up by the same name passed to this method; each
                // bundle name needs its own keyed registration.
                IWriteableConfigurationProvider? writeableConfigurationProvider = provider.GetKeyedService<IWriteableConfigurationProvider>(name);
                if (writeableConfigurationProvider == null)
                {
                    throw new InvalidOperationException($"Missing {nameof(IWriteableConfigurationProvider)} implementation for '{name}'");
                }

                return new WriteableOptions<TOptions>(
                    provider.GetRequiredService<IOptionsWriter>(),
                    provider.GetRequiredService<IOptionsMonitor<TOptions>>(),
                    writeableConfigurationProvider,
                    section);
            });

        // Rejects a second registration for the same TOptions, regardless of section or name,
        // since only one writer per options type is allowed.
        if (services.Any(serviceDescriptor => serviceDescriptor.ServiceType == descriptor.ServiceType))
        {
            throw new InvalidOperationException("Writeable options of type " + typeof(TOptions).Name + " already registered. " +
                                                "Only one instance per type can be writeable. " +
                                                "Multiple read-only options can exist, see Microsoft.Extensions.DependencyInjection.OptionsConfigurationServiceCollectionExtensions");
        }

        // Added only after the duplicate check, so a rejected call leaves the collection
        // unchanged.
        services.Add(descriptor);

        // TryAdd keeps the first IOptionsWriter, so every writeable registration shares one
        // singleton writer.
        services.TryAdd(ServiceDescriptor.Describe(typeof(IOptionsWriter), typeof(OptionsWriter), ServiceLifetime.Singleton));

        // Binding also registers the read-only options pipeline that the IOptionsMonitor above
        // depends on.
        return services.BindOptions<TOptions>(section, postConfigure);
    }

    /// <summary>
    /// Configures strongly-typed options.
    /// </summary>
    public static IServiceCollection BindOptions<TOptions>(
        this IServiceCollection services,
        string configSectionPath = "",
        Action<TOptions>? postConfigure = null)
            where TOptions : class
    {
        // An empty section path binds from the configuration root.
        OptionsBuilder<TOptions> optionsBuilder = services
            .AddOptions<TOptions>()
            .BindConfiguration(configSectionPath);

        // Post-configure runs after binding, so it can override bound values.
        if (postConfigure != null)
        {
            optionsBuilder.PostConfigure(postConfigure);
        }

        return services;
    }

    /// <summary>
    /// Adds remote config configuration.
    /// </summary>
    /// <param name="services">The service collection.</param>
    /// <param name="configure">An optional options configure delegate.</param>
    /// <returns>The service collection.</returns>
    public static IServiceCollection AddRemoteConfigDownloader(this IServiceCollection services,
        Action<RemoteConfigConfiguration>? configure = default)
    {
        // Options bind from the "RemoteConfig" section; TryAddSingleton keeps an existing
        // downloader registration when called more than once.
        services.BindOptions("RemoteConfig", configure).TryAddSingleton<RemoteConfigurationDownloader>();
        services.TryAddSingleton<IFileDownloader, HttpFileDownloader>();

        return services;
    }

    /// <summary>
    /// Adds user settings configuration.
    /// </summary>
    /// <remarks>
    /// Strongly-typed service settings are supposed to be injected by service clients
    /// via their constructor. Hence, registration of the settings and providing them
    /// via IServiceCollection is not needed. All under the hood.
    /// </remarks>
    /// <param name="services">The service collection.</param>
    /// <returns>The builder for fluent API.</returns>
    public static UserSettingsConfigurationBuilder AddUserSettings(this IServiceCollection services)
        => services.AddUserSettings(SettingsKey.Default);

    /// <summary>
    /// Adds user settings configuration.
    /// </summary>
    /// <remarks>
    /// Strongly-typed service settings are supposed to be injected by service clients
    /// via their constructor. Hence, registration of the settings and providing them
    /// via IServiceCollection is not needed. All under the hood.
    /// </remarks>
    /// <param name="services">The service collection.</param>
    /// <param name="key">The key string to create settings.</param>
    /// <returns>The builder for fluent API.</returns>
    public static UserSettingsConfigurationBuilder AddUserSettings(this IServiceCollection services, SettingsKey key)
        => new(services, key);
    /// <summary>
    /// Adds user settings configuration and registers the strongly-typed service settings
    /// implementation as singleton.
    /// </summary>
    /// <typeparam name="TService">The settings service implementation type.</typeparam>
    /// <param name="services">The service collection.</param>
    /// <param name="key">The key string to create settings.</param>
    /// <param name="prefix">The key prefix.</param>
    /// <returns>The builder for fluent API.</returns>
    public static UserSettingsConfigurationBuilder ConfigureTypedSettingsInstance<TService>(
        this IServiceCollection services,
        SettingsKey key,
        SettingsPrefix prefix = default)
    where TService : class
        => services
            .AddUserSettings(key)
            .ConfigureTypedInstance<TService>(prefix);
}
