using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Infrastructure.Logging.Extensions;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Service.Contracts.Models.Settings.Analytics;
using BrareVan.FendaTo.Core.Interfaces;
using BrareVan.LorbeRel.Common.Extensions;
using System;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.FendaTo.FendaToWorker;

/// <summary>
/// Runs once before startup, starts the send worker when the feature switch is on, then follows
/// later switch changes to start or stop it.
/// </summary>
internal sealed class FendaToServiceWorker : IBeforeStartup, IBeforeShutdown
{
    private readonly IOptionsMonitor<RemoteConfigDto> _remoteConfig;
    private readonly IAnalyticsServiceSettingsProvider _analyticsServiceSettingsProvider;
    private readonly ILogger<FendaToServiceWorker> _log;
    private readonly IDeveloperAnalytics _developerAnalytics;
    private readonly IOptionsMonitor<LorbeRelFeatureConfig> _featureConfig;
    private readonly IOptionsMonitor<FendatoEventFeatureConfig> _fendatoFeatureConfig;
    private readonly moose.worker.SendErrorListener _errorListener;
    private readonly moose.worker.IDnsResolver _dnsResolver;
    /// <summary>
    /// Last applied state of the worker switch; change callbacks compare against it so repeated
    /// notifications with the same value do nothing.
    /// </summary>
    private bool _isFendatoWorkerEnabled;

    private const string DbFileName = "LorbeRel.db";
    private const string DbJournalFileName = "LorbeRel.db-journal";

    public FendaToServiceWorker(
        IOptionsMonitor<RemoteConfigDto> remoteConfig,
        IAnalyticsServiceSettingsProvider analyticsServiceSettingsProvider,
        ILogger<FendaToServiceWorker> log,
        moose.worker.SendErrorListener errorListener,
        IDeveloperAnalytics developerAnalytics,
        IOptionsMonitor<LorbeRelFeatureConfig> featureConfig,
        IOptionsMonitor<FendatoEventFeatureConfig> fendatoFeatureConfig,
        moose.worker.IDnsResolver dnsResolver)
    {
        _remoteConfig = remoteConfig;
        _analyticsServiceSettingsProvider = analyticsServiceSettingsProvider;
        _log = log;
        _developerAnalytics = developerAnalytics;
        _featureConfig = featureConfig;
        _fendatoFeatureConfig = fendatoFeatureConfig;
        _errorListener = errorListener;
        _dnsResolver = dnsResolver;
    }

    private void OnConfigChanged(LorbeRelFeatureConfig cfg)
    {
        // Only a flip of the switch acts; an unchanged value, such as a reload of other settings,
        // returns early.
        if (cfg.FendatoWorkerEnabled == _isFendatoWorkerEnabled)
        {
            return;
        }

        _isFendatoWorkerEnabled = cfg.FendatoWorkerEnabled;

        if (cfg.FendatoWorkerEnabled)
        {
            // Change callbacks are synchronous, so the start is fired without awaiting and its
            // failure is only logged.
            StartFendaToWorker().SafeIgnore(_log);
        }
        else
        {
            StopFendaToWorker().SafeIgnore(_log);
        }
    }

    public async Task OnBeforeStartup()
    {
        // Record the state before subscribing so the first change notification compares against
        // the value actually applied.
        _isFendatoWorkerEnabled = _featureConfig.CurrentValue.FendatoWorkerEnabled;

        if (_isFendatoWorkerEnabled)
        {
            await StartFendaToWorker().ConfigureAwait(false);
        }

        // Subscribing after the initial start keeps a change callback from racing the startup
        // call.
        StartListeningForFeatureConfigChanges();
    }

    // The worker stops with the service when it runs.
    public async Task OnBeforeShutdown()
    {
        if (_isFendatoWorkerEnabled)
        {
            await StopFendaToWorker().ConfigureAwait(false);
        }
    }

