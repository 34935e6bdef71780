/*
 * Wraps the connector's enable, disable and setup calls and turns their exceptions into Success or
 * Failure results, with logging, an error event or developer analytics. It also forwards the error
 * handler's and the connector's events through its own ErrorOccurred and PeerStatusChanged events.
 * Enable first stops the route self-healer. Setup only runs when the current state counts as
 * turned on.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Liberation.Network;
using BrareVan.LorbeRel.Connection.Telio.Meshnet.Exceptions;
using BrareVan.LorbeRel.Connection.Telio.Meshnet.Interfaces;
using BrareVan.LorbeRel.LegacyConnection.Common.Meshnet;
using BrareVan.LorbeRel.LegacyConnection.Common.Meshnet.Enums;
using BrareVan.LorbeRel.NetworkConfiguration.Results;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Exceptions;
using BrareVan.FendaTo.Core.Interfaces;
using LorbeRel.Service.Contracts.Interfaces.Route;


namespace BrareVan.LorbeRel.Connection.Telio.Meshnet
{
    public class MeshnetManager : IMeshnetManager
    {
        private readonly ILogger<MeshnetManager> _logger;
        private readonly IMeshnetConnector _meshnetConnector;
        private readonly IMeshnetErrorHandler _meshnetErrorHandler;
        private readonly IDeveloperAnalytics _developerAnalytics;
        private readonly IRouteConfigurationSelfHealer _routeConfigurationSelfHealer;

        public event EventHandler<MeshnetErrorOccurredEventArgs>? ErrorOccurred;
        public event EventHandler<MeshnetPeerStatusArgs>? PeerStatusChanged;

        public MeshnetManager(
            IMeshnetErrorHandler meshnetErrorHandler,
            IMeshnetConnector meshnetConnector,
            ILoggerFactory loggerFactory,
            IDeveloperAnalytics developerAnalytics,
            IRouteConfigurationSelfHealer routeConfigurationSelfHealer)
        {
            _meshnetConnector = meshnetConnector;
            _developerAnalytics = developerAnalytics;
            _logger = loggerFactory.CreateLogger<MeshnetManager>();
            _meshnetErrorHandler = meshnetErrorHandler;
            _routeConfigurationSelfHealer = routeConfigurationSelfHealer;
            // These subscriptions last for the manager's lifetime, and the forwarded events keep
            // the original sender.
            _meshnetErrorHandler.MeshnetErrorOccurred += RaiseMeshnetManagerError;
            _meshnetConnector.PeerStateChanged += PeerStateChanged;
        }

        public async Task<MeshnetReturnStatus> Enable(string privateKey, bool needToDelayStartup)
        {
            // Waits up to 5 seconds for the self-healer to stop before enabling, and
            // ConfigureAwait(false) lets the rest continue on any thread.
            await _routeConfigurationSelfHealer.TryStop(TimeSpan.FromSeconds(5), false).ConfigureAwait(false);

            try
            {
                await _meshnetConnector.EnableMeshnet(privateKey, needToDelayStartup);
            }
            catch (MeshnetException ex)
            {
                // Only this branch raises ErrorOccurred directly, with the manager as sender.
                // ResultException is passed to the error handler, which reports through its own
                // event.
                RaiseMeshnetManagerError(new MeshnetError(MeshnetErrorType.EnableFailed, "Failed to enable adapter.", "", "", ""));
                _logger.LogError(ex, "Failed to enable adapter");
                return MeshnetReturnStatus.Failure;
            }
            catch (ResultException ex)
            {
                _meshnetErrorHandler.HandleAndRaiseTelioErrorFromMeshnet(ex.ErrorState);
                return MeshnetReturnStatus.Failure;
            }
            catch (TelioDeInitializedException ex)
            {
                HandleDeInitializedException(ex);
                return MeshnetReturnStatus.Failure;
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Failed to enable Meshnet");
                return MeshnetReturnStatus.Failure;
            }

            return MeshnetReturnStatus.Success;
        }

        public async Task<MeshnetReturnStatus> Disable(bool isExitNodeConnected = false)
        {
            try
            {
                await _meshnetConnector.DisableMeshnet(isExitNodeConnected);
                return MeshnetReturnStatus.Success;
            }
            catch (MeshnetAlreadyDisabledException ex)
            {
                _logger.LogError(ex, ex.Message);
                return MeshnetReturnStatus.Success;
            }
            catch (TelioDeInitializedException ex)
            {
                HandleDeInitializedException(ex);
                return MeshnetReturnStatus.Failure;
            }
            catch (MeshnetException ex)
            {
                _logger.LogError(ex, "Failed to disable Meshnet");
                return MeshnetReturnStatus.Failure;
            }
        }

        public async Task<MeshnetReturnStatus> Setup(
            string settings,
            string peerIpAddress,
            Dictionary<string, string> dnsHost,
            bool isConnectedToVpn)
        {
            try
            {
                // A turned-on mesh allows setup; any other state returns Failure without
                // raising ErrorOccurred.
                if (!await IsMeshnetStateOn())
                {
                    return MeshnetReturnStatus.Failure;
                }

                // Because the state check is inside the try, its exceptions go through the same
                // catches below, and exceptions of any other type reach the caller.
                await _meshnetConnector.MeshnetSetup(
                    settings,
                    peerIpAddress,
                    dnsHost,
                    isConnectedToVpn);
            }
            catch (ResultException ex)
            {
                _meshnetErrorHandler.HandleAndRaiseTelioErrorFromMeshnet(ex.ErrorState);

                _logger.LogError(ex, "Failed to setup Meshnet");
                return MeshnetReturnStatus.Failure;
            }
            catch (TelioDeInitializedException ex)
            {
                HandleDeInitializedException(ex);
                return MeshnetReturnStatus.Failure;
            }
            catch (MeshnetException ex)
            {
                // Logs the current network interface status before the error, to help diagnose a
                // failed setup.
                _logger.LogInformation("Adapters when exception occured while setting up meshnet: {Adapters}", ReportingCommands.GetNetworkInterfacesStatus());
                _logger.LogError(ex, "Failed to setup Meshnet");

                return MeshnetReturnStatus.Failure;
            }

            return MeshnetReturnStatus.Success;
        }

        /// <summary>
        /// Logs the exception and sends its message to developer analytics at Error level, with the
        /// last two arguments null.
        /// </summary>
        private void HandleDeInitializedException(TelioDeInitializedException ex)
        {
            _logger.LogError(ex, "Deinitialized exception");
            _developerAnalytics.SendDeveloperAnalyticsEvent(ex.Message, LogLevel.Error, null, null);
        }

        /// <summary>
        /// Overload for errors raised by the manager itself, which sends with the manager as
        /// sender.
        /// </summary>
        private void RaiseMeshnetManagerError(MeshnetError vpnManagerError)
        {
            ErrorOccurred?.Invoke(this, new MeshnetErrorOccurredEventArgs(vpnManagerError));
        }

        /// <summary>
        /// Handler for the error handler's event, which passes that handler's sender through
        /// unchanged.
        /// </summary>
        private void RaiseMeshnetManagerError(object? sender, MeshnetError error)
        {
            ErrorOccurred?.Invoke(sender, new MeshnetErrorOccurredEventArgs(error));
        }

        private void PeerStateChanged(object? sender, MeshnetPeerStatusArgs state)
        {
            PeerStatusChanged?.Invoke(sender, state);
        }

        public async Task<MeshnetState> GetMeshnetState()
        {
            return await _meshnetConnector.GetMeshnetState();
        }

        private async Task<bool> IsMeshnetStateOn()
        {
            // For example, any state outside the four listed below returns false and logs that
            // state.
            var meshnetState = await GetMeshnetState();
            // The connector reports a turned-on mesh as Setup (enabled, awaiting its map) or Enabled.
            if (meshnetState is MeshnetState.PartiallyUp or MeshnetState.On or MeshnetState.Setup or MeshnetState.Enabled)
            {
                return true;
            }

            _logger.LogInformation("Meshnet is not turned on. Current state {State}", meshnetState);
            return false;
        }
    }
}
