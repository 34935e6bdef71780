/*
 * Lists the kinds of failure a VPN connection attempt can report, mainly Telio-related ones.
 */
namespace BrareVan.LorbeRel.LegacyConnection.Contracts.Enums;

public enum VpnErrorType
{
    /// <summary>
    /// Numbering starts at 1, so the default value 0 matches no named member.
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
    TlsFailure,
    VpnManagerError,
}
