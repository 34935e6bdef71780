/*
 * Tracks the Threat Protection service lifecycle in memory and brings it up on demand. A start
 * warms the service up, pushes the current settings, stores the service version, sends the latest
 * access token and optionally turns on process-diagnostics monitoring. A stop only publishes a
 * stop request. The final state arrives later through the status-changed handler, which can also
 * disable the WFP rule. The ServiceState field and the _token field are shared across these paths,
 * and only the start path runs under a lock. A start that leaves Stopped also asks for an MQTT
 * resubscription afterwards.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.ThreatProtection.Abstractions;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Errors;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Messages;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Infrastructure;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Infrastructure.Clients;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Settings;
using BrareVan.LorbeRel.Security.Contracts.Mqtt;
using BrareVan.LorbeRel.Security.Contracts.Tokens.Events;
using BrareVan.LorbeRel.Shell.Abstractions.Settings;
using LorbeRel.Shared;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services;
internal sealed class ThreatProtectionFeature : IThreatProtectionFeature,
    IEventHandler<ThreatProtectionSetGrpcChannelStatusRequest>,
    IEventHandler<ThreatProtectionServiceStatusChanged>
{
    /// <summary>
    /// Written by start, stop and both event handlers. Only IdempotentStart and the TrySyncTP it
    /// calls change it while holding _startLock.
    /// </summary>
    public ThreatProtectionServiceState ServiceState { get; private set; }

    private readonly ILogger _log;
    private readonly IThreatProtectionWarmUpController _tpWarmUpController;
    private readonly IThreatProtectionSettingsClient _threatProtectionSettingsClient;
    private readonly IThreatProtectionSettingsProvider _settingsProvider;
    private readonly IUtilitiesClient _utilitiesClient;
    private readonly IEventFacade _eventFacade;
    private readonly IThreatProtectionWfpProxyManager _threatProtectionWfpProxyManager;
    private readonly IThreatProtectionFeatureConfig _tpFeatureConfig;
    private readonly IAppSettings _appSettings;
    private readonly IEventSource _eventsSource;
    /// <summary>
    /// Holds the latest token from AccessTokenInStorageUpdated. It stays null until the first such
    /// event arrives, and until then TryUpdateToken fails and every sync fails.
    /// </summary>
    private string? _token;

    /// <summary>
    /// Makes concurrent IdempotentStart calls take turns, so two warm-ups or syncs never run at the
    /// same time.
    /// </summary>
    private readonly SemaphoreSlim _startLock = new SemaphoreSlim(1, 1);

    public ThreatProtectionFeature(
        IThreatProtectionSettingsProvider settingsProvider,
        IThreatProtectionSettingsClient threatProtectionSettingsClient,
        IEventFacade eventFacade,
        IUtilitiesClient utilitiesClient,
        IThreatProtectionWarmUpController tpWarmUpController,
        IThreatProtectionWfpProxyManager threatProtectionWfpProxyManager,
        IThreatProtectionFeatureConfig tpFeatureConfig,
        IAppSettings appSettings,
        ILoggerFactory loggerFactory,
        IEventSource eventsSource,
        IEventTarget eventsTarget)
    {
        _settingsProvider = settingsProvider;
        _threatProtectionSettingsClient = threatProtectionSettingsClient;
        _utilitiesClient = utilitiesClient;
        _eventFacade = eventFacade;
        _tpWarmUpController = tpWarmUpController;
        _threatProtectionWfpProxyManager = threatProtectionWfpProxyManager;
        _tpFeatureConfig = tpFeatureConfig;
        _appSettings = appSettings;
        _eventsSource = eventsSource;
        _log = loggerFactory.CreateLogger("ThreatProtection");

        // Without this subscription _token is never set, and every start fails at the token step.
        eventsTarget.Subscribe<AccessTokenInStorageUpdated>(HandleTokenUpdated);
    }

    public async Task<bool> IdempotentStart()
    {
        var resubscribeMqtt = false;
        try
        {
            await _startLock.WaitAsync();

            // If the service is already started, only the settings, version and token are synced
            // again. A failed token step inside TrySyncTP still switches the state to Stopped.
            if (ServiceState == ThreatProtectionServiceState.Started)
            {
                return await TrySyncTP()
                    ? true
                    : false;
            }

            // Only a start from Stopped marks the MQTT resubscription. A call arriving while the
            // state is Starting or Stopping still warms up and syncs, but publishes nothing
            // afterwards.
            if (ServiceState == ThreatProtectionServiceState.Stopped)
            {
                ServiceState = ThreatProtectionServiceState.Starting;
                resubscribeMqtt = true;
            }

            // The || short-circuits, so TrySyncTP is skipped when warm-up reports failure.
            bool failed = !await _tpWarmUpController.WarmUp(false) || !await TrySyncTP();
            if (failed)
            {
                ServiceState = ThreatProtectionServiceState.Stopped;
                _log.LogError("ThreatProtection service start FAILED - Server not ready");
                return false;
            }
            else
            {
                ServiceState = ThreatProtectionServiceState.Started;
            }
        }
        catch (Exception ex)
        {
            // Exceptions from warm-up or sync are reported rather than rethrown. The state falls
            // back to Stopped, so the final check returns false.
            _log.LogErrorReport(new UnableToStartThreatProtectionException(ex.Message, ex), "ThreatProtection service start FAILED with exception");
            ServiceState = ThreatProtectionServiceState.Stopped;
        }
        finally
        {
            _startLock.Release();
        }

        // This runs after the lock is released and whatever the outcome, whenever this call moved
        // the state out of Stopped.
        if (resubscribeMqtt)
        {
            _eventsSource.Publish(new MqttSubscriptionRequested()).SafeIgnore(); //No nice way to wait for TP connection
        }

        return ServiceState == ThreatProtectionServiceState.Started;
    }

    public async Task IdempotentStop()
    {
        // Any state other than Started returns at once, so a second call made while Stopping
        // publishes nothing.
        if (ServiceState != ThreatProtectionServiceState.Started)
        {
            return;
        }

        var forceStop = false;

        _log.LogInformation("ThreatProtection service STOPPING");
        if (ServiceState == ThreatProtectionServiceState.Started)
        {
            ServiceState = ThreatProtectionServiceState.Stopping;
            forceStop = true;
        }

        _log.LogInformation("Publishing Stop ThreatProtection message");
        // The request is published without waiting. ServiceState stays Stopping until a
        // ThreatProtectionServiceStatusChanged event overwrites it.
        _eventFacade.PublishAndForget<StopThreatProtectionServiceAndWaitForStatus>(new(forceStop));
    }

    public async Task Handle(ThreatProtectionServiceStatusChanged notification, CancellationToken cancellationToken)
    {
        await HandleThreatProtectionServiceStatusChange(notification.State);
    }

    public Task Handle(ThreatProtectionSetGrpcChannelStatusRequest e, CancellationToken ct)
    {
        // When the pipes go down, the state is forced to Stopped directly. Unlike the
        // status-change path, this does not disable the WFP rule.
        if (!e.PipesUp && (ServiceState != ThreatProtectionServiceState.Stopped))
        {
            ServiceState = ThreatProtectionServiceState.Stopped;
        }
        return Task.CompletedTask;
    }

    private async Task<bool> TrySyncTP()
    {
        // The steps run in this order: push settings, store the version, then send the token.
        // Exceptions from the first two steps reach IdempotentStart's catch.
        await _threatProtectionSettingsClient.SetThreatProtectionSettings(await _settingsProvider.Get());
        await UpdateTpServiceVersion();

        if (!await TryUpdateToken())
        {
            // This sets Stopped on its own, so even the already-started branch of IdempotentStart
            // ends as Stopped when the token cannot be sent.
            ServiceState = ThreatProtectionServiceState.Stopped;
            _log.LogError("ThreatProtection service start FAILED - Cannot update token");
            return false;
        }

        if (await _tpFeatureConfig.IsThreatProtectionProcessMonitoringEnabled())
        {
            await _utilitiesClient.MonitorProcessDiagnostics();
        }
        return true;
    }

    private async Task UpdateTpServiceVersion()
    {
        // The stored value is what ThreatProtectionPrelauncher compares against the referenced
        // contracts assembly version before starting the service.
        var serviceVersion = await _threatProtectionSettingsClient.GetThreatProtectionVersion();

        _appSettings.Save<ThreatProtectionSettingsDto>(s =>
        {
            s.LastRunThreatProtectionVersion = serviceVersion;
        });
    }

    private async Task HandleThreatProtectionServiceStatusChange(ThreatProtectionServiceState state)
    {
        // The state carried by the event always wins, overwriting any Starting or Stopping value
        // set locally.
        ServiceState = state;

        if (ServiceState == ThreatProtectionServiceState.Stopped)
        {
            await _threatProtectionWfpProxyManager.DisableThreatProtectionWfpRule();
        }
    }

    private async Task<bool> TryUpdateToken()
    {
        try
        {
            // A null or empty token is logged and returns false. A client exception is logged and
            // also gives false, so callers only ever see a boolean.
            if (!string.IsNullOrEmpty(_token))
            {
                return await _threatProtectionSettingsClient.UpdateToken(_token);
            }

            _log.LogError("Token is empty");
            return false;
        }
        catch (Exception ex)
        {
            _log.LogError(ex, "Cannot update token");
            return false;
        }
    }

    private Task HandleTokenUpdated(AccessTokenInStorageUpdated notification)
    {
        _token = notification.AccessToken;
        return Task.CompletedTask;
    }
}
