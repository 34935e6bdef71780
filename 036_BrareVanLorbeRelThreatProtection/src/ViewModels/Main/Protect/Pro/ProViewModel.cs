using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using ConductorAllActive = Caliburn.Micro.Conductor<Caliburn.Micro.Screen>.Collection.AllActive;

#nullable enable
namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main.Protect.Pro;

/// <summary>
/// The Protect screen with a subscription: its cards are activated and deactivated with it.
/// </summary>
public sealed class ProViewModel(
    ProHeroBannerViewModel heroBanner,
    ProSecurityIssuesBannerViewModel securityIssuesBanner,
    ProProtectionStatusCardViewModel protectionStatusCard,
    ProScamCheckerCardViewModel scamCheckerCard,
    ProProtectionActivityViewModel protectionActivity,
    ProSettingsBarViewModel settingsBar,
    AppUpdateBannerViewModel appUpdateBanner,
    SystemScanCardViewModel systemScanCard,
    ProtectZoneViewModel protectZone) : ConductorAllActive
{
    public ProHeroBannerViewModel HeroBanner { get; } = heroBanner;
    public ProSecurityIssuesBannerViewModel SecurityIssuesBanner { get; } = securityIssuesBanner;
    public ProProtectionStatusCardViewModel ProtectionStatusCard { get; } = protectionStatusCard;
    public ProScamCheckerCardViewModel ScamCheckerCard { get; } = scamCheckerCard;
    public ProProtectionActivityViewModel ProtectionActivity { get; } = protectionActivity;
    public ProSettingsBarViewModel SettingsBar { get; } = settingsBar;
    public AppUpdateBannerViewModel AppUpdateBanner { get; } = appUpdateBanner;
    public SystemScanCardViewModel SystemScanCard { get; } = systemScanCard;
    public ProtectZoneViewModel ProtectZone { get; } = protectZone;

    protected override Task OnInitializeAsync(CancellationToken cancellationToken)
    {
        Items.AddRange(new Screen[]
        {
            HeroBanner, SecurityIssuesBanner, ProtectionStatusCard, ScamCheckerCard, ProtectionActivity,
            SettingsBar, AppUpdateBanner, SystemScanCard, ProtectZone,
        });
        return base.OnInitializeAsync(cancellationToken);
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        await base.OnActivateAsync(cancellationToken);
        // The system scan card shows only where config, country and subscription allow.
        await SystemScanCard.UpdateAvailability();
    }
}
