/*
 * Holds fixed lower-case, underscore-separated identifier strings for screens, banners, promo
 * cards and product features, so that every caller uses the same text.
 */
namespace BrareVan.LorbeRel.Products.Common;

internal static class AnalyticsConsts
{
    /// <summary>
    /// These are static readonly fields rather than const, so their values are read at run time and
    /// cannot be used as switch case labels or attribute arguments.
    /// </summary>
    public static readonly string ProductHub = "product_hub";
    public static readonly string Close = "close";
    public static readonly string LearnMoreBanner = "learn_more_banner";
    public static readonly string MeldetraBanner = "meldetra_banner";
    public static readonly string PromoBanner = "promo_banner";
    public static readonly string PromoBannerClose = "promo_banner_close";
    public static readonly string HomeScreen = "home_screen";
    /// <summary>
    /// The three banner_dip values share one prefix, with one value each for choose location,
    /// upsell and dismiss.
    /// </summary>
    public static readonly string BannerDipChooseLocation = "banner_dip_choose_location";
    public static readonly string BannerDipUpsell = "banner_dip_upsell";
    public static readonly string BannerDipDismiss = "banner_dip_dismiss";
    public static readonly string BannerDedicatedServerSetupFinish = "banner_dedicated_server_finish_setup";
    public static readonly string ProtectScreen = "protect_screen";
    public static readonly string ProtectScreenLite = "protect_screen_lite";
    public static readonly string MonitorDashboard = "monitor_dashboard";
    public static readonly string ProtectPromoCard = "protect_promo_card";
    public static readonly string MonitorPromoCard = "monitor_promo_card";
    /// <summary>
    /// Each of the four features here gets a finish_setup value and a manage_feature value; the
    /// Coveron field is named BannerCoveronManage, but its value still ends in manage_feature.
    /// </summary>
    public static readonly string BannerRalreRaFinishSetup = "banner_ralrera_finish_setup";
    public static readonly string BannerRalreRaManageFeature = "banner_ralrera_manage_feature";
    public static readonly string BannerEvriLixFinishSetup = "banner_evrilix_finish_setup";
    public static readonly string BannerEvriLixManageFeature = "banner_evrilix_manage_feature";
    public static readonly string BannerCoveronFinishSetup = "banner_coveron_finish_setup";
    public static readonly string BannerCoveronManage = "banner_coveron_manage_feature";
    public static readonly string BannerMeldetraManageFeature = "banner_meldetra_manage_feature";
    public static readonly string BannerMeldetraFinishSetup = "banner_meldetra_finish_setup";
    /// <summary>
    /// Bare feature names, matching the middle parts of the feature banner values above.
    /// </summary>
    public static readonly string Coveron = "coveron";
    public static readonly string Meldetra = "meldetra";
    public static readonly string RalreRa = "ralrera";
    public static readonly string EvriLix = "evrilix";
}
