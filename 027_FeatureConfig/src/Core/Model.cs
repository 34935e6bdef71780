using System.Text;
using FeatureConfig.Abstractions;
using FeatureConfig.Core.Enums;

namespace FeatureConfig.Core.Model;

public class FeatureConfigs
{
    public int Version { get; init; }
    public Config[] Configs { get; init; } = [];
}

public class Config
{
    public string Feature { get; init; } = string.Empty;
    public string Type { get; init; } = string.Empty;
    public Setting[] Settings { get; init; } = [];
}

public class Setting
{
    public object Value { get; init; } = null!;
    public int Weight { get; init; }
    public PlatformVersion[] Os { get; init; } = [];
    public ArchitectureType[] Architecture { get; init; } = [];
    public ChannelType[] Channel { get; init; } = [];
    public VersionComparator AppVersion { get; init; } = VersionComparator.NotRequired();
    public object? Additional { get; init; }
}

public class ConfigSettings
{
    /// <summary>
    /// Least time between two remote checks made while reading values.
    /// </summary>
    public TimeSpan RefreshTimeSpan { get; set; }
}

/// <summary>
/// The running app as settings are matched against it; Channel changes through UpdateChannel.
/// </summary>
public class AppEnvironment
{
    public PlatformVersion PlatformVersion { get; set; }
    public ArchitectureType Architecture { get; set; }
    public ChannelType Channel { get; set; }
    public Version AppVersion { get; set; } = new();
}

public readonly record struct VersionComparator(Comparator ComparisonOperator, Version? AppVersion)
{
    public static VersionComparator NotRequired() => new(Comparator.NotComparable, null);
}

/// <summary>
/// A config's SHA-1 (40 hex characters, as served in "name.sha1") with the server's Last-Modified time.
/// </summary>
public readonly record struct TimestampedHash(U8String Hash, DateTimeOffset? LastModifiedUtc)
{
    private string Text => Encoding.UTF8.GetString(Hash.Data ?? []).Trim();

    public bool HasValidHash => Text.Length == 40 && Text.All(Uri.IsHexDigit);

    public bool Matches(U8String? hash) =>
        hash is not null && string.Equals(Text, hash.Value.ToString().Trim(), StringComparison.OrdinalIgnoreCase);

    public override string ToString() => Text;
}
