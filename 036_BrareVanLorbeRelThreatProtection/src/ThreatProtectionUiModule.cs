/*
 * Sets up the threat-protection UI module for the host shell. Configure adds configuration
 * sources, services, options and Autofac modules, and the shell navigation entry. It also places
 * host-level singletons whose bridges reach the module's container only through a delegate.
 * AfterContainerBuilt stores that container in _serviceProvider. InitializeLayout then uses it to
 * build the onboarding view and two home-screen cards, so the shell must call AfterContainerBuilt
 * before InitializeLayout or any bridge member.
 */
using System;
using System.IO;
using System.Threading;
using Autofac;
using Microsoft.Extensions.DependencyInjection;
using BrareVan.Communication.InProcess.Autofac;
using BrareVan.ErrorDrain.Types;
using BrareVan.Infrastructure.Settings.Extensions;
using BrareVan.Infrastructure.Settings.FeatureConfig.Extensions;
using BrareVan.Infrastructure.Settings.Sqlite.Extensions;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.LeapOnboarding;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.ProductHub;
using BrareVan.LorbeRel.PeriodicTasks.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.Main.Extensions;
using BrareVan.LorbeRel.ThreatProtection.Abstractions;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Analytics;
using BrareVan.LorbeRel.ThreatProtection.UI.Common;
using BrareVan.LorbeRel.ThreatProtection.UI.Configuration;
using BrareVan.LorbeRel.ThreatProtection.UI.Configuration.Settings;
using BrareVan.LorbeRel.ThreatProtection.UI.Extensions;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Settings;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Web;
using BrareVan.LorbeRel.ThreatProtection.UI.Settings;
using BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.LeapOnboarding;
using BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main;
using BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.ProductHub;
using BrareVan.LorbeRel.ThreatProtection.UI.Views.LeapOnboarding;
using BrareVan.LorbeRel.ThreatProtection.UI.Views.Main;
using BrareVan.LorbeRel.ThreatProtection.UI.Views.ProductHub;
using LorbeRel.Core.Interfaces.LeapOnboarding;

namespace BrareVan.LorbeRel.ThreatProtection.UI;

public class ThreatProtectionUiModule : IModule
{
    /// <summary>
    /// Null until AfterContainerBuilt assigns it. The bridges and layout methods dereference it
    /// with the null-forgiving operator, so any use before then throws a NullReferenceException.
    /// </summary>
    private IServiceProvider? _serviceProvider;

    public string Id { get; } = "ThreatProtection";

    public void Configure(IModuleConfigurationBuilder builder)
    {
        // This is the machine-wide CommonApplicationData\LorbeRel folder, and only the
        // feature-config path below is built from it. The remote.json path recomputes the same
        // folder inline.
        var programDataLocation = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
            "LorbeRel");

