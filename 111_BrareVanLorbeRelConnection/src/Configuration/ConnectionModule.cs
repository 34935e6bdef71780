using Autofac;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Connection.Common.VPN;
using BrareVan.LorbeRel.Connection.Contracts.Interfaces;
using BrareVan.LorbeRel.Connection.Handlers;
using BrareVan.LorbeRel.Connection.CalroRio;
using BrareVan.LorbeRel.Connection.OpenVpn;
using BrareVan.LorbeRel.Connection.Services;
using BrareVan.LorbeRel.Connection.Services.Configs;
using BrareVan.LorbeRel.Connection.Services.Configs.ValsaLia;
using BrareVan.LorbeRel.Connection.Services.Configs.OpenVPN;
using BrareVan.LorbeRel.Connection.Services.Configs.OpenVPN.Templates;
using BrareVan.LorbeRel.Connection.Services.Configs.OpenVPN.Templates.Common;
using BrareVan.LorbeRel.Connection.Services.Configs.OpenVPN.Templates.Update;
using BrareVan.LorbeRel.Connection.Telio;
using LorbeRel.Core.Common;
using BrareVan.LorbeRel.PeriodicTasks.Interfaces;
using LorbeRel.Infrastructure.Downloads;
using LorbeRel.Shared.Extensions.Autofac;

namespace BrareVan.LorbeRel.Connection.Configuration;

public class ConnectionModule : Module
{
    /// <inheritdoc />
    protected override void Load(ContainerBuilder builder)
    {
        // Each entry passes null and three booleans by position to the helper's Add method, so
        // copy the pattern of a similar entry when adding one; a swapped position changes how that
        // type is registered.
        builder.Transients()
            .Add<LiberationAnalyticsListener>(null, false, false, true)
            .Add<OpenVpnProcessTerminator>(null, true, false, false)
            .Add<VpnConnectionManagerDeinitializer>(null, true, false, false)
            .Add<VpnConnectionManagerInitializer>(null, true, false, false);

        // Three managers register as IVpnManager, so a consumer resolving the interface set
        // receives CalroRio, OpenVPN and Telio managers together; ValsaLiaConfig and OpenVpnConfig
        // likewise both register as IVpnConfig.
        builder.Singletons()
            .Add<ConnectionContextManager>(null, false, false, true)
            .Add<ValsaLiaConfig, IVpnConfig>(null, false, false, false)
            .Add<ValsaLiaConfigProvider>(null, false, false, false)
            .Add<OpenVpnConfig, IVpnConfig>(null, false, false, false)
            .Add<OpenVpnConfigFlagProvider, IOpenVpnConfigFlagProvider>(null, false, false, false)
            .Add<VpnConfigProvider, IVpnConfigProvider>(null, false, false, false)
            .Add<VpnConnectionManager, IVpnConnectionManager>(null, false, false, false)
            .Add<VpnConnectionManagerProxy>(null, true, false, false)
            .Add<VpnCredentialsProvider>(null, false, false, false)
            .Add<CalroRioManager, IVpnManager>(null, false, true, false)
            .Add<OpenVpnManager, IVpnManager>(null, false, true, false)
            .Add<TelioManager, IVpnManager>(null, false, true, false);

        // The timer is registered by delegate because its constructor takes an array of templates
        // built from the container context c. SingleInstance makes the delegate run once per
        // container, so every consumer shares one timer and one set of template objects.
        // AsImplementedInterfaces exposes the timer only through its interfaces, not its concrete
        // type.
        builder
            .Register(c =>
                new OpenVpnConfigTemplatesUpdateTimer(
                    c.Resolve<IPeriodicTaskFactory>(),
                    new[]
                    {
                        GenerateTempalateForUpdates(c, OpenVpnConfigFlags.Default),
                        GenerateTempalateForUpdates(c, OpenVpnConfigFlags.Obfuscated),
                        GenerateTempalateForUpdates(c, OpenVpnConfigFlags.DataChannelOffloadCompatible),
                    },
                    c.Resolve<ILogger<OpenVpnConfigTemplatesUpdateTimer>>()))
            .AsImplementedInterfaces()
            .SingleInstance();
    }

    /// <summary>
    /// The cached template wraps a file-backed template, which wraps a remote template that uses
    /// the resolved IFileDownloader. The same flags value goes to every layer and to
    /// TemplateCacheKeyProvider, which builds the cache key; the shared Cache instance comes from
    /// the container.
    /// </summary>
    private static FileBackedCachedOpenVpnConfigTemplate GenerateTempalateForUpdates(IComponentContext c, OpenVpnConfigFlags flags) =>
        new(
            c.Resolve<Cache>(),
            TemplateCacheKeyProvider.Value(flags),
            new FileBackedOpenVpnConfigTemplate(
                flags,
                new RemoteOpenVpnConfigTemplate(c.Resolve<IFileDownloader>(), flags)));
}
