/*
 * VPN error categories. VpnManagerErrorHandler writes the numeric value into its report, so member
 * order fixes the codes: TelioDllLoad is 12 and also triggers file diagnostics.
 */
namespace BrareVan.LorbeRel.Connection.Common.VPN;

public enum VpnErrorType
{
    NetshError,
    AuthorizationError,
    TapAdapterInUserError,
    NoTapAdaptersError,
    TapRequiresUpdateError,
    InvalidAdapterType,
    TimeoutError,
    ConnectedWithError,
    Unknown,
    ValsaliaAdapterNotReady,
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
    TlsFailure
}
