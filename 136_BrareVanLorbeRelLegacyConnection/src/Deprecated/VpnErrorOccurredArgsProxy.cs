/*
 * Carries one legacy VPN error report: the error, the connection and its state at that moment, and
 * how long it has lasted. IsReconnecting is always false because false is passed to the base
 * constructor. LeakFixInProgress and Log are set after construction, and Log accepts null.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace BrareVan.LorbeRel.LegacyConnection.Contracts.Deprecated
{
    [Obsolete("7.12 and earlier.")]
    public class VpnErrorOccurredArgsProxy : AbstractVpnArgsProxy
    {
        public VpnErrorOccurredArgsProxy(VpnErrorProxy error,
            VpnConnectionProxy connection,
            VpnStateProxy state,
            TimeSpan vpnConnectionDuration,
            string? vpnProviderVersion = null,
            string? innerError = "")
            : base(connection, state, false, vpnConnectionDuration, vpnProviderVersion)
        {
            Error = error;
            // When the caller leaves innerError out, InnerError is an empty string, not null.
            InnerError = innerError;
        }

        public VpnErrorProxy Error { get; private set; }

        public bool LeakFixInProgress { get; set; }

        [AllowNull]
        public string Log { get; set; }

        public string? InnerError { get; set; }
    }
}
