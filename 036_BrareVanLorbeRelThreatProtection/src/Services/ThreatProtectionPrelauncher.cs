/*
 * Starts the Threat Protection service early and, after the first call, reports success when it
 * finds the service already running. It first checks availability. If the service is not running,
 * it can pause synchronization, then starts the service with a version signal that is set only
 * when the contracts assembly version differs from the last version stored in app settings. A
 * service found running on the very first attempt is reported, stopped and counted as a failure.
 * All paths go through one static semaphore, and errors become false.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.ThreatProtection.Abstractions;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Errors;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Messages;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Infrastructure;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Infrastructure.Interfaces;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Settings;
using BrareVan.LorbeRel.Shell.Abstractions.Settings;
using LorbeRel.Core.Interfaces;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services;

//Hides service start for better UX
internal sealed class ThreatProtectionPrelauncher : IThreatProtectionPrelauncher
{
    /// <summary>
    /// Because the semaphore is static, every instance shares one gate, so prelaunch attempts never
    /// overlap.
    /// </summary>
    private static readonly SemaphoreSlim Semaphore = new(1, 1);

    private readonly IThreatProtectionServiceRunner _runner;
    private readonly IThreatProtectionAvailabilityCheck _threatProtectionAvailabilityCheck;
    private readonly IThreatProtectionAssemblyVersionGetter _versionGetter;
    private readonly IThreatProtectionProxyClient _threatProtectionProxyClient;
    private readonly IAppSettings _appSettings;
    private readonly IEventFacade _eventFacade;
    private readonly ILogger _log;
    /// <summary>
    /// Cleared by the first call that gets past the availability check, whichever branch that call
    /// takes.
    /// </summary>
    private bool firstPrelaunch = true;

    public ThreatProtectionPrelauncher(
        IThreatProtectionServiceRunner runner,
        IThreatProtectionAvailabilityCheck threatProtectionAvailabilityCheck,
        IThreatProtectionAssemblyVersionGetter versionGetter,
        IThreatProtectionProxyClient threatProtectionProxyClient,
        IAppSettings appSettings,
        IEventFacade eventFacade,
        ILoggerFactory loggerFactory)
    {
        _runner = runner;
        _threatProtectionAvailabilityCheck = threatProtectionAvailabilityCheck;
        _versionGetter = versionGetter;
        _threatProtectionProxyClient = threatProtectionProxyClient;
        _appSettings = appSettings;
        _eventFacade = eventFacade;
        _log = loggerFactory.CreateLogger("ThreatProtection");
    }

    public async Task<bool> Prelaunch(bool pauseThreatProtectionSynchronization = true)
    {
        try
        {
            await Semaphore.WaitAsync();
            if (!await _threatProtectionAvailabilityCheck.IsAvailable())
            {
                // Returning here leaves firstPrelaunch unchanged, so the leftover-service check
                // still applies to the next call.
                return false;
            }

            if (!_runner.IsRunningOrPending())
            {
                _log.LogInformation("ThreatProtection service is stopped when prelaunching - Starting Service");

                if (pauseThreatProtectionSynchronization)
                {
                    _eventFacade.PublishAndForget(new PauseThreatProtectionSynchronizationRequested());
                }

                var version = _versionGetter.GetAssemblyVersion();
                var serviceVersion = GetLastUsedServiceVersion();

                var newVersionSignal = version != serviceVersion
                    ? version
                    : "";

                if (!string.IsNullOrWhiteSpace(newVersionSignal))
                {
                    _log.LogInformation("Threat protection service version does not match, currently running version: {0}, assembly version: {1}", serviceVersion, version);
                }

                await _runner.StartService(newVersionSignal);
            }
            else if (firstPrelaunch)
            {
                firstPrelaunch = false;
                // A service already running before any prelaunch is treated as unexpected: it is
                // stopped through the proxy client and the call returns false. Later calls that
                // find it running return true.
                _log.LogErrorReport(new ThreatProtectionAlreadyRunningException("ThreatProtection already running on first prelaunch attempt."), "Error");
                await _threatProtectionProxyClient.StopThreatProtectionService();
                return false;
            }

            firstPrelaunch = false;
            return true;
        }
        catch (Exception ex)
        {
            // Any exception from the checks, the version lookup or the start returns false instead
            // of propagating.
            _log.LogError(ex, "Failed to prelaunch Threat Protection");
            return false;
        }
        finally
        {
            Semaphore.Release();
        }
    }

    private string GetLastUsedServiceVersion()
    {
        // This reads the value that ThreatProtectionFeature saves after each successful version
        // query.
        return _appSettings.Get<ThreatProtectionSettingsDto>().LastRunThreatProtectionVersion;
    }
}
