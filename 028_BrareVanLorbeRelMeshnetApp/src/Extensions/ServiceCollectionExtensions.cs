/*
 * Registers the Meshnet app's services, view models, settings page, notification processors,
 * deep-link handlers and navigation zones in a Microsoft dependency-injection container, then lets
 * the host create a few of those objects early. AddMeshnetApp is the public entry point; it chains
 * private helpers that each add one group of registrations and return the same collection, so the
 * whole set is added in one fluent expression. Most types are registered as singletons, so every
 * consumer that resolves them from the root provider shares one instance. AddMeshnetApp must run
 * before the provider is built, and ActivateMeshnetApp only after, on that provider.
 */
using Microsoft.Extensions.DependencyInjection;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Notifications;
using BrareVan.LorbeRel.Meshnet.App.Analytics;
using BrareVan.LorbeRel.Meshnet.App.Handlers;
using BrareVan.LorbeRel.Meshnet.App.Infrastructure;
using BrareVan.LorbeRel.Meshnet.App.Launch;
using BrareVan.LorbeRel.Meshnet.App.Launch.DeepLinks;
using BrareVan.LorbeRel.Meshnet.App.NotificationCenter;
using BrareVan.LorbeRel.Meshnet.App.Resiliency;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Models;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.DeviceManagement;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Utilities;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.MeshnetShared;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.OldMeshnet;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.OldMeshnet.Lists.LinkDevices;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.OldMeshnet.LinkDevices;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.OldMeshnet.MeshnetDeviceDetailsPermissions;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Settings.Meshnet;
using BrareVan.LorbeRel.Meshnet.App.UIServices.Meshnet;
using BrareVan.LorbeRel.Meshnet.App.UIServices.Meshnet.Demander;
using BrareVan.LorbeRel.Meshnet.App.UIServices.Meshnet.ErrorInformer;
using BrareVan.LorbeRel.Meshnet.App.UIServices.Meshnet.FileShare;
using BrareVan.LorbeRel.Meshnet.App.UIServices.Meshnet.LinkedDevices;
using BrareVan.LorbeRel.Meshnet.App.UIServices.Meshnet.SafetyBasics;
using BrareVan.LorbeRel.Meshnet.App.UIServices.Meshnet.Service;
using BrareVan.LorbeRel.Meshnet.App.UIServices.DalroFen;
using BrareVan.LorbeRel.Meshnet.App.UIServices.MelranexDrop;
using BrareVan.LorbeRel.Meshnet.App.UIServices.Settings;
using BrareVan.Liberation.OS.ContextMenu;
using BrareVan.UI.Aurora.Controls.Controls.Icons;
using BrareVan.LorbeRel.Meshnet.App.Services;
using BrareVan.LorbeRel.Meshnet.Contracts.Interfaces;
using BrareVan.LorbeRel.Meshnet.Contracts.Settings;
using BrareVan.Infrastructure.Settings.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.DeepLinks.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.DeepLinks.Registration;
using BrareVan.LorbeRel.Shell.Abstractions.Main.Configuration;
using BrareVan.LorbeRel.Shell.Abstractions.Main.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.Settings.Configuration;
using BrareVan.LorbeRel.Shell.Abstractions.Settings.Extensions;
using BrareVan.LorbeRel.Products.Dashboard.Extensions;
using BrareVan.LorbeRel.Meshnet.App.Views.Meshnet;
using BrareVan.LorbeRel.Meshnet.App.Views.FileSharing;
using BrareVan.LorbeRel.Meshnet.App.Views.Settings.Meshnet;
using BrareVan.LorbeRel.Meshnet.App.Views.Meshnet.SecuritySuite;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.SecuritySuite;
using BrareVan.LorbeRel.Meshnet.App.Configuration;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Utilities;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Interfaces.NotificationCenter;
using LorbeRel.Resources;
using LorbeRel.Shared;

namespace BrareVan.LorbeRel.Meshnet.App.Extensions;

/// <summary>
/// Static holder for the extension methods that wire the Meshnet app into the host's container.
/// </summary>
public static class ServiceCollectionExtensions
{
    /// <summary>
    /// Order between these helpers matters only where one service type is registered more than
    /// once, because the container resolves registrations lazily when an object is requested; for a
    /// single-instance request the last registration of a type wins.
    /// </summary>
    public static IServiceCollection AddMeshnetApp(this IServiceCollection services)
        => services
            .AddLaunch()
            .AddInfrastructure()
            .AddAnalytics()
            .AddSettings()
            .AddNotificationCenter()
            .AddViewModels()
            .AddFileSharingViewModels()
            .AddUiServices()
            .AddResiliency()
            .AddDeepLinks()
            .AddZones();

