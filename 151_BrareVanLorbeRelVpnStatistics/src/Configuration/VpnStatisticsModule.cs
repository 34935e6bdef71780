/*
 * Registers the statistics feature with dependency injection: the bar chart view and view model
 * are added to the dashboard, and the time provider and statistics producer are added as
 * singletons.
 */
using Microsoft.Extensions.DependencyInjection;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Vpn.Statistics.Interfaces;
using BrareVan.LorbeRel.Vpn.Statistics.ViewModels;
using BrareVan.LorbeRel.Vpn.Statistics.Views;
using BrareVan.LorbeRel.Shell.Abstractions.Dashboard.Extensions;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using BrareVan.LorbeRel.Vpn.Statistics.Contracts.Messages;

namespace BrareVan.LorbeRel.Vpn.Statistics.Configuration;

public static class VpnStatisticsModule
{
    /// <summary>
    /// Each event handler registration resolves the BarChartViewModel singleton through a factory,
    /// so connection-state changes and both weekly-use messages reach the same instance the
    /// dashboard shows. A plain type registration here would create separate view model instances.
    /// </summary>
    public static IServiceCollection AddStatisticsModule(this IServiceCollection services) =>
        services
            .AddToDashboard<BarChartView, BarChartViewModel>("vpn_charts")
            .AddSingleton<BarChartViewModel>()
            .AddSingleton<ITimeProvider, TimeProvider>()
            .AddSingleton<IVpnStatisticsProducer, VpnStatisticsProducer>()
            .AddSingleton<IEventHandler<VpnConnectionStateChanged>>(x => x.GetRequiredService<BarChartViewModel>())
            .AddSingleton<IEventHandler<MockVpnStatisticsPreviousWeekDailyUse>>(x => x.GetRequiredService<BarChartViewModel>())
            .AddSingleton<IEventHandler<MockVpnStatisticsThisWeekDailyUse>>(x => x.GetRequiredService<BarChartViewModel>());
}