        // Data source for TP-specific data
        var threatProtectionDbPath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            "LorbeRel",
            "threat_protection.db");
        // The per-user database lives under LocalApplicationData, separate from the catalog file
        // at Consts.TpFilePath that is added next.
        builder.Configuration.AddSqlite(threatProtectionDbPath);

        // Data source for catalog data
        builder.Configuration.AddSqlite(Consts.TpFilePath);

        // FeaturesConfig
        builder.Configuration.AddFeatureConfig(configuration =>
        {
            configuration.Path = Path.Combine(programDataLocation, "FeatureConfigs");
        });

        // Remote configs
        builder.Configuration.AddOptionalJsonFile(Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "LorbeRel",
            "remote.json"));

        builder.Services
            .AddViews()
            .AddDashboardSecuritySuiteCard()
            .AddNotifications()
            .AddStatistics()
            .AddHttpClient()
            .AddPeriodicTasks(Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "LorbeRel"));
        // This options type is bound to the "ThreatProtection" section, while the next two use the
        // overload without a section name.
        builder.Services.BindOptions<ThreatProtectionFeatureConfig>("ThreatProtection");
        builder.Services.BindOptions<RemoteConfig>();
        builder.Services.BindOptions<ThreatProtectionSettings>();
        // global:: is required here. Inside this namespace, ThreatProtection.Contracts would
        // otherwise resolve under BrareVan.LorbeRel.ThreatProtection rather than the root
        // ThreatProtection namespace.
        builder.Services.BindOptions<global::ThreatProtection.Contracts.ThreatProtectionSettings>();
        // The Settings prefix resolves to the sibling Settings namespace within this module, not
        // to one of the Configuration.Settings or Services.Settings namespaces imported above.
        builder.Services.BindOptions<Settings.AntiMalwareSettings>("AntiMalware");

        builder.ContainerBuilder.RegisterModule<ThreatProtectionModule>();

        // Message handlers are discovered in this module's assembly only. The synchronization
        // context is read through a delegate at each use, so it reflects
        // ShellSynchronizationContext.Current at that moment rather than during Configure.
        builder.ContainerBuilder.RegisterModule(
            new InProcessMessagingModule(new InProcessMessagingConfiguration
            {
                Assemblies = new[] { GetType().Assembly },
                SynchronizationContextAccessor = () => ShellSynchronizationContext.Current
            }));

        builder.Services.ConfigureSettings();

        builder.Services
            .AddDeepLinks()
            .AddToMainZone<ContainerView>(
                "threat_protection",
                registration => registration
                    .WithViewModel<ContainerViewModel>()
                    .WithNavigationUri("threatprotection")
                    .WithAutomationId("ThreatProtectionMenuItem"));

        // Host services are registered before the module container exists, so the bridge receives
        // a delegate that reads _serviceProvider lazily. The same instance is registered under
        // both analytics interfaces below, so they resolve to one object.
        var bridge = new ThreatProtectionAnalyticsContextBridge(() => _serviceProvider!);
        builder.HostServices.AddSingleton<INamespaceFeature, NamespaceLookup>();
        builder.HostServices.AddSingleton<IAnalyticsContext>(bridge);
        builder.HostServices.AddSingleton<IUserAnalyticsContext>(bridge);
        builder.HostServices.AddSingleton<IWebProtectionStatistics>(
            new WebProtectionStatisticsBridge(() => _serviceProvider!));
    }

    public void AfterContainerBuilt(IServiceProvider provider)
    {
        // Without this assignment, the bridges registered in Configure and both layout
        // initializers would dereference null.
        _serviceProvider = provider;
    }

    public void InitializeLayout(ILayoutManager layoutManager)
    {
        // Both initializers read _serviceProvider, so this method depends on AfterContainerBuilt
        // having already run.
        InitializeLeapOnboarding(layoutManager);
        InitializeSecuritySuite(layoutManager);
    }

    private void InitializeLeapOnboarding(ILayoutManager layoutManager)
    {
        var leapOnboardingZone = layoutManager.GetLeapOnboardingZone();
        // The async availability check is blocked on synchronously with no cancellation, so layout
        // setup waits until it completes.
        var provider = _serviceProvider!.GetRequiredService<IPromotionOnboardingAvailabilityProvider>();
        var isPromotionOnboardingAvailable = provider
            .IsPromotionOnboardingAvailableAsync(CancellationToken.None)
            .GetAwaiter().GetResult();

        // When promotion onboarding is available, the promotional view and view model are used.
        // Otherwise the standard leap onboarding pair is placed in the zone.
        var view = isPromotionOnboardingAvailable
            ? LeapOnboardingZoneViewFactory.Create<PromotionalOnboardingView, PromotionalOnboardingViewModel>(_serviceProvider)
            : LeapOnboardingZoneViewFactory.Create<LeapOnboardingView, LeapOnboardingViewModel>(_serviceProvider);

        leapOnboardingZone.AddView(view);
    }

    private void InitializeSecuritySuite(ILayoutManager layoutManager)
    {
        // These indices go into SecuritySuiteZoneProperties for each card. The threat-protection
        // card gets 3 and the DNS-filtering card gets 4.
        const int tpHomescreenZoneIndex = 3;
        const int dnsHomescreenZoneIndex = 4;

        var securitySuiteZone = layoutManager.GetSecuritySuiteZone();
        var tpCard = SecuritySuiteZoneContentViewFactory.Create<ThreatProtectionSecuritySuiteCardView, ThreatProtectionSecuritySuiteCardViewModel>(new SecuritySuiteZoneProperties(tpHomescreenZoneIndex), _serviceProvider!);
        var dnsCard = SecuritySuiteZoneContentViewFactory.Create<DnsFilteringSecuritySuiteCardView, DnsFilteringSecuritySuiteCardViewModel>(
            new SecuritySuiteZoneProperties(dnsHomescreenZoneIndex),
            _serviceProvider!);
        securitySuiteZone.AddView(tpCard);
        securitySuiteZone.AddView(dnsCard);
    }
}
