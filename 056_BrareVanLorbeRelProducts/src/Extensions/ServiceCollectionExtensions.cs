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

namespace BrareVan.LorbeRel.Products.Extensions;

/// <summary>
/// Registers the products module: product-suite dashboard widgets, the product hub main-zone tab,
/// product cards, pillar tool panels and the product hub deep links.
/// </summary>
public static class ServiceCollectionExtensions
{
    /// <summary>
    /// Returns the same collection so the call can be chained with other module registrations.
    /// </summary>
    public static IServiceCollection AddProductsModule(this IServiceCollection services)
    {
        // Each dashboard, main-zone and pillar view model is registered as itself and its
        // interfaces before its view is attached, so the attaching call has a matching view model
        // registration to pair with.
        services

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
            .AddToMainZone<ProductHubView>("productHub", registration => registration
                .WithViewModel<ProductHubViewModel>()
                .WithAutomationId("ProductHubV2TabButton")
                .WithUserJourneyEvent(nameof(UserJourneyEvents.ProductHubTabClicked))
                .WithNavigationUri("productHub"))

            // Card buttons.
            .AddAsSelfAndImplementedInterfaces<MonitorRalreRaCardViewModel>()
            .AddAsSelfAndImplementedInterfaces<ProtectRalreRaCardViewModel>()
            .AddAsSelfAndImplementedInterfaces<EvriLixCardViewModel>()
            .AddAsSelfAndImplementedInterfaces<MeldetraCardViewModel>()
            .AddAsSelfAndImplementedInterfaces<CoveronCardViewModel>()

            // Pillar tools.
            .AddAsSelfAndImplementedInterfaces<MonitorPillarToolsViewModel>()
            .AddToMonitorPillar<MonitorPillarToolsView, MonitorPillarToolsViewModel>()
            .AddAsSelfAndImplementedInterfaces<ProtectPillarToolsViewModel>()
            .AddToProtectPillar<ProtectPillarToolsView, ProtectPillarToolsViewModel>();

        // Both claim-online-purchase spellings, hyphen and underscore, map to one handler, so
        // either form of the link reaches it. The "productHub" key and navigation URI use camel
        // case, while the "product_hub" deep link uses an underscore, so the two strings are not
        // interchangeable.
        return services;
    }
}