    /// <summary>
    /// Each call resolves a singleton and discards the result, so its only effect is to construct
    /// the object (and its dependency graph) now rather than on first use; the provider keeps the
    /// instance alive afterwards. GetRequiredService throws InvalidOperationException if the type
    /// was not registered, which happens when AddMeshnetApp was not called on the collection behind
    /// this provider.
    /// </summary>
    public static void ActivateMeshnetApp(this IServiceProvider provider)
    {
        // Resolved by its concrete type, so this relies on the registration in AddViewModels
        // exposing the class itself and not only its interfaces.
        provider.GetRequiredService<OldMeshnetViewModel>();
        provider.GetRequiredService<OldMeshnetDevicesViewModel>();
        // Registered as a singleton in AddFileSharingViewModels, and the same type is named as the
        // view model of the "meshnet_fileshare" main-zone entry in AddZones.
        provider.GetRequiredService<FileSharingContainerViewModel>();
    }

    /// <summary>
    /// MeshnetCLISendHandler is one shared singleton, while MeshnetArgsHandler is transient, so
    /// each resolution builds a fresh handler and none of its fields survive between uses.
    /// </summary>
    private static IServiceCollection AddLaunch(this IServiceCollection services)
        => services
            .AddAsSelfAndImplementedInterfaces<MeshnetCLISendHandler>(ServiceLifetime.Singleton)
            .AddAsSelfAndImplementedInterfaces<MeshnetArgsHandler>(ServiceLifetime.Transient);

    /// <summary>
    /// Client and repository singletons; the interface-only registrations can be resolved by
    /// interface alone, not by their concrete class.
    /// </summary>
    private static IServiceCollection AddInfrastructure(this IServiceCollection services)
        => services
            .AddAsSelfAndImplementedInterfaces<MeshnetServiceClient>(ServiceLifetime.Singleton)
            .AddSingleton<IMeshnetApiClient, MeshnetApiClient>()
            .AddSingleton<IPersistentMeshnetKeysProvider, PersistentMeshnetKeysProvider>()
            .AddSingleton<IMeshnetDeviceRepository, MeshnetDeviceRepository>()
            .AddSingleton<IMeshnetManager, MeshnetManager>()
            .AddSingleton<IMeshnetLeakGuardManager, MeshnetLeakGuardManager>()
            .AddSingleton<INetworkAdaptersClient, NetworkAdaptersClient>();

    /// <summary>
    /// The global:: prefix is needed because this code sits inside namespace
    /// BrareVan.LorbeRel.Meshnet.App.Extensions, where a name starting with LorbeRel would bind to
    /// BrareVan.LorbeRel first; global:: forces lookup from the root namespace instead. The using
    /// directives at the top are outside the namespace body and so already resolve from the root.
    /// </summary>
    private static IServiceCollection AddAnalytics(this IServiceCollection services)
        => services.AddAsSelfAndImplementedInterfaces<MeshnetAnalyticsContextInitializer>(ServiceLifetime.Singleton)
            .AddSingleton<global::LorbeRel.Infrastructure.Analytics.IAnalyticsHeartbeatRunner, global::LorbeRel.Infrastructure.Analytics.AnalyticsHeartbeatRunner>()
            .AddSingleton<global::LorbeRel.Service.Contracts.Models.Settings.Analytics.IAnalyticsSettingsProvider, global::LorbeRel.Service.Contracts.Models.Settings.Analytics.AnalyticsSettingsProvider>();

    /// <summary>
    /// The settings group and the settings item both use the key "meshnet", so a change to one
    /// string has to be matched in the other. MeshnetSettingsViewModel is registered as a singleton
    /// here before AddSettingsItem names it as the item's view model. The options section name
    /// passed to BindOptions is "Meshnet", capitalised, unlike the lowercase settings key.
    /// </summary>
    private static IServiceCollection AddSettings(this IServiceCollection services)
        => services
            .AddAsSelfAndImplementedInterfaces<MeshnetSettingsManager>(ServiceLifetime.Singleton)
            .AddAsSelfAndImplementedInterfaces<MeshnetSettingsViewModel>(ServiceLifetime.Singleton)
            .AddSettingsGroup("meshnet", registration =>
            {
                // Configures how the group appears in the settings menu: icon, UI-automation
                // identifier, the user-journey event name and the translated menu title key.
                registration
                    .WithIcon(IconTypes.MeshnetMd)
                    .WithAutomationId("MeshnetSettings")
                    .WithUserJourneyEvent("MeshnetSettingsSelected")
                    .WithMenuTitle(TranslationKeys.SettingsMenuItemTitleMeshnet);
            })
            .AddSettingsItem<MeshnetSettingsView, MeshnetSettingsViewModel>("meshnet")
            .BindOptions<MeshnetFeatureConfig>("Meshnet");

