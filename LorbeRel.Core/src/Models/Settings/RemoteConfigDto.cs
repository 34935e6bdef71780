namespace LorbeRel.Core.Models.Settings;

/// <summary>
/// Remote configuration values, bound from the configuration root. List values arrive as one
/// string each and are parsed by their readers.
/// </summary>
public class RemoteConfigDto
{
    public string AnalyticsEndpoint { get; set; } = string.Empty;

    public string? BlockedEndpoints { get; set; }

    public TimeSpan BugsnagCrashReportingTimeout { get; set; }

    public string DarkWebMonitorAddEmailAddressesUrl { get; set; } = string.Empty;

    public string DarkWebMonitorAssetManagementUrl { get; set; } = string.Empty;

    public string DarkWebMonitorReviewResolveUrl { get; set; } = string.Empty;

    public string DarkWebMonitorSelectPlanUrl { get; set; } = string.Empty;

    public string DarkWebMonitorSettingsUrl { get; set; } = string.Empty;

    public string? ErrorsToIgnoreBugsnag { get; set; }

    public string? ErrorsToIgnoreFendaTo { get; set; }

    public string? ExceptionTypesToIgnoreBugsnag { get; set; }

    public string? ExceptionTypesToIgnoreFendaTo { get; set; }

    public string ExpiredCreditCardActionUrl { get; set; } = string.Empty;

    public uint FendatoWorkerBatchSize { get; set; }

    public bool FendatoWorkerDataCompression { get; set; }

    public string? KnownDateFormats { get; set; }

    public string? KnownMiddayDesignators { get; set; }

    public string? KnownTimeFormats { get; set; }

    public string LoginOrRegisterIssuesUrlLocalized { get; set; } = string.Empty;

    public string LorbeRelDedicatedIpDashboardUrl { get; set; } = string.Empty;

    public string MonitorDarkWebAlertsUrl { get; set; } = string.Empty;

    public string MonitorDarkWebAssetManagementUrl { get; set; } = string.Empty;

    public string MonitorDeprecatedDownloadAppUrl { get; set; } = string.Empty;

    public string MonitorDwmAssetManagementUrl { get; set; } = string.Empty;

    public string MonitorManageSubscriptionUrl { get; set; } = string.Empty;

    public string MonitorNoSubscriptionUrl { get; set; } = string.Empty;

    public string MonitorNoTransactionOrDarkWebAlerstUrl { get; set; } = string.Empty;

    public string MonitorSettingsUrl { get; set; } = string.Empty;

    public string MonitorTransactionAlertsUrl { get; set; } = string.Empty;

    public string MonitorTransactionAndDarkWebAlertsUrl { get; set; } = string.Empty;

    public string MonitorTransactionMonitoringOffUrl { get; set; } = string.Empty;

    public string MonitorTransactionMonitoringUrl { get; set; } = string.Empty;

    public string MonitorUpgradeUrl { get; set; } = string.Empty;

    public int MqttErrorReportingThresholdCount { get; set; }

    public string ReferAFriendFaqLink { get; set; } = string.Empty;

    public string ReferAFriendTermsOfServiceLink { get; set; } = string.Empty;

    public string RestrictedCountryOrNetworkUrlLocalized { get; set; } = string.Empty;

    public string SettingsAutoRenewalTermsUrlLocalized { get; set; } = string.Empty;

    public string SettingsPrivacyPolicyUrlLocalized { get; set; } = string.Empty;

    public string SettingsTermsOfServiceUrlLocalized { get; set; } = string.Empty;

    public string SocialMediaRedirectUrl { get; set; } = string.Empty;

    public string UpsellAndroidAppUrl { get; set; } = string.Empty;

    public string UpsellBrowserExtensionUrl { get; set; } = string.Empty;

    public string UpsellIosAppUrl { get; set; } = string.Empty;
}
