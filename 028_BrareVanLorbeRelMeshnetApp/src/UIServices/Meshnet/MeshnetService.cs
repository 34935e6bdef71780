/*
 * Turns Meshnet on and off for the app and handles two events that require key cleanup.
 * TurnOnMeshnet runs a fixed sequence: decide whether startup must be delayed, register the
 * machine, enable the adapter, refresh the private key, fetch the mesh map and set up the mesh. It
 * then starts NAT traversal and the MelranexDrop start in the background. Any exception during
 * that sequence ends in DisableMesh, which cancels the shared token source, stops MelranexDrop,
 * clears the device cache and disables the mesh. The token source is the only mutable state:
 * DisableMesh cancels it, and the next turn-on replaces it before any background work reads it.
 */
using BrareVan.LorbeRel.Meshnet.App.Validations;
using MeshnetCleanupKeysNeeded = LorbeRel.Core.Models.Meshnet.MeshnetCleanupKeysNeeded;
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.ErrorDrain.Types;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.FendaTo.Core.Interfaces;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Common.Results;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Enums;
using BrareVan.LorbeRel.Meshnet.Contracts.Errors;
using BrareVan.LorbeRel.Meshnet.Contracts.Interfaces;
using BrareVan.LorbeRel.Meshnet.Contracts.Messages;
using BrareVan.LorbeRel.Meshnet.Contracts.Models;
using BrareVan.LorbeRel.Meshnet.App.Infrastructure;
using BrareVan.LorbeRel.Meshnet.App.Models.Notifications;
using BrareVan.LorbeRel.Meshnet.App.UIServices.Meshnet.Service;
using BrareVan.LorbeRel.Meshnet.App.UIServices.MelranexDrop;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using BrareVan.LorbeRel.Vpn.Contracts.Models;
using LorbeRel.Core.Models.Notifications.Login;
using LorbeRel.Core.Models.Vpn;

namespace BrareVan.LorbeRel.Meshnet.App.UIServices.Meshnet;

