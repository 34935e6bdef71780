using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using Caliburn.Micro;
using Microsoft.Extensions.Options;
using BrareVan.Infrastructure.Settings.Options.Localized;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.LorbeRel.ThreatProtection.UI.Analytics;
using BrareVan.LorbeRel.ThreatProtection.UI.Settings;
using BrareVan.UI.Commands;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main.Protect.Lite;

/// <summary>
/// Card that opens the scam checker link taken from remote config in the browser.
/// </summary>
public sealed class LiteScamCheckerCardViewModel : Screen
{
    private readonly IOptionsMonitor<RemoteConfig> _remoteSettings;
    private readonly IBrowser _browser;
    private readonly IThreatProtectionAnalytics _analytics;

    public bool IsDeprecated
    {
        get;
        set
        {
            if (field != value)
            {
                field = value;
                NotifyOfPropertyChange(nameof(IsDeprecated));
            }
        }
    }

    public IAsyncRelayCommand ButtonClickCommand { get; }

    public LiteScamCheckerCardViewModel(
        ICommandFactory commandFactory,
        IOptionsMonitor<RemoteConfig> remoteSettings,
        IBrowser browser,
        IThreatProtectionAnalytics analytics)
    {
        ButtonClickCommand = commandFactory.Create(nameof(ButtonClickCommand), OpenScamChecker);

        _remoteSettings = remoteSettings;
        _browser = browser;
        _analytics = analytics;
    }

    private async Task OpenScamChecker(CancellationToken cancellationToken)
    {
        // The analytics source depends on the deprecated flag so clicks from both variants can be
        // told apart.
        var from = IsDeprecated ? "protect_screen_lite_deprecated" : "protect_screen_lite";
        _analytics.ButtonClicked(from, "scam_checker");

        // The URL is read at click time, so remote config changes apply without rebuilding the
        // card.
        var url = _remoteSettings.CurrentValue.ThreatProtectionScamCheckerUrl.GetCurrent();
        await _browser.Open(url).ConfigureAwait(false);
    }
}
