/*
 * Registers the Monitor module's services, view models and notification processors with an Autofac
 * container, and adds the Monitor card to the security suite zone after startup. Autofac calls
 * Load, which runs three registration groups in turn. Each group is one fluent chain in which a
 * Transients() or Singletons() call sets the group for the Add calls that follow it.
 * SecuritySuiteZoneRegistrator is registered in that chain itself. Once startup completes, it
 * builds the card view from the service provider, but only when the monitor pillar flag is on.
 */
using Autofac;
using BrareVan.LorbeRel.Infrastructure.Http;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.ProductHub;
using BrareVan.LorbeRel.Monitor.Data;
using BrareVan.LorbeRel.Monitor.Models;
using BrareVan.LorbeRel.Monitor.NotificationCenter;
using BrareVan.LorbeRel.Monitor.Services;
using BrareVan.LorbeRel.Monitor.ViewModels;
using BrareVan.LorbeRel.Monitor.ViewModels.ProductHub;
using BrareVan.LorbeRel.Monitor.ViewModels.Walkthrough.DigitalFootprint;
using BrareVan.LorbeRel.Monitor.Views.ProductHub;
using BrareVan.LorbeRel.Network.Contracts;
using BrareVan.LorbeRel.Notifications.Contracts;
using BrareVan.LorbeRel.Security.Contracts;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Interfaces.NotificationCenter;
using LorbeRel.Shared.Extensions.Autofac;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Monitor.Configuration
{
    public class MonitorModule : Module
    {
        /// <summary>
        /// Each call starts its own fluent chain on the same builder, so registrations from all
        /// three groups land in one container.
        /// </summary>
        protected override void Load(ContainerBuilder builder)
        {
            RegisterServices(builder);
            RegisterViewModels(builder);
            RegisterNotifications(builder);
        }

        /// <summary>
        /// Only the first three entries come before Singletons(), so MonitorApiClient,
        /// AboutPremiumFeaturesViewModel and LocalizedUrlProvider are in the transient group.
        /// Everything else, including SecuritySuiteZoneRegistrator, is in the singleton group.
        /// </summary>
        private static void RegisterServices(ContainerBuilder builder) => builder
            .Transients()
            .Add<MonitorApiClient, IMonitorApiClient>()
            .Add<AboutPremiumFeaturesViewModel>()
            .Add<LocalizedUrlProvider>(isShared: true)

            .Singletons()
            .Add<MonitorApiAdapter, IMonitorApiAdapter>()
            .Add<MonitorManager, IMonitorManager>(isShared: true)
            .Add<MonitorRefreshScheduler, IMonitorRefreshScheduler>(isShared: true)
            .Add<MonitorAccessStatus, IMonitorAccessStatus>()
            .Add<MonitorContextInitializer>(isShared: true, isLoaded: true)
            .Add<MonitorSettingsSynchronizer>(isShared: true)
            .Add<TransactionMonitoringTagProvider>(isShared: true)
            .Add<DarkWebMonitoringTagProvider>(isShared: true)
            .Add<MonitorStateResolver>(isShared: true)
            .Add<MonitorNavigationStatusResolver>(isShared: true)
            .Add<MonitorBannerContentResolver>(isShared: true)
            .Add<MonitorCardContentResolver>(isShared: true)
            .Add<LocalizedUrlWithTrustPassLauncher>(isShared: true)
            .Add<MonitorAnalytics>(isShared: true)
            .Add<DigitalFootprintUrlBuilder>(isShared: true)
            .Add<AboutPremiumFeaturesPresenter>(isShared: true)
            .Add<SecuritySuiteZoneRegistrator>(isShared: true);

        /// <summary>
        /// Every view model here is in the singleton group, and several of them also pass isLoaded:
        /// true, as MonitorContextInitializer does.
        /// </summary>
        private static void RegisterViewModels(ContainerBuilder builder) => builder
            .Singletons()
            .Add<HostViewModel>(isShared: true, isLoaded: true)
            .Add<MonitorPageHeadingViewModel>()
            .Add<MonitorStatusBannerViewModel>(isShared: true, isLoaded: true)
            .Add<AssetsViewModel>()
            .Add<DigitalFootprintViewModel>()
            .Add<TransactionMonitoringViewModel>()
            .Add<MonitorSettingsRowViewModel>()
            .Add<DeprecatedViewModel>(isShared: true, isLoaded: true)
            .Add<MonitorSecuritySuiteCardViewModel>(isShared: true, isLoaded: true)
            .Add<MonitorDashboardSecuritySuiteCardViewModel>(isShared: true, isLoaded: true)
            .Add<DiscoverDigitalFootprintViewModel>(isShared: true, isLoaded: true)
            .Add<RespondDigitalFootprintViewModel>(isShared: true, isLoaded: true)
            .Add<CatchDigitalFootprintViewModel>(isShared: true, isLoaded: true);

        /// <summary>
        /// Four processor classes are registered against the one INotificationProcessor service, so
        /// that service has several implementations in the container. The two builders are
        /// registered under their own types.
        /// </summary>
        private static void RegisterNotifications(ContainerBuilder builder) => builder
            .Singletons()
            .Add<MonitorPushNotificationProcessor, INotificationProcessor>()
            .Add<MonitorInAppNotificationProcessor, INotificationProcessor>()
            .Add<MonitorInAppNotificationBuilder>(isShared: true)
            .Add<DigitalFootprintPushNotificationProcessor, INotificationProcessor>()
            .Add<DigitalFootprintInAppNotificationProcessor, INotificationProcessor>()
            .Add<DigitalFootprintInAppNotificationBuilder>(isShared: true);
    }

    // Registers the Monitor tile in the SecuritySuite zone
    internal class SecuritySuiteZoneRegistrator(
        ILayoutManager layoutManager,
        IServiceProvider serviceProvider,
        IOptionsMonitor<MonitorFeatureConfig> featureConfig) : IAfterStartup
    {
        private readonly ILayoutManager _layoutManager = layoutManager;
        private readonly IServiceProvider _serviceProvider = serviceProvider;
        private readonly IOptionsMonitor<MonitorFeatureConfig> _featureConfig = featureConfig;

        /// <summary>
        /// Reads the feature flag once, through CurrentValue, at startup. If the flag is off at
        /// that point, the card is not added, and a later change to the option does not add it
        /// here. The work runs synchronously and an already completed task is returned.
        /// </summary>
        public Task OnAfterStartup()
        {
            if (_featureConfig.CurrentValue.IsMonitorPillarEnabled)
            {
                InitializeSecuritySuiteLayout();
            }

            return Task.CompletedTask;
        }

        private void InitializeSecuritySuiteLayout()
        {
            // The card view is created with weight 5 and the service provider, then added to the
            // zone. Calling this twice would add a second card; only OnAfterStartup calls it.
            var securitySuiteZone = _layoutManager.GetSecuritySuiteZone();
            var monitorCardView = SecuritySuiteZoneContentViewFactory.Create<
                MonitorSecuritySuiteCardView,
                MonitorSecuritySuiteCardViewModel>(
                new SecuritySuiteZoneProperties(weight: 5),
                _serviceProvider);

            securitySuiteZone.AddView(monitorCardView);
        }
    }
}
