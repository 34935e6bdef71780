using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using ConductorAllActive = Caliburn.Micro.Conductor<Caliburn.Micro.Screen>.Collection.AllActive;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main.Protect.Lite;

/// <summary>
/// The Protect screen without a subscription: its cards are activated and deactivated with it.
/// </summary>
public sealed class LiteViewModel(
    LiteHeroBannerViewModel heroBanner,
    LiteProtectionStatusCardViewModel protectionStatusCard,
    LiteScamCheckerCardViewModel scamCheckerCard,
    LiteProtectionActivityViewModel protectionActivity,
    LiteProUpsellViewModel proUpsell,
    LiteVpnConnectionBannerViewModel vpnConnectionBanner) : ConductorAllActive
{
    public LiteHeroBannerViewModel HeroBanner { get; } = heroBanner;
    public LiteProtectionStatusCardViewModel ProtectionStatusCard { get; } = protectionStatusCard;
    public LiteScamCheckerCardViewModel ScamCheckerCard { get; } = scamCheckerCard;
    public LiteProtectionActivityViewModel ProtectionActivity { get; } = protectionActivity;
    public LiteProUpsellViewModel ProUpsell { get; } = proUpsell;
    public LiteVpnConnectionBannerViewModel VpnConnectionBanner { get; } = vpnConnectionBanner;

    protected override Task OnInitializeAsync(CancellationToken cancellationToken)
    {
        Items.AddRange(new Screen[] { HeroBanner, ProtectionStatusCard, ScamCheckerCard, ProtectionActivity, ProUpsell, VpnConnectionBanner });
        return base.OnInitializeAsync(cancellationToken);
    }
}
