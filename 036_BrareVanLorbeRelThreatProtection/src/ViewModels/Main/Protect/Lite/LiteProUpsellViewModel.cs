using Caliburn.Micro;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main.Protect.Lite;

/// <summary>
/// The upgrade button is tagged with the Pro upsell card for analytics and follows this
/// banner's activation lifecycle.
/// </summary>
public sealed class LiteProUpsellViewModel : Screen
{
    public UpgradeButtonViewModel UpgradeButton { get; }

    public LiteProUpsellViewModel(UpgradeButtonViewModel upgradeButton)
    {
        UpgradeButton = upgradeButton;
        UpgradeButton.AnalyticsFromReference = "protect_screen_lite";
        UpgradeButton.AnalyticsLocation = "pro_upsell";
        UpgradeButton.ConductWith(this);
    }
}
