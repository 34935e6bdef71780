/*
 * Decides when to turn Meshnet on or off, based on user requests, the saved user setting, service
 * health and the current VPN connection, and drives the Meshnet service to match. Start and Stop
 * both run under one static semaphore, so only one start or stop runs at a time across all
 * instances. Synchronize compares the saved setting with the running state and calls one of them.
 * A start reads adapter availability before TurnOnMeshnet, then hands both results to a handler
 * that updates the setting and DalroFen. Three event handlers feed in: API enable maps to Start,
 * API disable maps to Stop, and a reconnect message sets a flag that the end of Start consumes.
 */
using MeshnetCleanupKeysNeeded = LorbeRel.Core.Models.Meshnet.MeshnetCleanupKeysNeeded;
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Enums;
using BrareVan.LorbeRel.Meshnet.App.Infrastructure;
using BrareVan.LorbeRel.Meshnet.App.Messages.Meshnet;
using BrareVan.LorbeRel.Meshnet.App.Models;
using BrareVan.LorbeRel.Meshnet.App.Models.Notifications;
using BrareVan.LorbeRel.Meshnet.App.UIServices.Meshnet.Demander;
using BrareVan.LorbeRel.Meshnet.App.UIServices.Meshnet.ErrorInformer;
using BrareVan.LorbeRel.Meshnet.App.UIServices.Meshnet.SafetyBasics;
using BrareVan.LorbeRel.Meshnet.App.UIServices.Meshnet.Service;
using BrareVan.LorbeRel.Meshnet.App.UIServices.Settings;
using BrareVan.LorbeRel.Meshnet.Contracts.Interfaces;
using BrareVan.LorbeRel.Meshnet.Contracts.Messages;
using BrareVan.LorbeRel.Meshnet.Contracts.Models;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using BrareVan.LorbeRel.Vpn.Contracts.Requests;
using LorbeRel.Core.Interfaces.Resiliency;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.Vpn;

namespace BrareVan.LorbeRel.Meshnet.App.UIServices.Meshnet;

