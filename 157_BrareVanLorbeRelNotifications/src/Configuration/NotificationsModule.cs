/*
 * Wires the notifications feature into the application's dependency injection container through
 * one extension method. First it registers a user-settings source, keyed by
 * ServiceSettingsConfigFacade.ServiceSettingsKey and backed over IPC by the SQLite file at
 * ApplicationPaths.ServiceConfig.FilePath. It then chains the registrations for the title-bar
 * button, the main-zone panel, the toast and in-app presenters, the notification-center clients,
 * MQTT support and the subscription tag providers. Startup and user-change hooks come in through
 * the IBeforeStartup and IOnUserChange registrations. Every lifetime the chain states explicitly
 * is singleton, so each of those services shares one instance for the whole app.
 */
using Microsoft.Extensions.DependencyInjection;
using BrareVan.LorbeRel.Notifications.Handlers;
using BrareVan.LorbeRel.Notifications.Infrastructure.InAppNotifications;
using BrareVan.LorbeRel.Notifications.Infrastructure.NotificationCenter;
using BrareVan.LorbeRel.Notifications.Infrastructure.NotificationCenter.History;
using BrareVan.LorbeRel.Notifications.Infrastructure.NotificationCenter.NotificationCenterTagProviders;
using BrareVan.LorbeRel.Notifications.Shared.Common;
using BrareVan.LorbeRel.Notifications.ToastNotifications;
using BrareVan.LorbeRel.Notifications.ViewModels.InAppNotifications;
using BrareVan.LorbeRel.Notifications.Views.InAppNotifications.PreviewNotifications;
using BrareVan.LorbeRel.Notifications.Views.Notifications;
using LorbeRel.Core.Interfaces.InAppNotifications;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Notifications;
using LorbeRel.Core.Interfaces.NotificationCenter;
using LorbeRel.Core.Interfaces.ToastNotifications;
using LorbeRel.Shared;
using BrareVan.LorbeRel.Mqtt.Contracts;
using BrareVan.LorbeRel.Mqtt.Extensions;
using BrareVan.LorbeRel.Notifications.ViewModels.Notifications;
using BrareVan.LorbeRel.Notifications.ViewModels.Notifications.Titlebar;
using BrareVan.LorbeRel.Security.Contracts.Startup;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using BrareVan.LorbeRel.Shell.Abstractions.Main.Configuration;
using BrareVan.LorbeRel.Shell.Abstractions.Main.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.TitleBar.Extensions;
using BrareVan.Infrastructure.Settings.Extensions;
using BrareVan.Infrastructure.Settings.Sqlite.Ipc.Extensions;
using BrareVan.Liberation.Configuration;
using BrareVan.LorbeRel.Notifications.Infrastructure.Settings;

namespace BrareVan.LorbeRel.Notifications.Configuration;

