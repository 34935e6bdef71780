using System.ComponentModel;

namespace FeatureConfig.Core.Enums;

/// <summary>
/// Names as written in the config files are the descriptions; 0 is an unknown name.
/// </summary>
public enum PlatformVersion
{
    Unknown = 0,
    [Description("win11")] Windows11,
    [Description("win10")] Windows10,
    [Description("win8.1")] Windows81,
    [Description("win7")] Windows7,
    [Description("macos10.10")] MacOs1010,
    [Description("macos10.11")] MacOs1011,
    [Description("macos10.12")] MacOs1012,
    [Description("macos10.13")] MacOs1013,
    [Description("macos10.14")] MacOs1014,
    [Description("macos10.15")] MacOs1015,
    [Description("macos11.0")] MacOs110,
    [Description("macos11.1")] MacOs111,
    [Description("macos11.2")] MacOs112,
    [Description("macos11.3")] MacOs113,
    [Description("macos11.4")] MacOs114,
    [Description("macos11.5")] MacOs115,
    [Description("macos11.6")] MacOs116,
    [Description("macos12.0")] MacOs120,
}

public enum ArchitectureType
{
    Unknown = 0,
    [Description("x86")] X86,
    [Description("x64")] X64,
    [Description("arm64")] Arm64,
}

public enum ChannelType
{
    Unknown = 0,
    [Description("default")] Default,
    [Description("channel-beta")] ChannelBeta,
    [Description("channel-1")] Channel1,
    [Description("channel-4")] Channel4,
    [Description("channel-5")] Channel5,
    [Description("channel-10")] Channel10,
    [Description("channel-23")] Channel23,
    [Description("channel-25")] Channel25,
    [Description("channel-33")] Channel33,
    [Description("channel-50")] Channel50,
}

public enum Comparator
{
    NotComparable = 0,
    Equal,
    GreaterThan,
    LessThan,
    GreaterThanOrEqual,
    LessThanOrEqual,
}
