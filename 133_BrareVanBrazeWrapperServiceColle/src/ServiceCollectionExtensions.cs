/*
 * Registers the Braze SDK's services into a dependency injection container through one public
 * entry point, AddBrazeSdk, which chains five private group registrations. Almost every service is
 * a singleton, and the push transport is transient. The HTTP group wraps the request executor in a
 * retry decorator using the Decorate helper. Decorate swaps the existing registration for a
 * factory that builds the decorator around an instance created from the original descriptor by
 * CreateInstance.
 */
using AngleSharp.Html.Parser;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using BrareVan.BrazeWrapper.Http;
using BrareVan.BrazeWrapper.Http.Builders;
using BrareVan.BrazeWrapper.Http.Internal;
using BrareVan.BrazeWrapper.Sdk;
using BrareVan.BrazeWrapper.Sdk.Configuration.Internal;
using BrareVan.BrazeWrapper.Sdk.Internal;
using BrareVan.BrazeWrapper.Sdk.Internal.ContentCards;
using BrareVan.BrazeWrapper.Sdk.Internal.Events;
using BrareVan.BrazeWrapper.Sdk.Internal.InApp;
using BrareVan.BrazeWrapper.Sdk.Internal.ModalParsing;
using BrareVan.BrazeWrapper.Sdk.Internal.ModalParsing.Script;
using BrareVan.BrazeWrapper.Sdk.Internal.Push;
using BrareVan.BrazeWrapper.Sdk.Internal.Push.Autopush;
using ReverseMarkdown;
using IDeferredRetryExecutor = BrareVan.BrazeWrapper.Http.IDeferredRetryExecutor;

namespace BrareVan.BrazeWrapper.ServiceCollection;

public static class ServiceCollectionExtensions
{
    public static IServiceCollection AddBrazeSdk(this IServiceCollection services)
    {
        // TryAddSingleton keeps any TimeProvider the caller registered earlier, so the system
        // clock is only a fallback.
        services.TryAddSingleton(TimeProvider.System);

        return services
            .RegisterCoreServices()
            .RegisterHttpServices()
            .RegisterAppMessageServices()
            .RegisterContentCardServices()
            .RegisterPushNotificationServices();
    }

    private static IServiceCollection RegisterCoreServices(this IServiceCollection services)
    {
        return services
            .AddSingleton<SessionTracker>()
            .AddSingleton<SessionEventReporter>()
            .AddSingleton<SessionRestarter>()
            .AddSingleton<ContentCardRefresher>()
            .AddSingleton<SdkConfigurationStorage>()
            .AddSingleton<EventBatcher>()
            .AddSingleton<IBrazeSdkConfigurationProvider, BrazeSdkConfigurationProvider>()
            .AddSingleton<IBrazeSdkConfigurationService, BrazeSdkConfigurationService>()
            .AddSingleton<IEventService, EventService>()
            .AddSingleton<IEventDispatcher, EventDispatcher>()
            .AddSingleton<IBrazeEventService, BrazeEventService>()
            .AddSingleton<IBrazeSdkService, BrazeSdkService>();
    }

    private static IServiceCollection RegisterHttpServices(this IServiceCollection services)
    {
        // Decorate must come after the HttpRequestExecutor registration, because it looks that
        // registration up. Callers asking for IHttpRequestExecutor then receive a
        // BackoffRetryExecutor wrapping an HttpRequestExecutor.
        return services
            .AddSingleton<HttpRequestBuilder>()
            .AddSingleton<IRequestLifetimeTracker, RequestLifetimeTracker>()
            .AddSingleton<IHttpRequestExecutor, HttpRequestExecutor>()
            .AddSingleton<IDeferredRetryExecutor, DeferredRetryExecutor>()
            .Decorate<IHttpRequestExecutor, BackoffRetryExecutor>();
    }

    private static IServiceCollection RegisterAppMessageServices(this IServiceCollection services)
    {
        return services.AddSingleton<Converter>()
                       .AddSingleton<ElementPropertiesExtractor>()
                       .AddSingleton<IHtmlParser, HtmlParser>()
                       .AddSingleton<IUnsupportedContentReporter, UnsupportedContentReporter>()
                       .AddSingleton<IInAppModalHtmlParser, InAppModalHtmlParser>()
                       .AddSingleton<IBrazeInAppMessageService, BrazeInAppMessageService>();
    }
    
    private static IServiceCollection RegisterContentCardServices(this IServiceCollection services)
    {
        return services.AddSingleton<IBrazeContentCardService, BrazeContentCardService>();
    }
    
    private static IServiceCollection RegisterPushNotificationServices(this IServiceCollection services)
    {
        // Being transient, every resolution of IPushTransport yields a new AutopushTransport,
        // while the other push services are shared.
        return services.AddTransient<IPushTransport, AutopushTransport>()
                       .AddSingleton<IWebPushDecryptor, WebPushDecryptor>()
                       .AddSingleton<IPushListener, PushListener>()
                       .AddSingleton<IBrazePushNotificationService, BrazePushNotificationService>();
    }

    /// <summary>
    /// Wraps the existing TInterface registration in TDecorator and keeps the original lifetime.
    /// TDecorator's constructor takes the wrapped instance as its TInterface argument, and the
    /// container supplies its other parameters.
    /// </summary>
    internal static IServiceCollection Decorate<TInterface, TDecorator>(this IServiceCollection services)
        where TInterface : class
        where TDecorator : class, TInterface
    {
        // Only the first matching registration is wrapped. If TInterface has no registration, this
        // throws rather than registering a bare decorator.
        var wrappedDescriptor = services.FirstOrDefault(s => s.ServiceType == typeof(TInterface))
            ?? throw new InvalidOperationException(typeof(TInterface).Name + " is not registered");

        // The factory is built once. Its single explicit argument fills the TInterface constructor
        // parameter.
        var objectFactory = ActivatorUtilities.CreateFactory(
            typeof(TDecorator),
            [typeof(TInterface)]);

        // Replace removes the first TInterface descriptor and adds this one. The wrapped instance
        // is built from the captured descriptor, not resolved as TInterface, which would return
        // the decorator itself and recurse.
        services.Replace(ServiceDescriptor.Describe(
            typeof(TInterface),
            s => (TInterface)objectFactory(s, [s.CreateInstance(wrappedDescriptor)]),
            wrappedDescriptor.Lifetime));

        return services;
    }

    /// <summary>
    /// Rebuilds a service the way a descriptor states it: a fixed instance, then a factory, then a
    /// type to construct.
    /// </summary>
    private static object CreateInstance(this IServiceProvider services, ServiceDescriptor descriptor)
    {
        if (descriptor.ImplementationInstance != null)
        {
            return descriptor.ImplementationInstance;
        }

        if (descriptor.ImplementationFactory != null)
        {
            return descriptor.ImplementationFactory(services);
        }

        // With no implementation type, the service type itself is constructed. If that type is
        // registered as its own service, the container's instance is returned instead of a new
        // one.
        return ActivatorUtilities.GetServiceOrCreateInstance(services, descriptor.ImplementationType ?? descriptor.ServiceType);
    }
}
