namespace LorbeRel.Resources.Properties;

/// <summary>
/// Navigation tokens are the feature names; addresses point at this machine and keys stay empty
/// until a setting supplies them.
/// </summary>
public static class ConstResources
{
    public const string AdAndTrackerBlockerUriToken = "AdAndTrackerBlocker";
    public const string AdBlockerUriToken = "AdBlocker";
    public const string AdvancedBrowsingProtectionUriToken = "AdvancedBrowsingProtection";
    public const string AntiMalwareUriToken = "AntiMalware";
    public const string MaliciousWebsiteBlockerUriToken = "MaliciousWebsiteBlocker";
    public const string MalwareScannerSettingsUriToken = "MalwareScannerSettings";
    public const string MalwareScannerUriToken = "MalwareScanner";
    public const string ProViewUriToken = "ProView";
    public const string ProtectionActivityUriToken = "ProtectionActivity";
    public const string ScamAndFraudAlertUriToken = "ScamAndFraudAlert";
    public const string ThreatProtectionSettingsUriToken = "ThreatProtectionSettings";
    public const string TrackerBlockerUriToken = "TrackerBlocker";
    public const string VulnerabilityScannerUriToken = "VulnerabilityScanner";

    public const string ConnectionAnalyticsAdapterWgNT = nameof(ConnectionAnalyticsAdapterWgNT);
    public const string ThreatProtectionWebProtectionConfigDefaultValue = "";
    public const string CrashReportingApiKey = "";

    public const string HelpDeskUrl = "http://127.0.0.1/";
    public const string RemoteSettingsLocation = "http://127.0.0.1/";
    public const string LorbeRelPrivacyPolicyUrl = "";
    public const string LorbeRelTermsOfServiceLocalizedUrl = "";
    public const string SmartBearPrivacyUrl = "";
    public const string BrazePrivacyUrl = "";
    public const string MozillaPrivacyUrl = "";
    public const string NotificationPreferencesUrl = "";
}
