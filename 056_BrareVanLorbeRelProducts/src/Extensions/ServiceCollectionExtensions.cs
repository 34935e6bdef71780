/*
 * Registers everything the products module needs with the dependency-injection container, in one
 * fluent chain. That covers product status and promotion services, API clients, the feature view
 * models, deep-link handlers, the dashboard entries, the main-zone Product Hub tab and the tools
 * panels for the Monitor and Protect pillars. The standard Add calls in the chain only record
 * service descriptors, and the container builds the instances later, when the host or a screen
 * asks for them. So the order of the lines matters mainly where one service type is registered
 * more than once, and the collection is handed back to the caller at the end.
 */
using Microsoft.Extensions.DependencyInjection;
using BrareVan.LorbeRel.Products.Dashboard;
using BrareVan.LorbeRel.Products.Dashboard.ViewModels;
using BrareVan.LorbeRel.Products.Dashboard.Views;
using BrareVan.LorbeRel.Monitor.Zone.Extensions;
using BrareVan.LorbeRel.Products.PillarTools.ViewModels;
using BrareVan.LorbeRel.Products.PillarTools.Views;
using BrareVan.LorbeRel.Protect.Zone.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.Dashboard.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.DeepLinks.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.Main.Extensions;
using LorbeRel.Shared;
using BrareVan.LorbeRel.Products.Settings;
using BrareVan.LorbeRel.Products.ProductHub.DeepLinks;
using BrareVan.LorbeRel.Products.ProductHub.Views;
using BrareVan.LorbeRel.Products.ProductHub.ViewModels;
using LorbeRel.Resources;
using BrareVan.LorbeRel.Products.Api.Clients;
using BrareVan.LorbeRel.Products.Api.Providers;
using BrareVan.LorbeRel.Products.Models;
using BrareVan.LorbeRel.Products.ProductHub.Notifications;
using BrareVan.LorbeRel.Products.ProductHub.ViewModels.Features;
using BrareVan.LorbeRel.Products.Services;
using BrareVan.LorbeRel.Products.Services.Localization;

namespace BrareVan.LorbeRel.Products.Extensions;

public static class ServiceCollectionExtensions
{
    /// <summary>
    /// The tools panel comes after the pillar's own items.
    /// </summary>
    private const int PillarToolsWeight = 100;

