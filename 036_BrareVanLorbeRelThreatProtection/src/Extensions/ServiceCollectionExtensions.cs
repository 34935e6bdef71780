/*
 * Groups the threat-protection registrations into IServiceCollection extensions for push
 * notification topics, the dashboard statistics chart, views, deep links and a security suite
 * card. Each method returns the collection it was given, so the calls can be chained.
 */
using Microsoft.Extensions.DependencyInjection;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Extensions;
using BrareVan.LorbeRel.Products.Dashboard.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.DeepLinks.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.Dashboard.Configuration;
using BrareVan.LorbeRel.Shell.Abstractions.Dashboard.Extensions;
using BrareVan.LorbeRel.ThreatProtection.UI.DeepLinks;
using BrareVan.LorbeRel.ThreatProtection.UI.Notifications;
using BrareVan.LorbeRel.ThreatProtection.UI.Views.Dashboard;
using BrareVan.LorbeRel.ThreatProtection.UI.Views.Dialog;
using BrareVan.LorbeRel.ThreatProtection.UI.Views.LeapOnboarding;
using BrareVan.LorbeRel.ThreatProtection.UI.Views.Main.Features.AntiMalware.Popups;
using BrareVan.LorbeRel.ThreatProtection.UI.Views.Main.Protect;
using BrareVan.LorbeRel.ThreatProtection.UI.Views.Main.Protect.Pro;
using BrareVan.LorbeRel.ThreatProtection.UI.Views.ProductHub;
using BrareVan.LorbeRel.ThreatProtection.UI.Views.ReferrerDetails;
using BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Dashboard;
using BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Dialog;
using BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.LeapOnboarding;
using BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main.Protect;
using BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main.Protect.Pro;
using BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.ProductHub;
using BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Statistics;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Extensions;

internal static class ServiceCollectionExtensions
{
    public static IServiceCollection AddNotifications(this IServiceCollection services)
    {
        // Registers ThreatProtectionTagProvider as a push notification topic provider.
        return services.AddPushNotificationTopicProvider<ThreatProtectionTagProvider>();
    }

    public static IServiceCollection AddStatistics(this IServiceCollection services)
    {
        // Adds the statistics view, passing tp_charts to AddToDashboard, then registers its view
        // model as a singleton so every resolution shares one instance.
        return services.AddToDashboard<ThreatProtectionStatisticsView, ThreatProtectionStatisticsViewModel>("tp_charts")
            .AddSingleton<ThreatProtectionStatisticsViewModel>();
    }

    public static IServiceCollection AddViews(this IServiceCollection services)
    {
        // Views listed without a view model type use the single-type AddView overload.
        return services.AddView<NotSubscribedThreatProtectionView, NotSubscribedThreatProtectionViewModel>()
            .AddView<ThreatProtectionFreeView, ThreatProtectionFreeViewModel>()
            .AddView<AdTrackerBlockerReferrerDetailsView>()
            .AddView<AdvancedBrowserProtectionReferrerDetailsView>()
            .AddView<DeleteMalwareConfirmationView>()
            .AddView<FirefoxDemanderDialogView, FirefoxDemanderDialogViewModel>()
            .AddView<RemoveFromHistoryConfirmationView, RemoveFromHistoryConfirmationViewModel>()
            .AddView<FirstSystemScanModalView, FirstSystemScanModalViewModel>()
            .AddView<StopSystemScanModalView, StopSystemScanModalViewModel>()
            .AddView<MaliciousFileQuarantineHandlingModalView>();
    }

    public static IServiceCollection AddDeepLinks(this IServiceCollection services)
    {
        // Both spellings, threatProtection and threat_protection, route to
        // NavigationDeepLinkHandler, which is flagged to process on the UI thread.
        return services
            .AddDeepLink<NavigationDeepLinkHandler>(
                new[] { "threatProtection", "threat_protection" },
                registration => registration.ProcessOnUiThread = true);
    }

    public static IServiceCollection AddDashboardSecuritySuiteCard(this IServiceCollection services)
    {
        // Registers the DNS filtering card with the value 3 and with
        // DnsFilteringDashboardSecuritySuiteCardViewModel as its view model.
        return services
            .AddToDashboardSecuritySuite<DnsFilteringSecuritySuiteCardView>(3, registration =>
                registration.WithViewModel<DnsFilteringDashboardSecuritySuiteCardViewModel>());
    }
}
