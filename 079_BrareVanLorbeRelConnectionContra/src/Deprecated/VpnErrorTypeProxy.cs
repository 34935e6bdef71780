using System;

namespace BrareVan.LorbeRel.Connection.Contracts.Deprecated;

/// <summary>
/// Types of VPN errors.
/// </summary>
/// <remarks>
/// Required for 7.12 and earlier compatibility.
/// </remarks>
[Obsolete("7.12 and earlier.")]
public enum VpnErrorTypeProxy
{
    /// <summary>
    /// Numbering starts at 1, so 0 matches no member. Later values are implicit, so inserting a
    /// member shifts every value after it.
    /// </summary>
    NetshError = 1,
    AuthorizationError,
    TapAdapterInUserError,
    NoTapAdaptersError,
    TapRequiresUpdateError,
    InvalidAdapterType,
    TimeoutError,
    Unknown,
    ValsaliaAdapterNotReady,
    ConnectedWithError,
    TelioCommandLine,
    TelioMethodCall,
    TelioDllLoad,
    TelioMagicDns,
    TelioConnect,
    TelioWmiCall,
    TelioRegistryFallback,
    TelioDnsSetupError,
    TelioIpSetupError,
    TelioDeinitialized,
}
