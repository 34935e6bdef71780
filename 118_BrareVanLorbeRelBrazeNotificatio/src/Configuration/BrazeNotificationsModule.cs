/*
 * Two IServiceCollection extension methods that register this feature's services, each returning
 * the collection so calls can be chained. AddBrazeNotifications registers the notification
 * handlers, the modal data mapper, the image cache paths, downloader and cleaner, URL validation
 * and the force-login URL opener. AddBrazeSetup first calls AddBrazeSdk from the wrapper library.
 * It then adds the app-side SDK pieces: the service, the initialization handler, configuration,
 * push subscription storage, environment information and the HTTP client. Every registration uses
 * a singleton lifetime, so each provider creates one shared instance of each implementation.
 */
using Microsoft.Extensions.DependencyInjection;
using BrareVan.BrazeWrapper.Http;
using BrareVan.BrazeWrapper.Sdk;
using BrareVan.BrazeWrapper.ServiceCollection;
using BrareVan.LorbeRel.BrazeNotifications.Contracts;
using BrareVan.LorbeRel.BrazeNotifications.Handlers;
using BrareVan.LorbeRel.BrazeNotifications.ImageCache;
using BrareVan.LorbeRel.BrazeNotifications.Mappers;
using BrareVan.LorbeRel.BrazeNotifications.SdkImplementations;
using BrareVan.LorbeRel.BrazeNotifications.Services;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Shared;

namespace BrareVan.LorbeRel.BrazeNotifications.Configuration;

public static class BrazeNotificationsModule
{
    public static IServiceCollection AddBrazeNotifications(this IServiceCollection services)
    {
        // NotificationImageCacheCleaner is registered through AddAsSelfAndImplementedInterfaces
        // rather than against a single interface.
        return services
            .AddSingleton<IBrazeNotificationService, BrazeNotificationService>()
            .AddSingleton<IModalNotificationDataMapper, ModalNotificationDataMapper>()
            .AddSingleton<ISlideUpMessageHandler, SlideUpNotificationHandler>()
            .AddSingleton<IPushNotificationHandler, PushNotificationHandler>()
            .AddSingleton<IContentCardHandler, ContentCardsHandler>()
            .AddSingleton<IModalMessageHandler, ModalNotificationHandler>()
            .AddSingleton<INotificationImageCachePaths, NotificationImageCachePaths>()
            .AddSingleton<INotificationImageDownloader, NotificationImageDownloader>()
            .AddSingleton<IUrlValidator, UrlValidator>()
            .AddSingleton<IForceLoginUrlOpener, ForceLoginUrlOpener>()
            .AddAsSelfAndImplementedInterfaces<NotificationImageCacheCleaner>(ServiceLifetime.Singleton);
    }

    /// <summary>
    /// BrazeSdkInitializationHandler is likewise registered through
    /// AddAsSelfAndImplementedInterfaces as a singleton.
    /// </summary>
    public static IServiceCollection AddBrazeSetup(this IServiceCollection services)
    {
        // wrapper
        return services
            .AddBrazeSdk()

            // app
            .AddSingleton<IBrazeService, BrazeService>()
            .AddAsSelfAndImplementedInterfaces<BrazeSdkInitializationHandler>(ServiceLifetime.Singleton)
            .AddSingleton<IBrazeConfigurationProvider, BrazeConfigurationProvider>()
            .AddSingleton<IBrazePushSubscriptionStore, BrazePushSubscriptionStore>()
            .AddSingleton<IEnvironmentInformationProvider, EnvironmentInformationProvider>()
            .AddSingleton<IHttpClient, BrazeHttpClient>();
    }
}