    /// <summary>
    /// Call this while composing the host's services, before the service provider is built, because
    /// registrations added after building are not seen by that provider. Calling it twice records
    /// the six Feature singletons twice, so enumerating Feature would yield each of those view
    /// model types twice.
    /// </summary>
    public static IServiceCollection AddProductsModule(this IServiceCollection services)
    {
        // The six Feature registrations share one service type, so resolving IEnumerable<Feature>
        // gives one singleton of each, in the order listed here. Resolving a single Feature gives
        // the last one registered, DnsFilteringViewModel, so reordering these lines changes both
        // results. AddOptions returns an OptionsBuilder, and its Services property returns the
        // collection so the chain can go on. The claim-online-purchase handler gets both the
        // hyphenated and the underscored name, so either form reaches the same handler.
        // DashboardSecuritySuiteZone is transient, so each resolution creates a new instance. The
        // Monitor and Protect tools panels are both given PillarToolsWeight.
        services

            // Product statuses, promotions and the services the screens below use.
            .AddUserProducts()
            .AddAsSelfAndImplementedInterfaces<UserProducts.UserProductStatusInitiator>()
            .AddAsSelfAndImplementedInterfaces<UserProductsFocusRefresher>()
            .AddAsSelfAndImplementedInterfaces<UserProductsFocusRefreshHandler>()
            .AddAsSelfAndImplementedInterfaces<PromotionsApiClient>()
            .AddAsSelfAndImplementedInterfaces<ServicesApiClient>()
            .AddAsSelfAndImplementedInterfaces<AlertsApiClient>()
            .AddAsSelfAndImplementedInterfaces<PromotionProvider>()
            .AddAsSelfAndImplementedInterfaces<PromotionStateProvider>()
            .AddAsSelfAndImplementedInterfaces<PromotionsNotifier>()
            .AddAsSelfAndImplementedInterfaces<PromotionFocusRefresher>()
            .AddAsSelfAndImplementedInterfaces<PromotionFocusRefreshHandler>()
            .AddAsSelfAndImplementedInterfaces<DashboardPromotionSelector>()
            .AddAsSelfAndImplementedInterfaces<MeldetraLocationChecker>()
            .AddAsSelfAndImplementedInterfaces<VpnAutoRenewalStatusChecker>()
            .AddAsSelfAndImplementedInterfaces<VpnExpirationStatusChecker>()
            .AddAsSelfAndImplementedInterfaces<AuthenticatedUrlBuilder>()
            .AddAsSelfAndImplementedInterfaces<LocalizedUrlProvider>()
            .AddAsSelfAndImplementedInterfaces<TrustPassTokenProvider>()
            .AddAsSelfAndImplementedInterfaces<ProductContextSetter>()
            .AddAsSelfAndImplementedInterfaces<LocalizationProvider>()
            .AddAsSelfAndImplementedInterfaces<LocationProvider>()
            .AddAsSelfAndImplementedInterfaces<DedicatedIpUpsellBannerSetting>()
            .AddAsSelfAndImplementedInterfaces<SecuritySuiteZoneItems>()
            .AddAsSelfAndImplementedInterfaces<SecuritySuiteViewModel>()
            .AddAsSelfAndImplementedInterfaces<PromotionBannerViewModel>()
            .AddAsSelfAndImplementedInterfaces<DynamicPromotionsViewModel>()
            .AddSingleton<Feature, EvriLixViewModel>()
            .AddSingleton<Feature, RalreRaViewModel>()
            .AddSingleton<Feature, CoveronViewModel>()
            .AddSingleton<Feature, DarkWebMonitorViewModel>()
            .AddSingleton<Feature, DedicatedIpViewModel>()
            .AddSingleton<Feature, DnsFilteringViewModel>()
            .AddOptions<ProductSettings>().BindConfiguration(string.Empty).Services

            // Product Hub module.
            .AddConfigForAppDealsSettings()
            .AddDeepLink<ClaimOnlinePurchaseDeepLinkActionHandler>(new[] { "claim-online-purchase", "claim_online_purchase" })
            .AddDeepLink<PurchaseDeepLinkActionHandler>("purchase")
            .AddDeepLink<OpenProductHubDeepLinkActionHandler>("product_hub")

            // Dashboard zone.
            .AddTransient<DashboardSecuritySuiteZone>()

            // Paywall Banner
            .AddAsSelfAndImplementedInterfaces<PaywallBannerViewModel>()
            .AddToDashboard<PaywallBannerView, PaywallBannerViewModel>("paywall")

            // Dashboard Banners View
            .AddAsSelfAndImplementedInterfaces<DashboardBannersViewModel>()
            .AddAsSelfAndImplementedInterfaces<DedicatedIpBannerViewModel>()
            .AddAsSelfAndImplementedInterfaces<DashboardBannersContainerViewModel>()
            .AddToDashboard<DashboardBannersContainerView, DashboardBannersContainerViewModel>("banners")

            // Products view.
            .AddAsSelfAndImplementedInterfaces<ProductsMinifiedViewModel>()
            .AddToDashboard<ProductsMinifiedView, ProductsMinifiedViewModel>("products_minified")
            .AddAsSelfAndImplementedInterfaces<ProductsViewModel>()
            .AddToDashboard<ProductsView, ProductsViewModel>("products")

            // Main zone.
            .AddAsSelfAndImplementedInterfaces<ProductHubViewModel>()
            .AddToMainZone<ProductHubView>("productHub", registration => registration
                .WithViewModel<ProductHubViewModel>()
                .WithAutomationId("ProductHubV2TabButton")
                .WithUserJourneyEvent("ProductHubTabClicked")
                .WithNavigationUri("productHub"))

            // Card buttons.
            .AddAsSelfAndImplementedInterfaces<MonitorRalreRaCardViewModel>()
            .AddAsSelfAndImplementedInterfaces<ProtectRalreRaCardViewModel>()
            .AddAsSelfAndImplementedInterfaces<EvriLixCardViewModel>()
            .AddAsSelfAndImplementedInterfaces<MeldetraCardViewModel>()
            .AddAsSelfAndImplementedInterfaces<CoveronCardViewModel>()

            // Pillar tools.
            .AddAsSelfAndImplementedInterfaces<MonitorPillarToolsViewModel>()
            .AddToMonitorPillar<MonitorPillarToolsView, MonitorPillarToolsViewModel>(PillarToolsWeight)
            .AddAsSelfAndImplementedInterfaces<ProtectPillarToolsViewModel>()
            .AddToProtectPillar<ProtectPillarToolsView, ProtectPillarToolsViewModel>(PillarToolsWeight);

        // Returning the collection lets the caller chain further registrations after this module.
        return services;
    }
}
