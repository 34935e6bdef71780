/*
 * Bridges IPC commands and queries to the file protection service and its history feature. The
 * constructor adds nine command handlers to the shared command target and tries to register five
 * query handlers, keeping a flag for each query, and Dispose undoes both against the same types.
 * Each handler forwards fields from its message to the service or feature. On failure a handler
 * logs the error, passes it through WithNgReason and rethrows it. The clear, delete and
 * unquarantine handlers also publish a FileHistoryUpdated event so subscribers can re-query the
 * history.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using PrineVan;
using BrareVan.Communication.Pipes;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.Infrastructure.Logging.Extensions;
using ThreatProtectionService.Core.Interfaces;
using ThreatProtectionService.Core.Interfaces.FileMonitor;
using ThreatProtectionService.Core.Models.FileActivity;
using ThreatProtectionService.Infrastructure;
using ThreatProtectionService.PrineVan.FileProtection;
using ThreatProtection.Contracts.FileProtection;
using ThreatProtection.Contracts.Ipc.Models;

namespace ThreatProtectionService.Api.Ipc;

public class FileProtectionIpc : IDisposable
{
    private readonly ILogger<FileProtectionIpc> _logger;
    private readonly ICommandTarget _commandTarget;
    private readonly IQuery _query;
    private readonly IFileProtection _fileProtection;
    private readonly IFileProtectionFeature _fileProtectionFeature;
    private readonly IEventSource _events;
    /// <summary>
    /// Each flag is set once in the constructor from the matching TryRegister result, and Dispose
    /// reads it to decide whether that query is this instance's to unregister.
    /// </summary>
    private readonly bool _currentStateRegistered;
    private readonly bool _historyRegistered;
    private readonly bool _quarantinedHistoryRegistered;
    private readonly bool _statisticsRegistered;
    private readonly bool _dailySummaryRegistered;

    public FileProtectionIpc(ILogger<FileProtectionIpc> logger,
            IFileProtection fileProtection,
            IFileProtectionFeature fileProtectionFeature,
            IEventSource events,
            ICommandTarget commandTarget,
            IQuery query)
    {
        _logger = logger;
        _fileProtection = fileProtection;
        _fileProtectionFeature = fileProtectionFeature;
        _events = events;
        _commandTarget = commandTarget;
        _query = query;
        // Each lambda ignores the second argument the command target supplies and returns the
        // handler's task, so the target waits for the whole handler, including any history event
        // it publishes.
        _commandTarget.Add<FileProtectionCommands.Start>((c, _) => Start(c));
        _commandTarget.Add<FileProtectionCommands.Stop>((c, _) => Stop(c));
        _commandTarget.Add<FileProtectionCommands.ClearHistory>((c, _) => ClearFileProtectionHistory(c));
        _commandTarget.Add<FileProtectionCommands.SetDeepScanStatus>((c, _) => SetDeepScanStatus(c));
        _commandTarget.Add<FileProtectionCommands.UnquarantineFile>((c, _) => UnquarantineFile(c));
        _commandTarget.Add<FileProtectionCommands.DeleteFileFromHistory>((c, _) => DeleteFileFromHistory(c));
        _commandTarget.Add<FileProtectionCommands.DeleteQuarantinedFile>((c, _) => DeleteQuarantinedFile(c));
        _commandTarget.Add<FileProtectionCommands.StartSystemScan>((c, _) => StartSystemScan(c));
        _commandTarget.Add<FileProtectionCommands.StopSystemScan>((c, _) => StopSystemScan(c));
        // Queries use TryRegister, so a query type already registered elsewhere is skipped without
        // error, and Dispose leaves it to its owner; commands use Add.
        _currentStateRegistered = _query.TryRegister<FileProtectionCommands.GetCurrentState, bool>(GetCurrentState);
        _historyRegistered = _query.TryRegister<FileProtectionCommands.GetHistory, FileActivityDetails[]>(GetFileProtectionHistory);
        _quarantinedHistoryRegistered = _query.TryRegister<FileProtectionCommands.GetQuarantinedHistory, FileActivityDetails[]>(
            GetQuarantinedFileProtectionHistory);
        _statisticsRegistered = _query.TryRegister<FileProtectionCommands.GetFileProtectionStatistics, FileProtectionStatistics>(GetFileProtectionStatistics);
        _dailySummaryRegistered = _query.TryRegister<FileProtectionCommands.GetFileProtectionDailySummary, FileProtectionDailySummary[]>(GetDailySummary);
    }

    private async Task Start(FileProtectionCommands.Start start)
    {
        try
        {
            // Only the deep scan flag goes into the settings object; the access token from the
            // same command is passed to the service as a separate argument.
            await _fileProtection.Start(new FileProtectionSettings
            {
                DeepScanEnabled = start.DeepScanEnabled
            }, start.AccessToken);
        }
        catch (Exception error)
        {
            _logger.LogErrorReport(error, "Failed to start File Protection");
            // WithNgReason only acts on an NgException and leaves other exceptions as they are.
            // The bare throw rethrows the same exception object with its original stack trace.
            // This log, tag and rethrow pattern is repeated in every handler below.
            error.WithNgReason();
            throw;
        }
    }

    private async Task Stop(FileProtectionCommands.Stop stop)
    {
        try
        {
            await _fileProtection.Stop();
        }
        catch (Exception error)
        {
            _logger.LogErrorReport(error, "Failed to stop File Protection");
            error.WithNgReason();
            throw;
        }
    }

    private Task<FileProtectionStatistics> GetFileProtectionStatistics(
        FileProtectionCommands.GetFileProtectionStatistics query)
    {
        try
        {
            // Because this method is not async, an exception from either count call is thrown
            // straight to the invoker rather than returned as a faulted task, which is why the
            // try/catch still sees it.
            return Task.FromResult(new FileProtectionStatistics
                {
                    DetectedMalwareCount = _fileProtectionFeature.GetScannedMalwareCount(query.DetectedMalwareDaysRange),
                    QuarantinedMalwareCount = _fileProtectionFeature.GetQuarantinedMalwareCount()
                });
        }
        catch (Exception error)
        {
            _logger.LogErrorReport(error, "Failed to get file protection statistics");
            error.WithNgReason();
            throw;
        }
    }

    private Task<bool> GetCurrentState(FileProtectionCommands.GetCurrentState query)
    {
        try
        {
            // IsStarted is read once, so the reply is the state at the moment of the query and is
            // not updated if protection later starts or stops.
            return Task.FromResult(_fileProtection.IsStarted);
        }
        catch (Exception error)
        {
            _logger.LogErrorReport(error, "Failed to get File Protection current state");
            error.WithNgReason();
            throw;
        }
    }

    private Task<FileActivityDetails[]> GetFileProtectionHistory(FileProtectionCommands.GetHistory history)
    {
        try
        {
            // Take and Skip are forwarded in that order as the feature's paging arguments; the
            // quarantined history query below uses the same pair.
            return Task.FromResult(_fileProtectionFeature.GetMalwareHistory(history.Take, history.Skip));
        }
        catch (Exception error)
        {
            _logger.LogErrorReport(error, "Failed to get File Protection history");
            error.WithNgReason();
            throw;
        }
    }

    private Task<FileActivityDetails[]> GetQuarantinedFileProtectionHistory(
        FileProtectionCommands.GetQuarantinedHistory history)
    {
        try
        {
            return Task.FromResult(_fileProtectionFeature.GetQuarantinedMalwareHistory(history.Take, history.Skip));
        }
        catch (Exception error)
        {
            _logger.LogErrorReport(error, "Failed to get quarantined File Protection history");
            error.WithNgReason();
            throw;
        }
    }

    private async Task ClearFileProtectionHistory(FileProtectionCommands.ClearHistory clear)
    {
        try
        {
            // Quarantined entries are kept. The history event is published only after the clear
            // returns, and if the clear throws, no event is sent.
            _fileProtectionFeature.ClearHistoryKeepingQuarantined();
            await PublishHistoryUpdated();
        }
        catch (Exception error)
        {
            _logger.LogErrorReport(error, "Failed to clear File Protection history");
            error.WithNgReason();
            throw;
        }
    }

    private Task SetDeepScanStatus(FileProtectionCommands.SetDeepScanStatus status)
    {
        try
        {
            // The deep scan flag is applied synchronously, and the handler reports completion as
            // soon as the call returns.
            _fileProtection.SetDeepScanStatus(status.Enabled);
            return Task.CompletedTask;
        }
        catch (Exception error)
        {
            _logger.LogErrorReport(error, "Failed to set deep scan status");
            error.WithNgReason();
            throw;
        }
    }

    private async Task UnquarantineFile(FileProtectionCommands.UnquarantineFile file)
    {
        try
        {
            // Unlike clearing or deleting a history entry, a failure here still leads to a history
            // event, because the publish sits in the finally block and runs after the catch has
            // logged the error.
            _fileProtection.UnquarantineFile(file.Id, file.RestoreFolderPath, file.Overwrite);
        }
        catch (Exception error)
        {
            _logger.LogErrorReport(error, "Failed to unquarantine a file");
            error.WithNgReason();
            throw;
        }
        finally
        {
            await PublishHistoryUpdated();
        }
    }

    private async Task DeleteFileFromHistory(FileProtectionCommands.DeleteFileFromHistory file)
    {
        try
        {
            // Here the event is published only when the delete succeeds, since the publish is
            // inside the try block.
            _fileProtectionFeature.DeleteHistoryEntry(file.Id);
            await PublishHistoryUpdated();
        }
        catch (Exception error)
        {
            _logger.LogErrorReport(error, "Failed to delete a file from history");
            error.WithNgReason();
            throw;
        }
    }

    private async Task DeleteQuarantinedFile(FileProtectionCommands.DeleteQuarantinedFile file)
    {
        try
        {
            // Quarantined files are deleted through the service, not the history feature, and the
            // finally block publishes a history event whether or not the delete succeeds.
            _fileProtection.DeleteQuarantinedFile(file.Id);
        }
        catch (Exception error)
        {
            _logger.LogErrorReport(error, "Failed to delete a quarantined file");
            error.WithNgReason();
            throw;
        }
        finally
        {
            await PublishHistoryUpdated();
        }
    }

    private Task StartSystemScan(FileProtectionCommands.StartSystemScan scan)
    {
        try
        {
            // The returned task is already completed, so the command finishes once StartSystemScan
            // returns and does not track how the scan goes afterwards.
            _fileProtection.StartSystemScan(scan.ScanPath);
            return Task.CompletedTask;
        }
        catch (Exception error)
        {
            _logger.LogErrorReport(error, "Failed to start a system scan");
            error.WithNgReason();
            throw;
        }
    }

    private Task StopSystemScan(FileProtectionCommands.StopSystemScan scan)
    {
        try
        {
            // Stopping the scan takes no arguments from the command; the handler completes when
            // the call returns.
            _fileProtection.StopSystemScan();
            return Task.CompletedTask;
        }
        catch (Exception error)
        {
            _logger.LogErrorReport(error, "Failed to stop a system scan");
            error.WithNgReason();
            throw;
        }
    }

    private Task<FileProtectionDailySummary[]> GetDailySummary(FileProtectionCommands.GetFileProtectionDailySummary query)
    {
        try
        {
            _logger.LogDebug("Querying FileProtection daily summary");
            // From and To are forwarded unchanged, so the feature decides how the range boundaries
            // are treated.
            return Task.FromResult(_fileProtectionFeature.GetDailySummaries(query.From, query.To));
        }
        catch (Exception error)
        {
            _logger.LogErrorReport(error, "Failed get malware daily counts");
            error.WithNgReason();
            throw;
        }
    }

    private async Task PublishHistoryUpdated()
    {
        // The event source logs pipes it could not write to and never throws their errors.
        await _events.Publish(new FileHistoryUpdated(),
                FileProtectionException.FromPipeError,
                CancellationToken.None);
    }

    /// <summary>
    /// Mirrors the constructor registrations one for one, queries only where this instance
    /// registered them, and the type arguments must match exactly for each entry to be removed.
    /// </summary>
    public void Dispose()
    {
        // Command handlers are removed without a check, because the constructor added each one
        // unconditionally with Add.
        _commandTarget.Remove<FileProtectionCommands.Start>();
        _commandTarget.Remove<FileProtectionCommands.Stop>();
        _commandTarget.Remove<FileProtectionCommands.ClearHistory>();
        _commandTarget.Remove<FileProtectionCommands.SetDeepScanStatus>();
        _commandTarget.Remove<FileProtectionCommands.UnquarantineFile>();
        _commandTarget.Remove<FileProtectionCommands.DeleteFileFromHistory>();
        _commandTarget.Remove<FileProtectionCommands.DeleteQuarantinedFile>();
        _commandTarget.Remove<FileProtectionCommands.StartSystemScan>();
        _commandTarget.Remove<FileProtectionCommands.StopSystemScan>();
        if (_currentStateRegistered)
            _query.Unregister<FileProtectionCommands.GetCurrentState, bool>();
        if (_historyRegistered)
            _query.Unregister<FileProtectionCommands.GetHistory, FileActivityDetails[]>();
        if (_quarantinedHistoryRegistered)
            _query.Unregister<FileProtectionCommands.GetQuarantinedHistory, FileActivityDetails[]>();
        if (_statisticsRegistered)
            _query.Unregister<FileProtectionCommands.GetFileProtectionStatistics, FileProtectionStatistics>();
        if (_dailySummaryRegistered)
            _query.Unregister<FileProtectionCommands.GetFileProtectionDailySummary, FileProtectionDailySummary[]>();
    }
}
