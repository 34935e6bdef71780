/*
 * A card view model exposes one async command that, when run, records a button click in analytics
 * and then navigates to the protection activity screen.
 */
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using Caliburn.Micro;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.ThreatProtection.UI.Analytics;
using BrareVan.LorbeRel.ThreatProtection.UI.Extensions;
using BrareVan.UI.Commands;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main.Leap.Pro;

public class ProtectionActivityCardViewModel : Screen
{
    private readonly INavigator _navigator;
    private readonly IThreatProtectionAnalytics _analytics;

    public IAsyncRelayCommand NavigateToHistoryCommand { get; }

    public ProtectionActivityCardViewModel(INavigator navigator, ICommandFactory commandFactory, IThreatProtectionAnalytics analytics)
    {
        _navigator = navigator;
        _analytics = analytics;
        // The factory turns NavigateToHistory into the command, registered under the property's
        // own name.
        NavigateToHistoryCommand = commandFactory.Create(nameof(NavigateToHistoryCommand), NavigateToHistory);
    }

    private Task NavigateToHistory(CancellationToken cancellationToken)
    {
        // The click is recorded before navigation starts, so it is logged even if navigation then
        // fails.
        _analytics.ButtonClicked("tp_main_screen", "tp_protection_activity", null);
        // Returning the navigator's task directly lets the command finish only when navigation
        // does.
        return _navigator.NavigateToProtectionActivity();
    }
}
