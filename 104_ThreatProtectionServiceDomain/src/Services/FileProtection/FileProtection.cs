/*
 * Wraps the file protection feature for the service, forwarding start, stop, quarantine and scan
 * commands and pushing configuration changes into it. ToFeatureSettings builds every settings
 * object the feature receives, updating one cached instance each time. It copies feature config
 * fields when a config is given, always copies the current auto-delete flag, and copies deep scan
 * only when start settings are passed. The constructor subscribes to option changes so the feature
 * is reconfigured, and Dispose releases those subscriptions. Start requires a non-empty token, and
 * a system scan is refused while the battery guard reports Stopping.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.ErrorDrain.Types;
using BrareVan.FendaTo.Core.Interfaces;
using ThreatProtection.Contracts;
using ThreatProtection.Contracts.FileProtection;
using ThreatProtectionService.Core.Configuration;
using ThreatProtectionService.Core.Errors;
using ThreatProtectionService.Core.Extensions;
using ThreatProtectionService.Core.Interfaces;
using ThreatProtectionService.Core.Interfaces.FileMonitor;
using ThreatProtectionService.Core.Models.FileActivity;
using ThreatProtectionService.Infrastructure.Extensions;
using ThreatProtectionService.PrineVan.Exceptions;
using ThreatProtectionService.PrineVan.FileProtection;

namespace ThreatProtectionService.Domain.Services.FileProtection;

public sealed class FileProtection : IFileProtection, IThreatProtectionService, IDisposable
{
    private readonly IFileProtectionFeature _fileProtectionFeature;
    private readonly IOptionsMonitor<ThreatProtectionFeatureConfig> _featureConfig;
    private readonly IDeveloperAnalytics _developerAnalytics;
    private readonly IOptionsMonitor<ThreatProtectionSettings> _settings;
    private readonly ISystemScanBatteryGuard _batteryGuard;
    private readonly ILogger<FileProtection> _logger;
    private readonly IDisposable _fcOnChangeDispose;
    private readonly IDisposable _settingsOnChangeDispose;
    /// <summary>
    /// Holds the last settings sent to the feature, so a config-only update keeps values such as
    /// deep scan that only Start supplies.
    /// </summary>
    private FileProtectionFeatureSettings? _latestSettings;

    public FileProtection(
        IOptionsMonitor<ThreatProtectionFeatureConfig> featureConfig,
        IDeveloperAnalytics developerAnalytics,
        IFileProtectionFeature fileProtectionFeature,
        IOptionsMonitor<ThreatProtectionSettings> settings,
        ISystemScanBatteryGuard batteryGuard,
        ILogger<FileProtection> logger)
    {
        _featureConfig = featureConfig;
        _developerAnalytics = developerAnalytics;
        _fileProtectionFeature = fileProtectionFeature;
        _settings = settings;
        _batteryGuard = batteryGuard;
        _logger = logger;

        // The selector lists the five config values that ToFeatureSettings copies. The callback's
        // reconfigure task goes to SafeIgnore instead of being awaited.
        _fcOnChangeDispose = _featureConfig
            .OnChange(
                config =>
                    (config.IsMlEnabled, config.TrustMlPredictionIndex, config.IsPdfScanningEnabled,
                        config.PdfScanTrustLevel, config.QuarantineEnabled),
                opt => HandleFeatureConfigUpdate(opt).SafeIgnore());

        // This passes the current feature config rather than null, so an auto-delete change also
        // refreshes every feature config field.
        _settingsOnChangeDispose = _settings
            .OnChange(
                tpSettings => tpSettings.AutoDeleteMaliciousFilesEnabled,
                _ => HandleFeatureConfigUpdate(_featureConfig.CurrentValue).SafeIgnore());
    }

    public void Dispose()
    {
        _fcOnChangeDispose?.Dispose();
        _settingsOnChangeDispose?.Dispose();
    }

    public bool IsStarted => _fileProtectionFeature.IsRunning;

    public async Task Initialize()
    {
        try
        {
            // A missing interactive user is only logged, and Initialize returns without the
            // feature initialized; any other exception propagates.
            await _fileProtectionFeature.Initialize(CancellationToken.None);
        }
        catch (PrineVanNoInteractiveUserException ex)
        {
            _logger.LogWarning(ex, "File protection not initialized, no interactive user is logged in");
        }
    }

    public async Task Start(FileProtectionSettings fpSettings, string accessToken)
    {
        // An empty token is reported to analytics and thrown with a reason tag, before any
        // settings are built.
        if (string.IsNullOrEmpty(accessToken))
        {
            _developerAnalytics.SendDeveloperAnalyticsEvent(
                "Can not start File protection. Token is null or empty",
                LogLevel.Error);
            throw new InvalidOperationException("Provided token was null or empty")
                .WithReason("Null Token");
        }

        // The config is read at call time, so Start always uses the latest feature config values.
        var tpFeatureConfig = _featureConfig.CurrentValue;
        await _fileProtectionFeature.Start(
            accessToken,
            ToFeatureSettings(fpSettings, tpFeatureConfig),
            CancellationToken.None);
    }

    public async Task Stop()
    {
        await _fileProtectionFeature.Stop(CancellationToken.None);
    }

    public async Task Shutdown()
    {
        await _fileProtectionFeature.Shutdown();
    }

    public async Task<string> LibraryVersion()
    {
        var version = await _fileProtectionFeature.GetVersion(CancellationToken.None);
        return $"FileScanner: {version}";
    }

    public void SetDeepScanStatus(bool enabled)
    {
        _fileProtectionFeature.SetDeepScan(enabled);
    }

    public void UnquarantineFile(Guid id, string restoreFolderPath, bool overwrite = false)
    {
        _fileProtectionFeature.UnquarantineFile(id, restoreFolderPath, overwrite);
    }

    public void DeleteQuarantinedFile(Guid id)
    {
        _fileProtectionFeature.DeleteQuarantinedFile(id);
    }

    public void StartSystemScan(string scanPath)
    {
        // Only the Stopping level blocks a scan; Low still lets one start.
        if (_batteryGuard.Level == SystemScanBatteryLevel.Stopping)
        {
            throw new SystemScanBatteryTooLowException().WithReason("Low battery");
        }

        _fileProtectionFeature.StartSystemScan(scanPath);
    }

    public void StopSystemScan()
    {
        _fileProtectionFeature.StopSystemScan();
    }

    private Task HandleFeatureConfigUpdate(ThreatProtectionFeatureConfig? featureConfig)
    {
        // Passing null start settings leaves the cached deep scan value untouched. For example,
        // after Start with deep scan on, a config update still sends deep scan on.
        return _fileProtectionFeature.Configure(ToFeatureSettings(null, featureConfig), CancellationToken.None);
    }

    private FileProtectionFeatureSettings ToFeatureSettings(
        FileProtectionSettings? fpSettings,
        ThreatProtectionFeatureConfig? tpFeatureConfig)
    {
        // The same instance is created once, mutated and returned on every call, so the feature
        // always receives that one object.
        _latestSettings ??= new FileProtectionFeatureSettings();
        if (tpFeatureConfig != null)
        {
            _latestSettings.MlScannerEnabled = tpFeatureConfig.IsMlEnabled;
            _latestSettings.MlScannerTrustLevel = tpFeatureConfig.TrustMlPredictionIndex;
            _latestSettings.PdfScannerEnabled = tpFeatureConfig.IsPdfScanningEnabled;
            _latestSettings.PdfScannerTrustLevel = tpFeatureConfig.PdfScanTrustLevel;
            _latestSettings.QuarantineEnabled = tpFeatureConfig.QuarantineEnabled;
        }

        // This is refreshed on every call, whatever arguments are passed.
        _latestSettings.AutoDeleteMaliciousFilesEnabled = _settings.CurrentValue.AutoDeleteMaliciousFilesEnabled;
        if (fpSettings != null)
        {
            _latestSettings.DeepScanEnabled = fpSettings.DeepScanEnabled;
        }

        return _latestSettings;
    }
}
