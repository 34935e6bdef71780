namespace BrareVan.LorbeRel.Connection.Contracts.ErrorNotificationService;

/// <summary>
/// Mirrored types will need revisiting once serialization library is replaced.
/// </summary>
public enum EnsConnectionError
{
    /// <summary>
    /// Values are explicit; keep existing numbers unchanged, since serialized values depend on
    /// them.
    /// </summary>
    NotImplemented = 0,
    Unknown = 1,

    ConnectionLimitReached = 2,


    ServerMaintenance = 3,
    Unauthenticated = 4,
    Superseded = 5,
    NetworkUnreachable,
    NoError,
    ServerAuthenticationFailure,
    ServerConnectionFailure,
    ServerUnavailable,
    Authorization,
    Dns,
    RoutingTableAccess,
    TimedOut,
    TunnelGeneric,
    // The names the app side (042) reports in analytics.
    AuthenticatedRequestRevoked,
    LookupDomainTimeout,
    DnsError,
    InvalidPeerData,
    Unrecognized = Unknown,
}
