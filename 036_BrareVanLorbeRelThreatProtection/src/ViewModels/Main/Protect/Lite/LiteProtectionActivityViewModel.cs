using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.ThreatProtection.UI.Analytics;
using BrareVan.LorbeRel.ThreatProtection.UI.Extensions;
using BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Statistics;
using BrareVan.UI.Commands;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main.Protect.Lite;

/// <summary>
/// Hosts the Lite statistics chart, which is activated and deactivated together with this screen.
/// </summary>
public sealed class LiteProtectionActivityViewModel : Screen
{
    private readonly INavigator _navigator;
    private readonly IThreatProtectionAnalytics _analytics;

    public LiteStatisticsBarChartViewModel StatisticsViewModel { get; }
    public IAsyncRelayCommand ViewHistoryCommand { get; }

    public LiteProtectionActivityViewModel(LiteStatisticsBarChartViewModel statisticsViewModel, INavigator navigator,
        ICommandFactory commandFactory, IThreatProtectionAnalytics analytics)
    {
        StatisticsViewModel = statisticsViewModel;
        _navigator = navigator;
        _analytics = analytics;
        ViewHistoryCommand = commandFactory.Create(nameof(ViewHistoryCommand), ViewHistory);
        StatisticsViewModel.ConductWith(this);
    }

    private Task ViewHistory(CancellationToken ct)
    {
        _analytics.ButtonClicked("protect_screen_lite", "protect_view_history");
        return _navigator.NavigateToProtectionActivityAllThreats();
    }
}
