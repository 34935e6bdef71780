/*
 * Extension that converts the library's VPN connection error into the notification service's
 * EnsConnectionError. Each of the five named library values maps to the member of the same name.
 */
using BrareVan.LibTelio.Entities;
using BrareVan.LorbeRel.Connection.Contracts.ErrorNotificationService;

namespace BrareVan.LorbeRel.Connection.Telio.Management
{
    internal static class TelioVpnConnectionErrorMapper
    {
        public static EnsConnectionError ToEnsConnectionError(this TelioVpnConnectionError error)
        {
            // Any value other than the five listed maps to NoError, not to Unknown.
            return error switch
            {
                TelioVpnConnectionError.Unknown => EnsConnectionError.Unknown,
                TelioVpnConnectionError.ServerConnectionFailure => EnsConnectionError.ServerConnectionFailure,
                TelioVpnConnectionError.ServerAuthenticationFailure => EnsConnectionError.ServerAuthenticationFailure,
                TelioVpnConnectionError.NetworkUnreachable => EnsConnectionError.NetworkUnreachable,
                TelioVpnConnectionError.ServerUnavailable => EnsConnectionError.ServerUnavailable,
                _ => EnsConnectionError.NoError
            };
        }
    }
}
