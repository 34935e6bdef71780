/*
 * Registers the connection layer's services with Autofac: transient startup and shutdown handlers,
 * shared config providers, connection managers and per-technology VPN managers, plus a timer that
 * refreshes OpenVPN config templates. Several technology managers are exposed both as IVpnManager
 * and under their own class, which lets VpnConnectionManagerInitializer ask for them by concrete
 * type. The timer is built by a factory delegate that, for each config flag value, wraps a remote
 * template in a file-backed layer and then a cached layer.
 */
using Autofac;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Connection.CalroRio;
using BrareVan.LorbeRel.Connection.OpenVpn;
using BrareVan.LorbeRel.Connection.Telio;
using BrareVan.LorbeRel.LegacyConnection.Common.VPN;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Interfaces;
using BrareVan.LorbeRel.LegacyConnection.Handlers;
using BrareVan.LorbeRel.LegacyConnection.Services;
using BrareVan.LorbeRel.LegacyConnection.Services.Configs;
using BrareVan.LorbeRel.LegacyConnection.Services.Configs.ValsaLia;
using BrareVan.LorbeRel.LegacyConnection.Services.Configs.OpenVPN;
using BrareVan.LorbeRel.LegacyConnection.Services.Configs.OpenVPN.Templates;
using BrareVan.LorbeRel.LegacyConnection.Services.Configs.OpenVPN.Templates.Common;
using BrareVan.LorbeRel.LegacyConnection.Services.Configs.OpenVPN.Templates.Update;
using BrareVan.LorbeRel.LegacyConnection.Common.Utilities;
using BrareVan.LorbeRel.PeriodicTasks.Interfaces;
using LorbeRel.Infrastructure.Downloads;
using LorbeRel.Shared.Extensions.Autofac;

namespace BrareVan.LorbeRel.LegacyConnection.Configuration
{
    public class ConnectionModule : Autofac.Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            // Handlers added with asImplementedInterfaces are reachable through their interfaces,
            // which is how VpnConnectionManagerInitializer is offered as IAfterInit and
            // IOrderedStep.
            builder.Transients()
                .Add<LiberationAnalyticsListener>(autoActivate: true)
                .Add<OpenVpnProcessTerminator>(asImplementedInterfaces: true)
                .Add<VpnConnectionManagerDeinitializer>(asImplementedInterfaces: true)
                .Add<VpnConnectionManagerInitializer>(asImplementedInterfaces: true);

            // ValsaLiaConfig and OpenVpnConfig are both added under IVpnConfig. The registration
            // callback on the four managers adds AsSelf, because the initializer's constructor
            // takes CalroRioManager, ModernCalroRioVpnManager, OpenVpnManager and TelioManager by
            // class rather than by interface.
            builder.Singletons()
                .Add<ConnectionContextManager>(autoActivate: true)
                .Add<BackupRetryServersManager>()
                .Add<ValsaLiaConfig, IVpnConfig>()
                .Add<ValsaLiaConfigProvider>()
                .Add<OpenVpnConfig, IVpnConfig>()
                .Add<OpenVpnConfigFlagProvider, IOpenVpnConfigFlagProvider>()
                .Add<VpnConfigProvider, IVpnConfigProvider>()
                .Add<VpnConnectionManager, IVpnConnectionManager>()
                .Add<VpnConnectionManagerProxy>(asImplementedInterfaces: true)
                .Add<VpnCredentialsProvider>()
                .Add<CalroRioManager, IVpnManager>(registration => registration.AsSelf())
                .Add<ModernCalroRioVpnManager, IVpnManager>(registration => registration.AsSelf())
                .Add<OpenVpnManager, IVpnManager>(registration => registration.AsSelf())
                .Add<TelioManager, IVpnManager>(registration => registration.AsSelf())
                .Add<ConnectionKeeper>()
                .Add<DisconnectedVpnManager>();

            // A delegate is needed because the timer takes an array built from resolved services.
            // SingleInstance means the array is built once. It holds exactly three templates, one
            // for each single flag value, so a combined value such as 3 gets no updated template
            // here.
            builder.Register(c => new OpenVpnConfigTemplatesUpdateTimer(
                    c.Resolve<IPeriodicTaskFactory>(),
                    new FileBackedCachedOpenVpnConfigTemplate[]
                    {
                        GenerateTemplateForUpdates(c, OpenVpnConfigFlags.Default),
                        GenerateTemplateForUpdates(c, OpenVpnConfigFlags.Obfuscated),
                        GenerateTemplateForUpdates(c, OpenVpnConfigFlags.DataChannelOffloadCompatible),
                    },
                    c.Resolve<ILogger<OpenVpnConfigTemplatesUpdateTimer>>()))
                .AsImplementedInterfaces()
                .SingleInstance();
        }

        /// <summary>
        /// Builds a three-layer chain for one flag value. RemoteOpenVpnConfigTemplate downloads
        /// through IFileDownloader, FileBackedOpenVpnConfigTemplate wraps it, and
        /// FileBackedCachedOpenVpnConfigTemplate stores the result in Cache under
        /// TemplateCacheKeyProvider.Value(flags), giving each flag value its own key.
        /// </summary>
        private static FileBackedCachedOpenVpnConfigTemplate GenerateTemplateForUpdates(IComponentContext c, OpenVpnConfigFlags flags)
        {
            return new FileBackedCachedOpenVpnConfigTemplate(
                c.Resolve<Cache>(),
                TemplateCacheKeyProvider.Value(flags),
                new FileBackedOpenVpnConfigTemplate(
                    flags, new RemoteOpenVpnConfigTemplate(c.Resolve<IFileDownloader>(), flags)));
        }
    }
}
