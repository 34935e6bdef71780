/*
 * Holds the settings for downloading feature config files from a remote endpoint. The remote
 * settings are bound from keys under a Remote subsection, with defaults of fifteen minutes between
 * syncs and three minutes after a failure.
 */
using System.ComponentModel.DataAnnotations;
using Microsoft.Extensions.Configuration;
using BrareVan.Infrastructure.Settings.FeatureConfig;

namespace BrareVan.Infrastructure.Settings.FeatureConfig.Download;

public class FeatureConfigDownloadConfiguration : FeatureConfigConfiguration
{
    private const string RemoteSection = "Remote";

    /// <summary>
    /// Binds from the key Remote:Endpoint rather than a top-level Endpoint, and the downloader
    /// rejects a null or empty value at start.
    /// </summary>
    [ConfigurationKeyName($"{RemoteSection}:{nameof(Endpoint)}")]
    public string Endpoint { get; set; } = null!;

    [ConfigurationKeyName($"{RemoteSection}:{nameof(RefreshInterval)}")]
    public TimeSpan RefreshInterval { get; set; } = TimeSpan.FromMinutes(15);

    [ConfigurationKeyName($"{RemoteSection}:{nameof(DelayAfterError)}")]
    public TimeSpan DelayAfterError { get; set; } = TimeSpan.FromMinutes(3);

    [ConfigurationKeyName($"{RemoteSection}:{nameof(AllowLocalChange)}")]
    public bool AllowLocalChange { get; set; }

    /// <summary>
    /// Wraps the name with FeatureConfigFile.WithoutPrefix, passes it to the other AddFile
    /// overload, and returns this so calls can be chained.
    /// </summary>
    public FeatureConfigDownloadConfiguration AddFile(string file)
    {
        AddFile(FeatureConfigFile.WithoutPrefix(file));
        return this;
    }
}
