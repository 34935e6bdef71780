/*
 * Lists the keys for the monitor module's user-facing text. The member names group them by screen
 * area: the monitor card, the assessment and status lines, the error banner, settings, the page
 * heading, asset sections, navigation tooltips, the deprecated banner, the digital footprint
 * report and walkthrough, and the premium features modal. The enum holds names only and contains
 * no text or lookup logic.
 */
namespace BrareVan.LorbeRel.Monitor.Enums;
#nullable enable

/// <summary>
/// No member has an explicit value, so each one gets its declaration position counting from zero.
/// Inserting, removing or reordering a member shifts the number of every member after it. This
/// matters wherever the numeric value is stored or compared instead of the name.
/// </summary>
internal enum MonitorTranslationKeys
{
    InstallUpdateText,
    TurnOnText,
    UcpDarkWebMonitorIsOff,
    UcpDarkWebMonitorReviewAndResolve,
    UcpDarkWebMonitorNoLeaksDetected,
    DarkWebMonitorAddAssets,
    MonitorCardTitle,
    MonitorCardSubheadingOff,
    MonitorCardSubheadingOn,
    MonitorCardSubheadingUnresolvedAlerts,
    MonitorCardSubheadingFailedToLoad,
    DarkWebMonitorAssetManagementPendingAssetStatusText,
    MonitorAssessmentTransactionMonitoringOff,
    /// <summary>
    /// Single and multiple variants are separate keys. A caller must choose between this key and
    /// the plural one, as with the leak keys below.
    /// </summary>
    MonitorStatusMultipleSuspiciousTransactionsDetected,
    MonitorStatusSuspiciousTransactionDetected,
    MonitorAssessmentDataExposed,
    MonitorAssessmentBankAccountAtRisk,
    MonitorAssessmentAccountsAtRisk,
    MonitorAssessmentAllClear,
    MonitorStatusLeakDetected,
    MonitorStatusMultipleLeaksDetected,
    MonitorStatusCombinedAlertsDetected,
    MonitorStatusNoLeaksOrTransactionsDetected,
    MonitorStatusGetInstantLeakAlerts,
    MonitorStatusScanTransactionsForFraud,
    MonitorErrorBannerHeading,
    MonitorErrorBannerSubheading,
    MonitorErrorBannerTryAgain,
    MonitorErrorBannerVisitSupportCenter,
    MonitorSettingsSectionHeading,
    MonitorSettingsRowHeading,
    MonitorSettingsRowSubheading,
    MonitorSettingsRowLinkAltText,
    MonitorPageHeadingTitle,
    MonitorPageHeadingUpgradeButtonText,
    MonitorPageHeadingUpgradeButtonAccessibleName,
    TransactionMonitoringAssetsSectionHeading,
    TransactionMonitoringCardBankAccountsLabel,
    TransactionMonitoringLinkBankAccountText,
    TransactionMonitoringAddButtonText,
    MonitorDwmAssetsSectionHeading,
    MonitorDwmAssetsAddButtonText,
    MonitorDwmAssetsEmailsLabel,
    MonitorDwmAssetsNationalIdsLabel,
    MonitorDwmAssetsCreditCardsLabel,
    MonitorDwmAssetsPhonesLabel,
    MonitorAssetCardLockedStateText,
    MonitorAssetCardLockedHintText,
    /// <summary>
    /// The tooltip keys repeat the card subheading states (off, on, unresolved alerts and load
    /// failure) and add a pending-asset state.
    /// </summary>
    MonitorNavigationTooltipOff,
    MonitorNavigationTooltipOn,
    MonitorNavigationTooltipUnresolvedAlerts,
    MonitorNavigationTooltipAssetPending,
    MonitorNavigationTooltipCouldntLoadData,
    MonitorDeprecatedBannerHeading,
    MonitorDeprecatedBannerSubheading,
    MonitorDeprecatedUpdateFailedText,
    MonitorDigitalFootprintHeading,
    MonitorDigitalFootprintGetReportSubheading,
    MonitorDigitalFootprintCheckingSubheading,
    MonitorDigitalFootprintCheckingNotifySubheading,
    MonitorDigitalFootprintReportReadySubheading,
    MonitorDigitalFootprintLockedSubheading,
    MonitorDigitalFootprintFailedSubheading,
    MonitorDigitalFootprintCheckButton,
    MonitorDigitalFootprintTryAgainButton,
    MonitorDigitalFootprintViewButton,
    ButtonTypeName,
    MonitorDigitalFootprintWalkthroughNextButton,
    MonitorDigitalFootprintWalkthroughDiscoverHeader,
    MonitorDigitalFootprintWalkthroughDiscoverDescription,
    MonitorDigitalFootprintWalkthroughRespondHeader,
    MonitorDigitalFootprintWalkthroughRespondDescription,
    MonitorDigitalFootprintWalkthroughLaterButton,
    MonitorDigitalFootprintWalkthroughStartMonitoringButton,
    MonitorDigitalFootprintWalkthroughCatchHeader,
    MonitorDigitalFootprintWalkthroughCatchDescription,
    /// <summary>
    /// Three keys cover the premium features modal's badge, body and title. The closing key that
    /// follows is a plain acknowledgement.
    /// </summary>
    AboutPremiumFeaturesModalBadgeText,
    AboutPremiumFeaturesModalBodyText,
    AboutPremiumFeaturesModalTitleText,
    GotIt,
}
