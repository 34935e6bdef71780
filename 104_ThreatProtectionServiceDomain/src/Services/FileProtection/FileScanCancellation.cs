/*
 * Cancels a running file scan by looking up its entry by scan id in the shared in-scan repository,
 * signalling that entry's cancellation token source and logging the outcome.
 */
using System;
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.Extensions;
using ThreatProtectionService.Core.Interfaces.FileActivity;

namespace ThreatProtectionService.Domain.Services.FileProtection
{
    public class FileScanCancellation : IFileScanCancellation
    {
        private readonly ILogger<FileScanCancellation> _logger;
        private readonly IFilesInScanRepository _filesInScanRepository;

        public FileScanCancellation(ILogger<FileScanCancellation> logger, IFilesInScanRepository filesInScanRepository)
        {
            _logger = logger;
            _filesInScanRepository = filesInScanRepository;
        }

        public bool Cancel(Guid scanId)
        {
            _logger.LogInformationForReport("Cancelling scan {ScanId}", scanId);

            var fileIsScanning = _filesInScanRepository.Get(scanId);
            // Comparing the nullable result with false makes a missing entry, a missing token
            // source or an already cancelled token all fail, so a second cancel of one scan
            // returns false.
            if (fileIsScanning?.CancellationTokenSource?.IsCancellationRequested == false)
            {
                fileIsScanning?.CancellationTokenSource?.Cancel();
                _logger.LogInformationForReport("Cancelling succeeded");

                return true;
            }

            _logger.LogInformationForReport("Cancelling failed");

            return false;
        }
    }
}
