using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using BrareVan.LorbeRel.ThreatProtection.UI.Analytics;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Infrastructure;
using BrareVan.UI.Commands;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main.Protect.Lite;

/// <summary>
/// Upgrade button: records the click under the host's reference and location, then opens checkout.
/// </summary>
public sealed class UpgradeButtonViewModel : Screen
{
    private readonly IThreatProtectionAnalytics _analytics;
    private readonly IWebLinkLauncher _webLinkLauncher;

    public string AnalyticsFromReference { get; set; } = string.Empty;
    public string AnalyticsLocation { get; set; } = string.Empty;
    public IAsyncRelayCommand UpgradeCommand { get; }

    public UpgradeButtonViewModel(ICommandFactory commandFactory, IThreatProtectionAnalytics analytics, IWebLinkLauncher webLinkLauncher)
    {
        _analytics = analytics;
        _webLinkLauncher = webLinkLauncher;
        UpgradeCommand = commandFactory.Create(nameof(UpgradeCommand), Upgrade);
    }

    private Task Upgrade(CancellationToken ct)
    {
        _analytics.ButtonClicked(AnalyticsFromReference, "upgrade_now", AnalyticsLocation);
        return _webLinkLauncher.OpenThreatProtectionProCheckoutUcpUrl(ct);
    }
}
