/*
 * Builds the Autofac container from a Microsoft dependency-injection service collection. Build
 * first adds the filtering services and the Caliburn event aggregator and window manager to the
 * collection. It then copies the whole collection into an Autofac builder with Populate, and only
 * after that registers the Autofac modules, so module registrations come later than anything from
 * the collection.
 */
using Autofac;
using Autofac.Extensions.DependencyInjection;
using Caliburn.Micro;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using BrareVan.Liberation.Network.RegistationToDi;
using BrareVan.LorbeRel.DiagnosticsTool.Application.Ioc;
using BrareVan.LorbeRel.DiagnosticsTool.Application.Ioc.AutofacBootstrapping;

namespace BrareVan.LorbeRel.DiagnosticsTool.Application.Configuration;

internal static class AppContainerBuilder
{
    public static IContainer Build(IServiceCollection serviceCollection)
    {
        ContainerBuilder containerBuilder = new();
        // Must run before Populate, because registrations added to the collection afterwards would
        // never reach the container.
        RegisterMicrosoftDiServices(serviceCollection);
        containerBuilder.Populate(serviceCollection);

        RegisterModules(containerBuilder);

        return containerBuilder.Build();
    }

    private static void RegisterMicrosoftDiServices(IServiceCollection serviceCollection)
    {
        serviceCollection.AddWfpFiltering();
        RegisterCaliburnServices(serviceCollection);
    }

    private static void RegisterCaliburnServices(IServiceCollection services)
    {
        // TryAdd registers only when the collection has no entry for that service yet, so an
        // IEventAggregator or IWindowManager the caller already added is kept.
        services.TryAddSingleton<IEventAggregator, EventAggregator>();
        services.TryAddSingleton<IWindowManager, WindowManager>();
    }

    /// <summary>
    /// Registers Autofac modules.
    /// </summary>
    /// <param name="builder">Container builder.</param>
    private static void RegisterModules(ContainerBuilder builder)
    {
        builder.RegisterModule<EventAggregationAutoSubscriptionModule>();
        builder.RegisterModule<DiagnosticsToolModelsModule>();
        builder.RegisterModule<DiagnosticsModule>();
    }
}
