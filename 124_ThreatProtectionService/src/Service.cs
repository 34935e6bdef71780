/*
 * Runs the service's lifetime from start to shutdown. Run initializes analytics, sets feature
 * defaults, starts the pipe host, publishes the version and starts monitoring. It then waits for
 * settings, initializes features, reports "Running" and blocks until a stop is requested.
 * SignalStop completes `_completion`, which every wait in Run also watches, so a stop request ends
 * any pending wait early. Teardown cancels `_cts`, which was passed to the pipe host, the settings
 * wait and feature initialization, and then stops and shuts down the features.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.Pipes;
using BrareVan.Communication.Pipes.Encryption;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.Liberation.Configuration;
using BrareVan.Liberation.OS;
using BrareVan.LorbeRel.Infrastructure.States;
using BrareVan.LorbeRel.Infrastructure.States.Processes;
using BrareVan.LorbeRel.PeriodicTasks.Interfaces;
using ThreatProtectionService.Core.Interfaces;
using ThreatProtectionService.Core.Interfaces.Analytics;
using ThreatProtectionService.Domain.Monitoring;
using ThreatProtectionService.PrineVan;
using ThreatProtectionService.Trace;

namespace ThreatProtectionService;

public sealed partial class Service
{
    /// <summary>
    /// Published as "tp.version" when the executing assembly's name carries no Version.
    /// </summary>
    private const string TpVersionServiceNotDefined = "0.0.0.0-unknown";
    /// <summary>
    /// Limits how long Run waits for feature initialization; when it elapses, initialization is not
    /// cancelled and startup simply proceeds.
    /// </summary>
    private static readonly TimeSpan _initializeFeaturesTimeout = TimeSpan.FromSeconds(30);
    private readonly ILogger<Service> _logger;
    private readonly IAnalyticsSettings _analytics;
    private readonly IFeaturesControl _featuresControl;
    private readonly IStateRegistry _stateRegistry;
    private readonly IPidStateMonitoring _pidStateMonitoring;
    private readonly PipeHost _pipeHost;
    private readonly IBridaLiaMonitoring _bridaLiaMonitoring;
    private readonly IPeriodicTask _periodicTask;
    private readonly ISettingsReadiness _settingsReadiness;
    private readonly IPrineVanFeatureStateRegistry _prineVanFeatureStateRegistry;
    private readonly CancellationTokenSource _cts = new();
    /// <summary>
    /// Stop signal: SignalStop completes it, and Run checks or awaits it after each long step so
    /// that a stop during startup skips the remaining steps.
    /// </summary>
    private readonly TaskCompletionSource<bool> _completion = new();

    public Service(
        ILogger<Service> logger,
        IFeaturesControl featuresControl,
        ICertificateHashStorage certHashStore,
        IStateRegistry stateRegistry,
        PipeHost pipeHost,
        IBridaLiaMonitoring bridaLiaMonitoring,
        IPeriodicTaskFactory periodicTaskFactory,
        IPidStateMonitoring pidStateMonitoring,
        IAnalyticsSettings analytics,
        ISettingsReadiness settingsReadiness,
        IPrineVanFeatureStateRegistry prineVanFeatureStateRegistry)
    {
        TPTrace.Log.ExecuteStep(ServiceExecuteStep.Construct);
        _logger = logger;
        _featuresControl = featuresControl;
        _stateRegistry = stateRegistry;
        // Both hex strings are converted to bytes and registered with the certificate hash store
        // once, at construction.
        certHashStore.Add("6c8460c71705a019f5f78af957a57e55d564fb3a".HexToBinary());
        certHashStore.Add("47b77b8d91fe90dec43731694f8d2e561dbeed08".HexToBinary());
        _pipeHost = pipeHost;
        _bridaLiaMonitoring = bridaLiaMonitoring;
        _pidStateMonitoring = pidStateMonitoring;
        _analytics = analytics;
        _settingsReadiness = settingsReadiness;
        _prineVanFeatureStateRegistry = prineVanFeatureStateRegistry;
        // Created with a 15-second period here; StopBridaLiaMonitoring stops it during teardown.
        _periodicTask = periodicTaskFactory.Create(TimeSpan.FromSeconds(15));
    }

    public async Task Run()
    {
        TPTrace.Log.ExecuteStep(ServiceExecuteStep.Startup);
        await _analytics.Init();
        _prineVanFeatureStateRegistry.SetDefault();
        TPTrace.Log.ExecuteStep(ServiceExecuteStep.PipeHostStart);
        await _pipeHost.Start(_cts.Token);
        TPTrace.Log.ExecuteStep(ServiceExecuteStep.PipeHostStarted);
        _pidStateMonitoring.SetAppShortName("tp", "svc", "app");

        var version = Assembly.GetExecutingAssembly().GetName().Version?.ToString()
            ?? TpVersionServiceNotDefined;
        _stateRegistry.Set("tp.version", version, true);

        var pointerSize = Environment.Is64BitProcess ? "64" : "32";
        _logger.LogInformation(
            "Threat Protection service started [{AppVersion}]. Running as [{Bit} bit] process",
            GetAppVersion(),
            pointerSize);

        StartBridaLiaMonitoring();

        // "Initializing" is published only when settings were not already ready; the wait has no
        // timeout, so only readiness, a stop signal or cancellation of `_cts` ends it.
        if (!_settingsReadiness.IsReady)
        {
            TPTrace.Log.ExecuteStep(ServiceExecuteStep.WaitingForSettings);
            _stateRegistry.Set("tp.lifetime", "Initializing", true);
            _logger.LogInformation("Waiting for settings before reporting the service as running");
            await Task.WhenAny(
                _settingsReadiness.WhenReady(Timeout.InfiniteTimeSpan, _cts.Token),
                _completion.Task);
            // Rechecked because the wait may have ended through the stop signal rather than
            // readiness.
            if (_settingsReadiness.IsReady)
            {
                TPTrace.Log.ExecuteStep(ServiceExecuteStep.SettingsReady);
            }
        }

        // Checked again after InitializeFeatures because a stop can arrive during its wait of up
        // to 30 seconds, and then "Running" must not be reported.
        if (!_completion.Task.IsCompleted)
        {
            await InitializeFeatures();
        }

        if (!_completion.Task.IsCompleted)
        {
            _stateRegistry.Set("tp.lifetime", "Running", true);
            _logger.LogInformation("Settings are ready, service is up and running");
        }

        TPTrace.Log.ExecuteStep(ServiceExecuteStep.WaitingForExitSignal);
        Console.WriteLine("Press any key to exit...");
        await _completion.Task;

        TPTrace.Log.ExecuteStep(ServiceExecuteStep.Stopping);
        _stateRegistry.Set("tp.lifetime", "Stopped", true);
        await Stop();
    }

    public bool SignalStop()
    {
        // TrySetResult makes repeated calls harmless: only the first returns true, and the
        // awaiting Run tears down once.
        return _completion.TrySetResult(true);
    }

    private async Task Stop()
    {
        TPTrace.Log.FeaturesStopStart();
        _logger.LogInformation("Threat Protection Service Stop entering");

        Console.WriteLine("Stopping Threat Protection...");

        Console.WriteLine("Stopping pipe server...");
        // Cancelled before the features stop so that token-observing work such as the pipe host
        // and any unfinished initialization winds down first.
        _cts.Cancel();

        await _featuresControl.Stop();
        await _featuresControl.Shutdown();

        StopBridaLiaMonitoring();

        _logger.LogInformation("Threat Protection Service Stop exiting");
        TPTrace.Log.FeaturesStopStop();
    }

    private async Task InitializeFeatures()
    {
        TPTrace.Log.ExecuteStep(ServiceExecuteStep.FeaturesInitialize);
        _logger.LogInformation("Initializing Threat Protection features");
        var initialization = _featuresControl.Initialize(_cts.Token);
        // Three outcomes race: for example, initialization finishing after 5 s takes the success
        // branch, a fault or cancellation takes the second branch, a stop takes the third, and 30
        // s with none of these logs a warning.
        await Task.WhenAny(initialization, Task.Delay(_initializeFeaturesTimeout), _completion.Task);
        if (initialization.IsCompletedSuccessfully)
        {
            TPTrace.Log.ExecuteStep(ServiceExecuteStep.FeaturesInitialized);
            _logger.LogInformation("Threat Protection features initialized");
            return;
        }

        if (initialization.IsCompleted)
        {
            // For a cancelled task, Exception is null, so the error is logged without an
            // exception.
            _logger.LogError(initialization.Exception, "Threat Protection features failed to initialize");
            return;
        }

        if (_completion.Task.IsCompleted)
        {
            _logger.LogInformation("Stopping while Threat Protection features are still initializing");
            return;
        }

        _logger.LogWarning(
            "Threat Protection features are still initializing after {Seconds}s, continuing startup",
            _initializeFeaturesTimeout.TotalSeconds);
    }

    /// <summary>
    /// Prefers ProductVersion over FileVersion of the entry assembly file; any failure yields an
    /// empty string so that the startup log line is still written.
    /// </summary>
    private static string GetAppVersion()
    {
        try
        {
            var fileVersionInfo = FileVersionInfo.GetVersionInfo(SandboxAssembliesCache.EntryAssemblyLocation());
            var version = fileVersionInfo.ProductVersion ?? fileVersionInfo.FileVersion;
            return version ?? string.Empty;
        }
        catch
        {
            return string.Empty;
        }
    }

    private void StopBridaLiaMonitoring()
    {
        _periodicTask?.Stop();
    }
}
