namespace BrareVan.LorbeRel.ThreatProtection.UI.Common;

/// <summary>
/// Contains automation ids for the Threat Protection UI, used to uniquely identify UI elements of the Threat Protection WPF application window.
/// </summary>
public static class AutomationIds
{
    /// <summary>
    /// Threat Protection block suspicious activity button
    /// </summary>
    public const string ThreatProtectionActivityListBlockButton = nameof(ThreatProtectionActivityListBlockButton);
    /// <summary>
    /// Threat Protection allow suspicious activity button
    /// </summary>
    public const string ThreatProtectionActivityListAllowButton = nameof(ThreatProtectionActivityListAllowButton);
    /// <summary>
    /// Threat Protection cancel scanning button
    /// </summary>
    public const string ThreatProtectionCancelScanning = nameof(ThreatProtectionCancelScanning);
    /// <summary>
    /// Threat Protection Dns Filtering Switch
    /// </summary>
    public const string ThreatProtectionDnsFilteringSwitch = nameof(ThreatProtectionDnsFilteringSwitch);

    #region Dashboard

    /// <summary>
    /// Threat protection dashboard container
    /// </summary>
    public const string ThreatProtectionDashboardContainer = nameof(ThreatProtectionDashboardContainer);

    /// <summary>
    /// Threat protection dashboard off icon.
    /// </summary>
    public const string ThreatProtectionDashboardOffIcon = nameof(ThreatProtectionDashboardOffIcon);

    /// <summary>
    /// Threat protection dashboard on icon.
    /// </summary>
    public const string ThreatProtectionDashboardOnIcon = nameof(ThreatProtectionDashboardOnIcon);

    /// <summary>
    ///  Threat protection dashboard information icon.
    /// </summary>
    public const string ThreatProtectionDashboardInfoIcon = nameof(ThreatProtectionDashboardInfoIcon);

    /// <summary>
    /// Threat protection dashboard text block
    /// </summary>
    public const string ThreatProtectionDashboardTitleBlock = nameof(ThreatProtectionDashboardTitleBlock);

    /// <summary>
    /// Threat protection dashboard "turn on" button
    /// </summary>
    public const string ThreatProtectionDashboardTurnOn = nameof(ThreatProtectionDashboardTurnOn);

    /// <summary>
    /// Threat protection dashboard "manage" button
    /// </summary>
    public const string ThreatProtectionDashboardManage = nameof(ThreatProtectionDashboardManage);

    /// <summary>
    /// Threat protection dashboard threats detected info text
    /// </summary>
    public const string ThreatProtectionDashboardThreatsDetectedInfoText = nameof(ThreatProtectionDashboardThreatsDetectedInfoText);

    /// <summary>
    /// Threat protection dashboard Malicious files card
    /// </summary>
    public const string ThreatProtectionDashboardMaliciousFilesCard = nameof(ThreatProtectionDashboardMaliciousFilesCard);

    /// <summary>
    /// Threat protection dashboard Vulnerabilities card
    /// </summary>
    public const string ThreatProtectionDashboardVulnerabilitiesCard = nameof(ThreatProtectionDashboardVulnerabilitiesCard);

    /// <summary>
    /// Threat protection dashboard Ads and Trackers card
    /// </summary>
    public const string ThreatProtectionDashboardAdsAndTrackersCard = nameof(ThreatProtectionDashboardAdsAndTrackersCard);

    #endregion Dashboard

    #region Anti-Malware

    /// <summary>
    /// Anti-malware turn on button
    /// </summary>
    public const string AntiMalwareTurnOnButton = nameof(AntiMalwareTurnOnButton);

    /// <summary>
    /// Anti-malware manage button
    /// </summary>
    public const string AntiMalwareManageButton = nameof(AntiMalwareManageButton);

    /// <summary>
    /// Anti-malware vulnerability scanner "check now" button
    /// </summary>
    public const string VulnerabilityScannerCheckNowButton = nameof(VulnerabilityScannerCheckNowButton);

    /// <summary>
    /// Anti-malware vulnerability scanner "learn more" button
    /// </summary>
    public const string AntiMalwareVulnerabilityScannerLearnMoreButton = nameof(AntiMalwareVulnerabilityScannerLearnMoreButton);

    /// <summary>
    /// Anti-malware vulnerability scanner "learn more" button off screen
    /// </summary>
    public const string AntiMalwareVulnerabilityScannerOffScreenLearnMore = nameof(AntiMalwareVulnerabilityScannerOffScreenLearnMore);

    /// <summary>
    /// Anti-malware malware scanner "learn more" off screen button
    /// </summary>
    public const string AntiMalwareMalwareScannerOffScreenLearnMore = nameof(AntiMalwareMalwareScannerOffScreenLearnMore);

