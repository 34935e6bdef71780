/*
 * Chooses which promotional banner the product hub shows by asking two VPN status checkers and a
 * location checker in turn. The renewal check runs first, and the location check is reached only
 * when that check is false. The result is one of three banner instances injected at construction,
 * so repeated calls hand back the same objects.
 */
using System.Threading.Tasks;
using BrareVan.LorbeRel.Products.Api.Interfaces;
using BrareVan.LorbeRel.Products.FeaturedBanner.Banners;


namespace BrareVan.LorbeRel.Products.FeaturedBanner;

/// <summary>
/// Picks one banner per request in a fixed priority: the renewal reminder, then the Meldetra offer
/// where the user's country allows it, else NullBanner. A banner is always returned, never null.
/// </summary>
internal class BannerSelector : IBannerSelector
{
    private readonly IVpnExpirationStatusChecker _vpnExpirationStatusChecker;
    private readonly IVpnAutoRenewalStatusChecker _vpnAutoRenewalStatusChecker;
    private readonly MeldetraBanner _meldetraBanner;
    private readonly VpnRenewBanner _vpnRenewBanner;
    private readonly NullBanner _nullBanner;
    private readonly IMeldetraLocationChecker _meldetraLocationChecker;

    public BannerSelector(
        IVpnExpirationStatusChecker vpnExpirationStatusChecker,
        IVpnAutoRenewalStatusChecker vpnAutoRenewalStatusChecker,
        MeldetraBanner meldetraBanner,
        VpnRenewBanner vpnRenewBanner,
        IMeldetraLocationChecker meldetraLocationChecker,
        NullBanner nullBanner)
    {
        _vpnExpirationStatusChecker = vpnExpirationStatusChecker;
        _vpnAutoRenewalStatusChecker = vpnAutoRenewalStatusChecker;
        _meldetraBanner = meldetraBanner;
        _vpnRenewBanner = vpnRenewBanner;
        _nullBanner = nullBanner;
        _meldetraLocationChecker = meldetraLocationChecker;
    }

    /// <summary>
    /// Example: if the VPN is expiring soon but auto-renewal is on, the renewal check gives false,
    /// so a user in an allowed country gets the Meldetra banner.
    /// </summary>
    public async Task<IFeaturedProductBanner> GetFeaturedProductBanner()
    {
        if (await ShouldShowVpnRenewalBanner())
        {
            return _vpnRenewBanner;
        }

        var isMeldetraAllowedByLocation = _meldetraLocationChecker.IsAvailableInUserCountry();
        if (isMeldetraAllowedByLocation)
        {
            return _meldetraBanner;
        }

        return _nullBanner;
    }

    /// <summary>
    /// Both checkers are always awaited, one after the other, before the two flags are combined.
    /// The banner needs a subscription that is expiring and will not renew by itself.
    /// </summary>
    private async Task<bool> ShouldShowVpnRenewalBanner()
    {
        var isVpnExpiringSoon = await _vpnExpirationStatusChecker.GetIsExpiringSoon();
        var isVpnAutoRenewalDisabled = !await _vpnAutoRenewalStatusChecker.GetIsAutoRenewalEnabled();

        return isVpnExpiringSoon && isVpnAutoRenewalDisabled;
    }
}
