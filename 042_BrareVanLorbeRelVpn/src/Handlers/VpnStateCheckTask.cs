/*
 * Starts a repeating check every 10 seconds after initialization. Each check compares the VPN
 * state held by the state service with the state reported by the VPN connection service and
 * synchronizes when one says Connected and the other Disconnected. If a check throws and the
 * background service reports Started, it is retried once in the same tick.
 */
using LorbeRel.Core.Models.Vpn;
using System;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Contracts.Models.Resiliency;
using LorbeRel.Core.Interfaces.Resiliency;
using LorbeRel.Core.Models.UiStates;
using BrareVan.LorbeRel.PeriodicTasks.Interfaces;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using BrareVan.LorbeRel.Vpn.Contracts.Models;

namespace BrareVan.LorbeRel.Vpn.Handlers
{
    /// <summary>
    /// Responsible for making sure the tray app connection states is synchronized with the background service.
    /// </summary>
    internal class VpnStateCheckTask
        : IDisposable, IAfterInit
    {
        private readonly IServiceHealthChecker _serviceController;
        private readonly IVpnConnectionService _vpnConnectionService;
        private readonly IVpnConnectionStateService _vpnConnectionStateService;
        private readonly IPeriodicTask _periodicTask;
        /// <summary>
        /// Shared by all instances. The task built from it with Create repeats, unlike the one-shot
        /// task used for connection timeouts.
        /// </summary>
        private static readonly TimeSpan _stateCheckInterval = TimeSpan.FromSeconds(10);

        public VpnStateCheckTask(
            IServiceHealthChecker serviceController,
            IVpnConnectionService vpnConnectionService,
            IPeriodicTaskFactory periodicTaskFactory,
            IVpnConnectionStateService vpnConnectionStateService)
        {
            _serviceController = serviceController;
            _vpnConnectionService = vpnConnectionService;
            _vpnConnectionStateService = vpnConnectionStateService;
            _periodicTask = periodicTaskFactory.Create(_stateCheckInterval);
        }

        public Task OnAfterInit()
        {
            _periodicTask.Start(CheckVpnStateTask);
            return Task.CompletedTask;
        }

        private async Task CheckVpnStateTask(CancellationToken ct)
        {
            var syncSucceeded = await SyncVpnConnectionState();
            // The service status is queried only after a failed sync. The retry's own result is
            // ignored, and a second failure waits for the next tick.
            if (!syncSucceeded && await _serviceController.GetServiceStatus() == ServiceStatus.Started)
            {
                // retry sync once if service started, but failed to make direct connection
                await SyncVpnConnectionState();
            }
        }

        private async Task<Boolean> SyncVpnConnectionState()
        {
            // Any exception, from reading either state or from the sync, turns into false, and
            // that false result is what makes the caller consider a retry.
            try
            {
                var uiStatus = _vpnConnectionStateService.CurrentState;                
                var serviceStatus = 
                    await _vpnConnectionService.Status(false);

                // Only a Connected/Disconnected mismatch triggers a sync. For example, service
                // Connecting with UI Disconnected is left alone, and so are matching states.
                if ((serviceStatus.State == VpnState.Connected && uiStatus.State == VpnState.Disconnected) 
                        || (serviceStatus.State == VpnState.Disconnected && uiStatus.State == VpnState.Connected))
                {
                    await _vpnConnectionStateService.Synchronize(false);
                }
                return true;
            }
            catch(Exception)
            {
                return false;
            }
        }
        
        public void Dispose()
        {
            // Disposing the periodic task stops further checks.
            _periodicTask.Dispose();
        }
    }
}
