/*
 * Runs a MediatR request that decides whether a file gets scanned and, if so, scans it and returns
 * the resulting threat type. A validator checks the zone identifier first. If the file passes, the
 * handler announces the scan start and starts the scan through the adapter. It keeps the scan in
 * the in-scan repository until the results arrive, then announces the end of the scan. The results
 * are turned into a threat type and outcome, which may be changed by a user's delete-or-keep
 * answer, and the activity details are handed to the being-processed repository.
 */
using MediatR;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.Pipes;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.FendaTo.Core.Interfaces;
using ThreatProtection.Contracts.FileProtection;
using ThreatProtection.Contracts.Ipc.Models;
using ThreatProtectionService.Core.Configuration;
using ThreatProtectionService.Core.Extensions;
using ThreatProtectionService.Core.Interfaces.FileActivity;
using ThreatProtectionService.Core.Interfaces.FileScanner;
using ThreatProtectionService.Core.Messages;
using ThreatProtectionService.Domain.Interfaces;

namespace ThreatProtectionService.Domain.Handlers;

public class FileScanCommandHandler : IRequestHandler<FileScanCommand, ThreatType>
{
    private readonly IFileScanningAdapter _fileScanningAdapter;
    private readonly IScanResultInterpreter _scanResultInterpreter;
    private readonly IFileRequiresScanValidator _fileRequiresScanValidator;
    private readonly IFilesInScanRepository _filesInScanRepository;
    private readonly IFilesBeingProcessedRepository _filesBeingProcessedRepository;
    private readonly IFileActivityRepository _fileActivityRepository;
    private readonly ILogger<FileScanCommandHandler> _logger;
    private readonly IEventSource _events;
    private readonly IQuery _query;
    /// <summary>
    /// Read through CurrentValue on each request, so changed feature flags and settings take effect
    /// on the next scan without rebuilding the handler.
    /// </summary>
    private readonly IOptionsMonitor<ThreatProtectionFeatureConfig> _featureConfig;
    private readonly IDeveloperAnalytics _developerAnalytics;
    private readonly IOptionsMonitor<ThreatProtectionSettings> _settings;

    public FileScanCommandHandler(
        IScanResultInterpreter scanResultInterpreter,
        IFileRequiresScanValidator fileRequiresScanValidator,
        IFilesInScanRepository filesInScanRepository,
        IFileActivityRepository fileActivityRepository,
        ILogger<FileScanCommandHandler> logger,
        IFileScanningAdapter fileScanningAdapter,
        IFilesBeingProcessedRepository filesBeingProcessedRepository,
        IEventSource events,
        IQuery query,
        IOptionsMonitor<ThreatProtectionFeatureConfig> featureConfig,
        IDeveloperAnalytics developerAnalytics,
        IOptionsMonitor<ThreatProtectionSettings> settings)
    {
        _fileScanningAdapter = fileScanningAdapter;
        _scanResultInterpreter = scanResultInterpreter;
        _fileRequiresScanValidator = fileRequiresScanValidator;
        _filesInScanRepository = filesInScanRepository;
        _filesBeingProcessedRepository = filesBeingProcessedRepository;
        _fileActivityRepository = fileActivityRepository;
        _logger = logger;
        _events = events;
        _query = query;
        _featureConfig = featureConfig;
        _developerAnalytics = developerAnalytics;
        _settings = settings;
    }

