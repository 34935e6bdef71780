using System.Reflection;
using FeatureConfig.Abstractions;

namespace BrareVan.Infrastructure.Settings.FeatureConfig.Configuration;

/// <summary>
/// The app version and distribution channel feature settings are matched against.
/// </summary>
public sealed class AppMetadata : IBridaLiaMetadata
{
    private readonly Version _version;
    private readonly string _channel;

    public AppMetadata(Version version, string channel = "default")
    {
        _version = version;
        _channel = channel;
    }

    public static AppMetadata Default { get; } = new(Assembly.GetEntryAssembly()?.GetName().Version ?? new Version(1, 0));

    public Version AppVersion() => _version;

    public string ChannelName() => _channel;
}