/// <summary>
/// Extension methods have to live in a non-generic static class, which is what lets
/// AddNotifications be called directly on an IServiceCollection.
/// </summary>
public static class NotificationsModule
{
    /// <summary>
    /// Call this before the service provider is built, because registrations added later do not
    /// reach a provider that already exists. The settings registration is a separate statement
    /// outside the returned chain. The method returns whatever collection the last chained call
    /// yields, so the caller can keep chaining. Calling it twice adds each AddSingleton
    /// registration a second time, because AddSingleton appends rather than replaces.
    /// </summary>
    public static IServiceCollection AddNotifications(this IServiceCollection services)
    {
        // The VPN service's own settings (split tunneling, app kill switch), read from its database.
        services.AddUserSettings(ServiceSettingsConfigFacade.ServiceSettingsKey).UseSqliteWithIpc(ApplicationPaths.ServiceConfig.FilePath);

        // Nine types are registered as INotificationSubscriptionTopicProvider, from
        // AutoConnectTagProvider through MonitorTagProvider. With the default Microsoft provider,
        // resolving IEnumerable<INotificationSubscriptionTopicProvider> yields all nine in
        // registration order. Resolving the single interface yields only the last one,
        // MonitorTagProvider, so reordering or removing a line changes the result. Names prefixed
        // with global:: pick types from namespaces that the using directives do not import.
        return services
            .AddAsSelfAndImplementedInterfaces<NotificationButtonViewModel>(ServiceLifetime.Singleton)
            .AddTitleBarButtonLeft<NotificationButtonViewModel>()
            .AddToMainZone<NotificationPanelView>(
                "notifications",
                registration => registration.WithViewModel<NotificationPanelViewModel>())
            .AddAsSelfAndImplementedInterfaces<PreviewNotificationsHandler>(ServiceLifetime.Singleton)
            .AddAsSelfAndImplementedInterfaces<PreviewNotificationsValidation>(ServiceLifetime.Singleton)
            .AddAsSelfAndImplementedInterfaces<ToastNotifierAdapter>(ServiceLifetime.Singleton)
            .AddSingleton<IPushNotificationPresenter, PushNotificationPresenter>()
            .AddSingleton<IOnUserChange, NotificationsCleanup>()
            .AddSingleton<IAppFocusInspector, AppFocusInspector>()
            .AddSingleton<IActionCenterNotificationManager, ActionCenterNotificationManager>()
            .AddSingleton<global::LorbeRel.Application.Services.ToastNotifications.NotificationInteractedEventsSink>()
            .AddAsSelfAndImplementedInterfaces<InAppNotificationDetailsContainerViewModel>(ServiceLifetime.Singleton)
            .AddAsSelfAndImplementedInterfaces<InAppNotificationDetailsResolver>(ServiceLifetime.Singleton)
            .AddAsSelfAndImplementedInterfaces<NotificationListViewModel>(ServiceLifetime.Singleton)
            .AddAsSelfAndImplementedInterfaces<NotificationPanelViewModel>(ServiceLifetime.Singleton)
            .AddSingleton<IUniqueMachineUserIdGenerator, UniqueMachineUserIdGenerator>()
            .AddSingleton<INotificationCenterHistory, NotificationCenterHistory>()
            .AddSingleton<global::LorbeRel.Infrastructure.Api.INotificationCenterApiClient, NotificationCenterApiClient>()
            .AddAsSelfAndImplementedInterfaces<NotificationCenterClient>(ServiceLifetime.Singleton)
            .AddSingleton<IBeforeStartup, NotificationCenterMessageDispatcher>()
            .AddMqtt()
            .AddSingleton<IMqttSubscriptionTagProvider, NotificationCenterSubscriptionTags>()
            .AddSingleton<INotificationCenterPeriodicTaskDurationProvider, NotificationCenterPeriodicTaskDurationProvider>()
            .AddSingleton<IInAppNotificationRepository, InAppNotificationRepository>()
            .AddSingleton<global::LorbeRel.Core.Interfaces.Meshnet.IMelranexDropNotificationHandler, Infrastructure.MelranexDrop.MelranexDropNotificationHandler>()
            .AddSingleton<BrareVan.LorbeRel.Notifications.Contracts.IInAppNotificationService, InAppNotificationService>()
            .AddSingleton<IInAppNotificationPresenter, InAppNotificationPresenter>()
            .AddSingleton<global::LorbeRel.Core.Interfaces.Connection.IConnectionInAppNotifications, ConnectionInAppNotifications>()
            .AddSingleton<INotificationSubscriptionTopicProvider, AutoConnectTagProvider>()
            .AddSingleton<INotificationSubscriptionTopicProvider, DefaultTagProvider>()
            .AddSingleton<INotificationSubscriptionTopicProvider, PlatformTagProvider>()
            .AddSingleton<INotificationSubscriptionTopicProvider, LanguageTagProvider>()
            .AddSingleton<INotificationSubscriptionTopicProvider, FeatureConfigTagProvider>()
            .AddSingleton<INotificationSubscriptionTopicProvider, InternetKillSwitchTagProvider>()
            .AddSingleton<INotificationSubscriptionTopicProvider, KillSwitchTagProvider>()
            .AddSingleton<INotificationSubscriptionTopicProvider, SplitTunnelingTagProvider>()
            .AddAsSelfAndImplementedInterfaces<ServiceSettingsConfigFacade>(ServiceLifetime.Singleton)
            .AddSingleton<INotificationSubscriptionTopicProvider, MonitorTagProvider>();
    }
}
