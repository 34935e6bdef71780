using Microsoft.Extensions.Options;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Initiator;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Settings;
using BrareVan.Infrastructure.Settings;
using BrareVan.Infrastructure.Settings.Configuration;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Shared;
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services;

public interface IThreatProtectionUserSettingsManager : System.ComponentModel.INotifyPropertyChanged
{
    event PropertyChangedEventHandler? PropertyChanged;
    Task OnAfterStartup();
    void Dispose();
    void EnsureInitialized();
    bool ThreatProtectionFeatureEnabled { get; }
    bool MalwareScannerEnabled { get; }
    bool CloudBasedThreatScannerEnabled { get; }
    bool VulnerabilityScannerEnabled { get; }
    bool AdBlockerEnabled { get; }
    bool TrackerBlockerEnabled { get; }
    bool CookieBannerHiderEnabled { get; }
    bool UrlCleanerEnabled { get; }
    bool MaliciousWebsiteBlockerEnabled { get; }
    bool ScamAndFraudAlertEnabled { get; }
    bool HijackedSessionEnabled { get; }
    bool SearchResultsSafetyIndicatorEnabled { get; }
    bool EmailProtectionEnabled { get; }
    bool CryptoWalletAddressCheckerEnabled { get; }
    bool AutoDeleteMaliciousFilesEnabled { get; }
    Task SetThreatProtectionFeatureEnabled(bool value);
    void SetAntiMalwareEnabled(bool value);
    void SetMalwareScannerEnabled(bool value);
    void SetCloudBasedThreatScannerEnabled(bool value);
    void SetVulnerabilityScannerEnabled(bool value);
    Task SetAdAndTrackerBlockerEnabled(bool value);
    Task SetAdBlockerEnabled(bool value);
    Task SetTrackerBlockerScanner(bool value);
    Task SetCookieBannerHiderEnabled(bool value);
    Task SetUrlCleanerEnabled(bool value);
    Task SetAdvancedBrowsingProtectionEnabled(bool value);
    Task SetMaliciousWebsiteBlockerEnabled(bool value);
    Task SetScamAndFraudAlertEnabled(bool value);
    Task SetHijackedSessionEnabled(bool value);
    Task SetSearchResultsSafetyIndicatorEnabled(bool value);
    Task SetEmailProtectionEnabled(bool value);
    Task SetCryptoWalletAddressCheckerEnabled(bool value);
    Task SetAutoDeleteMaliciousFilesEnabled(bool value);
}
