using Autofac;
using Autofac.Extensions.DependencyInjection;
using BrareVan.Communication.InProcess;
using BrareVan.FendaTo.BridaLia.ServiceCollection;
using BrareVan.LorbeRel.Http.Resiliency.Url;
using BrareVan.LorbeRel.Infrastructure.Http.Extensions;
using BrareVan.LorbeRel.Infrastructure.Serialization;
using BrareVan.LorbeRel.Network.Configuration;
using LorbeRel.Core.Contracts.Interfaces.Application;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace BrareVan.LorbeRel.Network.Tests;

/// <summary>The network module composed as the desktop start (AppComposition) composes it.</summary>
internal static class DesktopComposition
{
    public static IContainer Build(Action<IServiceCollection> settings)
    {
        var services = new ServiceCollection()
            .AddSingleton<IConfiguration>(new ConfigurationManager())
            .AddLogging()
            .AddEventBus(bus => bus.AddDefaultQueue())
            .AddHttpProcessor(_ => { })
            .AddSerialization()
            .AddSingleton<IBlockedDomainProvider, NoBlockedDomains>()
            .AddSingleton<IApplicationEvents, AppEvents>()
            .AddFendato(new ConfigurationManager());
        settings(services);
        var builder = new ContainerBuilder();
        builder.Populate(services);
        builder.RegisterModule<NetworkAppModule>();
        return builder.Build();
    }

    internal sealed class AppEvents : IApplicationEvents
    {
        public event EventHandler? ShutdownStarted;
    }

    private sealed class NoBlockedDomains : IBlockedDomainProvider
    {
        public IEnumerable<string> GetDomains() => [];
    }
}
