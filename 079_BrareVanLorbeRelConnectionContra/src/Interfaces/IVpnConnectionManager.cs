/*
 * Declares the contract for a VPN connection manager: an IVpnManager is registered under a manager
 * type string, Connect and Disconnect act on a VpnConnection, and status changes, analytics and
 * errors are reported through events.
 */
using BrareVan.LorbeRel.Connection.Common.VPN;
using System;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Connection.Contracts.Interfaces
{
    public interface IVpnConnectionManager
    {
        IVpnManager CurrentVpnManager { get; }
        VpnStatus VpnStatus { get; }

        void RegisterVpnConnectionManager(
            string managerType,
            IVpnManager vpnManager);

        Task DeinitializeAdapters();

        event EventHandler<VpnStatusChangedEventArgs> StatusChanged;
        event EventHandler<VpnAnalyticsEventArgs> AnalyticsEventRaised;
        event EventHandler<VpnErrorOccurredEventArgs> ErrorOccurred;

        Task Connect(VpnConnection connection);
        Task Disconnect();
    }
}
