using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;

using BrareVan.Infrastructure.Settings.Configuration;

namespace BrareVan.Infrastructure.Settings.Extensions;

/// <summary>
/// Helper methods for configuring settings and options.
/// </summary>
public static class UserSettingsConfigurationBuilderExtensions
{
    /// <summary>
    /// Configures a configuration based on the service settings type name.
    /// </summary>
    /// <typeparam name="TService">The strongly-typed service settings implementation type.</typeparam>
    /// <param name="builder">The configuration builder.</param>
    /// <param name="prefix">The key prefix to use in configuration.</param>
    /// <returns>The builder for fluent API.</returns>
    public static UserSettingsConfigurationBuilder ConfigureTypedInstance<TService>(
        this UserSettingsConfigurationBuilder builder,
        SettingsPrefix prefix = default)
        where TService : class
    {
        // A blank key registers nothing and returns the builder unchanged, so callers can chain
        // without checking the key.
        if (string.IsNullOrWhiteSpace(builder.Key.Value))
        {
            return builder;
        }

        // TryAddSingleton means only the first call for a given TService takes effect; later
        // prefixes for that type are ignored.
        builder.Services.TryAddSingleton(
            provider =>
            {
                // The scoped settings instance is built from the builder's key and the prefix, and
                // ISettings must already be registered or resolution throws.
                ISettings settings = provider
                    .GetRequiredService<ISettings>()
                    .Create(builder.Key, prefix);

                // The created settings are passed as an extra constructor argument; the other
                // TService dependencies come from the provider.
                return ActivatorUtilities.CreateInstance<TService>(provider, settings);
            });

        return builder;
    }
}