    /// <summary>
    /// Anti-malware cloud based threat scanning protection "learn more" off screen button
    /// </summary>
    public const string AntiMalwareCloudBasedThreatScannerOffScreenLearnMore = nameof(AntiMalwareCloudBasedThreatScannerOffScreenLearnMore);

    /// <summary>
    /// Anti-malware vulnerability scanner switch
    /// </summary>
    public const string VulnerabilityScannerSwitch = nameof(VulnerabilityScannerSwitch);

    /// <summary>
    /// Anti-malware toggle cloud based threat protection
    /// </summary>
    public const string AntiMalwareToggleCloudBasedThreatProtection = nameof(AntiMalwareToggleCloudBasedThreatProtection);

    /// <summary>
    /// Anti-malware turn on or off in the tray icon
    /// </summary>
    public const string AntiMalwareTrayToggle = nameof(AntiMalwareTrayToggle);

    #endregion Anti-Malware

    #region AdvancedBrowsingProtection

    /// <summary>
    /// Advanced browsing protection turn on button
    /// </summary>
    public const string AdvancedBrowsingProtectionTurnOnButton = nameof(AdvancedBrowsingProtectionTurnOnButton);

    /// <summary>
    /// Advanced browsing protection manage button
    /// </summary>
    public const string AdvancedBrowsingProtectionManageButton = nameof(AdvancedBrowsingProtectionManageButton);

    /// <summary>
    /// Ad and tracker blocker turn on button
    /// </summary>
    public const string AdAndTrackerBlockerTurnOnButton = nameof(AdAndTrackerBlockerTurnOnButton);

    /// <summary>
    /// Ad and tracker blocker manage button
    /// </summary>
    public const string AdAndTrackerBlockerManageButton = nameof(AdAndTrackerBlockerManageButton);

    /// <summary>
    /// Advanced browsing protection "malicious website blocker" button
    /// </summary>
    public const string AdvancedBrowsingProtectionMaliciousWebsiteBlockerLearnMore = nameof(AdvancedBrowsingProtectionMaliciousWebsiteBlockerLearnMore);

    /// <summary>
    /// Advanced browsing protection "scam and fraud alert" button
    /// </summary>
    public const string AdvancedBrowsingProtectionScamAndFraudAlertLearnMore = nameof(AdvancedBrowsingProtectionScamAndFraudAlertLearnMore);

    /// <summary>
    /// Advanced browsing protection "search results safety indicator" button
    /// </summary>
    public const string AdvancedBrowsingProtectionSearchResultsSafetyIndicatorLearnMore = nameof(AdvancedBrowsingProtectionSearchResultsSafetyIndicatorLearnMore);

    /// <summary>
    /// Advanced browsing protection "resume/pause" button
    /// </summary>
    public const string AdvancedBrowsingProtectionResumePause = nameof(AdvancedBrowsingProtectionResumePause);

    /// <summary>
    /// Advanced browsing protection turn on or off in the tray icon
    /// </summary>
    public const string AdvancedBrowsingProtectionTrayToggle = nameof(AdvancedBrowsingProtectionTrayToggle);

    /// <summary>
    /// Ad blocker learn more
    /// </summary>
    public const string AdAndTrackerBlockerAdBlockerLearnMore = nameof(AdAndTrackerBlockerAdBlockerLearnMore);

    /// <summary>
    /// Tracker blocker learn more
    /// </summary>
    public const string AdAndTrackerBlockerTrackerBlockerLearnMore = nameof(AdAndTrackerBlockerTrackerBlockerLearnMore);

    /// <summary>
    /// Url cleaner learn more
    /// </summary>
    public const string AdAndTrackerBlockerUrlCleanerLearnMore = nameof(AdAndTrackerBlockerUrlCleanerLearnMore);

    /// <summary>
    /// Ad and tracker blocker turn on or off in the tray icon
    /// </summary>
    public const string AdAndTrackerBlockerTrayToggle = nameof(AdAndTrackerBlockerTrayToggle);

    /// <summary>
    /// Ad and tracker blocker "resume/pause" button
    /// </summary>
    public const string AdAndTrackerBlockerResumePause = nameof(AdAndTrackerBlockerResumePause);

    #endregion AdvancedBrowsingProtection

    /// <summary>
    /// Threat Protection report button
    /// </summary>
    public const string ThreatProtectionReportIssueButton = nameof(ThreatProtectionReportIssueButton);

    /// <summary>
    /// Toggle threat protection express onboarding toggle
    /// </summary>
    public const string ExpressOnboardingThreatProtectionToggle = nameof(ExpressOnboardingThreatProtectionToggle);
}