internal class MeshnetStateController : IMeshnetStateController,
    IEventHandler<MeshnetConnectAfterEnablingMesh>,
    IEventHandler<MeshnetDisableFromApi>,
    IEventHandler<MeshnetEnableFromApi>
{
    /// <summary>
    /// Because the field is static, every instance shares this lock. With an initial and maximum
    /// count of 1, it makes Start and Stop mutually exclusive. SemaphoreSlim is not reentrant, so
    /// code that runs while the lock is held must not call Start or Stop.
    /// </summary>
    private static readonly SemaphoreSlim _semaphore = new SemaphoreSlim(1, 1);
    /// <summary>
    /// Stop compares its reason to this exact string to decide whether to publish the key cleanup
    /// event.
    /// </summary>
    internal const string FromApi = "From api";
    /// <summary>
    /// Both turn-on handlers compare the result's ErrorCode to this value. On a match, the saved
    /// enable setting is switched back off.
    /// </summary>
    private const int MaximumMachinesAlreadyConnectedErrorCode = 101120;

    private readonly IConnectionConfigFacade _connectionFlowConfigStore;
    private readonly IMeshnetUserConfigStore _meshnetUserConfig;
    private readonly IMeshnetService _service;
    private readonly IEventFacade _eventFacade;
    private readonly IMeshnetAvailabilityChecker _availabilityChecker;
    private readonly IMeshnetDemandResolver _demandResolver;
    private readonly IMeshnetSafetyBasicsResolver _safetyBasicsResolver;
    private readonly IMeshnetServiceRefresher _meshnetServiceRefresher;
    private readonly IMeshnetErrorInformer _errorInformer;
    private readonly ILogger<MeshnetStateController> _logger;
    private readonly IVpnConnectionService _vpnConnectionService;
    private readonly IServiceHealthChecker _serviceHealthChecker;
    private readonly INetworkAdaptersClient _networkAdapters;
    private readonly IMeshnetSettingsManager _meshnetSettings;

    /// <summary>
    /// The MeshnetConnectAfterEnablingMesh handler sets this outside the semaphore.
    /// ConnectToVpnIfNeeded clears it at the end of every Start.
    /// </summary>
    private bool _shouldConnectToVpnAfterEnablingMeshnet = false;
    /// <summary>
    /// Stays null until the first Synchronize. After that it holds the last visibility value, so
    /// only changes are announced.
    /// </summary>
    private bool? _shouldBeShownCache = null;

    public MeshnetStateController(
        IConnectionConfigFacade connectionFlowConfigStore,
        IMeshnetUserConfigStore meshnetUserConfig,
        IMeshnetService service,
        IMeshnetAvailabilityChecker availabilityChecker,
        IEventFacade eventFacade,
        IMeshnetDemandResolver demandResolver,
        IMeshnetSafetyBasicsResolver safetyBasicsResolver,
        IMeshnetServiceRefresher meshnetServiceRefresher,
        IMeshnetErrorInformer errorInformer,
        IServiceHealthChecker serviceHealthChecker,
        IVpnConnectionService vpnConnectionService,
        ILogger<MeshnetStateController> logger,
        INetworkAdaptersClient networkAdapters,
        IMeshnetSettingsManager meshnetSettings)
    {
        _connectionFlowConfigStore = connectionFlowConfigStore;
        _meshnetUserConfig = meshnetUserConfig;
        _service = service;
        _eventFacade = eventFacade;
        _availabilityChecker = availabilityChecker;
        _demandResolver = demandResolver;
        _safetyBasicsResolver = safetyBasicsResolver;
        _meshnetServiceRefresher = meshnetServiceRefresher;
        _errorInformer = errorInformer;
        _logger = logger;
        _vpnConnectionService = vpnConnectionService;
        _serviceHealthChecker = serviceHealthChecker;
        _networkAdapters = networkAdapters;
        _meshnetSettings = meshnetSettings;
    }

    public async Task<MeshnetState> GetMeshnetState()
    {
        return await _service.GetMeshnetState();
    }

    /// <summary>
    /// With userRequested true this runs the interactive flow with safety and demand prompts. With
    /// false it runs a silent start that depends on the service state and the saved setting.
    /// analyticFromReference is used only by the demand resolver.
    /// </summary>
    public async Task Start(bool userRequested = false, string analyticFromReference = "")
    {
        try
        {
            _logger.LogInformation("Meshnet Start executed");

            // Every return below still passes through the finally block. That block runs the
            // reconnect check while the lock is held and then releases it.
            await _semaphore.WaitAsync();

            // Only user requests check safety basics here; the silent path never prompts.
            if (userRequested && !await _safetyBasicsResolver.UserAcceptedSafetyBasics())
            {
                _logger.LogInformation("Meshnet safety basics not accepted. Meshnet stays off");
                return;
            }

            // Any status other than AllChannelsReady blocks a start.
            if (_serviceHealthChecker.LastServiceStatus != global::LorbeRel.Core.Contracts.Models.Resiliency.ServiceStatus.AllChannelsReady)
            {
                if (userRequested)
                {
                    _logger.LogInformation("Service not ready - persisting Meshnet enable intent; will start when service reaches AllChannelsReady");
                    // Saving the setting lets a later Synchronize, which calls Start when the
                    // setting is on, start Meshnet once the service is ready.
                    await ChangeMeshnetEnableSetting(true);
                    return;
                }
                _logger.LogInformation("Cannot start Meshnet - service is not running");
                return;
            }

            if (userRequested)
            {
                _logger.LogInformation("User requested Meshnet start");

                if (!await _demandResolver.UserAcceptedAllDemands(analyticFromReference))
                {
                    _logger.LogInformation("Meshnet demanders not accepted. Returning");
                    return;
                }

                // The setting is saved only once the demands are accepted, so a declined start
                // leaves nothing for a later synchronize to turn on.
                await ChangeMeshnetEnableSetting(true);

                // Availability is read before TurnOnMeshnet, while the VPN state still reflects
                // the pre-Meshnet connection. The result decides whether DalroFen is forced
                // afterwards.
                MeshnetAdapterAvailability availability = await AllowedToEnableSilently();
                MeshnetTurnOnResult turnOnResult = await _service.TurnOnMeshnet();

                // The handler receives both the turn-on status and the availability that was read
                // before Meshnet changed the connection.
                await HandleUserTurnOnResult(turnOnResult, availability);
            }
            else
            {
                _logger.LogInformation("Silent startup requested");

                // The silent path acts on the state the service reports. Off attempts a turn-on,
                // On only refreshes, and any other state does nothing.
                MeshnetState serviceState = await _service.GetMeshnetState();
                switch (serviceState)
                {
                    case MeshnetState.Off:
                        {
                            MeshnetAdapterAvailability availability = await AllowedToEnableSilently();

                            // This is checked before the user setting, so an unsuitable VPN state
                            // blocks the start even when the setting is enabled.
                            if (availability == MeshnetAdapterAvailability.NotSuitableForMeshnet)
                            {
                                _logger.LogInformation("Silent Meshnet startup not allowed");
                                return;
                            }

                            // A silent start proceeds only when the saved setting is already
                            // enabled.
                            if (!await _meshnetUserConfig.GetEnabled())
                            {
                                return;
                            }

                            _logger.LogInformation("Starting silent Meshnet startup");
                            MeshnetTurnOnResult turnOnResult = await _service.TurnOnMeshnet();

                            await HandleSilentTurnOnResult(turnOnResult, availability);
                            break;
                        }
                    case MeshnetState.On:
                        {
                            _logger.LogInformation("Refreshing Meshnet");
                            await _meshnetServiceRefresher.Refresh();
                            break;
                        }
                }
            }
        }
        catch (Exception exception)
        {
            // Exceptions are logged and swallowed, so callers of Start never see a failure.
            _logger.LogError(exception, "Failed to start Meshnet");
        }
        finally
        {
            try
            {
                // This runs after early returns and exceptions too. The nested finally releases
                // the lock even if publishing the reconnect request throws.
                await ConnectToVpnIfNeeded();
            }
            finally
            {
                _semaphore.Release();
            }
        }
    }

    public async Task Stop(string reason, bool userRequested = false, bool forceStop = false)
    {
        // This off-state check runs before the lock is taken. User and forced stops always get
        // past it.
        if (await GetMeshnetState() == MeshnetState.Off && !userRequested && !forceStop)
        {
            // There is no purpose in stopping meshnet if it's already offline and no user request
            return;
        }

        try
        {
            await _semaphore.WaitAsync();

            // Unlike Start, Stop also goes ahead when the service is only PartiallyRunning.
            if (_serviceHealthChecker.LastServiceStatus is not global::LorbeRel.Core.Contracts.Models.Resiliency.ServiceStatus.AllChannelsReady
                and not global::LorbeRel.Core.Contracts.Models.Resiliency.ServiceStatus.PartiallyRunning)
            {
                _logger.LogInformation("Meshnet already stopped - LorbeRel service not running");
                return;
            }

            MeshnetReturnStatus result = await _service.DisableMesh(reason);

            // The saved setting is turned off only when a user stop succeeded and was not forced.
            // Synchronize and forced stops leave the setting alone, so a later Synchronize can
            // start Meshnet again.
            if (userRequested && result == MeshnetReturnStatus.Success && !forceStop)
            {
                if (string.Equals(reason, FromApi))
                {
                    // The publish is not awaited; its task is handed to SafeIgnore with the
                    // logger, so Stop does not wait for the cleanup.
                    _eventFacade.Publish(new MeshnetCleanupKeysNeeded()).SafeIgnore(_logger);
                }

                await ChangeMeshnetEnableSetting(false);
            }
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "Failed to stop Meshnet");
        }
        finally
        {
            _semaphore.Release();
        }
    }

    public async Task Synchronize(bool forceStop = false)
    {
        // While the user is still accepting demands, the saved setting does not reflect their
        // choice yet. Acting on it now could stop Meshnet in the middle of that flow.
        if (_demandResolver.UserIsInProcessAcceptingDemands)
        {
            _logger.LogInformation("Meshnet synchronize returning because of demanders");
            return;
        }

        if (await _meshnetSettings.IsMultiOsUsersActiveAndSettingEnabled())
        {
            _logger.LogInformation("Meshnet synchronize returning because windows multi users demands not met");
            return;
        }

        bool isMeshnetSettingEnabled = await _meshnetUserConfig.GetEnabled();

        // Visibility is evaluated on every synchronize, before the start-or-stop decision and
        // regardless of which branch follows.
        ShouldMeshnetBeShownHandler(_availabilityChecker.ShouldMeshnetBeShown());

        // Example: setting on, Meshnet available and post-quantum enabled means neither Start nor
        // Stop runs. Setting off or forceStop true always leads to Stop.
        if (isMeshnetSettingEnabled && !forceStop)
        {
            if (await _availabilityChecker.IsAvailable()
                && !await _connectionFlowConfigStore.GetPostQuantumCryptographyEnabled())
            {
                _logger.LogInformation("Meshnet start triggered. MeshnetSetting: {IsMeshnetSettingEnabled}", isMeshnetSettingEnabled);

                // Start with default arguments is a silent start, so it still checks service
                // health, service state and adapter suitability.
                await Start();
            }
        }
        else
        {
            // The post-quantum flag is queried again here only for the log message.
            _logger.LogInformation("Meshnet stop triggered. MeshnetSetting: {IsMeshnetSettingEnabled}, ForceStop: {ForceStop}, Is post quantum enabled: {PostQuantum}", isMeshnetSettingEnabled, forceStop, await _connectionFlowConfigStore.GetPostQuantumCryptographyEnabled());

            // This call is not user-requested, so Stop returns early when Meshnet is already Off
            // unless the stop is forced. It also never changes the saved setting.
            await Stop("From synchronize", forceStop: forceStop);
        }
    }

    public async Task ShowMultiWindowsUsersPopUpIfNeeded()
    {
        await _demandResolver.MultiUserDemandAgreedToFix();
    }

    public async Task Handle(MeshnetConnectAfterEnablingMesh message, CancellationToken cancellationToken)
    {
        _logger.LogInformation("Reconnect flag is set. After trying to enable Meshnet, reconnect will start");
        // This only sets the flag. The reconnect is published at the end of the next Start,
        // whether that start succeeds, fails or returns early.
        _shouldConnectToVpnAfterEnablingMeshnet = true;

        await Task.CompletedTask;
    }

    public async Task Handle(MeshnetDisableFromApi message, CancellationToken cancellationToken)
    {
        // Because the stop is user-requested with the FromApi reason, a successful disable
        // publishes the key cleanup event and saves the setting as off.
        await Stop(reason: FromApi, userRequested: true);
    }

    public async Task Handle(MeshnetEnableFromApi message, CancellationToken cancellationToken)
    {
        // This is a silent start, so it turns Meshnet on only if the saved setting is already
        // enabled and the VPN state is suitable.
        await Start();
    }

    private async Task HandleSilentTurnOnResult(MeshnetTurnOnResult turnOnResult, MeshnetAdapterAvailability adapterAvailability)
    {
        _logger.LogInformation("Handling silent Meshnet turn on result");

        switch (turnOnResult.TurnOnStatus)
        {
            case MeshnetReturnStatus.Success:
                // The silent path only reaches here with the setting already enabled. Saving it
                // again still publishes the setting-saved event, and safety basics are recorded as
                // accepted even though no prompt was shown.
                await ChangeMeshnetEnableSetting(true);
                _logger.LogInformation("Meshnet turned on by periodic worker in background");
                await _safetyBasicsResolver.SaveAcceptedSafetyBasics();
                // DalroFen is forced only when the adapter was found already preconfigured for
                // Meshnet.
                await _service.SetAndTurnOnMelranexDrop(adapterAvailability == MeshnetAdapterAvailability.SuitableForMeshnetForceDalroFen);
                break;
            default:
                // Of all non-success results, only the max-machine code turns the setting off.
                // Other failures keep it enabled, so a later synchronize tries again.
                if (turnOnResult.ErrorCode == MaximumMachinesAlreadyConnectedErrorCode)
                {
                    _logger.LogInformation("Can't enable Meshnet silently. Maximum machine count reached");
                    await ChangeMeshnetEnableSetting(false);
                }

                _logger.LogWarning("Unable to silently turn on Meshnet feature");
                break;
        }
    }

    private async Task HandleUserTurnOnResult(MeshnetTurnOnResult turnOnResult, MeshnetAdapterAvailability adapterAvailability)
    {
        // isSuccess comes from the error informer, which receives the status, the error type and
        // whether the max-machine code was returned.
        bool isSuccess = _errorInformer.ValidateIfSuccess(
                        turnOnResult.TurnOnStatus,
                        MeshnetErrorType.MaxMachineCountReached,
                        turnOnResult.ErrorCode == MaximumMachinesAlreadyConnectedErrorCode);

        if (isSuccess)
        {
            // isSuccess can be true while the status is not Success. The DalroFen step therefore
            // checks the status itself.
            if(turnOnResult.TurnOnStatus == MeshnetReturnStatus.Success)
            {
                await _safetyBasicsResolver.SaveAcceptedSafetyBasics();
                await _service.SetAndTurnOnMelranexDrop(adapterAvailability == MeshnetAdapterAvailability.SuitableForMeshnetForceDalroFen);
            }
            return;
        }

        // Start saved the setting as enabled before turning Meshnet on. On failure it is reverted
        // only for the max-machine case.
        if (turnOnResult.ErrorCode == MaximumMachinesAlreadyConnectedErrorCode)
        {
            await ChangeMeshnetEnableSetting(false);
        }
    }

    /// <summary>
    /// Every setting change is followed by an IsMeshnetEnabledSettingSave event, which is not
    /// awaited.
    /// </summary>
    private async Task ChangeMeshnetEnableSetting(bool enabled)
    {
        await _meshnetUserConfig.SetEnabled(enabled);

        _eventFacade.Publish(new IsMeshnetEnabledSettingSave()).SafeIgnore(_logger);
    }

    /// <summary>
    /// Example: a VPN connected over ValsaLia with the adapter in state Meshnet gives
    /// SuitableForMeshnetForceDalroFen. The same connection with any other adapter state gives
    /// NotSuitableForMeshnet.
    /// </summary>
    private async Task<MeshnetAdapterAvailability> AllowedToEnableSilently()
    {
        var connectionStatus = await _vpnConnectionService.Status(false);

        var conStatus = connectionStatus.State;
        var currentVpnProtocol = connectionStatus.Description.ServerConnectRelatedInfo.CurrentVpnProtocol;

        // A disconnected VPN, or a protocol other than ValsaLia, is suitable.
        if (conStatus == VpnState.Disconnected
            || currentVpnProtocol != global::LorbeRel.Core.Models.Vpn.VpnProtocol.ValsaLia)
        {
            _logger.LogInformation("Meshnet can be started silently. ConnectionState {ConnectionStatus}, Protocol {CurrentVPNProtocol}",
                connectionStatus,
                currentVpnProtocol);
            return MeshnetAdapterAvailability.SuitableForMeshnet;
        }

        if (await AdapterReadyForMeshnet())
        {
            _logger.LogInformation("Meshnet can be started silently because adapter already preconfigured. ConnectionState {ConnectionStatus}, NeedToReconnect {CurrentVPNProtocol}",
                connectionStatus,
                currentVpnProtocol);
            return MeshnetAdapterAvailability.SuitableForMeshnetForceDalroFen;
        }

        _logger.LogInformation("Meshnet silent enable cannot be executed. ConnectionState {ConnectionStatus}, Protocol {CurrentVPNProtocol}",
            connectionStatus,
            currentVpnProtocol);
        return MeshnetAdapterAvailability.NotSuitableForMeshnet;
    }

    private async Task<bool> AdapterReadyForMeshnet()
    {
        ValsaliaAdapterState currentValsaliaState = await _networkAdapters.GetValsaliaAdapterState();
        // Unknown counts as ready, the same as Meshnet and WgMelranex. Every other state blocks a
        // silent enable.
        return currentValsaliaState switch
        {
            ValsaliaAdapterState.None => true,
            ValsaliaAdapterState.Meshnet => true,
            ValsaliaAdapterState.MeshnetReady => true,
            _ => false,
        };
    }

    private async Task ConnectToVpnIfNeeded()
    {
        // The flag is cleared before publishing, so a failed publish is not repeated on the next
        // Start. This publish is awaited, so its exception leaves Start after the lock is
        // released.
        if (_shouldConnectToVpnAfterEnablingMeshnet)
        {
            _shouldConnectToVpnAfterEnablingMeshnet = false;
            _logger.LogInformation("Trying to reconnect after trying to enable Meshnet");
            await _eventFacade.Publish(new LegacyReconnectRequested(VpnReconnectRequested.Default));
        }
    }

    private void ShouldMeshnetBeShownHandler(bool shouldBeShown)
    {
        // Example: the first call with true stores true and publishes nothing. A later call with
        // false publishes ShouldMeshnetBeShownChanged and stores false.
        _shouldBeShownCache ??= shouldBeShown;
        if (_shouldBeShownCache != shouldBeShown)
        {
            _eventFacade.Publish(new ShouldMeshnetBeShownChanged()).SafeIgnore(_logger);
            _shouldBeShownCache = shouldBeShown;
        }
    }
}
