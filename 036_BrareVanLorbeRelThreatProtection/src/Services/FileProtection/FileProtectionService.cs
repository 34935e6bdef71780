/*
 * Gives the UI access to the file protection client: running state, files being scanned, paged
 * history, clearing history, cancelling a scan and the malware count for a day range. The two list
 * queries return empty arrays when the threat protection pipe server is unavailable; otherwise
 * they run the client call on the thread pool through Task.Run. The other methods call the client
 * directly, without the availability check.
 */
using System;
using System.Threading.Tasks;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Infrastructure.Clients;
using LorbeRel.Core;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.FileProtection;

internal class FileProtectionService : IFileProtectionService
{
    private readonly IFileProtectionClient _fileProtectionClient;

    public FileProtectionService(IFileProtectionClient fileProtectionClient)
    {
        _fileProtectionClient = fileProtectionClient;
    }

    public async Task<bool> FileProtectionIsRunning()
    {
        return await _fileProtectionClient.IsStarted();
    }

    public async Task<FileInScanInfo[]> GetNowScanning()
    {
        // Checking availability first gives an empty result instead of a pipe call while the
        // server is down.
        if (!PipeServerNames.ThreatProtectionServiceServer.IsAvailable())
        {
            return Array.Empty<FileInScanInfo>();
        }

        return await Task.Run(_fileProtectionClient.GetNowScanning);
    }

    public async Task<FileActivityDetails[]> GetHistory(int take, int skip)
    {
        if (!PipeServerNames.ThreatProtectionServiceServer.IsAvailable())
        {
            return Array.Empty<FileActivityDetails>();
        }

        return await Task.Run(() => _fileProtectionClient.GetHistory(take, skip));
    }

    public async Task ClearFileHistory()
    {
        await _fileProtectionClient.ClearHistory();
    }

    public async Task CancelScan(Guid scanId)
    {
        await _fileProtectionClient.CancelScan(scanId);
    }

    public async Task<int> GetScannedMalwareCount(int daysRange)
    {
        return await _fileProtectionClient.GetScannedMalwareCount(daysRange);
    }
}
