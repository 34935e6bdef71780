/*
 * Registers views, optional view models and notification topic providers with the dependency
 * injection container, pairing each view with a singleton registration that records its view type,
 * its view model type and the service provider.
 */
using Microsoft.Extensions.DependencyInjection;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Notifications;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Extensions;

public static class ServiceCollectionExtensions
{
    /// <summary>
    /// Registers a view and its corresponding <see cref="IViewRegistration" /> instance in the service collection.
    /// </summary>
    public static IServiceCollection AddView<TView>(this IServiceCollection services)
        where TView : System.Windows.FrameworkElement
    {
        services.AddTransient<TView>();

        // The factory builds the registration lazily on first resolution, and this overload passes
        // a null view model type.
        services.AddSingleton<IViewRegistration<TView>>(
            provider => new ViewRegistration<TView>(typeof(TView), null!, provider));

        return services;
    }

    public static IServiceCollection AddView<TView, TViewModel>(this IServiceCollection services)
        where TView : System.Windows.FrameworkElement
        where TViewModel : class
    {
        services.AddTransient<TView>();
        services.AddTransient<TViewModel>();

        services.AddSingleton<IViewRegistration<TView>>(
            provider => new ViewRegistration<TView>(typeof(TView), typeof(TViewModel), provider));

        return services;
    }

    public static IServiceCollection AddPushNotificationTopicProvider<T>(
        this IServiceCollection services)
        where T : class, INotificationSubscriptionTopicProvider
    {
        // Each call appends another transient registration, so several providers can be resolved
        // together as an enumerable of the interface.
        return services.AddTransient<INotificationSubscriptionTopicProvider, T>();
    }
}
