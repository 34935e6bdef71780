/*
 * An extension method that translates a TelioVpnConnectionError into the EnsConnectionError used
 * for notifications. Four errors map one to one, None maps to TunnelGeneric, and any other value
 * yields Unknown.
 */
using BrareVan.LibTelio.Entities;
using BrareVan.LorbeRel.Connection.Contracts.ErrorNotificationService;

namespace BrareVan.LorbeRel.Connection.Providers.ValsaLia.Implementation.Management;

public static class TelioVpnConnectionErrorMapper
{
    public static EnsConnectionError ToEnsConnectionError(this TelioVpnConnectionError error) => error switch
    {
        TelioVpnConnectionError.AuthorizationFailed => EnsConnectionError.Authorization,
        TelioVpnConnectionError.TimedOut => EnsConnectionError.TimedOut,
        TelioVpnConnectionError.RouteFailed => EnsConnectionError.RoutingTableAccess,
        TelioVpnConnectionError.DnsFailed => EnsConnectionError.Dns,
        TelioVpnConnectionError.None => EnsConnectionError.TunnelGeneric,
        _ => EnsConnectionError.Unknown,
    };
}
