/*
 * Lists the kinds of VPN failure the app can report, covering adapters, timeouts, Telio, server
 * responses, service state and Ens errors. Values follow declaration order from 0, so inserting a
 * member renumbers every later one.
 */
namespace BrareVan.LorbeRel.Vpn.Contracts.Enums;

public enum VpnErrorType
{
    /// <summary>
    /// NetshError is 0 and Unknown is 7, so default(VpnErrorType) is NetshError, not Unknown.
    /// </summary>
    NetshError,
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
    TelioServerUnknown,
    TelioConnectionLimitReached,
    TelioServerMaintenance,
    TelioUnauthenticated,
    TelioSuperseded,
    ServerError,
    Timeout,
    ProcessExited,
    RuleSetValidationFailed,
    ServiceStateTimeout,
    ServiceNotAvailable,
    ServerConnectionRequestFailed,
    HandshakeGiveUpError,
    EnsAuthenticatedRequestRevoked,
    EnsLookupDomainTimeout,
    EnsDnsError,
    EnsInvalidPeerData,
    EnsErrorUnknown
}
