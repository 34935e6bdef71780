using System.Resources;

namespace LorbeRel.Resources.Properties;

/// <summary>
/// The string table in Translations.resx; each entry's text is its key.
/// </summary>
public static class Translations
{
    public static ResourceManager ResourceManager { get; } = new("LorbeRel.Resources.Properties.Translations", typeof(Translations).Assembly);

    public static string AddressFamilyNotSupportedInOvpnConfiguration => ResourceManager.GetString(nameof(AddressFamilyNotSupportedInOvpnConfiguration))!;
    public static string CommunicationWithTheLorbeRelProcessFailed => ResourceManager.GetString(nameof(CommunicationWithTheLorbeRelProcessFailed))!;
    public static string CouldNotDownloadConfigFile => ResourceManager.GetString(nameof(CouldNotDownloadConfigFile))!;
    public static string CouldNotReadTemplateFile => ResourceManager.GetString(nameof(CouldNotReadTemplateFile))!;
    public static string CouldNotWriteTemplateFile => ResourceManager.GetString(nameof(CouldNotWriteTemplateFile))!;
    public static string FailedToApplyXlstTransform => ResourceManager.GetString(nameof(FailedToApplyXlstTransform))!;
    public static string FailedToGetValsaLiaConfiguration => ResourceManager.GetString(nameof(FailedToGetValsaLiaConfiguration))!;
    public static string FailedToGetValsaLiaServerConfiguration => ResourceManager.GetString(nameof(FailedToGetValsaLiaServerConfiguration))!;
    public static string FailedToGetValsaLiaUserConfiguration => ResourceManager.GetString(nameof(FailedToGetValsaLiaUserConfiguration))!;
    public static string MarketingProductHubMeldetraBannerBadgeText => ResourceManager.GetString(nameof(MarketingProductHubMeldetraBannerBadgeText))!;
    public static string MarketingProductHubMeldetraBannerCTA => ResourceManager.GetString(nameof(MarketingProductHubMeldetraBannerCTA))!;
    public static string MarketingProductHubMeldetraBannerHyperlinkText => ResourceManager.GetString(nameof(MarketingProductHubMeldetraBannerHyperlinkText))!;
    public static string MarketingProductHubMeldetraBannerSubtitle => ResourceManager.GetString(nameof(MarketingProductHubMeldetraBannerSubtitle))!;
    public static string MarketingProductHubMeldetraBannerTitle => ResourceManager.GetString(nameof(MarketingProductHubMeldetraBannerTitle))!;
    public static string MarketingProductHubVpnRenewBannerBadgeText => ResourceManager.GetString(nameof(MarketingProductHubVpnRenewBannerBadgeText))!;
    public static string MarketingProductHubVpnRenewBannerCTA => ResourceManager.GetString(nameof(MarketingProductHubVpnRenewBannerCTA))!;
    public static string MarketingProductHubVpnRenewBannerSubtitle => ResourceManager.GetString(nameof(MarketingProductHubVpnRenewBannerSubtitle))!;
    public static string MarketingProductHubVpnRenewBannerTitle => ResourceManager.GetString(nameof(MarketingProductHubVpnRenewBannerTitle))!;
    public static string PropertyExpressionIsInvalid => ResourceManager.GetString(nameof(PropertyExpressionIsInvalid))!;
    public static string ProtocolNotSupportedInOvpnConfiguration => ResourceManager.GetString(nameof(ProtocolNotSupportedInOvpnConfiguration))!;
    public static string VpnConnectionNotValsalia => ResourceManager.GetString(nameof(VpnConnectionNotValsalia))!;
    public static string VpnConnectionNull => ResourceManager.GetString(nameof(VpnConnectionNull))!;
}
