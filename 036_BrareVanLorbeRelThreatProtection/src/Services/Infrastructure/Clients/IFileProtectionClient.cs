using System;
using ThreatProtection.Contracts.FileProtection;
using System.Threading.Tasks;
using BrareVan.LorbeRel.ThreatProtection.Abstractions;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Infrastructure.Interfaces;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Infrastructure.Clients;

public interface IFileProtectionClient
{
    Task<bool> Start(bool deepScanEnabled, bool bastetEnabled);
    Task<bool> Stop();
    Task<bool> IsStarted();
    Task<FileInScanInfo[]> GetNowScanning();
    Task<FileActivityDetails[]> GetHistory(int take, int skip);
    Task ClearHistory();
    Task<bool> CancelScan(Guid scanId);
    Task SetDeepScanStatus(bool enabled);
    Task<int> GetScannedMalwareCount(int daysRange);
}
