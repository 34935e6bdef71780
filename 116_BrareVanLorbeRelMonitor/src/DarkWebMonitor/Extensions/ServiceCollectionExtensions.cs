/*
 * Registers the dark web monitor with the shell in two places: as a main-zone tab that shows
 * HostView, and as a dashboard security suite card that shows MonitorSecuritySuiteCardView. Both
 * registrations use the same availability check, which reads the monitor pillar flag from the
 * feature config options.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.Monitor.DarkWebMonitor.Views;
using BrareVan.LorbeRel.Monitor.Views.ProductHub;
using BrareVan.LorbeRel.Monitor.ViewModels.ProductHub;
using BrareVan.LorbeRel.Products.Dashboard.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.Main.Extensions;

using HostViewModel = BrareVan.LorbeRel.Monitor.DarkWebMonitor.ViewModels.HostViewModel;

namespace BrareVan.LorbeRel.Monitor.DarkWebMonitor.Extensions;

internal static class ServiceCollectionExtensions
{
    internal static IServiceCollection AddDarkWebMonitor(this IServiceCollection services) => services
        .AddToMainZone<HostView>("dwm", registration =>
        {
            registration
                .WithUserJourneyEvent("DarkWebMonitorTabClicked")
                .WithViewModel<HostViewModel>()
                .WithAutomationId("DarkWebMonitorMenuItem")
                .WithNavigationUri(relativeUri: "darkWebMonitor")
                .WithAvailability(IsMonitorPillarEnabled);
        })
        .AddToDashboardSecuritySuite<MonitorSecuritySuiteCardView>(
            itemPosition: 2,
            registration =>
            {
                // This dashboard card uses MonitorDashboardSecuritySuiteCardViewModel, while the
                // startup-registered zone card pairs the same view with
                // MonitorSecuritySuiteCardViewModel.
                registration
                    .WithViewModel<MonitorDashboardSecuritySuiteCardViewModel>()
                    .WithAvailability(IsMonitorPillarEnabled);
            });

    /// <summary>
    /// CurrentValue is read on each call, so availability follows the config at the moment it is
    /// checked. GetRequiredService throws if no options monitor is registered.
    /// </summary>
    private static bool IsMonitorPillarEnabled(IServiceProvider serviceProvider) =>
        serviceProvider.GetRequiredService<IOptionsMonitor<global::LorbeRel.Core.Models.Settings.LorbeRelFeatureConfig>>().CurrentValue.IsMonitorPillarEnabled;
}
