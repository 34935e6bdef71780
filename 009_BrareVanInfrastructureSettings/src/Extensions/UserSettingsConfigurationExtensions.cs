/*
 * Adds JSON and remote sources to a MelranexSettingsConfiguration. Files, streams and embedded
 * resources become sources on the configuration manager at once. Remote config and overriding JSON
 * files are registered as deferred factories instead, so AfterBuild appends them after the earlier
 * sources.
 */
using System;
using System.IO;
using System.Reflection;
using Microsoft.Extensions.Configuration.Json;
using BrareVan.Infrastructure.Settings.Configuration;
using BrareVan.Infrastructure.Settings.Json;
using BrareVan.Infrastructure.Settings.Remote;

namespace BrareVan.Infrastructure.Settings.Extensions
{
    public static class UserSettingsConfigurationExtensions
    {
        /// <summary>
        /// Add remote config with structure defined in <seealso cref="RemoteConfigConfiguration"/>
        /// By default, config will be downloaded to the path <i>{LocalApplicationData}/{ApplicationId}/settings_remote.json</i>
        /// </summary>
        public static MelranexSettingsConfiguration UseRemoteConfig(this MelranexSettingsConfiguration configuration)
        {
            return configuration.UseRemoteConfig(new RemoteConfigConfiguration());
        }

        public static MelranexSettingsConfiguration UseRemoteConfig(this MelranexSettingsConfiguration configuration, RemoteConfigConfiguration remoteConfigConfiguration)
        {
            // Passes the Build method group as the deferred factory, so the remote source is only
            // created once AfterBuild supplies the manager and the service provider.
            return configuration.Add(remoteConfigConfiguration.Build);
        }

        public static MelranexSettingsConfiguration UseJsonFile(this MelranexSettingsConfiguration configuration, string path)
        {
            // Unlike UseOverridingJsonFile, this rejects a null or empty path when it is
            // registered.
            ArgumentException.ThrowIfNullOrEmpty(path, nameof(path));
            var source = new SafeJsonConfigurationSource(path, reloadOnChange: true);
            return configuration.Add(source);
        }

        public static MelranexSettingsConfiguration UseOverridingJsonFile(this MelranexSettingsConfiguration configuration, string path)
        {
            // Deferred so this file lands after every immediately added source; in Microsoft
            // configuration the later source wins on equal keys, which lets it override them.
            return configuration.Add((_, _) => new SafeJsonConfigurationSource(path, reloadOnChange: true));
        }

        public static MelranexSettingsConfiguration UseJsonResourceFile(this MelranexSettingsConfiguration configuration, Assembly assembly, string resourceName)
        {
            // The name must match the manifest resource name exactly; a null stream means there is
            // no such resource, and that becomes an ArgumentException.
            var stream = assembly.GetManifestResourceStream(resourceName);
            if (stream == null)
            {
                throw new ArgumentException("Invalid resource name", resourceName);
            }

            return UseJsonStream(configuration, stream);
        }

        public static MelranexSettingsConfiguration UseJsonStream(this MelranexSettingsConfiguration configuration, Stream stream)
        {
            // The stream isn't read here; the JSON stream provider reads it when the configuration
            // loads.
            var source = new JsonStreamConfigurationSource
            {
                Stream = stream
            };

            return configuration.Add(source);
        }
    }
}
