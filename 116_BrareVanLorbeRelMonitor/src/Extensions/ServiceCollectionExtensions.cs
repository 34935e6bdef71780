/*
 * Registers the Monitor module with the host: binds its settings and feature switches, sets up
 * local state storage, and adds a main-zone tab and a dashboard security-suite card. Both UI
 * registrations share one availability check that reads the pillar switch live from
 * IOptionsMonitor, so a config change can show or hide them without re-registering.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.Monitor.Models;
using BrareVan.LorbeRel.Monitor.ViewModels.ProductHub;
using BrareVan.LorbeRel.Monitor.ViewModels;
using BrareVan.LorbeRel.Monitor.Views.ProductHub;
using BrareVan.LorbeRel.Monitor.Views;
using BrareVan.LorbeRel.Monitor.Zone;
using BrareVan.LorbeRel.Monitor.Zone.ViewModels;
using BrareVan.LorbeRel.Products.Dashboard.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.Main.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.Main.Configuration;
using BrareVan.Infrastructure.Settings.Extensions;
using BrareVan.LorbeRel.Products.Dashboard.Configuration;

namespace BrareVan.LorbeRel.Monitor.Extensions;

public static class ServiceCollectionExtensions
{
    /// <summary>
    /// MonitorZone is transient, so each resolve builds a new zone, while MonitorZoneViewModel is a
    /// singleton shared by all of them.
    /// </summary>
    public static IServiceCollection AddMonitor(this IServiceCollection services) =>
        services
            .BindOptions<MonitorSettings>(MonitorSettings.SectionName)
            // the same "LorbeRel" section as LorbeRelFeatureConfig, so one IsMonitorPillarEnabled key switches 116 and 119 (DarkWebMonitor)
            .BindOptions<MonitorFeatureConfig>("LorbeRel")
            .AddConfigForMonitorStateSettings()
            .AddToMainZone<HostView>(
                "dwm",
                registration => registration
                    .WithUserJourneyEvent("DarkWebMonitorTabClicked")
                    .WithViewModel<HostViewModel>()
                    .WithAutomationId("DarkWebMonitorMenuItem")
                    .WithNavigationUri("darkWebMonitor")
                    .WithAvailability(IsMonitorPillarEnabled))
            .AddToDashboardSecuritySuite<MonitorSecuritySuiteCardView>(
                2,
                registration => registration
                    .WithViewModel<MonitorDashboardSecuritySuiteCardViewModel>()
                    .WithAvailability(IsMonitorPillarEnabled))
            .AddTransient<MonitorZone>()
            .AddSingleton<MonitorZoneViewModel>();

    /// <summary>
    /// Resolved on each availability check rather than captured once, so the latest bound value
    /// decides; GetRequiredService throws if no options monitor is registered.
    /// </summary>
    private static bool IsMonitorPillarEnabled(IServiceProvider serviceProvider) =>
        serviceProvider.GetRequiredService<IOptionsMonitor<MonitorFeatureConfig>>().CurrentValue.IsMonitorPillarEnabled;
}
