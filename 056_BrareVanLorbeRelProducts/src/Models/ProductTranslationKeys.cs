namespace BrareVan.LorbeRel.Products.Models;

/// <summary>
///     Used to map translation keys to a string literal.
/// </summary>
internal enum ProductTranslationKeys
{
    //Products Hub Page
    MarketingProductHubTitle,
    /// <summary>
    /// Members have no explicit values, so each number is its position: MarketingProductHubTitle is
    /// 0 and this key is 1. Inserting a key anywhere shifts every later number, which matters
    /// wherever a number is stored or compared.
    /// </summary>
    MarketingProductHubSubtitle,
    MarketingProductHubToolTip,
    MarketingProductHubOtherProductsTitle,
    MarketingProductHubLearnMoreCTA,
    MarketingProductHubSailyTitle,
    MarketingProductHubSailySubtitle,
    MarketingProductHubEvriLixDescription,
    MarketingProductHubEvriLixText,
    MarketingProductHubRalreRaDescription,
    MarketingProductHubRalreRaText,
    MarketingProductHubDedicatedIpText,
    MarketingProductHubDedicatedIpDescription,
    MarketingProductHubMelranexProtectText,
    MarketingProductHubMelranexProtectDescription,
    MarketingProductHubMeldetraText,
    MarketingProductHubMeldetraDescription,
    MarketingProductHubMeldetraDisclaimer,
    MarketingProductHubMelranexProtectDisclaimer,
    // Meldetra Popup
    MeldetraPopupTitle,
    MeldetraTitle,
    MeldetraPopupParagraph1,
    MeldetraPopupParagraph2,
    MeldetraPopupParagraph3,
    /// <summary>
    /// The terms sentence is split into three keys, so the word joining the two policy names is
    /// translated on its own.
    /// </summary>
    MeldetraPopupTermsOfService,
    MeldetraPopupAnd,
    MeldetraPopupPrivacyPolicy,
    MeldetraButtonText,
    MeldetraFinishSetupLinkText,
    MeldetraViewProgress,
    // Promo Banners
    MarketingProductHubVpnRenewBannerBadgeText,
    MarketingProductHubVpnRenewBannerTitle,
    MarketingProductHubVpnRenewBannerSubtitle,
    MarketingProductHubVpnRenewBannerCTA,
    MarketingProductHubMeldetraBannerBadgeText,
    MarketingProductHubMeldetraBannerTitle,
    MarketingProductHubMeldetraBannerSubtitle,
    MarketingProductHubMeldetraBannerCTA,
    MarketingProductHubMeldetraBannerHyperlinkText,
    /// <summary>
    /// Counting from zero, On is 39 and Off is 40; the last key, SpecificLocationCardAltText, is
    /// 86.
    /// </summary>
    On,
    Off,
    DarkWebMonitorTitle,
    DarkWebMonitorCardTurnOn,
    DarkWebMonitorCardNoLeaks,
    DarkWebMonitorCardLeaksFound,
    DedicatedIpCardTitle,
    DedicatedIpCardServerAssignedText,
    DedicatedIpCardServerNotAssignedText,
    DedicatedServerCardTitle,
    DedicatedServerCardServerAssignedText,
    DedicatedServerCardServerNotAssignedText,
    ExtendYourSecurity,
    ProductsTitle,
    SecuritySuite,
    PromotionsLockerFinishSetUp,
    PromotionsLockerFinishOpenStorage,
    EvriLixTitle,
    EvriLixManageCloudStorageText,
    EvriLixFinishSetupLinkText,
    MeshnetCardItemTitle,
    MeshnetCardItemManageFeatureText,
    MeshnetCardItemRequiresActionText,
    MeshnetCardItemPendingInvitationText,
    MeshnetCardItemPendingTransferText,
    RalreRaTitle,
    RalreRaOpenText,
    RalreRaFinishSetup,
    RalreRaManagePasswordsText,
    RalreRaFinishSetupLinkText,
    CoveronTitle,
    CoveronOpenService,
    CoveronFinishSetup,
    CoveronManageIdentityText,
    PaywallBannerHeading,
    PaywallBannerSubHeading,
    DedicatedIpSetUpBannerHeading,
    DedicatedIpSetUpBannerSubHeading,
    DedicatedServerSetUpBannerHeading,
    DedicatedServerSetUpBannerSubHeading,
    DashboardDedicatedIPUpsellBannerTitle,
    DashboardDedicatedIPUpsellBannerSubtitle,
    ProtectProtectionToolsSectionHeading,
    MonitorMonitoringToolsSectionHeading,
    FastestServerCardAltText,
    DedicatedIpServerCardAltText,
    DedicatedServerCardAltText,
    SpecificLocationCardAltText,
}