    /// <summary>
    /// Three processors share the INotificationProcessor service type; resolving
    /// IEnumerable&lt;INotificationProcessor&gt; yields all three in this order, while resolving a
    /// single INotificationProcessor returns only the last one,
    /// MeshnetInviteDeviceNotificationProcessor.
    /// </summary>
    private static IServiceCollection AddNotificationCenter(this IServiceCollection services)
        => services
            .AddSingleton<INotificationProcessor, MeshnetLivePeerUpdateNotificationProcessor>()
            .AddSingleton<INotificationProcessor, MeshnetDeletedDeviceNotificationProcessor>()
            .AddSingleton<INotificationProcessor, MeshnetInviteDeviceNotificationProcessor>()
            .AddSingleton<INotificationSubscriptionTopicProvider, MeshnetTagProvider>();

    /// <summary>
    /// Component view models are transient, so each host gets its own instance; all other entries
    /// here are singletons. MeshnetUpdateRequiredViewModel and
    /// OldMeshnetLinkedDevicesTabContainerViewModel use plain AddTransient/AddSingleton, so they
    /// resolve only as their own class, not through any interface they implement.
    /// </summary>
    private static IServiceCollection AddViewModels(this IServiceCollection services)
        => services
            .AddAsSelfAndImplementedInterfaces<MeshnetDeprecatedComponentViewModel>(ServiceLifetime.Transient)
            .AddAsSelfAndImplementedInterfaces<MeshnetToggleComponentViewModel>(ServiceLifetime.Transient)

            .AddAsSelfAndImplementedInterfaces<MeshnetPopupHandler>(ServiceLifetime.Singleton)
            .AddAsSelfAndImplementedInterfaces<MeshnetMainWindowConductorViewModel>(ServiceLifetime.Singleton)
            .AddAsSelfAndImplementedInterfaces<MeshnetDeviceModelList>(ServiceLifetime.Singleton)

            .AddAsSelfAndImplementedInterfaces<OldMeshnetViewModel>(ServiceLifetime.Singleton)
            .AddAsSelfAndImplementedInterfaces<OldMeshnetDevicesViewModel>(ServiceLifetime.Singleton)
            .AddAsSelfAndImplementedInterfaces<OldMeshnetTurnedOnViewModel>(ServiceLifetime.Singleton)
            .AddAsSelfAndImplementedInterfaces<OldMeshnetIntroScreenViewModel>(ServiceLifetime.Singleton)

            .AddAsSelfAndImplementedInterfaces<MeshnetMainViewModel>(ServiceLifetime.Singleton)
            .AddAsSelfAndImplementedInterfaces<MeshnetOffViewModel>(ServiceLifetime.Singleton)
            .AddAsSelfAndImplementedInterfaces<MeshnetOnViewModel>(ServiceLifetime.Singleton)
            .AddTransient<MeshnetUpdateRequiredViewModel>()
            .AddSingleton<IMeshnetDocumentationUrlsHandler, MeshnetDocumentationUrlsHandler>()
            .AddAsSelfAndImplementedInterfaces<OldMeshnetLinkedDevicesMainViewModel>(ServiceLifetime.Singleton)
            .AddSingleton<OldMeshnetLinkedDevicesTabContainerViewModel>()
            .AddAsSelfAndImplementedInterfaces<OldMeshnetDeviceRemoteAccessPermissionsViewModel>(ServiceLifetime.Singleton)
            .AddAsSelfAndImplementedInterfaces<OldMeshnetDeviceTrafficRoutingPermissionsViewModel>(ServiceLifetime.Singleton)
            .AddAsSelfAndImplementedInterfaces<OldMeshnetDeviceFileSharingPermissionsViewModel>(ServiceLifetime.Singleton)
            .AddAsSelfAndImplementedInterfaces<OldMeshnetDeviceDetailsViewModel>(ServiceLifetime.Singleton)
            .AddAsSelfAndImplementedInterfaces<OldMeshnetSentInvitationsListViewModel>(ServiceLifetime.Singleton)
            .AddAsSelfAndImplementedInterfaces<OldMeshnetReceivedInvitationsListViewModel>(ServiceLifetime.Singleton)
            .AddAsSelfAndImplementedInterfaces<FileSharingDialogHandler>(ServiceLifetime.Singleton)
            .AddAsSelfAndImplementedInterfaces<FileSharingService>(ServiceLifetime.Singleton)
            .AddAsSelfAndImplementedInterfaces<LinkedDevicesService>(ServiceLifetime.Singleton)

