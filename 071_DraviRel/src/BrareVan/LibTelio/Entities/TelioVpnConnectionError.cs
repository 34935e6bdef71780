/*
 * Reasons a VPN connection fails. Unknown is 0, so a default value reads as Unknown, and None sits
 * at 11 rather than first.
 */
namespace BrareVan.LibTelio.Entities;

public enum TelioVpnConnectionError
{
    Unknown = 0,
    ConnectionLimitReached,
    ServerMaintenance,
    Unauthenticated,
    Superseded,
    NetworkUnreachable,
    ServerAuthenticationFailure,
    ServerConnectionFailure,
    ServerUnavailable,
    AuthorizationFailed,
    DnsFailed,
    None,
    RouteFailed,
    TimedOut,
}
