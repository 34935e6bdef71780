/*
 * Registers the dark web monitor services with Autofac, and after startup places the monitor card
 * in the security suite zone. Load makes the URL provider and the card view transient, so each
 * resolution creates a new instance. The registrator and the view models are singletons shared
 * across resolutions. SecuritySuiteZoneRegistrator runs as an IAfterStartup hook and adds the card
 * only if the monitor pillar flag is on.
 */
using Autofac;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.ProductHub;
using BrareVan.LorbeRel.Monitor.DarkWebMonitor.Services;
using BrareVan.LorbeRel.Monitor.DarkWebMonitor.ViewModels;
using BrareVan.LorbeRel.Monitor.Views.ProductHub;
using BrareVan.LorbeRel.Monitor.ViewModels.ProductHub;
using LorbeRel.Shared.Extensions.Autofac;
using LorbeRel.Core.Contracts.Interfaces.Startup;

namespace BrareVan.LorbeRel.Monitor.DarkWebMonitor.Configuration;

internal class DarkWebMonitorModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        builder.Transients()
            .Add<LocalizedUrlProvider>()
            .Add<MonitorSecuritySuiteCardView>();

        builder.Singletons()
            .Add<SecuritySuiteZoneRegistrator>()
            .Add<HostViewModel>()
            .Add<DeprecatedViewModel>()
            .Add<TransactionMonitoringViewModel>()
            .Add<DwmAssetsViewModel>()
            .Add<MonitorSecuritySuiteCardViewModel>()
            .Add<MonitorDashboardSecuritySuiteCardViewModel>();
    }
}

internal class SecuritySuiteZoneRegistrator(
    ILayoutManager layoutManager,
    IServiceProvider serviceProvider,
    IOptionsMonitor<global::LorbeRel.Core.Models.Settings.LorbeRelFeatureConfig> featureConfig) : IAfterStartup
{
    private readonly ILayoutManager _layoutManager = layoutManager;
    private readonly IServiceProvider _serviceProvider = serviceProvider;
    private readonly IOptionsMonitor<global::LorbeRel.Core.Models.Settings.LorbeRelFeatureConfig> _featureConfig = featureConfig;

    public Task OnAfterStartup()
    {
        // CurrentValue is read only when this method runs, so a flag turned on later does not
        // re-run this check.
        if (_featureConfig.CurrentValue.IsMonitorPillarEnabled)
        {
            InitializeSecuritySuiteLayout();
        }

        return Task.CompletedTask;
    }

    private void InitializeSecuritySuiteLayout()
    {
        ISecuritySuiteZone securitySuiteZone = _layoutManager.GetSecuritySuiteZone();
        ViewDecorator<SecuritySuiteZoneProperties> monitorSuiteViewModel =
            SecuritySuiteZoneContentViewFactory.Create<MonitorSecuritySuiteCardView, MonitorSecuritySuiteCardViewModel>(
                new SecuritySuiteZoneProperties(5),
                _serviceProvider);

        // Create builds a decorated pairing of MonitorSecuritySuiteCardView and
        // MonitorSecuritySuiteCardViewModel, and the zone shows it only once it is added here.
        securitySuiteZone.AddView(monitorSuiteViewModel);
    }
}
