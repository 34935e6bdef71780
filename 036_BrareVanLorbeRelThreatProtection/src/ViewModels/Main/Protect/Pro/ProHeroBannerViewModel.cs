/*
 * Wraps an upgrade button in a banner screen, tags its analytics with the protect screen and
 * heading location, and ties the button's activation to this screen.
 */
using Caliburn.Micro;
using BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main.Protect.Lite;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main.Protect.Pro;

public sealed class ProHeroBannerViewModel : Screen
{
    public UpgradeButtonViewModel UpgradeButton { get; }

    public ProHeroBannerViewModel(UpgradeButtonViewModel upgradeButton)
    {
        UpgradeButton = upgradeButton;
        UpgradeButton.AnalyticsFromReference = "protect_screen";
        UpgradeButton.AnalyticsLocation = "heading";
        UpgradeButton.ConductWith(this);
    }
}
