/*
 * Controls a VPN connection through IVpnManager instances that are registered under a string
 * managerType key. It exposes the current manager and the VPN status, and it reports status
 * changes, analytics and errors through events.
 */
using BrareVan.LorbeRel.LegacyConnection.Common.VPN;

namespace BrareVan.LorbeRel.LegacyConnection.Contracts.Interfaces
{
    /// <summary>
    /// Is a VPN connection manager to control VPN connection.
    /// </summary>
    public interface IVpnConnectionManager
    {
        IVpnManager CurrentVpnManager { get; }

        VpnStatus VpnStatus { get; }

        void RegisterVpnConnectionManager(string managerType, IVpnManager vpnManager);

        /// <summary>
        /// Modern managers have their own registration method, separate from
        /// RegisterVpnConnectionManager, though both take the same key and manager arguments.
        /// </summary>
        void RegisterModernVpnConnectionManager(string managerType, IVpnManager vpnManager);

        Task DeinitializeAdapters();

        event EventHandler<VpnStatusChangedEventArgs> StatusChanged;

        event EventHandler<VpnAnalyticsEventArgs> AnalyticsEventRaised;

        event EventHandler<VpnErrorOccurredEventArgs> ErrorOccurred;

        Task Connect(VpnConnection connection);

        Task Disconnect();
    }
}
