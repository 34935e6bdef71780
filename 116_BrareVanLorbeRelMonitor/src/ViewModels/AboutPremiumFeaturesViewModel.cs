/*
 * Backs a dismissible dialog. On activation it reports the screen as shown to analytics. Its three
 * commands either open the manage-subscription URL through the launcher or close the screen, and
 * the "got it" path logs a button click before closing. The URL is read from CurrentValue when the
 * command runs, so remote configuration changes made after construction are picked up.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.Monitor.Interfaces;
using BrareVan.UI.Commands;
using LorbeRel.Core.Models.Settings;

namespace BrareVan.LorbeRel.Monitor.ViewModels;

internal class AboutPremiumFeaturesViewModel : Screen
{
    private readonly ILocalizedUrlWithTrustPassLauncher _urlLauncher;
    private readonly IOptionsMonitor<RemoteConfigDto> _remoteConfig;
    private readonly IMonitorAnalytics _analytics;

    public AboutPremiumFeaturesViewModel(
        ILocalizedUrlWithTrustPassLauncher urlLauncher,
        IOptionsMonitor<RemoteConfigDto> remoteConfig,
        IMonitorAnalytics analytics,
        ICommandFactory commandFactory)
    {
        _urlLauncher = urlLauncher;
        _remoteConfig = remoteConfig;
        _analytics = analytics;

        // Each command is built by the factory from a name and a handler that takes a cancellation
        // token; none of the handlers here use the token.
        OpenMelranexAccountCommand = commandFactory.Create("OpenMelranexAccountCommand", OpenMelranexAccount);
        GotItCommand = commandFactory.Create("GotItCommand", GotIt);
        CloseCommand = commandFactory.Create("CloseCommand", Close);
    }

    public IAsyncRelayCommand OpenMelranexAccountCommand { get; }
    public IAsyncRelayCommand GotItCommand { get; }
    public IAsyncRelayCommand CloseCommand { get; }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        await base.OnActivateAsync(cancellationToken);
        // The base activation completes first, so the shown event is only recorded once the screen
        // is active.
        _analytics.DashboardScreenShown("subscription_tier_disclaimer");
    }

    private Task OpenMelranexAccount(CancellationToken ct)
        => _urlLauncher.OpenLocalizedUrlWithTrustPass(_remoteConfig.CurrentValue.MonitorManageSubscriptionUrl);

    private Task GotIt(CancellationToken ct)
    {
        _analytics.ScreenButtonClicked("subscription_tier_disclaimer", "got_it");
        // The click is logged before TryCloseAsync, so it is recorded even if the conductor
        // refuses to close the screen.
        return TryCloseAsync();
    }

    private Task Close(CancellationToken ct) => TryCloseAsync();
}
