/*
 * Base class for the legacy VPN status, state-change and error payloads. It keeps the connection,
 * state, reconnect flag and connection duration in read-only properties that are set once by this
 * constructor.
 */
using System;

namespace BrareVan.LorbeRel.LegacyConnection.Contracts.Deprecated
{
    [Obsolete("7.12 and earlier.")]
    public abstract class AbstractVpnArgsProxy
    {
        protected AbstractVpnArgsProxy(VpnConnectionProxy connection, VpnStateProxy state, bool isReconnecting, TimeSpan vpnConnectionDuration, string? vpnProviderVersion = null)
        {
            Connection = connection;
            IsReconnecting = isReconnecting;
            State = state;
            VpnConnectionDuration = vpnConnectionDuration;
            VPNProviderVersion = vpnProviderVersion;
        }

        public VpnConnectionProxy Connection { get; }
        public VpnStateProxy State { get; }
        public bool IsReconnecting { get; }
        public TimeSpan VpnConnectionDuration { get; }
        /// <summary>
        /// Null unless a subclass passes a version; VpnConnectionStatusProxy never does.
        /// </summary>
        public string? VPNProviderVersion { get; }
    }
}
