/*
 * Backs a settings bar with one command that logs an analytics click and then navigates to the
 * settings page.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.ThreatProtection.UI.Analytics;
using BrareVan.LorbeRel.ThreatProtection.UI.Extensions;
using BrareVan.UI.Commands;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main.Protect.Pro;

public sealed class ProSettingsBarViewModel : Screen
{
    private readonly INavigator _navigator;
    private readonly IThreatProtectionAnalytics _analytics;

    public IAsyncRelayCommand NavigateToAdvancedSettingsCommand { get; }

    public ProSettingsBarViewModel(
        ICommandFactory commandFactory,
        INavigator navigator,
        IThreatProtectionAnalytics analytics)
    {
        _navigator = navigator;
        _analytics = analytics;

        // The factory wraps the method as an async command under the given name.
        NavigateToAdvancedSettingsCommand = commandFactory.Create(
            "NavigateToAdvancedSettingsCommand",
            NavigateToAdvancedSettings);
    }

    private async Task NavigateToAdvancedSettings(CancellationToken cancellationToken)
    {
        // Logged before the navigation is awaited, so a failed navigation still counts as a click.
        _analytics.ButtonClicked(
            "protect_screen",
            "protect_advanced_settings",
            null);

        // ConfigureAwait(false) lets the method finish off the UI thread, which is harmless
        // because no code follows the await.
        await _navigator.NavigateToSettings()
            .ConfigureAwait(false);
    }
}
