using Autofac;
using BrareVan.HelpDesk;
using BrareVan.HelpDesk.Zendesk;
using BrareVan.Liberation.CredentialManager.Credential;
using BrareVan.Liberation.Network;
using BrareVan.Liberation.NDivert.Extensions.Autofac;
using BrareVan.Liberation.OS;
using BrareVan.Liberation.OS.Devices;
using BrareVan.Liberation.OS.Devices.Interfaces;
using BrareVan.Liberation.OS.Drivers;
using BrareVan.Liberation.OS.Processing;
using BrareVan.WindowsTools.StandIn;
using BrareVan.Liberation.OS.WindowsRegistry;
using BrareVan.LorbeRel.Diagnostics;
using BrareVan.LorbeRel.Diagnostics.Common;
using BrareVan.LorbeRel.Diagnostics.DiagnosticOutputs;
using BrareVan.LorbeRel.Diagnostics.DiagnosticOutputs.Abstract;
using BrareVan.LorbeRel.Diagnostics.Internal;
using BrareVan.LorbeRel.Diagnostics.Internal.Abstract;
using BrareVan.LorbeRel.Diagnostics.Internal.Reset;
using BrareVan.LorbeRel.DiagnosticsTool.Application.Services;
using BrareVan.LorbeRel.DiagnosticsTool.Application.ViewModels;
using BrareVan.LorbeRel.DiagnosticsTool.Logic.Diagnostics;
using BrareVan.LorbeRel.DiagnosticsTool.Logic.WindowsRegistry;
using System;
using System.Net.Http;
using ISqliteSettings = BrareVan.LorbeRel.Diagnostics.DiagnosticOutputs.Abstract.ISqliteSettings;
using SqliteSettings = BrareVan.LorbeRel.Diagnostics.DiagnosticOutputs.SettingsDiagnostics.SqliteSettings;

namespace BrareVan.LorbeRel.DiagnosticsTool.Application.Ioc
{
    public class DiagnosticsModule : Module
    {
        /// <summary>
        /// Default help-desk address, used only when the LORBEREL_HELPDESK_URL environment variable
        /// is not set at the moment this module loads.
        /// </summary>
        private const string HelpDeskBaseUrl = "https://lorberel.zendesk.com";

        protected override void Load(ContainerBuilder builder)
        {
            // Registered before everything else; for any service that Load registers again later,
            // Autofac's default is the later registration.
            builder.AddNDivert();
            RegisterServices(builder);
            RegisterReset(builder);
            RegisterNetworkInstrumentation(builder);
            RegisterDiagnostics(builder);
            RegisterNetworkFlush(builder);
            RegisterDnsCacheOff(builder);
            RegisterVisualCppRuntime(builder);
        }

        private static void RegisterVisualCppRuntime(ContainerBuilder builder)
        {
            builder.AddSingleton<VisualCppRuntimeInstaller, IVisualCppRuntimeInstaller>();
            builder.AddSingleton<VisualCppRuntimeChecker, IVisualCppRuntimeChecker>();
        }

        private static void RegisterServices(ContainerBuilder builder)
        {
            builder.AddSingleton<ProcessLauncher, IProcessLauncher>();
            // Off Windows the tools (sc, netsh, ping, auditpol, pnputil...) are not there: their runs go to the stand-in.
            if (!OperatingSystem.IsWindows())
            {
                var standIn = new StandInProcessStarter();
                ProcessStarter.StandIn = standIn.Run;
                builder.RegisterInstance(standIn);
            }
        }

        private static void RegisterDnsCacheOff(ContainerBuilder builder)
        {
            // DiagnosticsToolModelsModule, which AppContainerBuilder adds earlier, registers this
            // type too, so by Autofac's last-registration rule this single-instance registration
            // is the one resolved.
            builder.AddSingleton<DnsToggleViewModel>();
        }

