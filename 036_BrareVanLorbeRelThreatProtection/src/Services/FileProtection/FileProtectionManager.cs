/*
 * Starts, stops and restarts the file malware protection and switches its cloud deep scan,
 * reporting success as a bool instead of throwing. Starting brings up the threat protection
 * service through the initiator, then the file protection client, and then records analytics.
 * Stopping stops the client, updates analytics and finally stops the service. Each path first asks
 * the client whether protection is running, so a repeated call in the same direction returns true
 * without doing any work. The _bastetRunning flag records which library the client was started
 * with, so SwitchAndRestartLibraryIfNeeded can restart it when the feature config changes.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Shell.Abstractions.Settings;
using BrareVan.LorbeRel.ThreatProtection.Abstractions;
using BrareVan.LorbeRel.ThreatProtection.UI.Analytics;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Errors;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Infrastructure.Clients;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Initiator;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Settings;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.FileProtection;

internal class FileProtectionManager : IFileProtectionManager
{
    private readonly ILogger _log;
    private readonly IAppSettings _appSettingsManager;
    private readonly IFileProtectionClient _fileProtectionClient;
    private readonly IThreatProtectionInitiator _tpStateController;
    private readonly IThreatProtectionFeatureConfig _featureConfig;
    private readonly IFileProtectionCategoriesManager _fileProtectionCategoriesManager;
    private readonly IThreatProtectionAnalytics _analytics;
    private readonly IThreatProtectionAnalyticsSettingsManager _threatProtectionAnalyticsSettingsManager;

    /// <summary>
    /// True only when the client was last started successfully with the Bastet option on;
    /// StartClient and StopClient set it, and RunningCorrectLibrary compares it with the feature
    /// config.
    /// </summary>
    private bool _bastetRunning;

    public FileProtectionManager(
        IAppSettings appSettingsManager,
        IFileProtectionClient fileProtectionClient,
        IFileProtectionCategoriesManager fileProtectionCategoriesManager,
        IThreatProtectionAnalytics analytics,
        IThreatProtectionInitiator tpStateController,
        IThreatProtectionFeatureConfig featureConfig,
        IThreatProtectionAnalyticsSettingsManager threatProtectionAnalyticsSettingsManager,
        ILoggerFactory loggerFactory)
    {
        _appSettingsManager = appSettingsManager;
        _fileProtectionClient = fileProtectionClient;
        _fileProtectionCategoriesManager = fileProtectionCategoriesManager;
        _analytics = analytics;
        _tpStateController = tpStateController;
        _featureConfig = featureConfig;
        _threatProtectionAnalyticsSettingsManager = threatProtectionAnalyticsSettingsManager;
        _log = loggerFactory.CreateLogger(nameof(ThreatProtection));
    }

    public async Task<bool> SetMalwareScanner(bool enable, ThreatProtectionFeatureTrigger callerOrigin)
    {
        // Example: enable is true and the client already reports started, so this returns true at
        // once, without logging or analytics.
        if (enable == await IsStarted())
        {
            return true;
        }

        return enable
            ? await Start(callerOrigin)
            : await Stop(callerOrigin);
    }

    public async Task<bool> SetCloudBasedThreatProtection(bool enable)
    {
        // Deep scan can only be toggled while protection runs; otherwise the method returns false
        // and changes nothing.
        if (!await IsStarted())
        {
            return false;
        }

        try
        {
            await _fileProtectionCategoriesManager.ToggleDeepScan(enable);

            return true;
        }
        catch (Exception)
        {
            // Any failure in ToggleDeepScan, whether from the client, analytics or event
            // publishing, surfaces only as false, with nothing logged.
            return false;
        }
    }

    public async Task<bool> IsStarted()
    {
        return await _fileProtectionClient.IsStarted()
            .ConfigureAwait(false);
    }

    private async Task<bool> Start(ThreatProtectionFeatureTrigger caller, bool pauseInProgress = false)
    {
        try
        {
            _log.LogInformation("ThreatProtection FileStart - STARTING, Called by: {caller}", caller);

            var isFileProtectionRunning = await IsStarted();

            if (isFileProtectionRunning)
            {
                _log.LogInformation("ThreatProtection FileStart - Was already started");
                return true;
            }

            _log.LogInformation("ThreatProtection FileStart - Starting service");

            // A false result from the service returns false straight away, with no rollback, since
            // nothing else has been started yet.
            if (!await StartTPService())
            {
                _log.LogInformation("ThreatProtection FileStart - Starting service failed");
                return false;
            }

            _log.LogInformation("ThreatProtection FileStart - Starting service complete");

            if (!await StartClient())
            {
                _log.LogInformation("ThreatProtection FileStart - Starting client failed");
                // Throwing sends control to the catch, which calls Stop to take the started
                // service down again; Stop still skips its work if IsStarted reports false.
                throw new ThreatProtectionStartFailedToInitiateFileProtection("Failed to start File protection client");
            }

            _log.LogInformation("ThreatProtection FileStart - Starting client complete");

            _analytics.FileMalwareProtectionEnabled(true);
            // Analytics are recorded only after both the service and the client have started.
            await _threatProtectionAnalyticsSettingsManager.SetAnalyticsBlockableCategory(BlockableCategory.OnlineMalwareFilesBlocked, true);
            _log.LogInformation("ThreatProtection FileStart - Additional settings set");
            _log.LogInformation("ThreatProtection FileStart - Start COMPLETE");
            return true;
        }
        catch (Exception exception)
        {
            _log.LogError(exception, "ThreatProtection FileStart - Start FAILED. Stopping...");

            // The rollback is tagged Auto, and the result stays false even when the stop succeeds.
            await Stop(ThreatProtectionFeatureTrigger.Auto);
            return false;
        }
    }

    public async Task<bool> SwitchAndRestartLibraryIfNeeded()
    {
        try
        {
            if (!await IsStarted().ConfigureAwait(false))
            {
                // Nothing is running, so there is no library to switch and the call counts as
                // success.
                return true;
            }

            if (await RunningCorrectLibrary().ConfigureAwait(false))
            {
                return true;
            }

            // The restart uses the BastetSwitch trigger for both halves; StartClient reads the
            // feature flag again, so the new start uses the current setting.
            if (!await Stop(ThreatProtectionFeatureTrigger.BastetSwitch).ConfigureAwait(false))
            {
                _log.LogError("ThreatProtection SwitchAndRestartLibraryIfNeeded failed when stopping library");
                return false;
            }

            if (!await Start(ThreatProtectionFeatureTrigger.BastetSwitch).ConfigureAwait(false))
            {
                _log.LogError("ThreatProtection SwitchAndRestartLibraryIfNeeded failed when starting library");
                return false;
            }

            return true;
        }
        catch (Exception ex)
        {
            _log.LogError(ex, "ThreatProtection SwitchAndRestartLibraryIfNeeded failed");
            return false;
        }
    }

    private async Task<bool> RunningCorrectLibrary()
    {
        // Example: the config now enables Bastet but _bastetRunning is false from an earlier start
        // without it, so this returns false and a restart follows.
        return await IsBastetEnabled().ConfigureAwait(false) == _bastetRunning;
    }

    private async Task<bool> StartClient()
    {
        var deepScanEnabled = _appSettingsManager.Get<ThreatProtectionSettingsDto>()!.FilesDeepScanEnabled;
        var bastetEnabled = await IsBastetEnabled().ConfigureAwait(false);

        _log.LogInformation("ThreatProtection FileStart - Starting client, deepScanEnabled: {deepScanEnabled}, isBastetEnabled: {IsBastedEnabled}", deepScanEnabled, bastetEnabled);

        var isClientStarted = await _fileProtectionClient.Start(
            deepScanEnabled,
            bastetEnabled).ConfigureAwait(false);

        // Example: Bastet is enabled but the client start fails, which gives false, so a later
        // switch check finds a mismatch while protection is running.
        _bastetRunning = bastetEnabled && isClientStarted;
        return isClientStarted;
    }

    private async Task<bool> IsBastetEnabled()
    {
        return await _featureConfig.IsBastetEnabled()
            .ConfigureAwait(false);
    }

    private async Task<bool> Stop(ThreatProtectionFeatureTrigger caller, bool pauseInProgress = false)
    {
        try
        {
            _log.LogInformation("ThreatProtection FileStop - STOPPING, Called by: {caller}", caller);

            var isMalwareFileProtectionRunning = await IsStarted();

            if (!isMalwareFileProtectionRunning)
            {
                _log.LogInformation("ThreatProtection FileStop - ALREADY STOPPED, Called by: {caller}", caller);
                return true;
            }

            _log.LogInformation("ThreatProtection FileStop - Stop client");

            // StopClient does not report failure, so the analytics and service steps that follow
            // run even when the client refuses to stop.
            await StopClient();

            _log.LogInformation("ThreatProtection FileStop - Stop client complete");

            _analytics.FileMalwareProtectionEnabled(false);
            await _threatProtectionAnalyticsSettingsManager.SetAnalyticsBlockableCategory(BlockableCategory.OnlineMalwareFilesBlocked, false);

            _log.LogInformation("ThreatProtection FileStop - Stopping service");

            await _tpStateController.Stop();

            _log.LogInformation("ThreatProtection FileStop - Stop service COMPLETE");

            _log.LogInformation("ThreatProtection FileStop - STOP COMPLETE");
            return true;
        }
        catch (Exception exception)
        {
            // Any exception returns false, and the steps after the failing one, such as stopping
            // the service, do not run.
            _log.LogError(exception, "ThreatProtection FileStop - STOP FAILED");
            return false;
        }
    }

    private async Task StopClient()
    {
        if (await _fileProtectionClient.Stop()
                .ConfigureAwait(false))
        {
            _bastetRunning = false;
        }
        else
        {
            // When the stop fails, the client is treated as still running with the library that
            // matches the current config, so RunningCorrectLibrary reports it as correct.
            _bastetRunning = await IsBastetEnabled().ConfigureAwait(false);
        }
    }

    private async Task<bool> StartTPService()
    {
        return await _tpStateController.Start();
    }
}
