using CommunityToolkit.Mvvm.Input;
using BrareVan.LorbeRel.ThreatProtection.UI.Models;
using BrareVan.UI.Localization.Extensions;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Notifications;

/// <summary>
/// Content of a system scan warning toast: texts and the optional action button.
/// </summary>
public sealed class SystemScanWarningToastViewModel(
    ThreatProtectionTranslationKeys heading,
    ThreatProtectionTranslationKeys? subHeading,
    IAsyncRelayCommand? actionCommand = null,
    ThreatProtectionTranslationKeys? actionText = null)
{
    public string Heading { get; } = heading.GetEnumValue();
    public string SubHeading { get; } = subHeading?.GetEnumValue() ?? string.Empty;
    public IAsyncRelayCommand? ActionCommand { get; } = actionCommand;
    public string? ActionText { get; } = actionText?.GetEnumValue();
    public bool HasAction => ActionCommand is not null;

    public static SystemScanWarningToastViewModel RealTimeProtectionOff(IAsyncRelayCommand turnOn) =>
        new(ThreatProtectionTranslationKeys.ProtectSystemScanRealTimeProtectionOffToastHeading,
            ThreatProtectionTranslationKeys.ProtectSystemScanRealTimeProtectionOffToastSubHeading,
            turnOn, ThreatProtectionTranslationKeys.ProtectSystemScanRealTimeProtectionOffToastTurnOnButtonText);

    public static SystemScanWarningToastViewModel ScannersOff(IAsyncRelayCommand goToSettings) =>
        new(ThreatProtectionTranslationKeys.ProtectSystemScanScannersOffToastHeading,
            ThreatProtectionTranslationKeys.ProtectSystemScanScannersOffToastSubHeading,
            goToSettings, ThreatProtectionTranslationKeys.ProtectSystemScanScannerOffToastGoToSettingsButtonText);

    public static SystemScanWarningToastViewModel MalwareScannerOff(IAsyncRelayCommand goToSettings) =>
        new(ThreatProtectionTranslationKeys.ProtectSystemScanMalwareScannerOffToastHeading,
            ThreatProtectionTranslationKeys.ProtectSystemScanMalwareScannerOffToastSubHeading,
            goToSettings, ThreatProtectionTranslationKeys.ProtectSystemScanScannerOffToastGoToSettingsButtonText);

    public static SystemScanWarningToastViewModel VulnerabilityScannerOff(IAsyncRelayCommand goToSettings) =>
        new(ThreatProtectionTranslationKeys.ProtectSystemScanVulnerabilityScannerOffToastHeading,
            ThreatProtectionTranslationKeys.ProtectSystemScanVulnerabilityScannerOffToastSubHeading,
            goToSettings, ThreatProtectionTranslationKeys.ProtectSystemScanScannerOffToastGoToSettingsButtonText);

    public static SystemScanWarningToastViewModel NoInternet() =>
        new(ThreatProtectionTranslationKeys.ProtectSystemScanNoInternetToastHeading,
            ThreatProtectionTranslationKeys.ProtectSystemScanNoInternetToastSubHeading);

    public static SystemScanWarningToastViewModel LowBattery() =>
        new(ThreatProtectionTranslationKeys.ProtectSystemScanLowBatteryToastHeading,
            ThreatProtectionTranslationKeys.ProtectSystemScanLowBatteryToastSubHeading);

    public static SystemScanWarningToastViewModel CouldNotStart(IAsyncRelayCommand getHelp) =>
        new(ThreatProtectionTranslationKeys.ProtectSystemScanCouldNotStartToastHeading,
            null,
            getHelp, ThreatProtectionTranslationKeys.ProtectSystemScanCouldNotStartToastGetHelpLinkText);

    public static SystemScanWarningToastViewModel StoppedUnexpectedly() =>
        new(ThreatProtectionTranslationKeys.ProtectSystemScanStoppedUnexpectedlyToastHeading,
            ThreatProtectionTranslationKeys.ProtectSystemScanStoppedUnexpectedlyToastSubHeading);
}
