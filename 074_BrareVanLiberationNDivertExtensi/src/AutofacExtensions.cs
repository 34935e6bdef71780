/*
 * Registers the NDivert services in an Autofac container builder: first the configuration object,
 * then the driver installer, the features, the base services and driver management, each as a
 * singleton. Off Windows, StandInNDivertDriver and InMemoryRegistryManager are registered after
 * the others, so Autofac's last-registration-wins rule makes them the defaults for the wrapper,
 * installer, service manager and registry interfaces.
 */
using System;
using Autofac;
using BrareVan.Drivers.NDivert.Wrapper;
using BrareVan.Liberation.NDivert.Actions;
using BrareVan.Liberation.NDivert.DriverManagement;
using BrareVan.Liberation.NDivert.DriverManagement.Abstractions;
using BrareVan.Liberation.NDivert.Features;
using BrareVan.Liberation.NDivert.Features.Interfaces;
using BrareVan.Liberation.NDivert.Models;
using BrareVan.Utils.Drivers.Extensions.Autofac;

namespace BrareVan.Liberation.NDivert.Extensions.Autofac;

/// <summary>
/// <see cref="ContainerBuilder"/> extensions for Autofac.
/// </summary>
public static class AutofacExtensions
{
    /// <summary>
    /// Registers NDivert package dependencies for future resolution via Autofac.
    /// </summary>
    /// <param name="builder">Container builder.</param>
    /// <param name="configureAction">Optional action to configure NDivert functionality.</param>
    /// <returns>Container builder.</returns>
    public static ContainerBuilder AddNDivert(
        this ContainerBuilder builder,
        Action<INDivertConfiguration>? configureAction = null)
    {
        // The action is given the object from NDivertConfiguration.Default and can change it
        // before it is registered.
        Configure(builder, configureAction);

        builder.AddDriverInstaller();

        builder.AddFeatures();
        builder.AddBaseServices();
        builder.AddDriverManagement();

        // Off Windows the driver with its device service, and the registry, are stand-ins;
        // registered last, they are the ones resolved.
        if (!OperatingSystem.IsWindows())
        {
            // A single registration with three As calls and SingleInstance means one
            // StandInNDivertDriver object answers for all three interfaces.
            builder.RegisterType<StandInNDivertDriver>()
                   .As<INDivertWrapper>().As<INDivertInstaller>().As<INDivertServiceManager>()
                   .SingleInstance();
            // This replaces WindowsRegistryManager, which AddDriverManagement registers for
            // IRegistryManager.
            builder.RegisterType<OS.WindowsRegistry.InMemoryRegistryManager>().As<OS.WindowsRegistry.IRegistryManager>().SingleInstance();
        }

        // Returning the builder lets callers chain further registrations.
        return builder;
    }

    private static void Configure(
        ContainerBuilder builder,
        Action<INDivertConfiguration>? configureAction)
    {
        INDivertConfiguration config = NDivertConfiguration.Default;

        configureAction?.Invoke(config);

        // Whoever resolves INDivertConfiguration gets this same object, including any changes the
        // action made.
        builder.RegisterInstance(config)
               .As<INDivertConfiguration>()
               .SingleInstance();
    }

    private static ContainerBuilder AddBaseServices(this ContainerBuilder builder)
    {
        // On Windows, NDivertWrapper is the INDivertWrapper that gets resolved, because nothing
        // registered later replaces it there.
        builder.Singletons()
               .Add<NDivertWrapper, INDivertWrapper>()
               .Add<ActionBuilder, IActionBuilder>()
               .Add<NDivertTransactionControl, ITransactionControl>();

        return builder;
    }

    private static ContainerBuilder AddFeatures(this ContainerBuilder builder)
    {
        // Each feature is created once, on first resolution, and then shared by all consumers.
        builder.Singletons()
               .Add<NDivertLocalNetworkBlocker, INDivertLocalNetworkBlocker>()
               .Add<NDivertLeakBlocker, INDivertLeakBlocker>()
               .Add<NDivertSplitTunnelingManager, INDivertSplitTunnelingManager>()
               .Add<NDivertKillSwitchManager, INDivertKillSwitchManager>()
               .Add<MeshnetLeakGuard, IMeshnetLeakGuard>()
               .Add<NDivertDnsLeakProtection, INDivertDnsLeakProtection>()
               .Add<NDivertVpnAdapterRebindManager, INDivertVpnAdapterRebindManager>();

        return builder;
    }

    private static ContainerBuilder AddDriverManagement(this ContainerBuilder builder)
    {
        // Each manager registered here is shared by everything that depends on it, for example the
        // DriverManager and the DriverAcquirer.
        builder.Singletons()
                .Add<DriverVersionHandler, IDriverVersionHandler>()
                .Add<NDivertServiceManager, INDivertServiceManager>()
                .Add<NDivertInstaller, INDivertInstaller>()
               .Add<OS.Drivers.DriverLookup, OS.Drivers.IDriverLookup>()
               .Add<OS.WindowsRegistry.WindowsRegistryManager, OS.WindowsRegistry.IRegistryManager>()
               .Add<DriverAcquirer, IDriverAcquirer>()
               .Add<DriverManager, IDriverManager>();

        return builder;
    }
}