            .AddSingleton<IMeshnetTrafficRoutingValidator, MeshnetTrafficRoutingValidator>()
            .AddSingleton<IMeshnetDeviceHandler, MeshnetDeviceHandler>()
            .AddSingleton<IDeviceNicknameValidator, DeviceNicknameValidator>()

            .AddAsSelfAndImplementedInterfaces<MeshnetSecuritySuiteCardViewModel>(ServiceLifetime.Singleton)
            .AddAsSelfAndImplementedInterfaces<MeshnetDashboardSecuritySuiteCardViewModel>(ServiceLifetime.Singleton);

    /// <summary>
    /// Every file-sharing view model is a singleton, so the tab, history, review and new-transfer
    /// screens keep their state for the provider's lifetime instead of being rebuilt on each
    /// navigation.
    /// </summary>
    private static IServiceCollection AddFileSharingViewModels(this IServiceCollection services)
        => services
            .AddAsSelfAndImplementedInterfaces<FileSharingDashboardRecentDevices>(ServiceLifetime.Singleton)
            .AddAsSelfAndImplementedInterfaces<FileSharingContainerViewModel>(ServiceLifetime.Singleton)
            .AddAsSelfAndImplementedInterfaces<FileSharingOffViewModel>(ServiceLifetime.Singleton)
            .AddAsSelfAndImplementedInterfaces<FileSharingHistoryViewModel>(ServiceLifetime.Singleton)
            .AddAsSelfAndImplementedInterfaces<FileSharingNewTransferViewModel>(ServiceLifetime.Singleton)
            .AddAsSelfAndImplementedInterfaces<FileSharingTabContainerViewModel>(ServiceLifetime.Singleton)
            .AddAsSelfAndImplementedInterfaces<FileSharingReviewViewModel>(ServiceLifetime.Singleton)
            .AddAsSelfAndImplementedInterfaces<FileSharingViewModel>(ServiceLifetime.Singleton);

    /// <summary>
    /// IMeshnetStartDemander is registered twice, MeshnetPostQuantumDemander first and
    /// MeshnetMultiWindowsUsersDemander second; an enumerable resolution returns both in that
    /// order, while a single resolution returns the second only. Moving either line changes that
    /// order.
    /// </summary>
    private static IServiceCollection AddUiServices(this IServiceCollection services)
        => services
            .AddAsSelfAndImplementedInterfaces<MeshnetPreferencesHandler>(ServiceLifetime.Singleton)
            .AddAsSelfAndImplementedInterfaces<FileSharingContextMenuHandler>(ServiceLifetime.Singleton)
            .AddSingleton<IFileSharingContextMenu, FileSharingContextMenu>()
            .AddSingleton<IContextMenu, ContextMenu>()
            .AddSingleton<IMeshnetDemandResolver, MeshnetDemandResolver>()
            .AddSingleton<IMeshnetSafetyBasicsResolver, MeshnetSafetyBasicsResolver>()
            .AddSingleton<IMeshnetStartDemander, MeshnetPostQuantumDemander>()
            .AddSingleton<IMeshnetStartDemander, MeshnetMultiWindowsUsersDemander>()
            .AddAsSelfAndImplementedInterfaces<MeshnetStateController>(ServiceLifetime.Singleton)
            .AddSingleton<IMeshnetAvailabilityChecker, MeshnetAvailabilityChecker>()
            .AddAsSelfAndImplementedInterfaces<MelranexDropService>(ServiceLifetime.Singleton)
            .AddAsSelfAndImplementedInterfaces<DalroFenNotificationIntermediateHandler>(ServiceLifetime.Singleton)
            .AddAsSelfAndImplementedInterfaces<MelranexDropNotificationHandler>(ServiceLifetime.Singleton)
            .AddAsSelfAndImplementedInterfaces<MeshnetService>(ServiceLifetime.Singleton)
            .AddAsSelfAndImplementedInterfaces<MeshnetErrorInformer>(ServiceLifetime.Singleton)
            .AddSingleton<IMeshnetServiceRefresher, MeshnetServiceRefresher>()
            .AddSingleton<IMeshnetServiceInvites, MeshnetServiceInvites>()
            .AddSingleton<IMeshnetServiceDevices, MeshnetServiceDevices>()
            .AddAsSelfAndImplementedInterfaces<MeshnetPeersHandler>(ServiceLifetime.Singleton)
            .AddAsSelfAndImplementedInterfaces<MeshnetNavigationHandler>(ServiceLifetime.Singleton)
            .AddSingleton<IDeepLinkOriginValidator, DeepLinkOriginValidator>();

