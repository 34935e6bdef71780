/*
 * Registers the dashboard's services and adds its tab to the main zone. The assembly is added to
 * Caliburn.Micro's AssemblySource so that view lookup also searches it.
 */
using System.Reflection;
using Caliburn.Micro;
using Microsoft.Extensions.DependencyInjection;
using BrareVan.Infrastructure.Settings.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.Dashboard;
using BrareVan.LorbeRel.Shell.Abstractions.Main.Extensions;
using BrareVan.LorbeRel.Shell.Dashboard.Configuration;
using BrareVan.LorbeRel.Shell.Dashboard.Test;
using BrareVan.LorbeRel.Shell.Dashboard.Views;
using BrareVan.LorbeRel.Shell.Dashboard.ViewModels;
using LorbeRel.Application.ViewModels.Connection.Dashboard.ViewModels;

namespace BrareVan.LorbeRel.Shell.Dashboard.Extensions;

public static class ServiceCollectionExtensions
{
    public static IServiceCollection AddDashboard(this IServiceCollection services)
    {
        AssemblySource.Instance.Add(typeof(DashboardContainerViewModel).Assembly);

        return services
            .AddSingleton<DashboardZone>()
            .BindOptions<ZoneConfiguration>("Zones:Dashboard")
            .AddSingleton<DashboardContainerViewModel>()
            .AddSingleton<IDashboardBubbleState, DashboardContainerViewModel>(provider => provider.GetRequiredService<DashboardContainerViewModel>())
            .AddSingleton<ICardLayoutStateController>(provider => provider.GetRequiredService<DashboardContainerViewModel>())
            .AddToMainZone<DashboardContainerView>("dashboard", registration =>
                registration
                    .WithViewModel<DashboardContainerViewModel>()
                    .WithAutomationId(nameof(DashboardContainerViewModel))
                    .WithUserJourneyEvent("DashboardTabClicked"))
            .AddTestViews();
    }
}
