/*
 * Re-synchronizes the VPN connection state when a logged-in user change arrives and when the
 * background service reports it has started. The user-change path calls Synchronize with true and
 * lets its errors propagate. The service-start path calls it with false and swallows connection,
 * cancellation and core errors, so those failures never reach the status-change caller.
 */
using System;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Contracts.Models.Resiliency;
using LorbeRel.Core.Errors;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Startup;
using BrareVan.LorbeRel.Startup.Ordering;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using BrareVan.LorbeRel.Vpn.Contracts.Models;

namespace BrareVan.LorbeRel.Vpn.Handlers
{
    internal class VpnConnectionSynchronizer : IOnServiceStatusChange, IOnUserChange, IOrderedStep
    {
        private readonly ILogger _log;
        private readonly IVpnConnectionStateService _vpnConnectionStateService;

        public VpnConnectionSynchronizer(IVpnConnectionStateService vpnConnectionStateService,
            ILogger<VpnConnectionSynchronizer> log)
        {
            _vpnConnectionStateService = vpnConnectionStateService;
            _log = log;
        }

        public async Task OnUserChanged(User user, CancellationToken cancellationToken)
        {
            // User changes that leave no one logged in are ignored, so only a logged-in user
            // triggers a sync.
            if (user.IsLoggedIn())
            {
                _log.LogDebug("Synchronizing VPN State after user changed. Current state: {currentState}",
                    _vpnConnectionStateService.VpnState);
                await _vpnConnectionStateService.Synchronize(true);
            }
        }

        /// <summary>
        /// The fixed weight this step reports through IOrderedStep.
        /// </summary>
        public int Weight => 140;

        public async Task OnServiceStatusChanged(ServiceStatusChangedArguments status, CancellationToken cancellationToken)
        {
            // Only the Started status triggers a sync; every other service status is ignored.
            if (status.Status == ServiceStatus.Started)
            {
                // EndpointNotFoundException, OperationCanceledException and LorbeRelCoreException
                // from the sync are caught and ignored. Any other exception still propagates.
                try
                {
                    await _vpnConnectionStateService.Synchronize(false);
                }
                catch (Exception exception) when (exception is EndpointNotFoundException or OperationCanceledException
                                                      or LorbeRelCoreException)
                {
                }
            }
        }
    }
}
