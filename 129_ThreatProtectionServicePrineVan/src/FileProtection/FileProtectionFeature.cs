using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.FendaTo.Core.Interfaces;
using BrareVan.LorbeRel.Infrastructure.States;
using ThreatProtection.Contracts.FileProtection;
using ThreatProtectionService.Core.Models.Settings;
using ThreatProtectionService.Infrastructure;
using ThreatProtectionService.PrineVan.Configuration;
using PrineVanSDK = PrineVan;

namespace ThreatProtectionService.PrineVan.FileProtection;

/// <summary>
/// File protection on the engine: the callbacks go to IFileProtectionCallbackHandler, history and quarantine are
/// read from the engine's own records.
/// </summary>
public sealed class FileProtectionFeature
    : PrineVanFeatureBase<PrineVanSDK.FileProtection, FileProtectionFeatureSettings>, IFileProtectionFeature
{
    private const string DriverName = "parlano";
    private const string DriverAltitude = "328010";

    private readonly IPrineVanManager _manager;
    private readonly IFileProtectionCallbackHandler _callbacks;
    private readonly ISystemScanStatusTracker _systemScan;
    private readonly IPrineVanFeatureStateRegistry _featureStates;

    public FileProtectionFeature(IPrineVanManager manager,
        IFileProtectionCallbackHandler callbacks,
        ISystemScanStatusTracker systemScan,
        IPrineVanFeatureStateRegistry featureStates,
        IDeveloperAnalytics developerAnalytics,
        IStateRegistry stateRegistry,
        ILogger<FileProtectionFeature> log)
        : base(manager, log, stateRegistry, developerAnalytics)
    {
        _manager = manager;
        _callbacks = callbacks;
        _systemScan = systemScan;
        _featureStates = featureStates;
    }

    protected override string StateKey => "tp.FileProtection.PrineVan";

    public Task Start(string accessToken, FileProtectionFeatureSettings settings, CancellationToken ct)
    {
        _manager.Guardian.SetApiToken(accessToken);
        return Start(settings, ct);
    }

    protected override Task<string> GetVersion(PrineVanSDK.Version guardian) => Task.FromResult(guardian.ScanLibrary);

    protected override Task<PrineVanSDK.FileProtection> OnInitialize(PrineVanSDK.PrineVan guardian)
    {
        var feature = guardian.EnableFileProtection(PrineVanPaths.QuarantinePath, DriverName, DriverAltitude, true);
        feature.OnScanStart = _callbacks.OnScanStart;
        feature.OnMalwareDetected = _callbacks.OnMalwareDetected;
        feature.OnMalwareDeleted = _callbacks.OnMalwareDeleted;
        feature.OnScanEnd = _callbacks.OnScanEnd;
        feature.OnSystemScanProgress = _callbacks.OnSystemScanProgress;
        feature.OnSystemScanCompleted = _callbacks.OnSystemScanCompleted;
        feature.InstallFileSystemDriver();
        return Task.FromResult(feature);
    }

    protected override Task OnDisable(PrineVanSDK.FileProtection feature)
    {
        feature.Disable();
        return Task.CompletedTask;
    }

    protected override Task OnStart(PrineVanSDK.FileProtection feature, FileProtectionFeatureSettings settings)
    {
        Apply(feature, settings);
        feature.Start();
        _featureStates.SetMalwareScanner(true);
        return Task.CompletedTask;
    }

    protected override Task OnStop(PrineVanSDK.FileProtection feature)
    {
        feature.Stop();
        _callbacks.Reset();
        _featureStates.SetMalwareScanner(false);
        return Task.CompletedTask;
    }

    protected override Task OnSettingsChanged(PrineVanSDK.FileProtection feature, FileProtectionFeatureSettings settings)
    {
        Apply(feature, settings);
        return Task.CompletedTask;
    }

    private void Apply(PrineVanSDK.FileProtection feature, FileProtectionFeatureSettings settings)
    {
        feature.EnableScanner(PrineVanSDK.Scanner.Ml, settings.MlScannerEnabled);
        feature.TrustMl = ToTrustLevel(settings.MlScannerTrustLevel);
        feature.EnableScanner(PrineVanSDK.Scanner.Pdf, settings.PdfScannerEnabled);
        feature.TrustPdf = ToTrustLevel(settings.PdfScannerTrustLevel);
        feature.AllowFileUpload(settings.DeepScanEnabled);
        _featureStates.SetCloudBasedThreatScanner(settings.DeepScanEnabled);
        _callbacks.QuarantineEnabled = settings.QuarantineEnabled;
        _callbacks.AutoDeleteMaliciousFileEnabled = settings.AutoDeleteMaliciousFilesEnabled;
    }

    private static PrineVanSDK.ScannerTrustLevel ToTrustLevel(MlTrustIndex index) => index switch
    {
        MlTrustIndex.ActiveMode => PrineVanSDK.ScannerTrustLevel.TrustCleanAndMaliciousResult,
        MlTrustIndex.ActiveModeForCleanFiles => PrineVanSDK.ScannerTrustLevel.TrustCleanResult,
        MlTrustIndex.ActiveModeForMalwareFilesOnly => PrineVanSDK.ScannerTrustLevel.TrustMaliciousResult,
        _ => PrineVanSDK.ScannerTrustLevel.DontTrust
    };

    public void SetDeepScan(bool enabled)
    {
        if (Settings is not null)
        {
            Settings.DeepScanEnabled = enabled;
        }

        GetFeatureOrThrow().AllowFileUpload(enabled);
        _featureStates.SetCloudBasedThreatScanner(enabled);
    }

    public void UnquarantineFile(Guid id, string restoreFolderPath, bool overwrite) =>
        GetFeatureOrThrow().UnquarantineFile(id, restoreFolderPath ?? string.Empty, overwrite);

    public void DeleteQuarantinedFile(Guid id) => GetFeatureOrThrow().MaliciousFiles.Delete(id);

    public void DeleteHistoryEntry(Guid id) => GetFeatureOrThrow().HistoryDeleteById(id);

    public void ClearHistoryKeepingQuarantined()
    {
        var feature = GetFeatureOrThrow();
        var quarantined = feature.ListQuarantinedFiles().data
            .Where(file => file.State == PrineVanSDK.QuarantinedFileState.Quarantined)
            .Select(file => file.UUID)
            .ToHashSet();
        var entries = feature.HistoryQuery(PrineVanSDK.FileProtectionScanEntryFilter.All, int.MaxValue, 0).ScanEntries;
        foreach (var entry in entries.Where(entry => !quarantined.Contains(entry.Id)))
        {
            feature.HistoryDeleteById(entry.Id);
        }
    }

    public void StartSystemScan(string? scanPath) => _systemScan.Start(() => GetFeatureOrThrow().StartSystemScan(scanPath));

    public void StopSystemScan() => _systemScan.Stop(() => GetFeatureOrThrow().CancelSystemScan());

    public FileActivityDetails[] GetMalwareHistory(int take, int skip) =>
        Page(GetFeatureOrThrow().MaliciousFiles.Query(PrineVanSDK.FileProtectionScanEntryFilter.All, int.MaxValue, 0), take, skip);

    public FileActivityDetails[] GetQuarantinedMalwareHistory(int take, int skip) =>
        Page(GetFeatureOrThrow().MaliciousFiles.Query(
            PrineVanSDK.FileProtectionScanEntryFilter.All with { MaliciousAction = PrineVanSDK.MaliciousAction.QuarantineOnly },
            int.MaxValue, 0), take, skip);

    public int GetScannedMalwareCount(int daysRange)
    {
        var filter = daysRange > 0
            ? PrineVanSDK.FileProtectionScanEntryFilter.All with { From = DateTime.UtcNow.AddDays(-daysRange) }
            : PrineVanSDK.FileProtectionScanEntryFilter.All;
        return (int)GetFeatureOrThrow().MaliciousFiles.Query(filter, int.MaxValue, 0).RecordsCount;
    }

    public int GetQuarantinedMalwareCount() =>
        GetFeatureOrThrow().ListQuarantinedFiles().data.Count(file => file.State == PrineVanSDK.QuarantinedFileState.Quarantined);

    public FileProtectionDailySummary[] GetDailySummaries(DateTime from, DateTime to) =>
        GetFeatureOrThrow().StatsGetHourlyDetectedCount(from, to, PrineVanSDK.ScanStatus.Malware).ToDailySummaries();

    private static FileActivityDetails[] Page(PrineVanSDK.FileProtectionQueryResult result, int take, int skip) =>
        result.ScanEntries.OrderByDescending(entry => entry.Timestamp).Skip(skip).Take(take).ToFileActivityDetails();
}