    public async Task<ThreatType> Handle(FileScanCommand request, CancellationToken cancellationToken)
    {
        // Throwing here, before anything is published or stored, means a cancelled request leaves
        // no in-scan entry behind.
        cancellationToken.ThrowIfCancellationRequested();

        _logger.LogDebug("Zone Id: [{ZoneIdentifier}], Path: [{FilePath}], Source: [{FileSource}]", request.ZoneIdentifier, request.FilePath, request.FileSource);

        // Only the zone identifier decides whether a scan happens; a false result skips straight
        // to the warning and an Unknown result.
        if (_fileRequiresScanValidator.Validate(request.ZoneIdentifier))
        {
            _logger.LogDebug("Scan started: {FilePath}", request.FilePath);

            // Published with CancellationToken.None, so this announcement does not depend on the
            // request's token.
            _events.Publish(
                    new FileScanInfo
                    {
                        FileActivityType = FileActivityEventType.ScanStarted,
                        FilePath = request.FilePath,
                    },
                    CancellationToken.None)
                .ConfigureAwait(false);

            // The returned value becomes the scan id, which keys the in-scan entry and is later
            // stored in the activity details.
            var scanId = _fileScanningAdapter.ScanAsync(request.FilePath, request.FileSource);
            // The entry owns its own CancellationTokenSource, and that token, not the request's,
            // governs the wait for results below.
            var scanInfo = new FileInScanInfo
            {
                Id = scanId,
                FilePath = request.FilePath,
                FileOrigin = request.FileSource,
                ScanDate = DateTime.UtcNow,
                CancellationTokenSource = new CancellationTokenSource(),
            };
            _filesInScanRepository.Add(scanInfo);

            ScanResult[] results;
            Guid appScanId;
            try
            {
                (results, appScanId) = await _fileScanningAdapter.GetResultAsync(scanId, scanInfo.CancellationTokenSource.Token);

                foreach (var scanResult in results)
                {
                    // Entries with a blank file name are only reported to developer analytics,
                    // with the status cast to int; they stay in the results.
                    if (string.IsNullOrWhiteSpace(scanResult.FileName))
                    {
                        _developerAnalytics.SendDeveloperAnalyticsEvent($"Fetched ScanResult is empty", LogLevel.Error, (int)scanResult.Status);
                    }
                }
            }
            catch (OperationCanceledException)
            {
                // After cancellation a single Canceled result is built from the path, for example
                // "C:\dl\a.exe" gives the file name "a.exe", and a path ending in a separator
                // gives an empty name that triggers the check below.
                var scanResult = new ScanResult
                {
                    Details = new ScanDetails
                    {
                        UserMessage = "Scan canceled",
                    },
                    Path = scanInfo.FilePath,
                    FileName = Path.GetFileName(scanInfo.FilePath),
                    Status = ScanStatus.Canceled,
                };

                if (string.IsNullOrWhiteSpace(scanResult.FileName))
                {
                    _developerAnalytics.SendDeveloperAnalyticsEvent($"New Filename is empty", LogLevel.Error, (int)scanResult.Status);
                }
                results = new[] { scanResult };
                // There is no app-side scan id for a cancelled scan, so Guid.Empty is recorded.
                appScanId = Guid.Empty;
            }

            // Removal happens after both the success and cancellation paths, so the entry lives
            // exactly as long as the wait.
            _filesInScanRepository.Remove(scanInfo.Id);
            // Unlike the start event, this one is published with the request's token.
            _events.Publish(
                    new FileScanInfo
                    {
                        FileActivityType = FileActivityEventType.ScanFinished,
                        FilePath = request.FilePath,
                    },
                    cancellationToken)
                .ConfigureAwait(false);

            _logger.LogDebug(
                "Scan ended. AppScanId: {AppScanId}, Result object: {ResultJson}",
                appScanId,
                results.SerializeObject());

            // The interpreter reduces the whole result array to one threat type and one scan
            // outcome.
            var (threatType, scanOutcome) = _scanResultInterpreter.ProcessResult(results);

            var fileActivityDetails = new FileActivityDetails(scanId, request.FilePath, request.FileSource, DateTime.UtcNow, results, appScanId, threatType, scanOutcome);
            // All three conditions must hold; with the prompt feature on, auto-delete off and a
            // Malicious result the user is asked, but if auto-delete is on the interpreted threat
            // type is returned unchanged.
            if (_featureConfig.CurrentValue.IsDeleteMaliciousFilesUserPromptEnabled &&
                    !_settings.CurrentValue.AutoDeleteMaliciousFilesEnabled &&
                    threatType == ThreatType.Malicious)
            {
                // Override reported action since the actual remediation action is determined by the user.
                fileActivityDetails.Action = FileAction.Quarantine;
                // Only this prompt path writes to the file activity repository.
                _fileActivityRepository.Add(fileActivityDetails);

                // Send delete malware confirmation request only when the user has the choice to delete the file and when
                // the file was detected as malicious by the service.
                try
                {
                    _logger.LogInformation("Sending delete malware confirmation request");
                    var fileScanInfo = new FileScanInfo()
                    {
                        FilePath = request.FilePath,
                        FileActivityType = FileActivityEventType.DeleteFileConfirmation,
                        ScanDate = fileActivityDetails.ScanDate,
                    };

                    // Wait 1 day before timing out and assuming default malware choice.
                    var confirmationResponse = await _query.Query<
                            FileScanInfo,
                            DeleteFileConfirmationResponse>(
                            fileScanInfo,
                            new QueryOptions(TimeSpan.FromDays(1)),
                            cancellationToken);

                    // Only KeepFile downgrades the result to Unknown; any other answer leaves it
                    // Malicious.
                    if (confirmationResponse.UserChoice == MalwareUserChoice.KeepFile)
                    {
                        threatType = ThreatType.Unknown;
                    }
                }
                catch (PipeException e)
                {
                    _logger.LogError(e, "Failed to get delete malware confirmation response");
                    // A failed pipe query keeps the file treated as malicious.
                    threatType = ThreatType.Malicious;
                }
            }

            // Every scanned file reaches this line, including cancelled scans and files kept by
            // the user.
            _filesBeingProcessedRepository.Add(fileActivityDetails);
            return threatType;
        }
        // No events are published and nothing is recorded for files that fail validation.
        _logger.LogWarning("File did not meet validation requirements: Zone identifier is [{ZoneIdentifier}] and file source [{FileSource}]", request.ZoneIdentifier, request.FileSource);
        return ThreatType.Unknown;
    }
}
