using Microsoft.Extensions.Configuration;
using BrareVan.Infrastructure.Settings.Json;

using System.Reflection;
using System;

namespace BrareVan.Infrastructure.Settings.Extensions;

/// <summary>
/// Helper methods for configuring settings and options.
/// </summary>
public static class ConfigurationBuilderExtensions
{

    /// <summary>
    /// Adds a JSON configuration file to the builder, which is optional.
    /// </summary>
    /// <param name="builder">The configuration builder.</param>
    /// <param name="path">The path to the file.</param>
    /// <returns>The configuration builder.</returns>
    /// <exception cref="ArgumentException">If <paramref name="path"/> is <see langword="null"/> or empty.</exception>
    public static IConfigurationBuilder AddOptionalJsonFile(this IConfigurationBuilder builder, string path)
    {
        ArgumentException.ThrowIfNullOrEmpty(path, nameof(path));

        // The second argument marks the file as optional, so a missing file leaves configuration
        // unchanged instead of failing the build.
        return builder.Add(new SafeJsonConfigurationSourceV2(path, true));
    }

    public static IConfigurationBuilder AddJsonStreamFromResourceFile(
        this IConfigurationBuilder configuration,
        Assembly assembly,
        string resourceName)
    {
        // Returns null when the assembly has no resource with this exact manifest name, which is
        // turned into an ArgumentException below.
        Stream? resourceStream = assembly.GetManifestResourceStream(resourceName);

        // The stream is handed to the JSON source and is not disposed here.
        return resourceStream is not null
            ? configuration.AddJsonStream(resourceStream)
            : throw new ArgumentException("Invalid resource name", resourceName);
    }
}