internal class MeshnetService : IMeshnetService,
    IEventHandler<UserUnauthenthicated>,
    IEventHandler<MeshnetCleanupKeysNeeded>
{
    private readonly IMeshnetManager _meshnetManager;
    private readonly IMeshnetDeviceRepository _meshnetDeviceRepository;
    private readonly ILogger<MeshnetService> _logger;
    private readonly IMelranexDropServiceApp _melranexDropService;
    private readonly IEventFacade _eventFacade;
    private readonly IVpnConnectionService _vpnConnectionService;
    private readonly IMeshnetServiceClient _serviceClient;
    private readonly ICurrentUser _currentUser;
    private readonly INetworkAdaptersClient _networkAdaptersClient;
    private readonly IDeveloperAnalytics _developerAnalytics;
    /// <summary>
    /// Shared between the turn-on path and DisableMesh; its token is handed to MelranexDrop Start
    /// so that a later disable can cancel a start still in progress.
    /// </summary>
    private CancellationTokenSource _meshnetFeaturesTurnOnCt;

    public MeshnetService(IMeshnetManager meshnetManager, IMeshnetDeviceRepository meshnetDeviceRepository,
        IMelranexDropServiceApp melranexDropService, IEventFacade eventFacade,
        ILogger<MeshnetService> logger, IVpnConnectionService vpnConnectionService,
        IMeshnetServiceClient serviceClient, ICurrentUser currentUser,
        INetworkAdaptersClient networkAdaptersClient, IDeveloperAnalytics developerAnalytics)
    {
        _meshnetManager = meshnetManager;
        _meshnetDeviceRepository = meshnetDeviceRepository;
        _logger = logger;
        _melranexDropService = melranexDropService;
        _eventFacade = eventFacade;
        _vpnConnectionService = vpnConnectionService;
        _serviceClient = serviceClient;
        _currentUser = currentUser;
        _networkAdaptersClient = networkAdaptersClient;
        _developerAnalytics = developerAnalytics;

        // Created uncancelled, so the first turn-on can use it without replacing it.
        _meshnetFeaturesTurnOnCt = new CancellationTokenSource();
    }

    public async Task<MeshnetTurnOnResult> TurnOnMeshnet()
    {
        try
        {
            // Must run before the background MelranexDrop start; otherwise a token cancelled by an
            // earlier DisableMesh would cancel the new start at once.
            ResetMelranexDropCancellationToken();

            var watch = Stopwatch.StartNew();

            _logger.LogInformation("Turning on Meshnet and registering Meshnet device");

            // The delay decision is made before registration and is used only as the argument to
            // Enable below.
            var needToDelayStartup = await StartupNeedsToBeDelayed();
            _logger.LogInformation("needToDelayStartup resulted in {NeedToDelayStartup}", needToDelayStartup);

            var registerMachine = await _meshnetDeviceRepository.RegisterMachine();
            // On a failed registration the error and code are returned directly, with no
            // DisableMesh, because nothing has been enabled yet in this call.
            if (!registerMachine.ExecuteWithValidate(
                MeshnetExceptionType.SetupFailed, "Failed to register machine", _developerAnalytics))
            {
                return MeshnetTurnOnResult.Error(registerMachine.Error!, registerMachine.ErrorCode);
            }

            // The Enable result is not tested with an if, so only an exception thrown on this path
            // stops the sequence and reaches the catch blocks.
            _logger.LogInformation("Turning on Meshnet adapter");
            (await _meshnetManager.Enable(needToDelayStartup)).ExecuteWithValidate(
                MeshnetExceptionType.SetupFailed, "Failed to create meshnet adapter");

            _logger.LogInformation("Refresh private key");
            await _meshnetManager.RefreshPrivateKey();

            _logger.LogInformation("Getting meshmap");
            // The map is fetched after the key refresh, and its Value is passed to SetupMesh only
            // after the validation below succeeds.
            var meshMap = await _meshnetDeviceRepository.GetMeshMap();
            if (!meshMap.ExecuteWithValidate(
                MeshnetExceptionType.SetupFailed, "Failed to get Meshnet map", _developerAnalytics))
            {
                // UsedUrl is passed only on this error path, not on the registration failure
                // above.
                return MeshnetTurnOnResult.Error(meshMap.Error!, meshMap.ErrorCode, meshMap.UsedUrl);
            }

            _logger.LogInformation("Setting up Meshnet");
            (await _meshnetManager.SetupMesh(meshMap.Value!)).ExecuteWithValidate(
                MeshnetExceptionType.SetupFailed, "Failed to setup meshnet on enable");

            _logger.LogInformation("Starting up NAT traversal");

            // Static local function that takes its dependencies as parameters, so it captures
            // nothing from the instance.
            static async Task StartUpNatTraversal(IMeshnetManager meshnetManager, ILogger logger)
            {
                var natResult = await meshnetManager.StartNat();
                logger.LogInformation("NAT traversal started with status '{NATResult}'", natResult);
            }
            // Fire-and-forget: turn-on reports success without waiting for NAT traversal, and any
            // fault is handed to SafeIgnore with the logger rather than reaching the catch blocks
            // here.
            Task.Run(async () => await StartUpNatTraversal(_meshnetManager, _logger)).SafeIgnore(_logger);

            _logger.LogInformation("Updating Meshnet peers");
            // Awaited, unlike the two background tasks, so peer subscribers are notified before
            // success is returned.
            await _eventFacade.Publish(new MeshnetPeersUpdated());

            // The adapter-state check and the MelranexDrop start also run off this path, so a slow
            // adapter query does not hold up turn-on.
            Task.Run(SetAndTurnMelranexDropOnThread).SafeIgnore(_logger);

            watch.Stop();
            _logger.LogInformation(
                "Turning on Meshnet was successful in {ElapsedMs}ms", watch.ElapsedMilliseconds);

            return MeshnetTurnOnResult.Success();
        }
        catch (MeshnetEnableException e)
        {
            // Cleanup runs before logging, and the exception's own ErrorCode is returned to the
            // caller.
            await DisableMesh($"Failed to turn on. Meshnet exception - {e}, Error code - {e.ErrorCode}");
            _logger.LogErrorReport(e, "Failed to turn on Meshnet. Exception - {0}", e.Message);
            return MeshnetTurnOnResult.Error(e.Message, e.ErrorCode);
        }
        catch (Exception e)
        {
            // Any other exception is wrapped for the error report, and the caller gets error code
            // 0.
            await DisableMesh($"Failed to turn on. Exception - {e}");
            var exception = new MeshnetException(MeshnetExceptionType.SetupFailed, $"Failed to turn on Meshnet: {e.Message}", e);
            _logger.LogErrorReport(exception.StampStackTrace(), "Failed to turn on Meshnet");
            return MeshnetTurnOnResult.Error(e.Message, 0);
        }
    }

    /// <summary>
    /// Only true starts the feature; the default false does nothing, which is what
    /// SetAndTurnMelranexDropOnThread passes when the adapter is not up.
    /// </summary>
    public async Task SetAndTurnOnMelranexDrop(bool turnOnMelranexDrop = false)
    {
        if (turnOnMelranexDrop)
        {
            await _melranexDropService.Start(_meshnetFeaturesTurnOnCt.Token);
        }
    }

    /// <summary>
    /// Called both directly and from TurnOnMeshnet's catch blocks, so it must tolerate a mesh that
    /// was only partly set up.
    /// </summary>
    public async Task<MeshnetReturnStatus> DisableMesh(string reason)
    {
        var watch = Stopwatch.StartNew();
        _logger.LogInformation("Disabling Meshnet. Reason for disable - {Reason}", reason);

        // Cancelling before Stop signals a MelranexDrop start that may still be running from a
        // background turn-on task.
        _meshnetFeaturesTurnOnCt.Cancel();

        // Stop is outside the try, so an exception from it is not caught here and goes to the
        // caller.
        await _melranexDropService.Stop();

        try
        {
            // The device cache is cleared before the manager disables the mesh, so it is cleared
            // even when disabling fails.
            this._meshnetDeviceRepository.CleanCache();

            // Whatever status the validated result holds is returned as is; only exceptions turn
            // into Failure.
            var result = (await _meshnetManager.DisableMesh()).ExecuteWithValidate(
                MeshnetExceptionType.MeshnetReturnedError, "Failed to disable Meshnet.");

            watch.Stop();

            _logger.LogInformation("Turning off Meshnet was successful in {ElapsedMs}ms", watch.ElapsedMilliseconds);
            return result;
        }
        catch (MeshnetDisableException e)
        {
            _logger.LogErrorReport(e, "Failed to disable Meshnet");
            return MeshnetReturnStatus.Failure;
        }
        catch (Exception e)
        {
            // Non-disable exceptions are wrapped in a MeshnetDisableException for the report, but
            // both catch blocks return the same Failure status.
            var exception = new MeshnetDisableException(MeshnetExceptionType.MeshnetReturnedError, $"Failed to disable Meshnet: {e.Message}", e);
            _logger.LogErrorReport(exception.StampStackTrace(), "Failed to disable Meshnet");
            return MeshnetReturnStatus.Failure;
        }
    }

    public Task<MeshnetUser> CurrentMeshUser()
    {
        // The repository property is read synchronously and wrapped in a completed task.
        return Task.FromResult(_meshnetDeviceRepository.CurrentMeshnetUser);
    }

    /// <summary>
    /// Any failure is reported as Off, so callers cannot tell an error from a real off state.
    /// </summary>
    public async Task<MeshnetState> GetMeshnetState()
    {
        try
        {
            return await _meshnetManager.GetMeshnetState(nameof(MeshnetService));
        }
        catch (Exception e)
        {
            var exception = new MeshnetException(MeshnetExceptionType.GetMeshStateFailed, $"Failed to get Meshnet state: {e.Message}", e);
            _logger.LogErrorReport(exception.StampStackTrace(), "Failed to get Meshnet state");
            return MeshnetState.Off;
        }
    }

    /// <summary>
    /// Every exception is logged and swallowed, so the two event handlers below never throw.
    /// </summary>
    public async Task CleanupKeys()
    {
        try
        {
            await _meshnetManager.CleanupKeys();
        }
        catch (Exception e)
        {
            _logger.LogErrorReport(e, "Failed to cleanup keys");
        }
    }

    /// <summary>
    /// Signing out and an explicit cleanup request both lead to the same key cleanup; the
    /// cancellation token is not used.
    /// </summary>
    public async Task Handle(UserUnauthenthicated message, CancellationToken cancellationToken)
    {
        await CleanupKeys();
    }

    public async Task Handle(MeshnetCleanupKeysNeeded needed, CancellationToken cancellationToken)
    {
        await CleanupKeys();
    }

    /// <summary>
    /// Returns true only when the VPN is connected, uses ValsaLia, and the current user has no
    /// valid keys; every other case starts immediately.
    /// </summary>
    public async Task<bool> StartupNeedsToBeDelayed()
    {
        // Only the state and the current protocol are read from the status.
        var status = await _vpnConnectionService.Status(false);
        var connectionState = status.State;
        var currentVpnProtocol = status.Description.ServerConnectRelatedInfo.CurrentVpnProtocol;

        if (connectionState != VpnState.Connected)
        {
            _logger.LogInformation("Do not delay because not connected: {ConnectionState}",
                connectionState);
            return false;
        }

        if (currentVpnProtocol == null || currentVpnProtocol != global::LorbeRel.Core.Models.Vpn.VpnProtocol.ValsaLia)
        {
            _logger.LogInformation("Do not delay because not ValsaLia: {CurrentVpnProtocol}",
                currentVpnProtocol);
            return false;
        }

        // _currentUser.User is dereferenced here, so this check only runs once the VPN is
        // connected with ValsaLia.
        if (await _serviceClient.ValidKeysExists(_currentUser.User.Id))
        {
            // Keys already exist for this user, so there is no need to delay even over a connected
            // ValsaLia VPN.
            _logger.LogInformation("Do not delay: {ConnectionState}, VpnProtocol: {CurrentVpnProtocol}",
                connectionState, currentVpnProtocol);
            return false;
        }

        // For example, Connected with ValsaLia and no valid keys reaches here, and TurnOnMeshnet
        // passes true to Enable.
        return true;
    }

    public Task<string[]> GetWindowsLoggedInUsers()
    {
        return _meshnetManager.GetWindowsLoggedInUsers();
    }

    /// <summary>
    /// Ready or Configured starts MelranexDrop with the current token; any other state takes the
    /// default-false call, which does nothing.
    /// </summary>
    private async Task SetAndTurnMelranexDropOnThread()
    {
        var valsaliaAdapterState = await _networkAdaptersClient.GetValsaliaAdapterState();

        var valsaLiaAdapterIsUp = valsaliaAdapterState
            is ValsaliaAdapterState.Ready
            or ValsaliaAdapterState.Configured;

        if (valsaLiaAdapterIsUp)
        {
            await SetAndTurnOnMelranexDrop(true);
        }
        else
        {
            await SetAndTurnOnMelranexDrop();
        }
    }

    private void ResetMelranexDropCancellationToken()
    {
        // The source is replaced only if it was cancelled; after a DisableMesh it is disposed and
        // a fresh one is created, while an uncancelled source is kept.
        if(_meshnetFeaturesTurnOnCt.IsCancellationRequested)
        {
            _meshnetFeaturesTurnOnCt.Dispose();
            _meshnetFeaturesTurnOnCt = new CancellationTokenSource();
        }
    }
}