        private static void RegisterReset(ContainerBuilder builder)
        {
            builder.AddSingleton<AppReset>();
            builder.AddSingleton<MeshnetReset>();
            builder.AddSingleton<ThreatProtectionReset>();
            builder.AddSingleton<VisualCppRuntimeReset>();
            builder.AddSingleton<KillSwitchReset, IKillSwitchReset>();
            builder.AddSingleton<CredentialManager, ICredentialManager>();
            builder.AddSingleton<DnsCacheServiceManager, IDnsCacheServiceManager>();
            builder.AddSingleton<DataConsentRemover, IDataConsentRemover>();
            builder.AddSingleton<ApplicationDataCleaner, IApplicationDataCleaner>();
            // The values are matched to BridaLiaReset's constructor parameters by name; a name
            // that no longer matches is not applied, leaving that parameter to ordinary
            // resolution. Paths.AppExePath is read once, when the module loads.
            builder.RegisterType<BridaLiaReset>()
                .WithParameter("openVpnExeName", "openvpn-lorberel")
                .WithParameter("appExeLocation", Paths.AppExePath)
                .WithParameter("appName", "LorbeRel")
                .WithParameter("serviceName", "lorberel-service")
                .WithParameter("nDivertName", "NDivert")
                .SingleInstance();
        }

        private static void RegisterNetworkInstrumentation(ContainerBuilder builder)
        {
            builder.AddSingleton<NetworkInterfaceRepository, INetworkInterfaceRepository>();
            builder.AddSingleton<NetworkInterfaceProvider, INetworkInterfaceProvider>();
        }

        private static void RegisterDiagnostics(ContainerBuilder builder)
        {
            builder.AddSingleton<DiagnosticsManager, IDiagnosticsManager>();
            builder.AddSingleton<DiagnosticsArchiveCopyService, IDiagnosticsArchiveCopyService>();

            // As above, each path is read from Paths when the module loads and bound by
            // constructor parameter name, so the single diagnostics instance keeps those values
            // for the container's lifetime.
            builder.RegisterType<LorbeRelDiagnostics>()
                .WithParameter("appLogsFolder", Paths.AppLogsFolder)
                .WithParameter("serviceLogsFolder", Paths.ServiceLogsFolder)
                .WithParameter("serviceUserSettingsFolder", Paths.ServiceUserSettingsFolder)
                .WithParameter("userTempFolder", Paths.UserTempFolder)
                .WithParameter("windowsTempFolder", Paths.WindowsTempFolder)
                .WithParameter("systemTempFolder", Paths.SystemTempFolder)
                .WithParameter("diagnosticsReportsOutputFolder", Paths.DiagnosticsReportsFolder)
                .WithParameter("updaterLogsFolder", Paths.UpdaterLogsFolder)
                .WithParameter("recordsFolder", Paths.RecordsFolder)
                .WithParameter("setupApiLogPath", Paths.SetupApiPath)
                .WithParameter("sandboxDriverLogPath", Paths.SandboxDriverLogPath)
                .SingleInstance();
            builder.AddSingleton<FileVersionRetriever, IFileVersionRetriever>();
            builder.AddSingleton<InstalledAppInfoProvider, IInstalledAppInfoProvider>();
            builder.AddSingleton<OsInfoRetriever, IOsInfoRetriever>();
            builder.AddSingleton<FileTreePrettyPrinter, IFileTreePrettyPrinter>();
            if (OperatingSystem.IsWindows()) // off Windows AddNDivert registered the in-memory registry stand-in
            {
                builder.AddSingleton<WindowsRegistryManager, IRegistryManager>();
            }
            builder.AddSingleton<DriverLookup, IDriverLookup>();
            builder.AddSingleton<SqliteSettings, ISqliteSettings>();
            builder.AddSingleton<DirectoryEnumerator, IDirectoryEnumerator>();

            // One HttpClient is created here at registration and handed to the single ZendeskApi
            // instance. The environment variable replaces the default address only when it is set;
            // if it holds text that is not an absolute URI, the Uri constructor throws and loading
            // the module fails.
            builder.RegisterType<ZendeskApi>()
                .As<IHelpDesk>()
                .WithParameter("client", new HttpClient { BaseAddress = new Uri(Environment.GetEnvironmentVariable("LORBEREL_HELPDESK_URL") ?? HelpDeskBaseUrl) })
                .SingleInstance();

            builder.AddSingleton<HelpDeskClient, IHelpDeskClient>();
            if (OperatingSystem.IsWindows())
            {
                builder.AddSingleton<WindowsRegistryManager, IRegistryManager>();
            }
            builder.AddSingleton<DriverLookup, IDriverLookup>();
            builder.AddSingleton<OsInfoRetriever, IOsInfoRetriever>();
        }

        private static void RegisterNetworkFlush(ContainerBuilder builder)
        {
            builder.AddSingleton<NetworkFlush, INetworkFlush>();
            builder.AddSingleton<MeshnetDiagnostics>();
        }
    }
}
