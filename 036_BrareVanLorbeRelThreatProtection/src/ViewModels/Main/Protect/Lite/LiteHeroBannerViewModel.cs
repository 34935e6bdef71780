using Caliburn.Micro;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main.Protect.Lite;

/// <summary>
/// The upgrade button is tagged with the protect screen heading for analytics and follows this
/// banner's activation lifecycle.
/// </summary>
public sealed class LiteHeroBannerViewModel : Screen
{
    public UpgradeButtonViewModel UpgradeButton { get; }

    public LiteHeroBannerViewModel(UpgradeButtonViewModel upgradeButton)
    {
        UpgradeButton = upgradeButton;
        UpgradeButton.AnalyticsFromReference = "protect_screen_lite";
        UpgradeButton.AnalyticsLocation = "heading";
        UpgradeButton.ConductWith(this);
    }
}
