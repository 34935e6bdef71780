/*
 * Exposes file-protection control and queries by forwarding each call unchanged to an
 * IFileProtectionIpcClient and awaiting its result, with no validation, caching or error handling
 * of its own.
 */
using System;
using ThreatProtection.Contracts.FileProtection;
using System.Threading.Tasks;
using BrareVan.LorbeRel.ThreatProtection.Abstractions;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Infrastructure.Interfaces;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Infrastructure.Clients;

internal class FileProtectionClient : IFileProtectionClient
{
    /// <summary>
    /// This is the only dependency, and every method delegates to it, so return values and
    /// exceptions from the IPC layer reach callers as they are.
    /// </summary>
    private readonly IFileProtectionIpcClient _ipcClient;
    
    public FileProtectionClient(IFileProtectionIpcClient ipcClient)
    {
        _ipcClient = ipcClient;
    }
    
    public async Task<bool> Start(bool deepScanEnabled, bool bastetEnabled)
    {
        return await _ipcClient.Start(deepScanEnabled, bastetEnabled);
    }
    
    public async Task<bool> Stop()
    {
        return await _ipcClient.Stop();
    }
    
    public async Task<bool> IsStarted()
    {
        return await _ipcClient.IsStarted();
    }
    
    public async Task<FileInScanInfo[]> GetNowScanning()
    {
        return await _ipcClient.GetNowScanning();
    }

    /// <summary>
    /// take and skip are passed through without checks, so any bound on them, or the handling of
    /// negative values, is left to the IPC client.
    /// </summary>
    public async Task<FileActivityDetails[]> GetHistory(int take, int skip)
    {
        return await _ipcClient.GetHistory(take, skip);
    }

    public async Task ClearHistory()
    {
        await _ipcClient.ClearHistory();
    }

    public async Task<bool> CancelScan(Guid scanId)
    {
        return await _ipcClient.CancelScan(scanId);
    }

    public async Task SetDeepScanStatus(bool enabled)
    {
        await _ipcClient.SetDeepScanStatus(enabled);
    }

    /// <summary>
    /// daysRange is forwarded as given, so how it limits the count is decided entirely by the IPC
    /// client.
    /// </summary>
    public async Task<int> GetScannedMalwareCount(int daysRange)
    {
        return await _ipcClient.GetScannedMalwareCount(daysRange);
    }
}
