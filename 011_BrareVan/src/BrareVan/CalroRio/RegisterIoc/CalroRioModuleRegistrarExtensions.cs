/*
 * Registers the CalroRio services in either an Autofac ContainerBuilder or an IServiceCollection.
 * Both paths bind IPInvoke to CsWin32Wrapper and IInterfaceSetupManager to InterfaceSetupManager.
 * They bind ICalroRioConnector to CalroRioConnector on Windows and to StandInCalroRioConnector
 * otherwise. OperatingSystem.IsWindows is checked once, at registration, so the connector type is
 * fixed when the container is built.
 */
using System;
using Autofac;
using Microsoft.Extensions.DependencyInjection;
using BrareVan.CalroRio.AdapterSetup;
using BrareVan.CalroRio.Win32;

namespace BrareVan.CalroRio.RegisterIoc;

public static class CalroRioModuleRegistrarExtensions
{
    /// <summary>
    /// Autofac's default lifetime gives a new instance per resolve, matching the transient
    /// lifetimes in AddCalroRio.
    /// </summary>
    public static void AddCalroRioToAutoFac(
        this ContainerBuilder builder)
    {
        // The discards drop only the returned registration builders; since no lifetime is chained,
        // each type keeps Autofac's per-resolve default.
        _ = builder.RegisterType<CsWin32Wrapper>().As<IPInvoke>();
        _ = builder.RegisterType<InterfaceSetupManager>().As<IInterfaceSetupManager>();
        if (OperatingSystem.IsWindows())
        {
            _ = builder.RegisterType<CalroRioConnector>().As<ICalroRioConnector>();
        }
        else
        {
            _ = builder.RegisterType<StandInCalroRioConnector>().As<ICalroRioConnector>();
        }
    }

    public static void AddCalroRio(this IServiceCollection services)
    {
        services.AddTransient<IPInvoke, CsWin32Wrapper>();
        // This is the same platform check as the Autofac path, so both containers resolve the same
        // connector type.
        if (OperatingSystem.IsWindows())
        {
            services.AddTransient<ICalroRioConnector, CalroRioConnector>();
        }
        else
        {
            services.AddTransient<ICalroRioConnector, StandInCalroRioConnector>();
        }
        services.AddTransient<IInterfaceSetupManager, InterfaceSetupManager>();
    }
}
