/*
 * Wraps a meshnet connector so that enable, disable and setup return a Success or Failed status
 * instead of throwing for the exception types they expect. Each operation delegates to the
 * connector and maps its exceptions to logging, developer analytics or a raised ErrorOccurred
 * event. Errors from the error handler and peer state changes from the connector are forwarded
 * through this class's own events, which are wired once in the constructor.
 */
using System;
using System.Threading.Tasks;
using BrareVan.LorbeRel.LegacyConnection.Common.Meshnet;
using BrareVan.LorbeRel.LegacyConnection.Common.Meshnet.Enums;
using BrareVan.LorbeRel.Connection.Providers.ValsaLia.Implementation.Meshnet.Exceptions;
using BrareVan.LorbeRel.NetworkConfiguration.Results;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;
using BrareVan.LorbeRel.Connection.Telio.Meshnet.Interfaces;
using BrareVan.FendaTo.Core.Interfaces;
using BrareVan.Liberation.Network;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Exceptions;
using LorbeRel.Service.Contracts.Interfaces.Route;

using BrareVan.LorbeRel.Connection.Telio.Meshnet;

namespace BrareVan.LorbeRel.Connection.Providers.ValsaLia.Implementation.Meshnet;
public class MeshnetManager : IMeshnetManager
{
    private readonly ILogger _logger;
    private readonly IMeshnetConnector _meshnetConnector;
    private readonly IMeshnetErrorHandler _meshnetErrorHandler;
    private readonly IDeveloperAnalytics _developerAnalytics;
    private readonly IRouteConfigurationSelfHealer _routeConfigurationSelfHealer;

    public event EventHandler<MeshnetErrorOccurredEventArgs>? ErrorOccurred;
    public event EventHandler<MeshnetPeerStatusArgs>? PeerStatusChanged;

    public MeshnetManager(IMeshnetErrorHandler meshnetErrorHandler,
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

        // Forwarding is wired here, so events raised by the handler or the connector reach this
        // class's subscribers from construction on.
        _meshnetErrorHandler.MeshnetErrorOccurred += RaiseMeshnetManagerError;
        _meshnetConnector.PeerStateChanged += PeerStateChanged;
    }

    public async Task<MeshnetReturnStatus> Enable(string privateKey, bool needToDelayStartup)
    {
        // Route self-healing is stopped, with up to 5 seconds of waiting, before the adapter is
        // brought up. This call sits outside the try, so an exception from it reaches the caller.
        await _routeConfigurationSelfHealer.TryStop(TimeSpan.FromSeconds(5), false).ConfigureAwait(false);

        try
        {
            await _meshnetConnector.EnableMeshnet(privateKey, needToDelayStartup).ConfigureAwait(false);
        }
        catch (MeshnetException ex)
        {
            // A MeshnetException from the connector becomes a StartAdapter error event with empty
            // detail fields, raised with this manager as sender.
            RaiseMeshnetManagerError(new MeshnetError(MeshnetErrorType.StartAdapter,
                "Meshnet: Failed to enable adapter.",
                "",
                "",
                ""));
            _logger.LogError(ex, "Meshnet: failed to enable adapter.");
            return MeshnetReturnStatus.Failed;
        }
        catch (ResultException ex)
        {
            _meshnetErrorHandler.HandleAndRaiseTelioErrorFromMeshnet(ex.ErrorState);
            return MeshnetReturnStatus.Failed;
        }
        catch (TelioDeInitializedException ex)
        {
            HandleDeInitializedException(ex);
            return MeshnetReturnStatus.Failed;
        }
        catch (Exception ex)
        {
            // Any other exception is only logged, so once the self-healer step has passed, Enable
            // reports failure instead of throwing.
            _logger.LogError(ex, "Meshnet: failed to enable.");
            return MeshnetReturnStatus.Failed;
        }

        return MeshnetReturnStatus.Success;
    }

    public async Task<MeshnetReturnStatus> Disable(bool isExitNodeConnected = false)
    {
        // Only already-disabled, deinitialized and meshnet exceptions are handled here, and any
        // other exception propagates. The already-disabled catch must come before its base type
        // MeshnetException.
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
            return MeshnetReturnStatus.Failed;
        }
        catch (MeshnetException e)
        {
            _logger.LogError(e, "Meshnet: failed to disable.");
            return MeshnetReturnStatus.Failed;
        }
    }
    public async Task<MeshnetReturnStatus> Setup(string settings, string peerIpAddress, Dictionary<string, string>? dnsHost, bool isConnectedToVpn)
    {
        try
        {
            // The connector is not called unless the state check passes, and a failed check
            // returns Failed without logging an error.
            if (!await IsMeshnetStateOn().ConfigureAwait(false))
            { return MeshnetReturnStatus.Failed; }

            await _meshnetConnector.MeshnetSetup(settings, peerIpAddress, dnsHost, isConnectedToVpn).ConfigureAwait(false);
        }
        catch (ResultException ex)
        {
            _meshnetErrorHandler.HandleAndRaiseTelioErrorFromMeshnet(ex.ErrorState);
            _logger.LogError(ex, "Meshnet: failed to setup.");
            return MeshnetReturnStatus.Failed;
        }
        catch (TelioDeInitializedException ex)
        {
            HandleDeInitializedException(ex);
            return MeshnetReturnStatus.Failed;
        }
        catch (MeshnetException ex)
        {
            _logger.LogInformation("Adapters when exception occured while setting up meshnet.: {adapters}", ReportingCommands.GetNetworkInterfacesStatus());
            _logger.LogError(ex, "Meshnet: failed to setup.");
            return MeshnetReturnStatus.Failed;
        }
        return MeshnetReturnStatus.Success;
    }

    private void HandleDeInitializedException(TelioDeInitializedException ex)
    {
        _logger.LogError(ex, "Deinitialized exception");
        _developerAnalytics.SendDeveloperAnalyticsEvent(ex.Message, LogLevel.Error);
    }

    /// <summary>
    /// Raises the event with the manager as sender, for errors detected in this class.
    /// </summary>
    private void RaiseMeshnetManagerError(MeshnetError vpnManagerError)
    {
        ErrorOccurred?.Invoke(this, new MeshnetErrorOccurredEventArgs(vpnManagerError));
    }

    /// <summary>
    /// Matches the error handler's event signature and passes the handler's original sender on
    /// unchanged.
    /// </summary>
    private void RaiseMeshnetManagerError(object? sender, MeshnetError error)
    {
        ErrorOccurred?.Invoke(sender, new MeshnetErrorOccurredEventArgs(error));
    }

    /// <summary>
    /// Relays the connector's peer status unchanged, keeping the connector as sender.
    /// </summary>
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
        var state = await GetMeshnetState().ConfigureAwait(false);
        // Both On and Off count as usable. Any other state is logged as information, and Setup
        // then reports Failed.
        if (state == MeshnetState.On || state == MeshnetState.Off)
        { return true; }

        _logger.LogInformation("Meshnet is not turned on. Current state {state}.", state);
        return false;
    }
}
