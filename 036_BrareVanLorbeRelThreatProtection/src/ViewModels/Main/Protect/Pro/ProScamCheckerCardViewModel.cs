/*
 * Backs the scam checker card. Its one command records a click, tagged with the screen name plus a
 * "_deprecated" suffix when IsDeprecated is set, and then opens the scam checker link from remote
 * config in the browser. Subclasses can change the analytics screen name by overriding ScreenName.
 */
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

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main.Protect.Pro;

public class ProScamCheckerCardViewModel : Screen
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

    /// <summary> The screen the card stands on, as the analytics name it. </summary>
    protected virtual string ScreenName => "protect_screen";

    public ProScamCheckerCardViewModel(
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

    /// <summary>
    /// The URL is read from CurrentValue at click time, so a changed remote config is used on the
    /// next click. Nothing runs after the browser call, so the thread ConfigureAwait(false) resumes
    /// on does not matter.
    /// </summary>
    private async Task OpenScamChecker(CancellationToken cancellationToken)
    {
        var from = IsDeprecated ? $"{ScreenName}_deprecated" : ScreenName;
        _analytics.ButtonClicked(from, "scam_checker");

        var url = _remoteSettings.CurrentValue.ThreatProtectionScamCheckerUrl.GetCurrent();
        await _browser.Open(url).ConfigureAwait(false);
    }
}