    private async Task<bool> StartFendaToWorker()
    {
        var endpointUrl = _remoteConfig.CurrentValue.AnalyticsEndpoint;
        // The worker can run with sending off; this switch is separate from the one that starts
        // the worker.
        var sendEvents = _featureConfig.CurrentValue.FendatoEnabled;
        var batchSize = _remoteConfig.CurrentValue.FendatoWorkerBatchSize;
        var compressData = _remoteConfig.CurrentValue.FendatoWorkerDataCompression;
        _log.LogInformation("Starting FendaTo worker. SendEvents: {sendEvents}", sendEvents);
        var result = MooseWorker.StartWithClient(
            dbPath: _analyticsServiceSettingsProvider.AnalyticsServiceDatabasePath,
            endpointUrl: endpointUrl,
            dbPollingIntervalMs: 500,
            retryIntervalMs: 10000,
            sendEvents: sendEvents,
            batchSize: batchSize,
            compressData: compressData,
            client: new moose.worker.MooseHttpClient(_dnsResolver));

        // Set after every start, since a start reported as already started still counts as success
        // and keeps the worker running.
        MooseWorker.SetErrorListener(_errorListener);
        // Runs whether or not the start succeeded, so users get write access whenever the database
        // file exists.
        AddUsersDbWritePermission();
        // AlreadyStarted is treated as success so a restart through the switch does not report a
        // failure.
        var success = WorkerResultHelper.ParseResult(result) is WorkerResult.Success
                                                                    or WorkerResult.AlreadyStarted;
        if (!success)
        {
            _developerAnalytics.SendDeveloperAnalyticsEvent("FendaTo worker failed to start", LogLevel.Error, (int)result);
            _log.LogErrorReport(new FendaToWorkerException("FendaTo worker failed to start.", (int)result), "FendaTo worker failed to start.");
        }

        // Zero or a negative interval leaves cleanup at the worker's own settings; the age is only
        // applied together with a positive interval.
        if (_fendatoFeatureConfig.CurrentValue.OldEventsDeletingInterval > TimeSpan.Zero)
        {
            // Sets interval between old event cleanups (maximum execution frequency)
            MooseWorker.SetCleanupInterval((ulong)_fendatoFeatureConfig.CurrentValue.OldEventsDeletingInterval.TotalSeconds);
            // Sets maximum age for old events, events older than this will be removed during cleanup
            MooseWorker.SetCleanupMaxAge((ulong)_fendatoFeatureConfig.CurrentValue.OldEventsDeletingAge.TotalSeconds);
        }

        // Nothing here is awaited; the result is wrapped so callers get a task.
        return await Task.FromResult(success);
    }

    private async Task<bool> StopFendaToWorker()
    {
        _log.LogInformation("Stopping FendaTo worker");
        // Only Success counts; unlike start, no already-stopped result is accepted.
        var result = WorkerResultHelper.ParseResult(MooseWorker.Stop());
        var success = result is WorkerResult.Success;
        if (!success)
        {
            _developerAnalytics.SendDeveloperAnalyticsEvent("FendaTo worker failed to stop", LogLevel.Error, (int)result);
            _log.LogErrorReport(new FendaToWorkerException("FendaTo worker failed to stop.", (int)result), "FendaTo worker failed to stop.");
        }
        return await Task.FromResult(success);
    }

    // Fendato workers run as a SYSTEM user and the database file might have already been created under this user.
    // That means that the file will be read/write only for the SYSTEM user.
    // To fix that and make the database writable from not elevated part of our app
    // we need to add write access to all users to the database file.
    private void AddUsersDbWritePermission()
    {
        try
        {
            var dbPath = Path.Combine(_analyticsServiceSettingsProvider.AnalyticsFolderPath, DbFileName);
            var journalDbPath = Path.Combine(_analyticsServiceSettingsProvider.AnalyticsFolderPath, DbJournalFileName);

            // If db file is created already, that means SYSTEM user in which fendato worker is running could already write in it.
            // It is created under same SYSTEM user, that means writing from SYSTEM client app (Analytics service) should be allowed.
            // To be able to write from both SYSTEM and Users (Normal User or Admin User) we have to manually change the permissions of this DB file

            // Because VACUUM operations creates journal db file, so we have to set write permission for this file also.
            // SQLite creates that file only when VACUUM operation is executed, not when opening database.
            // In that case database is created but journal db file is not created until VACUUM operation is triggered.
            // If Not closing the file after opening, that will cause exceptions during vacuum operation.
            File.Open(journalDbPath, FileMode.OpenOrCreate, FileAccess.Write, FileShare.ReadWrite | FileShare.Delete).Dispose();

            // Sets, rather than adds, the rule for the Users group, replacing any existing Allow
            // rule for that group with plain write access.
            void AddWritePermissionToFile(string dbFilePath)
            {
                var fileInfo = new FileInfo(dbFilePath);
                var fileSecurity = fileInfo.GetAccessControl();
                var accessRule = new FileSystemAccessRule(
                    new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null),
                    FileSystemRights.Write,
                    AccessControlType.Allow);
                fileSecurity.SetAccessRule(accessRule);
                fileInfo.SetAccessControl(fileSecurity);
            }

            AddWritePermissionToFile(dbPath);
            AddWritePermissionToFile(journalDbPath);
        }
        catch (Exception ex)
        {
            // A permission failure is reported but not rethrown, so the worker keeps running with
            // the old permissions.
            _log.LogErrorReport(ex, "Failed to add DB write permission for users");
            _developerAnalytics.SendDeveloperAnalyticsEvent("Failed to add DB write permission for users", LogLevel.Error);
        }
    }

    private void StartListeningForFeatureConfigChanges()
    {
        // The subscription is never disposed; it lasts as long as this singleton.
        _featureConfig.OnChange(OnConfigChanged);
    }
}
