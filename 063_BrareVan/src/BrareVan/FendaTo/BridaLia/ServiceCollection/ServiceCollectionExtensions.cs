/*
 * Registers the analytics services with dependency injection and defines their options. AddFendato
 * adds each service as a singleton and binds FendatoOptions from the given configuration. When a
 * callback is passed, it runs after that binding, so its changes take precedence. AddContext
 * registers a caller's context type as transient and exposes it through whichever of the two
 * context interfaces it implements.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using BrareVan.FendaTo.Core.Interfaces;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.FendaTo.BridaLia.Models;

namespace BrareVan.FendaTo.BridaLia.ServiceCollection;

/// <summary>
/// Options bound from configuration; each toggle is read from a key under the FendatoEventsToggle
/// section and stays false when that key is absent.
/// </summary>
public class FendatoOptions

{
    private const string ApplicationTrackerPath = "application.*";
    private const string DeviceTrackerPath = "device.*";

    private const string FendatoDebugEventsNamespaceKey = "namespace";
    private const string FendatoDebugEventsNamespace = "lorberel-windows";

    [ConfigurationKeyName("FendatoEventsToggle:DeveloperAnalyticsEventsEnabled")]
    public bool DeveloperAnalyticsEventsEnabled { get; set; } = false;

    [ConfigurationKeyName("FendatoEventsToggle:ExceptionHandlingEventsEnabled")]
    public bool ExceptionHandlingEventsEnabled { get; set; } = false;

    /// <summary>
    /// The context paths default to the application and device tracker paths and the debug events
    /// to the namespace entry; configuration binding may add to these defaults rather than replace
    /// them.
    /// </summary>
    public List<string> DeveloperContextPaths { get; set; } = new List<string>
    {
        ApplicationTrackerPath,
        DeviceTrackerPath
    };

    /// <summary>
    /// The default list holds one pair whose url element is the namespace key and whose evSource
    /// element is the debug namespace string.
    /// </summary>
    public List<(string url, object evSource)> DebugEventsNameSpaces { get; set; } = new List<(string url, object evSource)>
    {
        (FendatoDebugEventsNamespaceKey, FendatoDebugEventsNamespace),
    };

    [ConfigurationKeyName("FendatoEventsToggle:DeveloperEventsResultTrackingEnabled")]
    public bool DeveloperEventsResultTrackingEnabled { get; set; } = false;
}

public static class ServiceCollectionExtensions
{
    public static IServiceCollection AddFendato(this IServiceCollection services, IConfiguration configuration, Action<FendatoOptions>? configureOptions = null)
    {
        services.AddSingleton<IBridaLiaLoggingInit, BridaLiaLoggingInit>()
            .AddSingleton<IBridaLiaUiEvents, BridaLiaUiEvents>()
            .AddSingleton<IBridaLiaContext, BridaLiaContext>()
            .AddSingleton<IBridaLiaUserContextSetter, BridaLiaUserContextSetter>()
            .AddSingleton<IBridaLiaDeviceContextSetter, BridaLiaDeviceContextSetter>()
            .AddSingleton<IBridaLiaServiceQualityEvents, ServiceQualityEvents>()
            .AddSingleton<IBridaLiaDeveloperEvents, BridaLiaDeveloperEvents>()
            .AddSingleton<IDeveloperAnalytics, DeveloperAnalytics>()
            .AddSingleton<IAppAnalyticsContextInitializer, AppAnalyticsContextInitializer>()
            .Configure<FendatoOptions>(configuration);

        // PostConfigure runs after the configuration binding, so any value set in the callback
        // overrides the bound value.
        if (configureOptions is not null)
        {
            services.PostConfigure(configureOptions);
        }

        return services;
    }

    /// <summary>
    /// Throws ArgumentException when T implements neither interface. For example, a type
    /// implementing only IUserAnalyticsContext is registered as itself and as that interface. Each
    /// call adds registrations rather than replacing them, so resolving a collection of either
    /// interface yields one entry per registered context type.
    /// </summary>
    public static IServiceCollection AddContext<T>(this IServiceCollection services) where T : class
    {
        var isAnalyticsContext = typeof(T).IsAssignableTo(typeof(IAnalyticsContext));
        var isUserAnalyticsContext = typeof(T).IsAssignableTo(typeof(IUserAnalyticsContext));

        if (!isAnalyticsContext && !isUserAnalyticsContext)
        {
            throw new ArgumentException(
                $"{typeof(T).FullName} must implement {nameof(IAnalyticsContext)} and/or {nameof(IUserAnalyticsContext)}."
            );
        }

        // T is registered as itself so that the interface factories below can resolve it; because
        // it is transient, each resolution of an interface builds a new T.
        services.AddTransient<T>();

        if (isAnalyticsContext)
        {
            // The cast cannot fail, because isAnalyticsContext has already shown that T is
            // assignable to the interface.
            services.AddTransient<IAnalyticsContext>(sp =>
                (IAnalyticsContext)sp.GetRequiredService<T>()
            );
        }

        if (isUserAnalyticsContext)
        {
            services.AddTransient<IUserAnalyticsContext>(sp =>
                (IUserAnalyticsContext)sp.GetRequiredService<T>()
            );
        }

        return services;
    }

}
