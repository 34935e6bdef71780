/*
 * Backs the protection activity card. It hosts the statistics view model, whose activation follows
 * this screen through ConductWith, and it offers a command that records a click and then opens the
 * all-threats history page.
 */
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.ThreatProtection.UI.Analytics;
using BrareVan.LorbeRel.ThreatProtection.UI.Extensions;
using BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Statistics;
using BrareVan.UI.Commands;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main.Protect.Pro;

public sealed class ProProtectionActivityViewModel : Screen
{
    private readonly INavigator _navigator;
    private readonly IThreatProtectionAnalytics _analytics;

    public ThreatProtectionStatisticsViewModel StatisticsViewModel { get; }

    public IAsyncRelayCommand ViewHistoryCommand { get; }

    public ProProtectionActivityViewModel(
        ThreatProtectionStatisticsViewModel statisticsViewModel,
        INavigator navigator,
        ICommandFactory commandFactory,
        IThreatProtectionAnalytics analytics)
    {
        StatisticsViewModel = statisticsViewModel;
        _navigator = navigator;
        _analytics = analytics;

        ViewHistoryCommand = commandFactory.Create(nameof(ViewHistoryCommand), ViewHistory);
        StatisticsViewModel.ConductWith(this);
    }

    /// <summary>
    /// Public so the view can call it when the disclaimer tooltip opens; it only records a
    /// screen-shown analytics event.
    /// </summary>
    public void OnDisclaimerTooltipShown()
    {
        _analytics.TabOrScreenShowed("protect_screen", "protect_statistics_disclaimer");
    }

    /// <summary>
    /// Records the click before navigating and returns the navigation task, so the command stays
    /// busy until navigation finishes; the cancellation token is not passed on.
    /// </summary>
    private Task ViewHistory(CancellationToken cancellationToken)
    {
        _analytics.ButtonClicked("protect_screen", "protect_view_history");
        return _navigator.NavigateToProtectionActivityAllThreats();
    }
}
