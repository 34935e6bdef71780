/*
 * Registers the dark web monitor API client, adapters, state services, notification processors,
 * view models and card view in the Autofac container. Load splits the registrations into two
 * chains, one built from the builder's Transients extension and one from its Singletons extension.
 * SecuritySuiteZoneRegistrator is registered in the singleton chain and is defined below. It runs
 * in the after-startup phase and reads the feature configuration to decide whether the monitor
 * card goes into the security suite zone.
 */
using System;
using System.Threading.Tasks;
using Autofac;
using BrareVan.LorbeRel.DarkWebMonitor.Common;
using BrareVan.LorbeRel.DarkWebMonitor.Interfaces;
using BrareVan.LorbeRel.DarkWebMonitor.Services;
using BrareVan.LorbeRel.DarkWebMonitor.Services.Api;
using BrareVan.LorbeRel.DarkWebMonitor.Services.NotificationCenter;
using BrareVan.LorbeRel.DarkWebMonitor.ViewModels;
using BrareVan.LorbeRel.DarkWebMonitor.ViewModels.Dashboard;
using BrareVan.LorbeRel.DarkWebMonitor.ViewModels.ProductHub;
using BrareVan.LorbeRel.DarkWebMonitor.Views.ProductHub;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Interfaces.NotificationCenter;
using LorbeRel.Core.Models.Settings;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.ProductHub;
using LorbeRel.Shared.Extensions.Autofac;
using Microsoft.Extensions.Options;

namespace BrareVan.LorbeRel.DarkWebMonitor.Configuration;

public class DarkWebMonitorModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        // The boolean arguments differ between entries. A new registration should copy them from
        // an existing entry of the same kind rather than use them at random.
        builder.Transients()
                .Add<UcpDarkWebMonitorApiClient, IUcpDarkWebMonitorApiClient>(null, false, false, false)
                .Add<LocalizedUrlProvider>(null, true, false, false)
                .Add<Views.ProductHub.DwmSecuritySuiteCardView>(null, false, false, false);

        builder.Singletons()
                .Add<DarkWebMonitorIndicatorResolver>(null, true, false, false)
                .Add<DarkWebMonitorApiAdapter, IDarkWebMonitorApiAdapter>(null, false, false, false)
                .Add<DarkWebMonitorAccessStatus, IDarkWebMonitorAccessStatus>(null, false, false, false)
                .Add<DarkWebMonitorManager, IDarkWebMonitorManager>(null, true, false, false)
                .Add<DarkWebMonitorSettingsSynchronizer>(null, true, false, false)
                .Add<DarkWebMonitorContextInitializer>(null, true, true, false)

                .Add<DarkWebMonitorPushNotificationProcessor, INotificationProcessor>(null, false, false, false)
                .Add<DarkWebMonitorInAppNotificationProcessor, INotificationProcessor>(null, false, false, false)
                .Add<DarkWebMonitorInAppNotificationBuilder>(null, true, false, false)

                .Add<SecuritySuiteZoneRegistrator>(null, true, false, false)

                // ViewModels
                .Add<HostViewModel>(null, true, true, false)
                .Add<DeprecatedViewModel>(null, true, true, false)
                .Add<UnsubscribedViewModel>(null, true, true, false)
                .Add<ViewModels.EnabledViewModel>(null, true, true, false)
                .Add<ViewModels.DisabledViewModel>(null, true, true, false)
                .Add<TransactionMonitoringViewModel>(null, false, false, false)
                .Add<LeaksViewModel>(null, true, true, false)
                .Add<NoLeaksViewModel>(null, true, true, false)
                .Add<DashboardHostViewModel>(null, true, true, false)
                .Add<ViewModels.Dashboard.EnabledViewModel>(null, true, true, false)
                .Add<LeaksFoundViewModel>(null, true, true, false)
                .Add<NoLeaksFoundViewModel>(null, true, true, false)
                .Add<ViewModels.Dashboard.DisabledViewModel>(null, true, true, false)
                .Add<DwmSecuritySuiteCardViewModel>(null, true, true, false)
                .Add<DwmDashboardSecuritySuiteCardViewModel>(null, true, true, false);
    }
}

/// <summary>
/// Adds the dark web monitor card to the security suite zone after startup, but only when the
/// monitor pillar feature is off.
/// </summary>
internal class SecuritySuiteZoneRegistrator : IAfterStartup
{
    private readonly ILayoutManager _layoutManager;
    private readonly IServiceProvider _serviceProvider;
    private readonly IOptionsMonitor<LorbeRelFeatureConfig> _featureConfig;

    public SecuritySuiteZoneRegistrator(ILayoutManager layoutManager, IServiceProvider serviceProvider, IOptionsMonitor<LorbeRelFeatureConfig> featureConfig)
    {
        _layoutManager = layoutManager;
        _serviceProvider = serviceProvider;
        _featureConfig = featureConfig;
    }

    public Task OnAfterStartup()
    {
        // CurrentValue is read once here. Changing the flag later does not add or remove the card
        // during the same run.
        if (!_featureConfig.CurrentValue.IsMonitorPillarEnabled)
        {
            InitializeSecuritySuiteLayout();
        }

        return Task.CompletedTask;
    }

    private void InitializeSecuritySuiteLayout()
    {
        var securitySuiteZone = _layoutManager.GetSecuritySuiteZone();
        // The card view and its view model are created through the service provider, so their
        // dependencies come from the container registrations above.
        var zoneView = SecuritySuiteZoneContentViewFactory.Create<DwmSecuritySuiteCardView, DwmSecuritySuiteCardViewModel>(new SecuritySuiteZoneProperties(5), _serviceProvider);
        securitySuiteZone.AddView(zoneView);
    }
}
