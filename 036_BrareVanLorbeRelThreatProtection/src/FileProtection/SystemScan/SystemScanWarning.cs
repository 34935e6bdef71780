/*
 * Defines the fixed set of system-scan warnings. Each one pairs the notification id used to show,
 * replace and close its toast with the names sent to analytics.
 */
namespace BrareVan.LorbeRel.ThreatProtection.UI.FileProtection.SystemScan;

/// <summary>
/// FormReference is the screen reported when the toast is shown and defaults to protect_screen.
/// Because this is a record, two warnings with the same three values compare equal.
/// </summary>
internal sealed record SystemScanWarning(string ToastId, string AnalyticsName, string FormReference = "protect_screen")
{
    public static readonly SystemScanWarning RealTimeProtectionOff
        = new("SystemScanRealTimeProtectionOffToast", "protect_realtime_protection_off_toast");

    public static readonly SystemScanWarning ScannersOff
        = new("SystemScanScannersOffToast", "protect_malware_and_vulnerability_scanner_off_toast");

    public static readonly SystemScanWarning MalwareScannerOff
        = new("SystemScanMalwareScannerOffToast", "protect_malware_scanner_off_toast");

    public static readonly SystemScanWarning VulnerabilityScannerOff
        = new("SystemScanVulnerabilityScannerOffToast", "protect_vulnerability_scanner_off_toast");

    public static readonly SystemScanWarning NoInternet
        = new("SystemScanNoInternetToast", "protect_no_internet_toast");

    public static readonly SystemScanWarning LowBattery
        = new("SystemScanLowBatteryToast", "protect_battery_too_low_toast");

    public static readonly SystemScanWarning CouldNotStart
        = new("SystemScanCouldNotStartToast", "protect_scan_failed_to_start_toast");

    /// <summary>
    /// This warning and StoppedForLowBattery pass an empty form reference instead of the default.
    /// </summary>
    public static readonly SystemScanWarning LowBatteryWarning
        = new("SystemScanLowBatteryWarningToast", "protect_low_battery_warning_toast", string.Empty);

    public static readonly SystemScanWarning StoppedForLowBattery
        = new("SystemScanStoppedForLowBatteryToast", "protect_scan_stopped_battery_toast", string.Empty);

    public static readonly SystemScanWarning StoppedUnexpectedly
        = new("SystemScanStoppedUnexpectedlyToast", "protect_scan_stopped_unexpectedly_toast");
}
