/*
 * VPN error categories numbered implicitly from 0 by position, with one alias for the unknown
 * case.
 */
namespace BrareVan.LorbeRel.LegacyConnection.Common.VPN;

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
    TlsFailure,
    AdapterUpdateFailed,
    SystemError,
    DnsSettingFailed,
    FailedToSendTelioCommandTelioDeinitialized,
    /// <summary>
    /// As an alias, UnknownError takes Unknown's value 8, so both names compare equal and convert
    /// to the same number.
    /// </summary>
    UnknownError = Unknown,
    TelioConnectionFailure,
}
