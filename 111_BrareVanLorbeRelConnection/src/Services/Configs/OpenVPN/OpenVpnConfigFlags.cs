namespace BrareVan.LorbeRel.Connection.Services.Configs.OpenVPN;

/// <summary>
/// Enum representing control flags for OpenVPN configuration
/// </summary>
[Flags]
internal enum OpenVpnConfigFlags
{
    /// <summary>
    /// Default configuration with no special flags
    /// </summary>
    Default = 0,

    /// <summary>
    /// Used when the client is obfuscated
    /// </summary>
    Obfuscated = 1,

    /// <summary>
    /// Use when the client is compatible with DCO
    /// </summary>
    DataChannelOffloadCompatible = 2,
}