    /// <summary>
    /// Adds AutoConnectPreferencesHandler from the root LorbeRel namespace (reached through
    /// global:: for the same lookup reason as in AddAnalytics); if another part of the host
    /// registers the same type, the later registration wins for single-instance requests.
    /// </summary>
    private static IServiceCollection AddResiliency(this IServiceCollection services)
        => services.AddAsSelfAndImplementedInterfaces<MeshnetAutoConnectSynchronizer>(ServiceLifetime.Singleton)
            .AddAsSelfAndImplementedInterfaces<global::LorbeRel.Application.Services.AutoConnect.AutoConnectPreferencesHandler>(ServiceLifetime.Singleton);

    /// <summary>
    /// Maps deep-link action names to handler types: MeshnetDeepLinkActionHandler takes two names,
    /// MeshnetToastDeepLinkActionHandler takes the three file-transfer names, and the invitation
    /// handler uses the single-string overload. Each name appears only once across the three calls.
    /// The names mix a hyphen ("meshnet-on") with underscores elsewhere, so they must be matched
    /// character for character. MeshnetInviteModalQueuer is added as a singleton in the same chain.
    /// </summary>
    private static IServiceCollection AddDeepLinks(this IServiceCollection services)
        => services
            .AddDeepLink<MeshnetDeepLinkActionHandler>(
                new[]
                {
                    "meshnet",
                    "meshnet-on"
                }
            )
            .AddDeepLink<MeshnetToastDeepLinkActionHandler>(
                new[]
                {
                    "meshnet_accept_file_transfer",
                    "meshnet_cancel_file_transfer",
                    "meshnet_show_file_transfer_history"
                }
            )
            .AddDeepLink<MeshnetAcceptInvitationDeepLinkActionHandler>(
                "meshnet_accept_invitation"
            )
            .AddAsSelfAndImplementedInterfaces<MeshnetInviteModalQueuer>(ServiceLifetime.Singleton);

    /// <summary>
    /// SecuritySuiteZoneRegistrator is added under the IAfterStartup service type. Two main-zone
    /// entries follow, keyed "meshnet_fileshare" and "meshnet", each pairing a view with a view
    /// model registered earlier as a singleton. A dashboard security-suite card follows them.
    /// </summary>
    private static IServiceCollection AddZones(this IServiceCollection services)
        => services
            .AddSingleton<IAfterStartup, SecuritySuiteZoneRegistrator>()
            .AddToMainZone<FileSharingContainerView>("meshnet_fileshare", registration =>
            {
                // Navigation URI "fileSharing" differs from the zone key "meshnet_fileshare"; the
                // automation ID and journey event are the names UI tests and analytics see for
                // this tab.
                registration
                    .WithViewModel<FileSharingContainerViewModel>()
                    .WithAutomationId("FileSharingSidePanelMenuItem")
                    .WithNavigationUri("fileSharing")
                    .WithUserJourneyEvent("FileSharingTabClicked");
            })
            .AddToMainZone<MeshnetMainWindowConductorView>("meshnet", registration =>
            {
                // Here the zone key and the navigation URI are both "meshnet", the same string
                // used by the settings key and the first deep-link name, so a search for "meshnet"
                // finds all four.
                registration
                    .WithViewModel<MeshnetMainWindowConductorViewModel>()
                    .WithAutomationId("MeshnetMenuItem")
                    .WithNavigationUri("meshnet")
                    .WithUserJourneyEvent("MeshnetTabClicked");
            })

            .AddToDashboardSecuritySuite<MeshnetSecuritySuiteCardView>(1, registration =>
            {
                // Uses MeshnetDashboardSecuritySuiteCardViewModel, registered as a singleton in
                // AddViewModels, rather than the MeshnetSecuritySuiteCardViewModel registered
                // beside it.
                registration.WithViewModel<MeshnetDashboardSecuritySuiteCardViewModel>();
            });
}
