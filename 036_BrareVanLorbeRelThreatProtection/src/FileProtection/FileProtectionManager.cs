/*
 * Turns the malware scanner on and off and toggles cloud-based deep scanning through the
 * file-protection API, reporting each outcome as a bool instead of throwing. SetMalwareScanner
 * compares the requested state with IsStarted, then rechecks under an async lock and calls Start
 * or Stop. Start reads the deep-scan setting and an access token before asking the API to start.
 * Failures are logged and returned as false, and token validation failures are also sent to
 * developer analytics.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Autofac;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.FendaTo.Core.Interfaces;
using BrareVan.LorbeRel.Common.Concurrency;
using BrareVan.LorbeRel.Security.Contracts.Tokens.Exceptions;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Messages;
using LorbeRel.Core.Models.InAppNotifications;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Settings;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Token;

#nullable enable

namespace BrareVan.LorbeRel.ThreatProtection.UI.FileProtection;

internal class FileProtectionManager : IFileProtectionManager
{
    private readonly ILogger _log;
    private readonly IDeveloperAnalytics _developerAnalytics;
    private readonly IThreatProtectionTokenProvider _threatProtectionTokenProvider;
    private readonly IEventFacade _eventFacade;
    private readonly IFileProtectionApi _api;
    private readonly IOptionsMonitor<ThreatProtectionSettings> _settings;
    /// <summary>
    /// Serializes start and stop transitions, so two callers cannot both see the old state and both
    /// call Start or Stop. Only SetMalwareScanner takes this lock; SetCloudBasedThreatProtection
    /// runs without it.
    /// </summary>
    private readonly AsyncLock _asyncLock = new();

    public FileProtectionManager(
        ILogger<FileProtectionManager> logger,
        IDeveloperAnalytics developerAnalytics,
        IThreatProtectionTokenProvider threatProtectionTokenProvider,
        IEventFacade eventFacade,
        IOptionsMonitor<ThreatProtectionSettings> settings,
        IFileProtectionApi api)
    {
        _log = logger;
        _developerAnalytics = developerAnalytics;
        _threatProtectionTokenProvider = threatProtectionTokenProvider;
        _eventFacade = eventFacade;
        _api = api;
        _settings = settings;
    }

    public async Task<bool> SetMalwareScanner(
        bool enable,
        ThreatProtectionFeatureTrigger callerOrigin)
    {
        try
        {
            // A cheap check outside the lock: a request that matches the current state returns
            // true at once, without queueing behind a transition already in progress.
            if (enable == await IsStarted())
            {
                _log.LogInformation("SetMalwareScanner state already changed, IsStarted: {enable}, caller: {caller}",
                    enable,
                    callerOrigin);
                return true;
            }

            using (await _asyncLock.LockAsync(CancellationToken.None).ConfigureAwait(false))
            {
                // recheck the state after locking
                if (enable == await IsStarted())
                {
                    _log.LogInformation("SetMalwareScanner state already changed, IsStarted: {enable}, caller: {caller}",
                        enable,
                        callerOrigin);
                    return true;
                }

                // Start handles its own exceptions but Stop does not, so an exception from the
                // API's Stop reaches the outer catch and becomes false.
                var result = enable ? await Start() : await Stop();

                _log.LogInformation("ThreatProtection FileStart - Additional settings set");
                return result;
            }
        }
        catch (Exception ex)
        {
            _log.LogErrorReport(ex, "ThreatProtection SetMalwareScanner failed enable: {enable}, callerOrigin: {CallerOrigin}", enable, callerOrigin);
            return false;
        }
    }

    public async Task<bool> SetCloudBasedThreatProtection(bool enable)
    {
        try
        {
            // Deep scanning can only be changed while file protection runs; when it is stopped
            // this returns false without calling the API.
            if (await IsStarted() == false)
            {
                return false;
            }

            var success = await _api.SetDeepScanStatus(enable).ConfigureAwait(false);
            if (!success)
            {
                return false;
            }

            // Only enabling publishes an event; a successful disable returns true without one.
            if (enable)
            {
                await _eventFacade.PublishAsync(new ThreatProtectionDeepScanEnabled());
            }

            return true;
        }
        catch (Exception ex)
        {
            _log.LogErrorReport(ex, "Failed to set blockable category for deep scan");
        }

        return false;
    }

    public Task<bool> IsStarted() => _api.IsStarted();

    private async Task<bool> Start()
    {
        try
        {
            // Read from CurrentValue on every start, so a settings change applies to the next
            // start without rebuilding the manager.
            var deepScanEnabled = _settings.CurrentValue.AntiMalware.FilesDeepScanEnabled;
            _log.LogInformation(
                "ThreatProtection FileStart - Starting FileProtection, deepScanEnabled: {deepScanEnabled}",
                deepScanEnabled);
            var token = await _threatProtectionTokenProvider.GetAccessToken(false);
            // A null or empty token defers the start: the API is not called, the scanner stays off
            // and the caller gets false, so a later SetMalwareScanner(true) tries again.
            if (string.IsNullOrEmpty(token))
            {
                _log.LogWarning("ThreatProtection FileStart - deferred: no access token");
                return false;
            }

            var started = await _api.Start(deepScanEnabled, token).ConfigureAwait(false);
            if (!started)
            {
                _log.LogInformation("ThreatProtection FileStart - deferred: ThreatProtection service not ready");
                return false;
            }

            _log.LogInformation("ThreatProtection FileStart - Start COMPLETE");
            return true;
        }
        catch (TokenValidationException ex)
        {
            _developerAnalytics.SendDeveloperAnalyticsEvent(
                "ThreatProtection FileProtection FAILED to start - token validation failed",
                LogLevel.Error,
                0,
                null);
            _log.LogErrorReport(ex, "ThreatProtection FileStart - Start FAILED (token validation failed).");
            return false;
        }
        catch (FileProtectionException ex)
        {
            // Pipe failures that were already mapped to a FileProtectionException carry a
            // descriptive message, so that message is logged as it is.
            _log.LogErrorReport(ex, ex.Message);
            return false;
        }
        catch (Exception ex)
        {
            // Only failures not caught by the two arms above reach here. They are wrapped in a
            // FileProtectionStartException so the report carries a start-specific type, with the
            // original as the inner exception.
            _log.LogErrorReport(new FileProtectionStartException("Failed to start FileProtection", ex), "ThreatProtection FileStart - Start FAILED.");
            return false;
        }
    }

    private async Task<bool> Stop()
    {
        _log.LogInformation("ThreatProtection FileStop - Stop FileProtection");
        // No try here: exceptions from the API propagate to SetMalwareScanner, while a false
        // result is only logged.
        var stopped = await _api.Stop().ConfigureAwait(false);
        _log.LogInformation(stopped
            ? "ThreatProtection FileStop - STOP COMPLETE"
            : "ThreatProtection FileStop - STOP SKIPPED: service not ready or stop failed");
        return stopped;
    }
}
